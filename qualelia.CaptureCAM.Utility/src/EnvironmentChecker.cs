using System;

namespace qualelia.CaptureCAM.Utility
{
    public static class EnvironmentChecker
    {
        /// <summary>
        /// Tells whether the operating system is 64-bit, and whether this process is.
        /// </summary>
        public static bool Is64BitPlatform(out bool is64BitProcess)
        {
            is64BitProcess = Environment.Is64BitProcess;
            return Environment.Is64BitOperatingSystem;
        }
    }
}
