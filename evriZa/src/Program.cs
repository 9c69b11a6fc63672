/*
 * Chooses between a headless collector run and the interactive form from the command line. A
 * /SERVERWRITE: or /SCREENCAMWRITE: argument with a non-blank value passes that value to the
 * matching collector and exits without creating any UI. Otherwise visual styles and the skin are
 * set up before Form1 runs as the main window.
 */
using System;
using System.Windows.Forms;
using qualelia.CaptureCAM.Utility;

namespace qualelia.evriZa
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string remoteServerWriteHandle = string.Empty;
            string remoteScreenCamWriteHandle = string.Empty;
            // start RemoteServerCollector
            if (IsRemoteServerCall(args, out remoteServerWriteHandle))
            {
                RemoteServerCollector.Collect(remoteServerWriteHandle);
                return;
            }
            // start RemoteScreenCamCollector
            else if (IsRemoteScreenCamCall(args, out remoteScreenCamWriteHandle))
            {
                RemoteScreenCamCollector.Collect(remoteScreenCamWriteHandle);
                return;
            }

            // Visual style and text rendering settings must be made before any window is created,
            // which is why they come after the collector checks and before Application.Run.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The ribbon look and colors are applied only when the default skin was applied.
            if (FormSkinManager.ApplyDefaultLookAndFeel(FormSkinManager.Skins.Riddle))
            {
                FormSkinManager.ApplyRibbonLookAndFeel();
                FormSkinManager.ApplyQualeliaColors();
            }

            Application.Run(new Form1());
        }

        /// <summary>
        /// Scans every argument for the case-insensitive prefix and keeps the text after it, so
        /// "/serverwrite:1234" gives "1234". The loop does not stop on a match, so the last
        /// matching argument wins, and an empty or whitespace value counts as not found.
        /// </summary>
        private static bool IsRemoteServerCall(string[] args, out string writeHandle)
        {
            writeHandle = string.Empty;
            if (args == null || args.Length < 1)
            {
                return false;
            }

            string remoteServerWriteArg = "/SERVERWRITE:";
            for (int i = 0; i < args.Length; i++)
            {
                string currentParamString = args[i];
                if (currentParamString.StartsWith(remoteServerWriteArg, StringComparison.OrdinalIgnoreCase))
                {
                    writeHandle = currentParamString.Substring(remoteServerWriteArg.Length);
                }
            }
            return !string.IsNullOrWhiteSpace(writeHandle);
        }

        /// <summary>
        /// Parses the same way as IsRemoteServerCall, but for the /SCREENCAMWRITE: prefix.
        /// </summary>
        private static bool IsRemoteScreenCamCall(string[] args, out string writeHandle)
        {
            writeHandle = string.Empty;
            if (args == null || args.Length < 1)
            {
                return false;
            }

            string remoteScreenCamWriteArg = "/SCREENCAMWRITE:";

            for (int i = 0; i < args.Length; i++)
            {
                string currentParamString = args[i];
                if (currentParamString.StartsWith(remoteScreenCamWriteArg, StringComparison.OrdinalIgnoreCase))
                {
                    writeHandle = currentParamString.Substring(remoteScreenCamWriteArg.Length);
                }
            }
            return !string.IsNullOrWhiteSpace(writeHandle);
        }

    }
}
