using System;
using System.IO;
using qualelia.CaptureCAM.Utility;

namespace qualelia.Utility
{
    /// <summary>
    /// Paths of this client's data, rooted at %LOCALAPPDATA%\qualelia\qualeliaCapture-ScreenCam
    /// (where the support tool collects the HMI's log).
    /// </summary>
    public static class ClientPath
    {
        static ClientPath()
        {
            CPath.SetRootPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "qualelia", "qualeliaCapture-ScreenCam"));
        }

        public static string GetAbsolutePath(string relPath)
        {
            return CPath.GetAbsolutePath(relPath);
        }
    }
}
