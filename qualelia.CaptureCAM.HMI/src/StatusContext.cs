/*
 * Runs the capture application as a tray icon whose menu, icon and status form follow the state of
 * the camera manager and PDA communication singletons. The constructor sets up logging first, then
 * a hidden message window, the tray menu, and the camera configuration from the registry, starts
 * the managers, and only then builds the status form. Manager status changes are posted as a
 * window message, and the handler for that message calls UpdateMgrStatus. Background workers reach
 * the form only under formlock and through queued requests or BeginInvoke. Exiting hides and
 * closes everything through ExitThreadCore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using qualelia.CaptureCAM.HMI.PDA;
using System.Diagnostics;
using System.IO;
using qualelia.Logging;
using qualelia.Logging.Loggers;
using qualelia.Utility;
using System.ComponentModel;
using qualelia.CaptureCAM.Utility;
using Microsoft.Win32;
using System.Security.Principal;
using System.Security.AccessControl;

namespace qualelia.CaptureCAM.HMI
{
    public class StatusContext : ApplicationContext
    {
        private System.ComponentModel.Container components;
        private NotifyIcon notifyIcon;
        private ToolStripMenuItem menuStart;
        private ToolStripMenuItem menuStop;
        private ContextMenuStrip contextMenu;
        private StatusForm statusForm;
        /// <summary>
        /// Guards statusForm against the thread pool workers and the logger callback, which may run
        /// while ExitThreadCore is clearing it.
        /// </summary>
        private object formlock = new object();

        private List<LogEntry> logEntries;
        private CHMICamManager manager;
        private PdaComm pdaManager;
        private StatusMessageWindow statusMsgWnd;

        private const int basePort = 9700;
        /// <summary>
        /// Name under which AvoidFlickering is data-bound.
        /// </summary>
        public const string AvoidFlickeringPropName = "AvoidFlickering"; //for databind, hence not localized
        private bool _avoidFlickering = true;


        public BindingList<HMICameraInfo> Cameras { get { return manager.Cameras; } }

        public bool HasCameras { get { return manager.Cameras.Count > 0; } }

        /// <summary>
        /// True once the context has exited, also when that happened before its message loop ran.
        /// </summary>
        internal bool HasExited { get; private set; }

        /// <summary>
        /// Logging starts first so that every later step, including the version line, is recorded.
        /// The message window gets its handle before any manager event can post a status message.
        /// </summary>
        public StatusContext(bool bShowForm, bool bToggleAutoStart)
        {
            StartLogging();

            qualeliaLogger.LogFormat(Level.Info, "{0} v{1}", Properties.Resources.AppName, CHMICamInfo.GetVersionString());

            statusMsgWnd = new StatusMessageWindow(this);
            // An empty CreateParams gives an invisible window that exists only to receive
            // messages.
            statusMsgWnd.CreateHandle(new CreateParams());

            components = new System.ComponentModel.Container();
            notifyIcon = new NotifyIcon(components);
            notifyIcon.Text = Properties.Resources.Loading;
            // The tray starts with the stopped icon and the loading text until the first status
            // update replaces them.
            notifyIcon.Icon = StoppedNotifyIcon;

            contextMenu = new ContextMenuStrip();
            menuStart = new ToolStripMenuItem(Properties.Resources.Start, null, OnContextStartClick);
            menuStop = new ToolStripMenuItem(Properties.Resources.Stop, null, OnContextStopClick);

            contextMenu.Items.Add(new ToolStripMenuItem(Properties.Resources.Status, null, OnContextStatusClick));
            contextMenu.Items.Add(new ToolStripSeparator());
            contextMenu.Items.Add(menuStart);
            contextMenu.Items.Add(menuStop);
            contextMenu.Items.Add(new ToolStripSeparator());
            contextMenu.Items.Add(new ToolStripMenuItem(Properties.Resources.Exit, null, OnContextExitClick));
            notifyIcon.ContextMenuStrip = contextMenu;
            notifyIcon.DoubleClick += OnIconDoubleClick;
            notifyIcon.Visible = true;

            manager = CHMICamManager.Instance;
            manager.NotifyChange += OnStatusChanged;
            pdaManager = PdaComm.Instance;

            //load from registry might display a message box (if old xml is found)
            //so load BEFORE statusform creation to avoid invokes
            List<HMICameraInfo> startCameras;
            RegistryHelper.LoadFromRegistry(out startCameras);
            // With no saved cameras on a first run, one default camera is created and saved
            // synchronously; otherwise the loaded list is saved and configured on a thread pool
            // worker.
            if (startCameras.Count == 0 && RegistryHelper.IsFirstRun()) 
            {
                AddCamera();
                ApplyCameras();
            }
            else
            {
                ApplyCaptureInfo(startCameras);
            }

            StartManagers();
            // True in the instance launched elevated by ToggleAutoStart, so the toggle happens
            // once administrator rights are held.
            if (bToggleAutoStart)
                ToggleAutoStart();

            // Built after the managers start, so the Resize and FormClosing handlers are attached
            // only once the form exists.
            statusForm = new StatusForm(this);
            statusForm.Resize += OnStatusFormResize;
            statusForm.FormClosing += OnStatusFormClosing;
            if (bShowForm)
                ShowForm();
        }

        /// <summary>
        /// The manager may raise this event off the UI thread, so the status goes out as a posted
        /// window message instead of touching controls here.
        /// </summary>
        private void OnStatusChanged(object sender, NotifyChangeEventArgs e)
        {
            SendUpdateMgrStatus(e.Status, e.UpdateCameraInfoes);
        }

        public List<HMICameraInfo> GetCameras()
        {
            return manager.GetCameras();
        }

        /// <summary>
        /// The event is unhooked even when disposing is false. The component container owns the
        /// notify icon, so disposing it removes the tray icon.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            manager.NotifyChange -= OnStatusChanged;
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                components = null;
                manager?.CleanUp();
            }
        }

        /// <summary>
        /// The form is detached and closed under formlock and statusForm is set to null, so later
        /// worker callbacks see null and skip the form. The handlers are removed first so that
        /// closing does not trigger the minimize-instead-of-close logic.
        /// </summary>
        protected override void ExitThreadCore()
        {
            lock (formlock)
            {
                if (statusForm != null)
                {
                    statusForm.FormClosing -= OnStatusFormClosing;
                    statusForm.Resize -= OnStatusFormResize;
                    statusForm.SafeClose();
                    statusForm = null;
                }
            }
            if(statusMsgWnd != null)
            {
                statusMsgWnd.DestroyHandle();
                statusMsgWnd = null;
            }
            notifyIcon.Visible = false;
            StopLogging();
            // Set before the base call so it is already true if exit happens before the message
            // loop runs.
            HasExited = true;
            base.ExitThreadCore();
        }

        public static bool IsRunAsAdmin
        {
            get
            {
                // Windows major versions below 6 have no UAC, so the process is treated as
                // administrator there.
                if (System.Environment.OSVersion.Version.Major < 6)
                    return true;

                return (new WindowsPrincipal(WindowsIdentity.GetCurrent())).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// With administrator rights the registry flag is flipped in place. Otherwise the
        /// executable is relaunched with the runas verb, passing the show and toggle arguments and
        /// the current language, and this instance exits. Returns false if the registry write fails
        /// or the elevated start is refused or fails.
        /// </summary>
        public bool ToggleAutoStart()
        {
            bool bAutoStart = RegistryHelper.GetAutoStart();
            if (IsRunAsAdmin)
            {
                if (!RegistryHelper.SetAutoStart(!bAutoStart))
                {
                    ShowMessage(Properties.Resources.ErrorRegAccess, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            else
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = true;
                startInfo.ErrorDialog = true;
                startInfo.WorkingDirectory = Path.GetDirectoryName(Application.ExecutablePath);
                startInfo.FileName = Application.ExecutablePath;
                startInfo.Arguments = " /show /toggle_auto";
                if(Program.SelectedLanguage != "")
                    startInfo.Arguments += " /lang:" + Program.SelectedLanguage;
                startInfo.Verb = "runas";
                try
                {
                    // Process.Start with runas throws when the user declines the UAC prompt, which
                    // lands in the catch below and keeps this instance running.
                    Process.Start(startInfo);
                    ExitApplication();
                }
                catch
                {
                    ShowMessage(Properties.Resources.UACText, Properties.Resources.UACCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            return true;
        }

        private void ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            try
            {
                MessageBox.Show(statusMsgWnd, text, caption, buttons, icon);
            }
            catch (InvalidCastException)
            {
                // Mono takes only a Control as owner.
                MessageBox.Show(text, caption, buttons, icon);
            }
        }

        public List<LogEntry> LogData { get { return logEntries; } }

        /// <summary>
        /// Log entries go to an in-memory grid logger at every level for the status form, and to a
        /// buffered file at Debug level when that file can be created. A failed file logger falls
        /// back to the grid alone. If opening the final logger throws, the global logger is
        /// cleared, but logEntries still points at the grid's list.
        /// </summary>
        private void StartLogging()
        {
            string logPath = ClientPath.GetAbsolutePath("Log");
            string path = Path.Combine(logPath, String.Format("{0}.txt", Properties.Resources.AppName));

            try
            {
                // The previous log is rotated before the new file logger opens it. Any failure is
                // ignored so that logging still starts.
                FileBackup.Backup(path, logPath, Properties.Resources.AppName, 10, 20);
            }
            catch { }

            GridLogger gridLogger = new GridLogger(50);
            gridLogger.EventFormatter = new qualelia.Logging.EventFormatters.PatternEventFormatter("{ts} [{ln}][{ti}:{tn}] {msg}");
            gridLogger.IsBufferingEnabled = false;
            gridLogger.IsContextEnabled = true;
            gridLogger.Level = Level.All;

            FileLogger fileLogger = null;
            try
            {
                fileLogger = Logger.CreateFileLogger(path, "{ts} [{ln}][{ti}:{tn}] {msg}");
                // Header written into the file log each day.
                fileLogger.DailyString = String.Format("{0} v{1}\r\n", Properties.Resources.AppName, CHMICamInfo.GetVersionString());
                fileLogger.IsBufferingEnabled = true;
                fileLogger.AutoFlushInterval = 1000;
                fileLogger.IsContextEnabled = true;
                fileLogger.Level = Level.Debug;
            }
            catch
            {
                fileLogger = null;
            }

            Logger finalLogger;
            if (fileLogger != null)
            {
                finalLogger = Logger.CreateCompositeLogger(gridLogger, fileLogger);
            }
            else
            {
                finalLogger = gridLogger;
            }

            finalLogger.IsBufferingEnabled = false;
            finalLogger.BufferSize = 1000;
            finalLogger.Level = Level.All;
            qualeliaLogger.Logger = finalLogger;
            try
            {
                if (qualeliaLogger.Logger != null)
                    qualeliaLogger.Logger.Open();
            }
            catch (Exception)
            {
                qualeliaLogger.Logger = null;
            }

            // The form binds to this list. ItemAdded only queues a grid refresh.
            this.logEntries = gridLogger.Entries;
            gridLogger.ItemAdded += OnLogEntryAdded;
        }

        /// <summary>
        /// Can fire on any logging thread, so the form is not touched directly. A refresh request
        /// is queued under formlock and skipped once the form has been cleared on exit.
        /// </summary>
        private void OnLogEntryAdded(object sender, EventArgs e)
        {
            lock (formlock)
            {
                if (statusForm != null)
                    statusForm.RegisterRequest(StatusForm.FormRequest.RefreshLogGrid);
            }
        }

        private void StopLogging()
        {
            if (qualeliaLogger.Logger != null)
            {
                qualeliaLogger.Logger.Close();
                qualeliaLogger.Logger = null;
            }
        }

        #region Status Formulier
        /// <summary>
        /// Brings the hidden or minimized form back: restores it, refreshes its status from the
        /// manager, puts it in the taskbar and activates it. Exceptions are logged rather than
        /// thrown, because this runs from tray events.
        /// </summary>
        public void ShowForm()
        {
            try
            {
                lock (formlock)
                {
                    if (statusForm != null)
                    {
                        statusForm.WindowState = FormWindowState.Normal;
                        if (manager != null)
                            statusForm.UpdateStatus(manager.Status);

                        statusForm.ShowInTaskbar = true;
                        statusForm.Visible = true;

                        statusForm.Activate();
                    }
                }
            }
            catch (Exception ex)
            {
                qualeliaLogger.Log(ex);
            }
        }
        private void OnStatusFormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing a normal or maximized window only minimizes it, and the Resize handler then
            // hides it into the tray, so the form lives until exit.
            if (statusForm.WindowState != FormWindowState.Minimized)
            {
                statusForm.WindowState = FormWindowState.Minimized;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Minimizing hides the form and removes its taskbar entry, so it lives only behind the
        /// tray icon until ShowForm restores it.
        /// </summary>
        private void OnStatusFormResize(object sender, EventArgs e)
        {
            if (statusForm.WindowState == FormWindowState.Minimized)
            {
                statusForm.ShowInTaskbar = false;
                statusForm.Visible = false;
            }
        }

        private void OnContextStatusClick(object sender, EventArgs e)
        {
            ShowForm();
        }
        #endregion

        #region Context Menu
        private void OnContextStartClick(object sender, EventArgs e)
        {
            StartManagers();
        }

        private void OnContextStopClick(object sender, EventArgs e)
        {
            // Stops fully and asynchronously so the tray menu does not block while the managers
            // shut down.
            StopManagers(true, true);
        }

        private void OnContextExitClick(object sender, EventArgs e)
        {
            ExitApplication();
        }

        /// <summary>
        /// Status updates can come from other threads, so the call is re-run on the menu's UI
        /// thread through Invoke. Start is enabled only when stopped. Stop is enabled only in
        /// Error, Waiting or Recording, so both are disabled in Stopping.
        /// </summary>
        private void UpdateContextMenu(ManagerStatus status)
        {
            if (contextMenu.InvokeRequired)
            {
                contextMenu.Invoke(new Action<ManagerStatus>(UpdateContextMenu), new object[] { status });
                return;
            }

            menuStart.Enabled = (status == ManagerStatus.Stopped);
            menuStop.Enabled = (status == ManagerStatus.Error || status == ManagerStatus.Waiting || status == ManagerStatus.Recording);
        }
        #endregion

        private void OnIconDoubleClick(object sender, EventArgs e)
        {
            ShowForm();
        }

        #region Start/Close managers
        /// <summary>
        /// Full-size icons are internal for use elsewhere. The private copies are scaled to the
        /// system small-icon size for the tray.
        /// </summary>
        internal static Icon RunningIcon = Properties.Resources.garrenix_screencam_start;
        static Icon RunningNotifyIcon = new Icon(RunningIcon, SystemInformation.SmallIconSize);
        internal static Icon StoppedIcon = Properties.Resources.garrenix_screencam_stop;
        static Icon StoppedNotifyIcon = new Icon(StoppedIcon, SystemInformation.SmallIconSize);
        internal static Icon ErrorIcon = Properties.Resources.garrenix_screencam_dc;
        static Icon ErrorNotifyIcon = new Icon(ErrorIcon, SystemInformation.SmallIconSize);

        /// <summary>
        /// A failure to start the PDA link is logged but does not affect the result. The returned
        /// value reflects only whether the camera manager initialized on the port stored in the
        /// registry.
        /// </summary>
        public bool StartManagers()
        {
            bool bSuccess = false;

            if (RegistryHelper.GetEnablePda())
            {
                if (!pdaManager.Start())
                    qualeliaLogger.Log(Level.Exception, Properties.Resources.ErrorPdaCommStartFailed);
            }

            int nPortnr = RegistryHelper.GetPortNr();
            bSuccess = manager.Initialize(nPortnr);

            if (bSuccess)
            {
                qualeliaLogger.Log(Properties.Resources.LogStarted);
            }
            else
            {
                qualeliaLogger.Log(Level.Exception, Properties.Resources.ErrorWCFStartFailed);
            }

            return bSuccess;
        }

        /// <summary>
        /// bFull reaches the worker boxed as the thread pool state object. With bAsync the call
        /// returns at once and the stop message is logged later.
        /// </summary>
        public void StopManagers(bool bFull, bool bAsync)
        {
            if (bAsync)
                ThreadPool.QueueUserWorkItem(WorkerStopManager, bFull);
            else
                WorkerStopManager(bFull);
        }

        /// <summary>
        /// PDA communication is stopped before the camera manager is deinitialized.
        /// </summary>
        private void WorkerStopManager(object state)
        {
            pdaManager.Stop();

            manager.Deinitialize((bool)state);
            qualeliaLogger.Log(Properties.Resources.LogStopped);
        }

        #endregion

        /// <summary>
        /// The camera list returned by the manager after removal is written back, so the registry
        /// matches the manager.
        /// </summary>
        public void RemoveCamId(int id)
        {
            RegistryHelper.SaveToRegistry(manager.RemoveCamera(id));                    
        }

        /// <summary>
        /// Runs on a thread pool worker, so the caller returns before saving and configuration
        /// finish. The form's wait cursor is cleared by a request when the worker ends.
        /// </summary>
        public void ApplyCaptureInfo(List<HMICameraInfo> newConfig)
        {
            ThreadPool.QueueUserWorkItem(WorkerApplyCaptureInfo, newConfig);
        }

        /// <summary>
        /// Picks the lowest data port from 9700 upward that no camera uses. HashSet.Add returns
        /// false for a port already present. Example: cameras on 9700 and 9701 make 9700 and 9701
        /// fail, and 9702 is chosen. If the search passes 65535 it falls back to 9700. The name
        /// number is the current camera count plus one, so two cameras give the number 3.
        /// </summary>
        public int AddCamera()
        {
            HashSet<int> usedPortNrs = new HashSet<int>();
            var camList = GetCameras();
            foreach (var camera in camList)
                usedPortNrs.Add(camera.DataPort);
            int port = basePort;
            while(!usedPortNrs.Add(port))
            {
                ++port;
                if (port > 65535)
                {
                    port = basePort;
                    break;
                }
            }
            return manager.AddCamera(string.Format(Properties.Resources.ScreenCam, camList.Count + 1), port);
        }

        public void ApplyCameras()
        {
            RegistryHelper.SaveToRegistry(manager.ApplyCameras());
        }

        /// <summary>
        /// The list is saved to the registry before the manager configures the cameras. A state
        /// that is not a camera list is ignored. Each configured camera is handed to
        /// AddCamToDataSource.
        /// </summary>
        private void WorkerApplyCaptureInfo(object state)
        {
            List<HMICameraInfo> cameras = state as List<HMICameraInfo>;
            if (cameras == null)
                return;

            RegistryHelper.SaveToRegistry(cameras);

            manager.ConfigureCameras(cameras, RegistryHelper.GetDisableAero(), AddCamToDataSource);

            lock (formlock)
            {
                if (statusForm != null)
                {
                    statusForm.RegisterRequest(StatusForm.FormRequest.DisableWaitCursor);
                }
            }
        }

        /// <summary>
        /// Once the form has a handle, the bound list may only change on the UI thread, so the add
        /// is queued with BeginInvoke. BeginInvoke does not wait, so this worker never blocks on
        /// the UI thread while it holds formlock. Before a handle exists, or with no form, the list
        /// is changed directly.
        /// </summary>
        private void AddCamToDataSource(BindingList<HMICameraInfo> ds, HMICameraInfo cam)
        {
            lock (formlock)
            {
                if (statusForm != null)
                {
                    if (statusForm.IsHandleCreated)
                        statusForm.BeginInvoke(new Action<BindingList<HMICameraInfo>, HMICameraInfo>((lst, inf) => { lst.Add(inf); }), ds, cam);
                    else
                        ds.Add(cam);
                }
                else
                {
                    ds.Add(cam);
                }
            }
        }

        public void OnDisplayChange()
        {
            manager.OnDisplayChange();
        }

        /// <summary>
        /// The stop is queued to a worker and ExitThread runs at once, so shutdown of the managers
        /// may still be in progress when ExitThreadCore closes the form and logging.
        /// </summary>
        public void ExitApplication()
        {
            pdaManager.Stop();
            StopManagers(true, true);
            ExitThread();
        }

        /// <summary>
        /// Receives the status as an integer and casts it back to ManagerStatus. refreshDataGrid
        /// queues a camera grid refresh on the form.
        /// </summary>
        public void UpdateMgrStatus(int iStatus, bool refreshDataGrid)
        {
            ManagerStatus status = (ManagerStatus)iStatus;
            UpdateContextMenu(status);
            UpdateIcon(status);
            if (statusForm != null)
            {
                statusForm.UpdateStatus(status);
                if (refreshDataGrid)
                {
                    statusForm.RegisterRequest(StatusForm.FormRequest.RefreshCamGrid);
                }
            }
        }
        /// <summary>
        /// Waiting and Recording share the running icon, and Stopping uses the stopped icon with
        /// its own text. A status not listed here leaves the tray unchanged.
        /// </summary>
        private void UpdateIcon(ManagerStatus status)
        {
            if(status == ManagerStatus.Stopped)
            {
                notifyIcon.Text = Properties.Resources.Stopped;
                notifyIcon.Icon = StoppedNotifyIcon;
            }
            else if(status == ManagerStatus.Waiting)
            {
                notifyIcon.Text = Properties.Resources.Waiting;
                notifyIcon.Icon = RunningNotifyIcon;
            }
            else if(status == ManagerStatus.Recording)
            {
                notifyIcon.Text = Properties.Resources.Recording;
                notifyIcon.Icon = RunningNotifyIcon;
            }
            else if(status == ManagerStatus.Stopping)
            {
                notifyIcon.Text = Properties.Resources.Stopping;
                notifyIcon.Icon = StoppedNotifyIcon;
            }
            else if (status == ManagerStatus.Error)
            {
                notifyIcon.Text = Properties.Resources.Error;
                notifyIcon.Icon = ErrorNotifyIcon;
            }
        }

        /// <summary>
        /// The manager is told only when the value actually changes, so repeated bindings with the
        /// same value cost nothing.
        /// </summary>
        public bool AvoidFlickering
        {
            get
            {
                return _avoidFlickering;
            }
            set
            {
                if(_avoidFlickering != value)
                {
                    _avoidFlickering = value;
                    manager.UpdateRastorOperationCode(value);
                }
            }
        }

        /// <summary>
        /// Packs the status into the upper 16 bits and the refresh flag into bit 0. Example: a
        /// status with numeric value 2 and refresh true gives 0x20001. The value is broadcast as
        /// the message's last parameter, and the first parameter is zero.
        /// </summary>
        public static void SendUpdateMgrStatus(ManagerStatus status, bool bRefresh)
        {
            int wParam = (int) status << 16 | (bRefresh ? 1 : 0);
            Messager.PostMessage(StatusMessageWindow.HWND_BROADCAST,
                                 StatusMessageWindow.WM_UPDATE_MGR_STATUS,
                                 IntPtr.Zero, new IntPtr(wParam));
        }
    }
}
