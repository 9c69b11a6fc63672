namespace qualelia.CaptureCAM.HMI.Properties
{
    using System.Drawing;

    /// <summary>
    /// Strongly typed access to Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("qualelia.CaptureCAM.HMI.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Globalization.CultureInfo Culture { get; set; }

        internal static string AppName { get { return ResourceManager.GetString("AppName", Culture); } }
        internal static string Loading { get { return ResourceManager.GetString("Loading", Culture); } }
        internal static string Stopped { get { return ResourceManager.GetString("Stopped", Culture); } }
        internal static string Waiting { get { return ResourceManager.GetString("Waiting", Culture); } }
        internal static string Recording { get { return ResourceManager.GetString("Recording", Culture); } }
        internal static string Stopping { get { return ResourceManager.GetString("Stopping", Culture); } }
        internal static string Error { get { return ResourceManager.GetString("Error", Culture); } }
        internal static string Start { get { return ResourceManager.GetString("Start", Culture); } }
        internal static string Stop { get { return ResourceManager.GetString("Stop", Culture); } }
        internal static string Status { get { return ResourceManager.GetString("Status", Culture); } }
        internal static string Exit { get { return ResourceManager.GetString("Exit", Culture); } }
        internal static string ErrorRegAccess { get { return ResourceManager.GetString("ErrorRegAccess", Culture); } }
        internal static string UACText { get { return ResourceManager.GetString("UACText", Culture); } }
        internal static string UACCaption { get { return ResourceManager.GetString("UACCaption", Culture); } }
        internal static string ErrorPdaCommStartFailed { get { return ResourceManager.GetString("ErrorPdaCommStartFailed", Culture); } }
        internal static string ErrorWCFStartFailed { get { return ResourceManager.GetString("ErrorWCFStartFailed", Culture); } }
        internal static string LogStarted { get { return ResourceManager.GetString("LogStarted", Culture); } }
        internal static string LogStopped { get { return ResourceManager.GetString("LogStopped", Culture); } }
        internal static string ScreenCam { get { return ResourceManager.GetString("ScreenCam", Culture); } }
        internal static string WarningRunningCams { get { return ResourceManager.GetString("WarningRunningCams", Culture); } }
        internal static string WarningCamRemove { get { return ResourceManager.GetString("WarningCamRemove", Culture); } }
        internal static string ErrorUninstallMonitor { get { return ResourceManager.GetString("ErrorUninstallMonitor", Culture); } }
        internal static string ErrorClosingHMICam { get { return ResourceManager.GetString("ErrorClosingHMICam", Culture); } }
        internal static string WarningDuringApply { get { return ResourceManager.GetString("WarningDuringApply", Culture); } }
        internal static string ErrorDuplicatePorts { get { return ResourceManager.GetString("ErrorDuplicatePorts", Culture); } }
        internal static string ErrorDuringApply { get { return ResourceManager.GetString("ErrorDuringApply", Culture); } }
        internal static string Tabs_General { get { return ResourceManager.GetString("Tabs_General", Culture); } }
        internal static string Tabs_Pda { get { return ResourceManager.GetString("Tabs_Pda", Culture); } }
        internal static string Tabs_Log { get { return ResourceManager.GetString("Tabs_Log", Culture); } }

        internal static Icon garrenix_screencam_start { get { return (Icon)ResourceManager.GetObject("garrenix_screencam_start", Culture); } }
        internal static Icon garrenix_screencam_stop { get { return (Icon)ResourceManager.GetObject("garrenix_screencam_stop", Culture); } }
        internal static Icon garrenix_screencam_dc { get { return (Icon)ResourceManager.GetObject("garrenix_screencam_dc", Culture); } }
        internal static Bitmap img_info { get { return (Bitmap)ResourceManager.GetObject("img_info", Culture); } }
        internal static Bitmap img_warning { get { return (Bitmap)ResourceManager.GetObject("img_warning", Culture); } }
        internal static Bitmap img_error { get { return (Bitmap)ResourceManager.GetObject("img_error", Culture); } }
        internal static Bitmap img_shield { get { return (Bitmap)ResourceManager.GetObject("img_shield", Culture); } }
        internal static Bitmap img_cog { get { return (Bitmap)ResourceManager.GetObject("img_cog", Culture); } }
        internal static Bitmap img_book { get { return (Bitmap)ResourceManager.GetObject("img_book", Culture); } }
        internal static Bitmap img_pda { get { return (Bitmap)ResourceManager.GetObject("img_pda", Culture); } }
        internal static Bitmap img_add { get { return (Bitmap)ResourceManager.GetObject("img_add", Culture); } }
        internal static Bitmap img_remove { get { return (Bitmap)ResourceManager.GetObject("img_remove", Culture); } }
        internal static Bitmap img_apply { get { return (Bitmap)ResourceManager.GetObject("img_apply", Culture); } }
        internal static Bitmap media_play_16 { get { return (Bitmap)ResourceManager.GetObject("media_play_16", Culture); } }
        internal static Bitmap media_stop_16 { get { return (Bitmap)ResourceManager.GetObject("media_stop_16", Culture); } }
    }
}
