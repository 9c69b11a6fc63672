/*
 * A hidden native window that receives control messages for the HMI (a registered manager-status
 * message, exit, show and display change) and forwards them to StatusContext. While its handle
 * exists, it watches the HKLM uninstall key. When that key's isBusy value is 1, it finds a window
 * by its caption and posts WM_EXIT to it, which lets an installer close the running application.
 * The monitor starts in CreateHandle before the handle is made and is stopped in DestroyHandle
 * before the handle is released.
 */
using System;
using System.Windows.Forms;
using qualelia.Logging;
using qualelia.CaptureCAM.Utility;
using Microsoft.Win32;


namespace qualelia.CaptureCAM.HMI
{
    class StatusMessageWindow : NativeWindow 
    {
        public static readonly int WM_UPDATE_MGR_STATUS = Messager.RegisterWindowMessage("WM_UPDATE_MGR_STATUS");
        /// <summary>
        /// Both values lie in the WM_APP range (0x8000 to 0xBFFF), which Windows reserves for
        /// application-defined messages.
        /// </summary>
        public const int WM_EXIT = 0x8080;
        public const int WM_SHOW = 0x8081;
        public const int WM_DISPLAYCHANGE = 0x007E;
        public static readonly IntPtr HWND_BROADCAST = new IntPtr(0xFFFF);
      
        /// <summary>
        /// regMon_RegChanged locates the window by this caption through FindWindow, so the two must
        /// match.
        /// </summary>
        public const string WindowName = "qualeliaHMICamStatusMsgWnd";

        private StatusContext statusContext;
        private RegistryMonitor regMon;
        private static string UninstallKeyPath = @"SOFTWARE\qualelia\garreNix-HMI\Uninstall";


        public StatusMessageWindow(StatusContext context)
        {
            statusContext = context;
        }

        public override void CreateHandle(CreateParams cp)
        {
            cp.Caption = WindowName;
            // Style 0 leaves out WS_VISIBLE, so the window never appears on screen.
            cp.Style = 0;
            // If the monitor fails to start, the failure is logged and the monitor discarded, but
            // the handle is still created.
            InitializeRegMon();
            base.CreateHandle(cp);
        }

        public override void DestroyHandle()
        {
            CloseRegMon();
            try
            {
                base.DestroyHandle();
            }
            catch (InvalidCastException)
            {
                // Mono's NativeWindow.DestroyHandle throws this; the handle is let go instead.
                ReleaseHandle();
            }
        }


        protected override void WndProc(ref Message m)
        {
            int mgrState;
            int mgrFlag;
            // The registered message ID is only known at runtime, so it can't be a case label and
            // is tested before the switch.
            if (m.Msg == WM_UPDATE_MGR_STATUS)
            {
                int status = (int)m.LParam;
                // Bits 16 to 23 hold the state and bits 0 to 7 the flag. Example: LParam
                // 0x00030001 gives state 3 and flag true. This message returns without default
                // processing.
                mgrState = (status & 0x00FF0000) >> 16;
                mgrFlag = (status & 0x000000FF);
                statusContext.UpdateMgrStatus(mgrState, mgrFlag != 0);
                return;
            }
            switch (m.Msg)
            {
                case WM_EXIT:
                    statusContext.ExitApplication();
                    break;
                case WM_DISPLAYCHANGE://display change
                    statusContext.OnDisplayChange();
                    break;
                case WM_SHOW:
                    statusContext.ShowForm();
                    break;
            }
            // The custom messages handled above also pass on to default processing.
            base.WndProc(ref m);
        }

        private void InitializeRegMon()
        {
            try
            {
                //start regmon for machine (hklm) and not user (hkcu)
                this.regMon = new RegistryMonitor(RegistryHive.LocalMachine, UninstallKeyPath);
                this.regMon.Error += new System.IO.ErrorEventHandler(this.regMon_Error);
                this.regMon.RegChanged += new EventHandler(this.regMon_RegChanged);
                this.regMon.RegChangeNotifyFilter = RegChangeNotifyFilter.Value;
                this.regMon.Start();
            }
            catch (Exception ex)
            {
                qualeliaLogger.LogFormat(Level.Exception, Properties.Resources.ErrorUninstallMonitor, ex);
                CloseRegMon();
            }
        }

        private void CloseRegMon()
        {
            try
            {
                if (this.regMon == null)
                    return;
                if (this.regMon.IsMonitoring)
                    this.regMon.Stop();
                // Removal works with new delegate instances because delegate equality compares the
                // target and the method.
                this.regMon.Error -= new System.IO.ErrorEventHandler(this.regMon_Error);
                this.regMon.RegChanged -= new EventHandler(this.regMon_RegChanged);
                this.regMon.Dispose();
            }
            catch (Exception) { }
            // Set even when cleanup throws, so a later call returns at the null check.
            regMon = null;            
        }

        private void regMon_RegChanged(object sender, EventArgs e)
        {
            RegistryKey hklmKey = null;
            RegistryKey uninstKey = null;
            try
            {
                // Explicitly opens the 32-bit registry view of HKLM to read the isBusy flag.
                hklmKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                if (hklmKey != null)
                {
                    uninstKey = hklmKey.OpenSubKey(UninstallKeyPath);
                    if (uninstKey != null)
                    {
                        // isBusy must be a DWORD. Any other type makes the cast throw, and the
                        // exception is logged below.
                        if ((int)uninstKey.GetValue("isBusy", 0) == 1) //closes qualeliaHMICam for installer
                        {
                            qualeliaLogger.Log(Level.Debug, "Uninstall isBusy is set to 1 -> closing garreNix-ScreenCam");
                            IntPtr hWnd = User32.FindWindow(null, WindowName);
                            if (hWnd.ToInt32() != 0)
                            {
                                // Posting queues WM_EXIT for the thread that owns the found
                                // window, where WndProc calls ExitApplication.
                                User32.PostMessage(hWnd, StatusMessageWindow.WM_EXIT, 0, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                qualeliaLogger.LogFormat(Level.Exception, Properties.Resources.ErrorClosingHMICam, ex.Message);
            }
            // Closed after the catch, so both keys are released even when reading throws.
            if (uninstKey != null)
                uninstKey.Close();
            if (hklmKey != null)
                hklmKey.Close();
        }

        private void regMon_Error(object sender, System.IO.ErrorEventArgs e)
        {
            // Monitor errors are only logged; monitoring is not restarted here.
            qualeliaLogger.LogFormat(Level.Exception, Properties.Resources.ErrorUninstallMonitor, e.GetException().Message);
        }
    }
}
