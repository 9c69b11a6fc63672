using System;
using System.Windows.Forms;
using qualelia.CaptureCAM.Utility;

namespace qualelia.CaptureCAM.HMI
{
    static class Program
    {
        /// <summary>
        /// The culture given with /lang:, passed on when the program restarts itself.
        /// </summary>
        public static string SelectedLanguage = "";

        [STAThread]
        static void Main(string[] args)
        {
            bool bShowForm, bToggleAutoStart;
            ParseArgs(args, out bShowForm, out bToggleAutoStart);
            LanguageHelper.SetupLanguage(args);

            // A running instance is shown instead of starting a second one.
            IntPtr hWnd = User32.FindWindow(null, StatusMessageWindow.WindowName);
            if (hWnd != IntPtr.Zero)
            {
                User32.PostMessage(hWnd, StatusMessageWindow.WM_SHOW, 0, 0);
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            using (StatusContext context = new StatusContext(bShowForm, bToggleAutoStart))
            {
                // A context that exited while it was made (it started the elevated copy for
                // /toggle_auto) raised its exit before any message loop could see it.
                if (!context.HasExited)
                    Application.Run(context);
            }
        }

        internal static void ParseArgs(string[] args, out bool bShowForm, out bool bToggleAutoStart)
        {
            bShowForm = bToggleAutoStart = false;
            foreach (string arg in args)
            {
                if (arg.Equals("/show", StringComparison.OrdinalIgnoreCase))
                    bShowForm = true;
                else if (arg.Equals("/toggle_auto", StringComparison.OrdinalIgnoreCase))
                    bToggleAutoStart = true;
                else if (arg.StartsWith("/lang:", StringComparison.OrdinalIgnoreCase))
                    SelectedLanguage = arg.Substring(6);
            }
        }
    }
}
