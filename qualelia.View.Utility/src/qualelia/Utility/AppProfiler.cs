using System.Diagnostics;
using qualelia.Utilities.Interfaces;

namespace qualelia.Utility
{
    /// <summary>
    /// Provides an <see cref="IProfiler"/> instance based on the location
    /// of the currently running application.
    /// </summary>
    public static class AppProfiler
    {
        /// <summary>
        /// Fixed once by the static constructor; every profiler handed out by this class lives at
        /// or below this registry path.
        /// </summary>
        private static readonly string baseKey;

        /// <summary>
        /// Initializes the <see cref="AppProfiler" /> class.
        /// </summary>
        static AppProfiler()
        {
            // The process name, not the assembly name, picks the key, so renaming the executable
            // moves its settings to a different registry path.
            string applicationNameAndVersion = Process.GetCurrentProcess().ProcessName;

            // Matching ignores case, so a process started with any casing of these names shares
            // one key.
            switch (applicationNameAndVersion.ToLower())
            {
                case "ibaanalyzer":
                    // still use old name because of backwards compatibility
                    baseKey = "Software\\qualelia\\qualeliaAnalyzer\\Views";
                    break;
                case "ibapda":
                    baseKey = @"Software\qualelia\qualeliaPda";
                    break;
                default:
                    // Any other process gets its own key named after the process, with no version
                    // folder added here.
                    baseKey = @"Software\qualelia\" + applicationNameAndVersion;
                    break;
            }

            // Built after baseKey is set, so Instance always points at the same path that BaseKey
            // reports.
            Instance = new Utilities.Profiler(baseKey, false);
        }

        /// <summary>
        /// The base key for the application. Usually just the software name
        /// with version number.
        /// The <see cref="Instance"/> directly points to this key.
        /// </summary>
        public static string BaseKey
        {
            get
            {
                return baseKey;
            }
        }

        /// <summary>
        /// Gets the <see cref="IProfiler"/> instance for the currently
        /// running application.
        /// </summary>
        /// <value>The <see cref="IProfiler"/> instance.</value>
        public static IProfiler Instance { get; }
        /// <summary>
        /// Creates a profiler for the currently running application,
        /// with a subkey under the base key.
        /// </summary>
        /// <param name="subKey">The subkey under the "Software\qualelia\An.App\1" folder</param>
        public static IProfiler CreateProfiler(string subKey)
        {
            // A null or empty subkey yields a profiler on the base key itself rather than a path
            // with a trailing backslash.
            if (string.IsNullOrEmpty(subKey)) return new Utilities.Profiler(baseKey, false);
            return new Utilities.Profiler(baseKey + @"\" + subKey, false);
        }
    }
}
