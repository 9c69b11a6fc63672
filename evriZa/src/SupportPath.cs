using System.IO;

namespace qualelia.evriZa
{
    internal static class SupportPath
    {
        /// <summary>
        /// Folder for the files the collectors generate before they go into a support zip.
        /// </summary>
        public static string GetTempPath()
        {
            return Path.Combine(Path.GetTempPath(), "qualeliaSupport");
        }
    }
}
