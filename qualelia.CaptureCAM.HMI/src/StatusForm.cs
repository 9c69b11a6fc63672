/*
 * Shows and controls the capture service in a window with three tabs. The General tab holds the
 * manager status, start and stop buttons, the port and a camera grid. The PDA tab holds the link
 * settings and its live connections, and the third tab shows the event log. Settings are read from
 * RegistryHelper and written back when the user changes them, while cameras, log entries and start
 * or stop commands go through the StatusContext passed to the constructor. Background threads
 * reach the UI through UpdateStatus and SafeClose, which marshal with Invoke, or by queueing
 * FormRequest values that a 500 ms timer handles on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraBars.Navigation;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using qualelia.CaptureCAM.HMI.PDA;
using qualelia.CaptureCAM.Utility;
using qualelia.CaptureCAM.Utility.Controls;
using qualelia.Logging;

namespace qualelia.CaptureCAM.HMI
{
    /// <summary>
    /// Summary description for StatusForm.
    /// </summary>
    public class StatusForm : BaseQualeliaDxForm
    {
        /// <summary>
        /// While true, OnAutoStartChanged and OnAeroChanged ignore CheckedChanged events. Code sets
        /// it around every programmatic change to those checkboxes, so loading or reverting a value
        /// is not treated as a user action.
        /// </summary>
        bool bIgnoreCheckChanged;

        /// <summary>
        /// Request types of user interface background threads 
        /// who want to call into the main thread.
        /// </summary>
        public enum FormRequest
        {
            /// <summary>
            /// Each value is acted on in the switch of TmrRequestTimer_Tick. A value that the
            /// switch does not list would be taken off the queue and ignored.
            /// </summary>
            RefreshLogGrid = 0,
            RefreshCamGrid,
            DisableWaitCursor,
        }

        /// <summary>
        /// The shared context supplies the camera list, the log list and the manager start, stop
        /// and apply operations that the handlers call.
        /// </summary>
        private StatusContext parent;
        /// <summary>
        /// Indexed by the numeric log level of an entry, so the order of the entries decides which
        /// level gets which icon.
        /// </summary>
        private Image[] logLevelImages;
        private List<LogEntry> logData;
        /// <summary>
        /// The last status passed to UpdateStatus. StopHmiManager reads it to decide whether
        /// recording cameras need the user's confirmation.
        /// </summary>
        private ManagerStatus hmiMgrStatus = ManagerStatus.Stopped;
        /// <summary>
        /// Tells OnDiagTimerTick whether to start diagTimer again. UpdateStatus sets it, so a
        /// status change away from Recording ends the refresh loop after the current tick.
        /// </summary>
        private bool bRestartTimer;

        /// <summary>
        /// These fonts are static so that every cell-style call on every instance reuses the same
        /// objects instead of creating a font per painted cell.
        /// </summary>
        private static Font NormalCellFont = new Font("Tahoma", 8.25f);
        private static Font NormalDirtyCellFont = new Font("Tahoma", 8.25f, FontStyle.Italic);
        private static Font RecordingCellFont = new Font("Tahoma", 8.25f, FontStyle.Bold);
        private static Font RecordingDirtyCellFont = new Font("Tahoma", 8.25f, FontStyle.Bold | FontStyle.Italic);
        private static Font NotAppliedCellFont = new Font("Tahoma", 7.5f, FontStyle.Italic);

        /// <summary>
        /// The designed height of the avoid-flickering layout item. ShowDebugOptions(true) restores
        /// this value after the item has been collapsed to 0.
        /// </summary>
        private int layoutAvFlashHeight;
        /// <summary>
        /// True while a cell editor is open in the camera grid. The ShowingEditor and HiddenEditor
        /// handlers maintain it, and OnDiagTimerTick reads it.
        /// </summary>
        private bool bInEditMode;
        /// <summary>
        /// Set once by Dispose and never cleared. RegisterRequest and the request timer check it so
        /// they stop after disposal.
        /// </summary>
        private bool bDisposed;

        /// <summary>
        /// Pending UI requests from background threads, with at most one entry per value. Every
        /// access happens under requestLock.
        /// </summary>
        private List<FormRequest> _requests = new List<FormRequest>();
        /// <summary>
        /// Lets the timer tick return early without taking the lock when nothing is queued.
        /// </summary>
        private bool bHasRequests;
        /// <summary>
        /// Created in the constructor and not in components, so Dispose stops, unhooks and disposes
        /// it itself.
        /// </summary>
        private Timer tmrRequestTimer;
        /// <summary>
        /// The plain list that blPdaConns wraps. Items added or removed through either one are seen
        /// by both.
        /// </summary>
        private List<PdaConnStats> pdaConns;
        private BindingList<PdaConnStats> blPdaConns;
        /// <summary>
        /// Guards _requests and bHasRequests, and the teardown of tmrRequestTimer in Dispose.
        /// </summary>
        private object requestLock = new object();

        /// <summary>
        /// Owns diagTimer and connTimer, which are created with it in InitializeComponent and
        /// disposed with it in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TabPane tabControlMain;
        private TabNavigationPage tabGeneral;
        private DevExpress.XtraEditors.GroupControl gbCameraList;
        private GridControl gridCameras;
        private DevExpress.XtraEditors.GroupControl gbStatus;
        private DevExpress.XtraEditors.LabelControl lbServiceStatus;
        private DevExpress.XtraEditors.SpinEdit numPortNr;
        private DevExpress.XtraEditors.SimpleButton btnStop;
        private DevExpress.XtraEditors.SimpleButton btnStart;
        private DevExpress.XtraEditors.LabelControl lbPort;
        private TabNavigationPage tabLog;
        private GridControl gridLog;
        private GridView viewLog;
        private GridColumn colLogLevel;
        private GridColumn colLogStamp;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit stampEditLog;
        private GridColumn colLogMessage;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit memoEditLog;
        private DevExpress.XtraEditors.SimpleButton btnAdd;
        private DevExpress.XtraEditors.SimpleButton btnApply;
        private DevExpress.XtraEditors.SimpleButton btnRemove;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repItemPortEdit;
        private CheckEditEx ckDisableAero;
        private BandedGridView viewCameras;
        private BandedGridColumn colCamName;
        private BandedGridColumn colPortNr;
        private BandedGridColumn colStatus;
        private BandedGridColumn colCCServer;
        private BandedGridColumn colSize;
        private BandedGridColumn colOffset;
        private BandedGridColumn colFramerateAct;
        private BandedGridColumn colFramerateConf;
        /// <summary>
        /// Ticks every 1000 ms into OnDiagTimerTick. UpdateStatus enables it for the Recording
        /// status and disables it for every other listed status.
        /// </summary>
        private Timer diagTimer;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraLayout.LayoutControl layoutControl2;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemControlAero;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem11;
        private DevExpress.XtraEditors.CheckEdit ckAvoidFlickering;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemAvoidFlashing;
        private GridBand gridBand1;
        private GridBand gridBand2;
        private GridBand gridBand3;
        private GridBand gridBand4;
        private GridBand gridBand5;
        private TabNavigationPage tabPda;
        private DevExpress.XtraEditors.GroupControl grpPdaConfig;
        private DevExpress.XtraLayout.LayoutControl layoutControl3;
        private DevExpress.XtraEditors.CheckEdit ckEnablePda;
        private DevExpress.XtraEditors.SpinEdit numPdaPort;
        private DevExpress.XtraEditors.LabelControl lblPdaPort;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem12;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem13;
        private DevExpress.XtraEditors.GroupControl grpPdaConnections;
        private GridControl gridPdaConnections;
        private GridView gridViewPdaConnections;
        private DevExpress.XtraEditors.SimpleButton btnPdaApply;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem14;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem5;
        private CheckEditEx ckAutoStart;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private GridColumn colAddress;
        private GridColumn colPort;
        private GridColumn colSamplePeriod;
        private GridColumn colDropped;
        /// <summary>
        /// Ticks every 500 ms into OnConnTimerTick to sync the PDA connection grid with PdaComm.
        /// </summary>
        private Timer connTimer;
        private GridColumn colSent;

        /// <summary>
        /// The order here matters. InitializeComponent must run before any control is used, and the
        /// suppress flag must be set before the registry values fill the checkboxes. The camera
        /// grid's data source and sort order are set only after the status and option layout are
        /// prepared.
        /// </summary>
        public StatusForm(StatusContext context)
        {
            // Suppress OnAutoStartChanged and OnAeroChanged while the checkboxes are filled from
            // the registry, so loading them is not treated as a user change.
            bIgnoreCheckChanged = true;
            InitializeComponent();
            // Seven slots, so any level of 6 or above falls on the last image once it is capped in
            // gridLogger_CustomDrawCell.
            logLevelImages = new Image[]
            {
                null,null,null,null,
                Properties.Resources.img_info,
                Properties.Resources.img_warning,
                Properties.Resources.img_error
            };
            // The window title combines the application name with the version string, for example
            // "AppName v1.2" if those are the two values.
            Text = String.Format("{0} v{1}", Properties.Resources.AppName, CHMICamInfo.GetVersionString());
            parent = context;

            tabGeneral.Caption = Properties.Resources.Tabs_General;
            tabPda.Caption = Properties.Resources.Tabs_Pda;
            tabLog.Caption = Properties.Resources.Tabs_Log;
            tabGeneral.PageText = Properties.Resources.Tabs_General;
            tabPda.PageText = Properties.Resources.Tabs_Pda;
            tabLog.PageText = Properties.Resources.Tabs_Log;

            pdaConns = new List<PdaConnStats>();
            // The binding list lets the grid learn about rows that OnConnTimerTick adds and
            // removes, while pdaConns stays readable as a plain list.
            blPdaConns = new BindingList<PdaConnStats>(pdaConns);
            gridPdaConnections.DataSource = blPdaConns;

            // numPortNr has no change handler, so this value only takes effect when the user
            // presses Start, which writes it back to the registry.
            numPortNr.Value = RegistryHelper.GetPortNr();
            ckAutoStart.Checked = RegistryHelper.GetAutoStart();
            numPdaPort.Value = RegistryHelper.GetPdaPortNr();
            ckEnablePda.Checked = RegistryHelper.GetEnablePda();
            // Connection stats are polled only when the link is enabled.
            if (ckEnablePda.Checked)
            {
                connTimer.Start();
            }
            // Setting numPdaPort and ckEnablePda above fires PDAConfig_ValueChanged, so the Apply
            // button is turned off again afterwards.
            btnPdaApply.Enabled = false;

            // Sets the Stopped label, icon and buttons and turns diagTimer off before the form is
            // first shown.
            UpdateStatus(ManagerStatus.Stopped);

            // The list is shared with the context. Adding entries does not redraw the grid; that
            // happens through a RefreshLogGrid request.
            logData = parent.LogData;
            gridLog.DataSource = logData;

            //Show a shield icon on the autostart checkbox if the program is not "Run as administrator"
            if (!StatusContext.IsRunAsAdmin)
            {
                ckAutoStart.Image = Properties.Resources.img_shield;
            }
            bIgnoreCheckChanged = false;

            //enable aero check box if OS supports it
            if (!CHMICamInfo.IsVistaOrWin7())
            {
                // The height is also set to 0 so the hidden item leaves no gap in the layout.
                layoutItemControlAero.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                layoutItemControlAero.Height = 0;
            }

            // Save the designed height before ShowDebugOptions sets it to 0, so showing the option
            // again can restore it.
            layoutAvFlashHeight = layoutItemAvoidFlashing.Height;
            // The option is hidden at startup and only appears when the General tab is chosen with
            // Shift held.
            ShowDebugOptions(false);

            // Two-way binding with OnPropertyChanged, so each click on the checkbox is written to
            // parent.AvoidFlickering at once, without any Apply step.
            ckAvoidFlickering.DataBindings.Add("Checked", parent, "AvoidFlickering", false,
                                               DataSourceUpdateMode.OnPropertyChanged);
            // This runs after the suppress flag is cleared, so it fires OnAeroChanged. The status
            // is Stopped here, so StopHmiManager returns true and the value just read is written
            // back.
            ckDisableAero.Checked = RegistryHelper.GetDisableAero();

            //Initial cameralist is based on the registry cameralist
            gridCameras.DataSource = parent.Cameras;
            // Sorting makes view row handles differ from list indexes. This is why the camera
            // handlers go through GetDataSourceRowIndex.
            colCamName.SortOrder = ColumnSortOrder.Ascending;

            // The interval is 500 ms, which sets the largest delay between RegisterRequest and the
            // matching grid refresh.
            tmrRequestTimer = new Timer();
            tmrRequestTimer.Interval = 500;
            tmrRequestTimer.Tick += new EventHandler(TmrRequestTimer_Tick);
            tmrRequestTimer.Enabled = true;
        }

        /// <summary>
        /// Background threads call this to queue work for the UI thread. The queue is drained by
        /// TmrRequestTimer_Tick every 500 ms.
        /// </summary>
        public void RegisterRequest(FormRequest request)
        {
            lock (requestLock)
            {
                // Requests that arrive after Dispose are dropped, so nothing touches disposed
                // controls.
                if (bDisposed)
                    return;
                // Repeated requests for the same refresh collapse into one entry until the next
                // tick.
                if (!_requests.Contains(request))
                    _requests.Add(request);
                // Set even when the request was already queued. The flag only tells the next tick
                // that the queue is non-empty.
                bHasRequests = true;
            }
        }
        private void TmrRequestTimer_Tick(object sender, EventArgs e)
        {
            // This flag is read without the lock. A request set just after this check is picked up
            // on the next tick, at most 500 ms later.
            if (bDisposed || !bHasRequests) return;

            // The timer is paused while requests are handled, so a slow refresh cannot cause a
            // second tick to run the same work again.
            tmrRequestTimer.Enabled = false;
            try
            {
                FormRequest[] tempRequests = null;
                lock (requestLock)
                {
                    // Copy and clear the queue under the lock, so the grid refreshes run outside
                    // it and background threads calling RegisterRequest are never held up by UI
                    // work.
                    tempRequests = _requests.ToArray();
                    _requests.Clear();
                    bHasRequests = false;
                }

                if (tempRequests != null && tempRequests.Length > 0)
                {
                    for (var i = 0; i < tempRequests.Length; i++)
                    {
                        // Requests run in the order they were first queued in this batch. Each
                        // kind runs at most once per tick because duplicates were dropped when
                        // queued.
                        switch (tempRequests[i])
                        {
                            case FormRequest.RefreshLogGrid:
                                gridLog.RefreshDataSource();
                                break;
                            case FormRequest.RefreshCamGrid:
                                gridCameras.RefreshDataSource();
                                break;
                            case FormRequest.DisableWaitCursor:
                                //Reset wait cursor.
                                Cursor = Cursors.Default;
                                break;
                        }
                    }
                }
            }
            finally
            {
                // Restart only while the form is alive, because Dispose sets tmrRequestTimer to
                // null.
                if (!bDisposed)
                    tmrRequestTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Keeps the remove button in step with the grid focus and the camera list. It is called on
        /// focus changes and after a camera is removed.
        /// </summary>
        private void UpdateButtons()
        {
            //Delete button needs a row selected.
            int viewIndex = viewCameras.FocusedRowHandle;
            // A negative handle means no data row has focus.
            if (viewIndex < 0)
            {
                btnRemove.Enabled = false;
                return;
            }
            //Delete button needs a camera in the list.
            btnRemove.Enabled = parent.HasCameras;
        }

        /// <summary>
        /// Returns false only when cameras are recording and the user declines to stop them. In
        /// every other case the caller may go ahead.
        /// </summary>
        private bool StopHmiManager()
        {
            //Check running cameras
            if (hmiMgrStatus == ManagerStatus.Recording)
            {
                // The names of active cameras are joined with commas for the warning text. For
                // example, with A active, B inactive and C active, camnames becomes "A,C".
                bool runningCameras = false;
                string camnames = "";
                var cameras = parent.GetCameras();
                bool isFirst = true;
                foreach (var camera in cameras)
                {
                    if (camera.Active)
                    {
                        runningCameras = true;
                        if (!isFirst)
                            camnames += ",";
                        else
                            isFirst = false;
                        camnames += camera.CameraName;
                    }
                }
                if (runningCameras)
                {
                    // Yes stops all managers before the change goes ahead. No cancels the change.
                    if (DialogResult.Yes == MessageBox.Show(String.Format(Properties.Resources.WarningRunningCams, camnames),
                        Properties.Resources.WarningDuringApply,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning))
                        parent.StopManagers(false, false);
                    else
                        return false;
                }
            }
            return true;
        }

        //Update GUI status based of status of the HMICamManager
        public void UpdateStatus(ManagerStatus status)
        {
            // The field is stored before marshalling, so it holds the new status even on the
            // calling thread.
            hmiMgrStatus = status;
            // Invoke re-enters this same method on the UI thread. There InvokeRequired is false
            // and the switch below runs.
            if (InvokeRequired)
            {
                // Invoke is synchronous, so the background caller waits until the controls show
                // the new status.
                Invoke(new Action<ManagerStatus>(UpdateStatus), new object[] { status });
                return;
            }
            // Writes the status name to the console output.
            Console.WriteLine(status);
            // A status that is not listed below leaves the label, icon, cursor and buttons as they
            // were. bRestartTimer is still recomputed from the timer's current state.
            switch (status)
            {
                case ManagerStatus.Stopped:
                    lbServiceStatus.Text = Properties.Resources.Stopped;
                    lbServiceStatus.BackColor = Color.Red;
                    Icon = StatusContext.StoppedIcon;
                    Cursor = Cursors.Default;
                    btnStart.Enabled = true;
                    btnStop.Enabled = false;
                    diagTimer.Enabled = false;
                    break;
                case ManagerStatus.Waiting:
                    lbServiceStatus.Text = Properties.Resources.Waiting;
                    lbServiceStatus.BackColor = Color.Orange;
                    Icon = StatusContext.RunningIcon;
                    Cursor = Cursors.Default;
                    btnStop.Enabled = true;
                    btnStart.Enabled = false;
                    diagTimer.Enabled = false;
                    break;
                case ManagerStatus.Recording:
                    lbServiceStatus.Text = Properties.Resources.Recording;
                    lbServiceStatus.BackColor = Color.LimeGreen;
                    Icon = StatusContext.RunningIcon;
                    Cursor = Cursors.Default;
                    btnStop.Enabled = true;
                    btnStart.Enabled = false;
                    diagTimer.Enabled = true;
                    break;
                case ManagerStatus.Stopping:
                    lbServiceStatus.Text = Properties.Resources.Stopping;
                    lbServiceStatus.BackColor = Color.Red;
                    Icon = StatusContext.StoppedIcon;
                    Cursor = Cursors.WaitCursor;
                    btnStop.Enabled = false;
                    btnStart.Enabled = false;
                    diagTimer.Enabled = false;
                    break;
                case ManagerStatus.Error:
                    lbServiceStatus.Text = Properties.Resources.Error;
                    lbServiceStatus.BackColor = Color.Red;
                    Icon = StatusContext.ErrorIcon;
                    Cursor = Cursors.Default;
                    btnStop.Enabled = true;
                    btnStart.Enabled = false;
                    diagTimer.Enabled = false;
                    break;
            }
            // Remember whether the diagnostics timer belongs to this status. OnDiagTimerTick stops
            // the timer on each tick, so its Enabled property can no longer tell.
            bRestartTimer = diagTimer.Enabled;
        }


        // Closes the form in a safe way, when called from a background thread
        // Also properly disposes the form
        // should be used when the form is inside a ApplicationContext
        public void SafeClose()
        {
            // The same Invoke re-entry pattern as UpdateStatus, so Close and Dispose always run on
            // the UI thread.
            if (InvokeRequired)
            {
                Invoke(new Action(SafeClose));
                return;
            }
            // Dispose follows Close because, inside an ApplicationContext, closing alone may leave
            // the form's resources alive.
            Close();
            Dispose();
        }

        private void OnStartClick(object sender, EventArgs e)
        {
            //Store link port in registry
            RegistryHelper.SetPortNr((int)numPortNr.Value);
            // The port is saved before the start attempt, so it stays saved even when
            // StartManagers fails and the error box is shown.
            if (!parent.StartManagers())
                MessageBox.Show(Properties.Resources.ErrorWCFStartFailed,
                    Properties.Resources.Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
        }

        private void OnStopClick(object sender, EventArgs e)
        {
            // The button state is not changed here. It follows the statuses that are later
            // reported through UpdateStatus.
            parent.StopManagers(true, true);
        }

        private void OnAutoStartChanged(object sender, EventArgs e)
        {
            // If the autostart change fails, the checkbox is flipped back with the flag set, so
            // the revert does not call ToggleAutoStart again.
            if (!bIgnoreCheckChanged && !parent.ToggleAutoStart())
            {
                bIgnoreCheckChanged = true;
                ckAutoStart.Checked = !ckAutoStart.Checked;
                bIgnoreCheckChanged = false;
            }
        }

        private void OnAeroChanged(object sender, EventArgs e)
        {
            if (!bIgnoreCheckChanged)
            {
                if (!StopHmiManager())
                {
                    //We need to change the checkbox in this case because we do not persist to registry
                    //and need to stay consistent
                    bIgnoreCheckChanged = true;
                    // Flip the box back under the flag so this handler does not run again and the
                    // registry stays unchanged.
                    ckDisableAero.Checked = !ckDisableAero.Checked;
                    bIgnoreCheckChanged = false;
                }
                else
                {
                    RegistryHelper.SetDisableAero(ckDisableAero.Checked);
                }
            }
        }

        private void OnRemoveClick(object sender, EventArgs e)
        {
            // May be negative when no data row is focused. The range check below then rejects the
            // mapped index.
            var viewIndex = viewCameras.FocusedRowHandle;

            // Remove selected items.
            var realRowIndex = viewCameras.GetDataSourceRowIndex(viewIndex);
            // Guard against an index outside the camera list, for example when no row is focused.
            if (realRowIndex >= 0 && parent.Cameras.Count > realRowIndex)
            {
                var camera = parent.Cameras[realRowIndex];
                bool runningCameras = false;

                if (camera.Active)
                {
                    runningCameras = true;
                }
                // A camera that is not active is removed without asking. An active one needs the
                // user to confirm.
                if (!runningCameras ||
                    DialogResult.Yes == MessageBox.Show(String.Format(Properties.Resources.WarningCamRemove, camera.CameraName),
                                                        Properties.Resources.WarningDuringApply,
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Warning))
                {
                    // The camera is removed by its own CameraIndex, not by its position in the
                    // list, so the sorting of the view does not matter here.
                    parent.RemoveCamId(camera.CameraIndex);
                    UpdateButtons();
                }
            }
        }

        private void OnApplyClick(object sender, EventArgs e)
        {
            // Collects each camera's DataPort, so a repeated port is detected in one pass.
            var checkPorts = new HashSet<int>();
            //Gather list of currently running cams
            var cams = parent.GetCameras();

            bool runningCameras = false;
            string camnames = "";
            bool isFirst = true;
            //Check for duplicate ports    
            foreach (var cam in cams)
            {
                // HashSet.Add returns false for a port seen before, so two cameras sharing a data
                // port stop the apply before anything is changed.
                if (!checkPorts.Add(cam.DataPort))
                {
                    MessageBox.Show(Properties.Resources.ErrorDuplicatePorts, Properties.Resources.ErrorDuringApply, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Only cameras that are recording and have unapplied edits are listed in the
                // warning.
                if (cam.Active && cam.Dirty)
                {
                    runningCameras = true;
                    if (!isFirst)
                        camnames += ",";
                    else
                        isFirst = false;
                    camnames += cam.CameraName;
                }
            }
            // Gives up when cameras are recording with unapplied edits and the user does not
            // answer Yes. With no such cameras, the apply goes ahead without asking.
            if (runningCameras &&
                DialogResult.Yes != MessageBox.Show(String.Format(Properties.Resources.WarningRunningCams, camnames),
                        Properties.Resources.WarningDuringApply,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning))
                return;

            // The wait cursor stays until a DisableWaitCursor request is handled, or until
            // UpdateStatus reports a listed status other than Stopping.
            Cursor = Cursors.WaitCursor;
            parent.ApplyCameras();
        }

        private void OnAddClick(object sender, EventArgs e)
        {
            // The list index returned by AddCamera is mapped to its row handle to focus. The editor
            // is then opened on the name cell of that row.
            viewCameras.FocusedRowHandle = viewCameras.GetRowHandle(parent.AddCamera());
            viewCameras.FocusedColumn = colCamName;
            viewCameras.ShowEditor();
        }

        private void OnDiagTimerTick(object sender, EventArgs e)
        {
            // Stop the timer during the refresh so ticks do not pile up. The finally block
            // restarts it only if the status is still Recording.
            diagTimer.Stop();
            try
            {
                // Skip the refresh while a cell editor is open, because refreshing the data source
                // would throw away the value being typed.
                if (!bInEditMode)
                {
                    gridCameras.RefreshDataSource();
                }
            }
            catch (Exception ex)
            {
                qualeliaLogger.Log(ex);
            }
            finally
            {
                if (bRestartTimer)
                {
                    diagTimer.Start();
                }
            }
        }

        /// <summary>
        /// Runs after each change of the focused row, including focus loss, so the remove button
        /// always matches the new focus.
        /// </summary>
        private void OnFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Only switches to the General tab are handled. Changing to the PDA or log tab leaves the
        /// option's visibility as it was.
        /// </summary>
        private void tabControlMain_SelectedPageChanged(object sender, SelectedPageChangedEventArgs e)
        {
            if (e.Page == tabGeneral)
            {
                // Holding Shift while switching to the General tab shows the avoid-flickering
                // option. Any other switch to that tab hides it.
                if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                    ShowDebugOptions(true);
                else
                    ShowDebugOptions(false);
            }
        }

        /// <summary>
        /// Visibility alone would leave a gap in the layout, so the height is also switched between
        /// 0 and the saved height.
        /// </summary>
        private void ShowDebugOptions(bool bShow)
        {
            layoutItemAvoidFlashing.Visibility = bShow ? DevExpress.XtraLayout.Utils.LayoutVisibility.Always : DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            layoutItemAvoidFlashing.Height = bShow ? layoutAvFlashHeight : 0;
        }

        /// <summary>
        /// Called for each cell while the camera grid paints. The row handle is mapped to the list
        /// index before the camera is read.
        /// </summary>
        private void viewCameras_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            var realRowIndex = viewCameras.GetDataSourceRowIndex(e.RowHandle);
            if (realRowIndex >= 0 && parent.Cameras.Count > realRowIndex)
            {
                var camera = parent.Cameras[realRowIndex];
                // Cameras that are not applied show in small orange italics. Recording cameras
                // show in green bold. Italics mark unapplied edits.
                if (camera.IsApplied)
                {
                    if (camera.Active)
                    {
                        // For example, a recording camera with unapplied edits is drawn bold,
                        // italic and green, and without such edits it is drawn bold and green.
                        e.Appearance.Font = camera.Dirty ? RecordingDirtyCellFont : RecordingCellFont;
                        e.Appearance.ForeColor = Color.Green;
                    }
                    else
                    {
                        e.Appearance.Font = camera.Dirty ? NormalDirtyCellFont : NormalCellFont;
                        e.Appearance.ForeColor = Color.Black;
                    }
                }
                else
                {
                    e.Appearance.Font = NotAppliedCellFont;
                    e.Appearance.ForeColor = Color.Orange;
                }
            }
        }

        /// <summary>
        /// Called when the grid picks an editor for a cell. The styling is applied to the
        /// repository item before the editor opens.
        /// </summary>
        private void viewCameras_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            var realRowIndex = viewCameras.GetDataSourceRowIndex(e.RowHandle);
            if (realRowIndex >= 0 && parent.Cameras.Count > realRowIndex)
            {
                var camera = parent.Cameras[realRowIndex];
                if (camera.IsApplied)
                {
                    // Cell editors use the same not-applied styling as the cells, so an open
                    // editor matches its row.
                    e.RepositoryItem.Appearance.Font = NormalCellFont;
                    e.RepositoryItem.Appearance.ForeColor = Color.Black;
                }
                else
                {
                    e.RepositoryItem.Appearance.Font = NotAppliedCellFont;
                    e.RepositoryItem.Appearance.ForeColor = Color.Orange;
                }
            }
        }

        /// <summary>
        /// Runs for every painted cell in the log grid, but only the level column of data rows is
        /// custom drawn. All other cells are drawn by the grid.
        /// </summary>
        private void gridLogger_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            //overrides loglevel column, draw image
            if (e.Column == colLogLevel && e.RowHandle >= 0 && logData != null)
            {
                // Marking the event handled stops the grid drawing the raw Type number in this
                // column.
                e.Handled = true;
                // The view is sorted by stamp, newest first, so the row handle is mapped to the
                // index in logData before reading it.
                var level = logData[viewLog.GetDataSourceRowIndex(e.RowHandle)].Type;
                // Pick the icon by log level, capped at the last entry. Levels 0 to 3 map to null
                // and get no icon. Level 5 gives the warning image, and level 9 gives Min(9, 6) =
                // 6, the error image.
                var image = logLevelImages[Math.Min(level, logLevelImages.Length - 1)];
                //Skip if no image was present
                if (image != null)
                    e.Graphics.DrawImageUnscaled(image, new Point(e.Bounds.X + (e.Bounds.Width - 16) / 2, e.Bounds.Y));
            }
        }

        /// <summary>
        /// Marks edit mode before the editor appears, so a diagnostic tick that arrives while the
        /// user types skips the grid refresh.
        /// </summary>
        private void viewCameras_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bInEditMode = true;
        }

        /// <summary>
        /// Clears edit mode once the editor closes, so the next diagnostic tick refreshes the grid
        /// again.
        /// </summary>
        private void viewCameras_HiddenEditor(object sender, EventArgs e)
        {
            bInEditMode = false;
        }

        /// <summary>
        /// The flag is set even when disposing is false, so the request timer and RegisterRequest
        /// stop in that case as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Set this before taking the lock, so a tick or RegisterRequest that is already
            // running sees it and stops.
            bDisposed = true;
            if (disposing)
            {
                // Take the same lock as RegisterRequest so the timer is not torn down while a
                // request is being added.
                lock (requestLock)
                {
                    if (tmrRequestTimer != null)
                    {
                        tmrRequestTimer.Enabled = false;
                        tmrRequestTimer.Tick -= TmrRequestTimer_Tick;
                        tmrRequestTimer.Dispose();
                        tmrRequestTimer = null;
                    }
                }
                // Stopping it here keeps the tick handler from running once teardown has begun.
                // The timer itself is disposed with components below.
                connTimer.Stop();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Stops the link, saves both settings, and starts the link again only if it is enabled.
        /// Polling restarts only when the start succeeds, so a failed start leaves an empty
        /// connection grid and a logged error.
        /// </summary>
        private void btnPdaApply_Click(object sender, EventArgs e)
        {
            // Lock the config group while the link restarts, so no edit lands halfway through.
            grpPdaConfig.Enabled = false;
            connTimer.Stop();
            // Clear old rows first, so a link that fails to start does not leave stale statistics
            // on screen.
            blPdaConns.Clear();

            PdaComm pda = PdaComm.Instance;
            // The link is stopped before the new port is saved, and then started again with the
            // stored settings.
            pda.Stop();
            RegistryHelper.SetEnablePda(ckEnablePda.Checked);
            RegistryHelper.SetPdaPortNr((int)numPdaPort.Value);
            // The enable flag is read back from the registry, so the link follows what was
            // persisted.
            if (RegistryHelper.GetEnablePda())
            {
                if (!pda.Start())
                {
                    qualeliaLogger.Log(Level.Exception, Properties.Resources.ErrorPdaCommStartFailed);
                }
                else
                {
                    connTimer.Start();
                }
            }

            grpPdaConfig.Enabled = true;
            // The settings are now applied, so Apply stays off until a value changes again.
            btnPdaApply.Enabled = false;
        }

        /// <summary>
        /// Wired to both the PDA enable checkbox and the PDA port editor, so any change to either
        /// marks the settings as not yet applied.
        /// </summary>
        private void PDAConfig_ValueChanged(object sender, EventArgs e)
        {
            btnPdaApply.Enabled = true;
        }

        /// <summary>
        /// Syncs the grid with the connections PdaComm currently reports. For example, with rows A
        /// and B shown and B and C reported, B is updated in place, C is added, and A is removed.
        /// </summary>
        private void OnConnTimerTick(object sender, EventArgs e)
        {
            // Start with every row currently shown. Rows still reported are taken out of this
            // list, and whatever is left has closed and gets removed.
            List<PdaConnStats> keptList = new List<PdaConnStats>();
            foreach (PdaConnStats pdaStat in pdaConns)
            {
                keptList.Add(pdaStat);
            }

            foreach (PdaConnStats pdaStat in PdaComm.Instance.GetConnStats())
            {
                // Contains, IndexOf and Remove depend on how PdaConnStats defines equality to
                // match a reported connection with an existing row.
                if (!blPdaConns.Contains(pdaStat))
                {
                    // AddNew adds an empty item to the binding list, and that item is then filled
                    // from the reported stats.
                    blPdaConns.AddNew().CopyFrom(pdaStat);
                }
                else
                {
                    blPdaConns[blPdaConns.IndexOf(pdaStat)].CopyFrom(pdaStat);
                    keptList.Remove(pdaStat);
                }
            }

            foreach (PdaConnStats pdaStat in keptList)
            {
                blPdaConns.Remove(pdaStat);
            }
            // Forces the grid to redraw values that CopyFrom changed inside existing items, since
            // such changes do not add or remove rows.
            gridPdaConnections.RefreshDataSource();
        }

        /// <summary>
        /// Designer-generated construction of every control, column, layout item and timer. It
        /// wires the event handlers used above, sets the log view to sort by Stamp newest first,
        /// and limits both port editors and the camera port column to values from 1 to 65535.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusForm));
            DevExpress.XtraGrid.StyleFormatCondition styleFormatCondition1 = new DevExpress.XtraGrid.StyleFormatCondition();
            colStatus = new BandedGridColumn();
            tabControlMain = new TabPane();
            tabGeneral = new TabNavigationPage();
            gbCameraList = new DevExpress.XtraEditors.GroupControl();
            layoutControl2 = new DevExpress.XtraLayout.LayoutControl();
            ckAvoidFlickering = new DevExpress.XtraEditors.CheckEdit();
            btnApply = new DevExpress.XtraEditors.SimpleButton();
            ckDisableAero = new CheckEditEx();
            btnRemove = new DevExpress.XtraEditors.SimpleButton();
            gridCameras = new GridControl();
            viewCameras = new BandedGridView();
            gridBand1 = new GridBand();
            colCamName = new BandedGridColumn();
            colPortNr = new BandedGridColumn();
            repItemPortEdit = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            gridBand2 = new GridBand();
            colCCServer = new BandedGridColumn();
            gridBand3 = new GridBand();
            colSize = new BandedGridColumn();
            colOffset = new BandedGridColumn();
            gridBand4 = new GridBand();
            colFramerateConf = new BandedGridColumn();
            gridBand5 = new GridBand();
            colFramerateAct = new BandedGridColumn();
            btnAdd = new DevExpress.XtraEditors.SimpleButton();
            layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutItemControlAero = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
            layoutControlItem11 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutItemAvoidFlashing = new DevExpress.XtraLayout.LayoutControlItem();
            gbStatus = new DevExpress.XtraEditors.GroupControl();
            layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            lbServiceStatus = new DevExpress.XtraEditors.LabelControl();
            numPortNr = new DevExpress.XtraEditors.SpinEdit();
            btnStop = new DevExpress.XtraEditors.SimpleButton();
            btnStart = new DevExpress.XtraEditors.SimpleButton();
            lbPort = new DevExpress.XtraEditors.LabelControl();
            ckAutoStart = new CheckEditEx();
            layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            tabLog = new TabNavigationPage();
            gridLog = new GridControl();
            viewLog = new GridView();
            colLogLevel = new GridColumn();
            colLogStamp = new GridColumn();
            stampEditLog = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            colLogMessage = new GridColumn();
            memoEditLog = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            tabPda = new TabNavigationPage();
            grpPdaConnections = new DevExpress.XtraEditors.GroupControl();
            gridPdaConnections = new GridControl();
            gridViewPdaConnections = new GridView();
            colAddress = new GridColumn();
            colPort = new GridColumn();
            colSamplePeriod = new GridColumn();
            colSent = new GridColumn();
            colDropped = new GridColumn();
            grpPdaConfig = new DevExpress.XtraEditors.GroupControl();
            layoutControl3 = new DevExpress.XtraLayout.LayoutControl();
            btnPdaApply = new DevExpress.XtraEditors.SimpleButton();
            ckEnablePda = new DevExpress.XtraEditors.CheckEdit();
            numPdaPort = new DevExpress.XtraEditors.SpinEdit();
            lblPdaPort = new DevExpress.XtraEditors.LabelControl();
            layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem12 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem13 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem14 = new DevExpress.XtraLayout.LayoutControlItem();
            diagTimer = new Timer(components);
            emptySpaceItem5 = new DevExpress.XtraLayout.EmptySpaceItem();
            connTimer = new Timer(components);
            ((ISupportInitialize)tabControlMain).BeginInit();
            tabControlMain.SuspendLayout();
            tabGeneral.SuspendLayout();
            ((ISupportInitialize)gbCameraList).BeginInit();
            gbCameraList.SuspendLayout();
            ((ISupportInitialize)layoutControl2).BeginInit();
            layoutControl2.SuspendLayout();
            ((ISupportInitialize)ckAvoidFlickering.Properties).BeginInit();
            ((ISupportInitialize)ckDisableAero.Properties).BeginInit();
            ((ISupportInitialize)gridCameras).BeginInit();
            ((ISupportInitialize)viewCameras).BeginInit();
            ((ISupportInitialize)repItemPortEdit).BeginInit();
            ((ISupportInitialize)layoutControlGroup2).BeginInit();
            ((ISupportInitialize)layoutItemControlAero).BeginInit();
            ((ISupportInitialize)layoutControlItem8).BeginInit();
            ((ISupportInitialize)layoutControlItem9).BeginInit();
            ((ISupportInitialize)layoutControlItem10).BeginInit();
            ((ISupportInitialize)emptySpaceItem4).BeginInit();
            ((ISupportInitialize)layoutControlItem11).BeginInit();
            ((ISupportInitialize)layoutItemAvoidFlashing).BeginInit();
            ((ISupportInitialize)gbStatus).BeginInit();
            gbStatus.SuspendLayout();
            ((ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((ISupportInitialize)numPortNr.Properties).BeginInit();
            ((ISupportInitialize)ckAutoStart.Properties).BeginInit();
            ((ISupportInitialize)layoutControlGroup1).BeginInit();
            ((ISupportInitialize)layoutControlItem1).BeginInit();
            ((ISupportInitialize)layoutControlItem2).BeginInit();
            ((ISupportInitialize)layoutControlItem3).BeginInit();
            ((ISupportInitialize)emptySpaceItem1).BeginInit();
            ((ISupportInitialize)layoutControlItem4).BeginInit();
            ((ISupportInitialize)layoutControlItem5).BeginInit();
            ((ISupportInitialize)emptySpaceItem2).BeginInit();
            ((ISupportInitialize)emptySpaceItem3).BeginInit();
            ((ISupportInitialize)layoutControlItem6).BeginInit();
            tabLog.SuspendLayout();
            ((ISupportInitialize)gridLog).BeginInit();
            ((ISupportInitialize)viewLog).BeginInit();
            ((ISupportInitialize)stampEditLog).BeginInit();
            ((ISupportInitialize)memoEditLog).BeginInit();
            tabPda.SuspendLayout();
            ((ISupportInitialize)grpPdaConnections).BeginInit();
            grpPdaConnections.SuspendLayout();
            ((ISupportInitialize)gridPdaConnections).BeginInit();
            ((ISupportInitialize)gridViewPdaConnections).BeginInit();
            ((ISupportInitialize)grpPdaConfig).BeginInit();
            grpPdaConfig.SuspendLayout();
            ((ISupportInitialize)layoutControl3).BeginInit();
            layoutControl3.SuspendLayout();
            ((ISupportInitialize)ckEnablePda.Properties).BeginInit();
            ((ISupportInitialize)numPdaPort.Properties).BeginInit();
            ((ISupportInitialize)layoutControlGroup3).BeginInit();
            ((ISupportInitialize)layoutControlItem7).BeginInit();
            ((ISupportInitialize)layoutControlItem12).BeginInit();
            ((ISupportInitialize)layoutControlItem13).BeginInit();
            ((ISupportInitialize)layoutControlItem14).BeginInit();
            ((ISupportInitialize)emptySpaceItem5).BeginInit();
            SuspendLayout();
            // 
            // colStatus
            // 
            colStatus.AppearanceCell.ForeColor = (Color)resources.GetObject("colStatus.AppearanceCell.ForeColor");
            colStatus.AppearanceCell.Options.UseForeColor = true;
            resources.ApplyResources(colStatus, "colStatus");
            colStatus.FieldName = "Status";
            colStatus.Name = "colStatus";
            colStatus.OptionsColumn.AllowEdit = false;
            // 
            // tabControlMain
            // 
            tabControlMain.Controls.Add(tabGeneral);
            tabControlMain.Controls.Add(tabLog);
            tabControlMain.Controls.Add(tabPda);
            resources.ApplyResources(tabControlMain, "tabControlMain");
            tabControlMain.Name = "tabControlMain";
            tabControlMain.Pages.AddRange(new NavigationPageBase[] { tabGeneral, tabPda, tabLog });
            tabControlMain.RegularSize = new Size(784, 461);
            tabControlMain.SelectedPage = tabGeneral;
            tabControlMain.SelectedPageChanged += new SelectedPageChangedEventHandler(tabControlMain_SelectedPageChanged);
            // 
            // tabGeneral
            // 
            tabGeneral.Caption = "General";
            tabGeneral.Controls.Add(gbCameraList);
            tabGeneral.Controls.Add(gbStatus);
            tabGeneral.Image = Properties.Resources.img_cog;
            tabGeneral.ItemShowMode = ItemShowMode.ImageAndText;
            tabGeneral.Name = "tabGeneral";
            resources.ApplyResources(tabGeneral, "tabGeneral");
            tabGeneral.PageText = "General";
            tabGeneral.Properties.ShowMode = ItemShowMode.ImageAndText;
            // 
            // gbCameraList
            // 
            gbCameraList.Controls.Add(layoutControl2);
            resources.ApplyResources(gbCameraList, "gbCameraList");
            gbCameraList.Name = "gbCameraList";
            // 
            // layoutControl2
            // 
            layoutControl2.AllowCustomization = false;
            layoutControl2.Controls.Add(ckAvoidFlickering);
            layoutControl2.Controls.Add(btnApply);
            layoutControl2.Controls.Add(ckDisableAero);
            layoutControl2.Controls.Add(btnRemove);
            layoutControl2.Controls.Add(gridCameras);
            layoutControl2.Controls.Add(btnAdd);
            resources.ApplyResources(layoutControl2, "layoutControl2");
            layoutControl2.Name = "layoutControl2";
            layoutControl2.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(2962, 247, 250, 350);
            layoutControl2.Root = layoutControlGroup2;
            // 
            // ckAvoidFlickering
            // 
            resources.ApplyResources(ckAvoidFlickering, "ckAvoidFlickering");
            ckAvoidFlickering.Name = "ckAvoidFlickering";
            ckAvoidFlickering.Properties.Caption = resources.GetString("ckAvoidFlickering.Properties.Caption");
            ckAvoidFlickering.StyleController = layoutControl2;
            // 
            // btnApply
            // 
            resources.ApplyResources(btnApply, "btnApply");
            btnApply.Image = Properties.Resources.img_apply;
            btnApply.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            btnApply.Name = "btnApply";
            btnApply.StyleController = layoutControl2;
            btnApply.Click += new EventHandler(OnApplyClick);
            // 
            // ckDisableAero
            // 
            ckDisableAero.Image = null;
            resources.ApplyResources(ckDisableAero, "ckDisableAero");
            ckDisableAero.Name = "ckDisableAero";
            ckDisableAero.Properties.Caption = resources.GetString("ckDisableAero.Properties.Caption");
            ckDisableAero.StyleController = layoutControl2;
            ckDisableAero.CheckedChanged += new EventHandler(OnAeroChanged);
            // 
            // btnRemove
            // 
            resources.ApplyResources(btnRemove, "btnRemove");
            btnRemove.Image = Properties.Resources.img_remove;
            btnRemove.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            btnRemove.Name = "btnRemove";
            btnRemove.StyleController = layoutControl2;
            btnRemove.Click += new EventHandler(OnRemoveClick);
            // 
            // gridCameras
            // 
            resources.ApplyResources(gridCameras, "gridCameras");
            gridCameras.MainView = viewCameras;
            gridCameras.Name = "gridCameras";
            gridCameras.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { repItemPortEdit });
            gridCameras.ViewCollection.AddRange(new BaseView[] { viewCameras });
            // 
            // viewCameras
            // 
            viewCameras.Bands.AddRange(new GridBand[] { gridBand1, gridBand2, gridBand3, gridBand4, gridBand5 });
            viewCameras.Columns.AddRange(new BandedGridColumn[] { colCamName, colPortNr, colStatus, colCCServer, colSize, colOffset, colFramerateConf, colFramerateAct });
            viewCameras.FocusRectStyle = DrawFocusRectStyle.RowFocus;
            styleFormatCondition1.Appearance.Font = (Font)resources.GetObject("resource.Font");
            styleFormatCondition1.Appearance.Options.UseFont = true;
            styleFormatCondition1.ApplyToRow = true;
            styleFormatCondition1.Column = colStatus;
            styleFormatCondition1.Condition = FormatConditionEnum.Equal;
            viewCameras.FormatConditions.AddRange(new StyleFormatCondition[] { styleFormatCondition1 });
            viewCameras.GridControl = gridCameras;
            viewCameras.Name = "viewCameras";
            viewCameras.OptionsBehavior.AutoPopulateColumns = false;
            viewCameras.OptionsBehavior.AutoUpdateTotalSummary = false;
            viewCameras.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseUp;
            viewCameras.OptionsCustomization.AllowColumnMoving = false;
            viewCameras.OptionsCustomization.AllowFilter = false;
            viewCameras.OptionsCustomization.AllowGroup = false;
            viewCameras.OptionsDetail.AllowZoomDetail = false;
            viewCameras.OptionsDetail.EnableMasterViewMode = false;
            viewCameras.OptionsDetail.ShowDetailTabs = false;
            viewCameras.OptionsDetail.SmartDetailExpand = false;
            viewCameras.OptionsFilter.AllowColumnMRUFilterList = false;
            viewCameras.OptionsFilter.AllowFilterEditor = false;
            viewCameras.OptionsFilter.AllowMRUFilterList = false;
            viewCameras.OptionsMenu.EnableColumnMenu = false;
            viewCameras.OptionsMenu.EnableFooterMenu = false;
            viewCameras.OptionsMenu.EnableGroupPanelMenu = false;
            viewCameras.OptionsSelection.EnableAppearanceFocusedCell = false;
            viewCameras.OptionsSelection.EnableAppearanceFocusedRow = false;
            viewCameras.OptionsSelection.UseIndicatorForSelection = false;
            viewCameras.OptionsView.RowAutoHeight = true;
            viewCameras.OptionsView.ShowDetailButtons = false;
            viewCameras.OptionsView.ShowGroupPanel = false;
            viewCameras.OptionsView.ShowIndicator = false;
            viewCameras.OptionsView.ShowPreviewRowLines = DevExpress.Utils.DefaultBoolean.False;
            viewCameras.RowCellStyle += new RowCellStyleEventHandler(viewCameras_RowCellStyle);
            viewCameras.CustomRowCellEdit += new CustomRowCellEditEventHandler(viewCameras_CustomRowCellEdit);
            viewCameras.ShowingEditor += new CancelEventHandler(viewCameras_ShowingEditor);
            viewCameras.HiddenEditor += new EventHandler(viewCameras_HiddenEditor);
            viewCameras.FocusedRowChanged += new FocusedRowChangedEventHandler(OnFocusedRowChanged);
            // 
            // gridBand1
            // 
            resources.ApplyResources(gridBand1, "gridBand1");
            gridBand1.Columns.Add(colCamName);
            gridBand1.Columns.Add(colPortNr);
            gridBand1.VisibleIndex = 0;
            // 
            // colCamName
            // 
            resources.ApplyResources(colCamName, "colCamName");
            colCamName.FieldName = "CameraName";
            colCamName.Name = "colCamName";
            // 
            // colPortNr
            // 
            resources.ApplyResources(colPortNr, "colPortNr");
            colPortNr.ColumnEdit = repItemPortEdit;
            colPortNr.FieldName = "DataPort";
            colPortNr.Name = "colPortNr";
            // 
            // repItemPortEdit
            // 
            resources.ApplyResources(repItemPortEdit, "repItemPortEdit");
            repItemPortEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton() });
            repItemPortEdit.IsFloatValue = false;
            repItemPortEdit.Mask.EditMask = resources.GetString("repItemPortEdit.Mask.EditMask");
            repItemPortEdit.MaxValue = new decimal(new int[] { 65535, 0, 0, 0 });
            repItemPortEdit.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            repItemPortEdit.Name = "repItemPortEdit";
            // 
            // gridBand2
            // 
            gridBand2.Columns.Add(colStatus);
            gridBand2.Columns.Add(colCCServer);
            resources.ApplyResources(gridBand2, "gridBand2");
            gridBand2.VisibleIndex = 1;
            // 
            // colCCServer
            // 
            colCCServer.AppearanceCell.ForeColor = (Color)resources.GetObject("colCCServer.AppearanceCell.ForeColor");
            colCCServer.AppearanceCell.Options.UseForeColor = true;
            resources.ApplyResources(colCCServer, "colCCServer");
            colCCServer.FieldName = "DestinationHost";
            colCCServer.Name = "colCCServer";
            colCCServer.OptionsColumn.AllowEdit = false;
            // 
            // gridBand3
            // 
            resources.ApplyResources(gridBand3, "gridBand3");
            gridBand3.Columns.Add(colSize);
            gridBand3.Columns.Add(colOffset);
            gridBand3.VisibleIndex = 2;
            // 
            // colSize
            // 
            colSize.AppearanceCell.ForeColor = (Color)resources.GetObject("colSize.AppearanceCell.ForeColor");
            colSize.AppearanceCell.Options.UseForeColor = true;
            resources.ApplyResources(colSize, "colSize");
            colSize.FieldName = "StrCaptureSize";
            colSize.Name = "colSize";
            colSize.OptionsColumn.AllowEdit = false;
            // 
            // colOffset
            // 
            colOffset.AppearanceCell.ForeColor = (Color)resources.GetObject("colOffset.AppearanceCell.ForeColor");
            colOffset.AppearanceCell.Options.UseForeColor = true;
            resources.ApplyResources(colOffset, "colOffset");
            colOffset.FieldName = "StrCaptureOffset";
            colOffset.Name = "colOffset";
            colOffset.OptionsColumn.AllowEdit = false;
            // 
            // gridBand4
            // 
            gridBand4.Columns.Add(colFramerateConf);
            resources.ApplyResources(gridBand4, "gridBand4");
            gridBand4.VisibleIndex = 3;
            // 
            // colFramerateConf
            // 
            colFramerateConf.AppearanceCell.ForeColor = (Color)resources.GetObject("colFramerateConf.AppearanceCell.ForeColor");
            colFramerateConf.AppearanceCell.Options.UseForeColor = true;
            colFramerateConf.AppearanceCell.Options.UseTextOptions = true;
            colFramerateConf.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            resources.ApplyResources(colFramerateConf, "colFramerateConf");
            colFramerateConf.FieldName = "StrFramerate";
            colFramerateConf.Name = "colFramerateConf";
            colFramerateConf.OptionsColumn.AllowEdit = false;
            // 
            // gridBand5
            // 
            gridBand5.Columns.Add(colFramerateAct);
            resources.ApplyResources(gridBand5, "gridBand5");
            gridBand5.VisibleIndex = 4;
            // 
            // colFramerateAct
            // 
            colFramerateAct.AppearanceCell.ForeColor = (Color)resources.GetObject("colFramerateAct.AppearanceCell.ForeColor");
            colFramerateAct.AppearanceCell.Options.UseForeColor = true;
            resources.ApplyResources(colFramerateAct, "colFramerateAct");
            colFramerateAct.DisplayFormat.FormatString = "#";
            colFramerateAct.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            colFramerateAct.FieldName = "ActLoad";
            colFramerateAct.Name = "colFramerateAct";
            colFramerateAct.OptionsColumn.AllowEdit = false;
            // 
            // btnAdd
            // 
            resources.ApplyResources(btnAdd, "btnAdd");
            btnAdd.Image = Properties.Resources.img_add;
            btnAdd.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            btnAdd.Name = "btnAdd";
            btnAdd.StyleController = layoutControl2;
            btnAdd.Click += new EventHandler(OnAddClick);
            // 
            // layoutControlGroup2
            // 
            layoutControlGroup2.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup2.GroupBordersVisible = false;
            layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutItemControlAero, layoutControlItem8, layoutControlItem9, layoutControlItem10, emptySpaceItem4, layoutControlItem11, layoutItemAvoidFlashing });
            layoutControlGroup2.Location = new Point(0, 0);
            layoutControlGroup2.Name = "Root";
            layoutControlGroup2.Size = new Size(756, 277);
            layoutControlGroup2.TextVisible = false;
            // 
            // layoutItemControlAero
            // 
            layoutItemControlAero.Control = ckDisableAero;
            layoutItemControlAero.Location = new Point(0, 0);
            layoutItemControlAero.Name = "layoutItemControlAero";
            layoutItemControlAero.Size = new Size(736, 23);
            layoutItemControlAero.TextSize = new Size(0, 0);
            layoutItemControlAero.TextVisible = false;
            // 
            // layoutControlItem8
            // 
            layoutControlItem8.Control = gridCameras;
            layoutControlItem8.Location = new Point(0, 46);
            layoutControlItem8.Name = "layoutControlItem8";
            layoutControlItem8.Size = new Size(706, 211);
            layoutControlItem8.TextSize = new Size(0, 0);
            layoutControlItem8.TextVisible = false;
            // 
            // layoutControlItem9
            // 
            layoutControlItem9.Control = btnAdd;
            layoutControlItem9.Location = new Point(706, 46);
            layoutControlItem9.Name = "layoutControlItem9";
            layoutControlItem9.Size = new Size(30, 26);
            layoutControlItem9.TextSize = new Size(0, 0);
            layoutControlItem9.TextVisible = false;
            // 
            // layoutControlItem10
            // 
            layoutControlItem10.Control = btnRemove;
            layoutControlItem10.Location = new Point(706, 72);
            layoutControlItem10.Name = "layoutControlItem10";
            layoutControlItem10.Size = new Size(30, 26);
            layoutControlItem10.TextSize = new Size(0, 0);
            layoutControlItem10.TextVisible = false;
            // 
            // emptySpaceItem4
            // 
            emptySpaceItem4.AllowHotTrack = false;
            emptySpaceItem4.Location = new Point(706, 98);
            emptySpaceItem4.Name = "emptySpaceItem4";
            emptySpaceItem4.Size = new Size(30, 133);
            emptySpaceItem4.TextSize = new Size(0, 0);
            // 
            // layoutControlItem11
            // 
            layoutControlItem11.Control = btnApply;
            layoutControlItem11.Location = new Point(706, 231);
            layoutControlItem11.Name = "layoutControlItem11";
            layoutControlItem11.Size = new Size(30, 26);
            layoutControlItem11.TextSize = new Size(0, 0);
            layoutControlItem11.TextVisible = false;
            // 
            // layoutItemAvoidFlashing
            // 
            layoutItemAvoidFlashing.Control = ckAvoidFlickering;
            layoutItemAvoidFlashing.Location = new Point(0, 23);
            layoutItemAvoidFlashing.Name = "layoutItemAvoidFlashing";
            layoutItemAvoidFlashing.Size = new Size(736, 23);
            layoutItemAvoidFlashing.TextSize = new Size(0, 0);
            layoutItemAvoidFlashing.TextVisible = false;
            // 
            // gbStatus
            // 
            gbStatus.Controls.Add(layoutControl1);
            resources.ApplyResources(gbStatus, "gbStatus");
            gbStatus.Name = "gbStatus";
            // 
            // layoutControl1
            // 
            layoutControl1.AllowCustomization = false;
            layoutControl1.Controls.Add(lbServiceStatus);
            layoutControl1.Controls.Add(numPortNr);
            layoutControl1.Controls.Add(btnStop);
            layoutControl1.Controls.Add(btnStart);
            layoutControl1.Controls.Add(lbPort);
            layoutControl1.Controls.Add(ckAutoStart);
            resources.ApplyResources(layoutControl1, "layoutControl1");
            layoutControl1.Name = "layoutControl1";
            layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(2811, 198, 250, 350);
            layoutControl1.Root = layoutControlGroup1;
            // 
            // lbServiceStatus
            // 
            lbServiceStatus.Appearance.BackColor = (Color)resources.GetObject("lbServiceStatus.Appearance.BackColor");
            lbServiceStatus.Appearance.Font = (Font)resources.GetObject("lbServiceStatus.Appearance.Font");
            lbServiceStatus.Appearance.Options.UseBackColor = true;
            lbServiceStatus.Appearance.Options.UseFont = true;
            lbServiceStatus.Appearance.Options.UseTextOptions = true;
            lbServiceStatus.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(lbServiceStatus, "lbServiceStatus");
            lbServiceStatus.Name = "lbServiceStatus";
            lbServiceStatus.StyleController = layoutControl1;
            // 
            // numPortNr
            // 
            resources.ApplyResources(numPortNr, "numPortNr");
            numPortNr.Name = "numPortNr";
            numPortNr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)resources.GetObject("numPortNr.Properties.Buttons")) });
            numPortNr.Properties.IsFloatValue = false;
            numPortNr.Properties.Mask.EditMask = resources.GetString("numPortNr.Properties.Mask.EditMask");
            numPortNr.Properties.MaxValue = new decimal(new int[] { 65535, 0, 0, 0 });
            numPortNr.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            numPortNr.StyleController = layoutControl1;
            // 
            // btnStop
            // 
            resources.ApplyResources(btnStop, "btnStop");
            btnStop.Image = Properties.Resources.media_stop_16;
            btnStop.Name = "btnStop";
            btnStop.StyleController = layoutControl1;
            btnStop.Click += new EventHandler(OnStopClick);
            // 
            // btnStart
            // 
            resources.ApplyResources(btnStart, "btnStart");
            btnStart.AutoWidthInLayoutControl = true;
            btnStart.Image = Properties.Resources.media_play_16;
            btnStart.Name = "btnStart";
            btnStart.StyleController = layoutControl1;
            btnStart.Click += new EventHandler(OnStartClick);
            // 
            // lbPort
            // 
            resources.ApplyResources(lbPort, "lbPort");
            lbPort.Name = "lbPort";
            lbPort.StyleController = layoutControl1;
            // 
            // ckAutoStart
            // 
            resources.ApplyResources(ckAutoStart, "ckAutoStart");
            ckAutoStart.Image = null;
            ckAutoStart.Name = "ckAutoStart";
            ckAutoStart.Properties.Caption = resources.GetString("ckAutoStart.Properties.Caption");
            ckAutoStart.StyleController = layoutControl1;
            ckAutoStart.CheckedChanged += new EventHandler(OnAutoStartChanged);
            // 
            // layoutControlGroup1
            // 
            layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup1.GroupBordersVisible = false;
            layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem1, layoutControlItem2, layoutControlItem3, emptySpaceItem1, layoutControlItem4, layoutControlItem5, emptySpaceItem2, emptySpaceItem3, layoutControlItem6 });
            layoutControlGroup1.Location = new Point(0, 0);
            layoutControlGroup1.Name = "Root";
            layoutControlGroup1.Size = new Size(756, 86);
            layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = lbServiceStatus;
            layoutControlItem1.Location = new Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new Size(202, 34);
            layoutControlItem1.TextSize = new Size(0, 0);
            layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = lbPort;
            layoutControlItem2.Location = new Point(0, 34);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Size = new Size(28, 32);
            layoutControlItem2.TextSize = new Size(0, 0);
            layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = numPortNr;
            layoutControlItem3.Location = new Point(28, 34);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Size = new Size(174, 32);
            layoutControlItem3.TextSize = new Size(0, 0);
            layoutControlItem3.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            emptySpaceItem1.AllowHotTrack = false;
            emptySpaceItem1.Location = new Point(202, 0);
            emptySpaceItem1.MaxSize = new Size(10, 0);
            emptySpaceItem1.MinSize = new Size(10, 10);
            emptySpaceItem1.Name = "emptySpaceItem1";
            emptySpaceItem1.Size = new Size(10, 66);
            emptySpaceItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            emptySpaceItem1.TextSize = new Size(0, 0);
            // 
            // layoutControlItem4
            // 
            layoutControlItem4.Control = btnStart;
            layoutControlItem4.Location = new Point(212, 0);
            layoutControlItem4.Name = "layoutControlItem4";
            layoutControlItem4.Size = new Size(56, 26);
            layoutControlItem4.TextSize = new Size(0, 0);
            layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            layoutControlItem5.Control = btnStop;
            layoutControlItem5.Location = new Point(212, 26);
            layoutControlItem5.Name = "layoutControlItem5";
            layoutControlItem5.Size = new Size(56, 26);
            layoutControlItem5.TextSize = new Size(0, 0);
            layoutControlItem5.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            emptySpaceItem2.AllowHotTrack = false;
            emptySpaceItem2.Location = new Point(212, 52);
            emptySpaceItem2.Name = "emptySpaceItem2";
            emptySpaceItem2.Size = new Size(56, 14);
            emptySpaceItem2.TextSize = new Size(0, 0);
            // 
            // emptySpaceItem3
            // 
            emptySpaceItem3.AllowHotTrack = false;
            emptySpaceItem3.Location = new Point(268, 0);
            emptySpaceItem3.MaxSize = new Size(10, 0);
            emptySpaceItem3.MinSize = new Size(10, 10);
            emptySpaceItem3.Name = "emptySpaceItem3";
            emptySpaceItem3.Size = new Size(10, 66);
            emptySpaceItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            emptySpaceItem3.TextSize = new Size(0, 0);
            // 
            // layoutControlItem6
            // 
            layoutControlItem6.Control = ckAutoStart;
            layoutControlItem6.Location = new Point(278, 0);
            layoutControlItem6.Name = "layoutControlItem6";
            layoutControlItem6.Size = new Size(458, 66);
            layoutControlItem6.TextSize = new Size(0, 0);
            layoutControlItem6.TextVisible = false;
            // 
            // tabLog
            // 
            tabLog.Caption = "Event log";
            tabLog.Controls.Add(gridLog);
            tabLog.Image = Properties.Resources.img_book;
            tabLog.ItemShowMode = ItemShowMode.ImageAndText;
            tabLog.Name = "tabLog";
            resources.ApplyResources(tabLog, "tabLog");
            tabLog.PageText = "Event log";
            tabLog.Properties.ShowMode = ItemShowMode.ImageAndText;
            // 
            // gridLog
            // 
            resources.ApplyResources(gridLog, "gridLog");
            gridLog.MainView = viewLog;
            gridLog.Name = "gridLog";
            gridLog.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { stampEditLog, memoEditLog });
            gridLog.ViewCollection.AddRange(new BaseView[] { viewLog });
            // 
            // viewLog
            // 
            viewLog.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            viewLog.Columns.AddRange(new GridColumn[] { colLogLevel, colLogStamp, colLogMessage });
            viewLog.GridControl = gridLog;
            viewLog.Name = "viewLog";
            viewLog.OptionsBehavior.AutoPopulateColumns = false;
            viewLog.OptionsBehavior.AutoSelectAllInEditor = false;
            viewLog.OptionsBehavior.AutoUpdateTotalSummary = false;
            viewLog.OptionsBehavior.Editable = false;
            viewLog.OptionsBehavior.SmartVertScrollBar = false;
            viewLog.OptionsCustomization.AllowColumnMoving = false;
            viewLog.OptionsCustomization.AllowFilter = false;
            viewLog.OptionsCustomization.AllowGroup = false;
            viewLog.OptionsDetail.AllowZoomDetail = false;
            viewLog.OptionsDetail.EnableMasterViewMode = false;
            viewLog.OptionsDetail.ShowDetailTabs = false;
            viewLog.OptionsDetail.SmartDetailExpand = false;
            viewLog.OptionsFilter.AllowColumnMRUFilterList = false;
            viewLog.OptionsFilter.AllowFilterEditor = false;
            viewLog.OptionsFilter.AllowMRUFilterList = false;
            viewLog.OptionsMenu.EnableColumnMenu = false;
            viewLog.OptionsMenu.EnableFooterMenu = false;
            viewLog.OptionsMenu.EnableGroupPanelMenu = false;
            viewLog.OptionsSelection.EnableAppearanceFocusedCell = false;
            viewLog.OptionsSelection.UseIndicatorForSelection = false;
            viewLog.OptionsView.RowAutoHeight = true;
            viewLog.OptionsView.ShowDetailButtons = false;
            viewLog.OptionsView.ShowGroupPanel = false;
            viewLog.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            viewLog.OptionsView.ShowIndicator = false;
            viewLog.OptionsView.ShowPreviewRowLines = DevExpress.Utils.DefaultBoolean.False;
            viewLog.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            viewLog.SortInfo.AddRange(new GridColumnSortInfo[] { new GridColumnSortInfo(colLogStamp, ColumnSortOrder.Descending) });
            viewLog.CustomDrawCell += new RowCellCustomDrawEventHandler(gridLogger_CustomDrawCell);
            // 
            // colLogLevel
            // 
            resources.ApplyResources(colLogLevel, "colLogLevel");
            colLogLevel.FieldName = "Type";
            colLogLevel.Name = "colLogLevel";
            colLogLevel.OptionsColumn.AllowFocus = false;
            // 
            // colLogStamp
            // 
            colLogStamp.AppearanceCell.Options.UseTextOptions = true;
            colLogStamp.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            colLogStamp.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            resources.ApplyResources(colLogStamp, "colLogStamp");
            colLogStamp.ColumnEdit = stampEditLog;
            colLogStamp.FieldName = "Stamp";
            colLogStamp.Name = "colLogStamp";
            colLogStamp.OptionsColumn.AllowFocus = false;
            // 
            // stampEditLog
            // 
            stampEditLog.DisplayFormat.FormatString = "G";
            stampEditLog.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            stampEditLog.Name = "stampEditLog";
            // 
            // colLogMessage
            // 
            resources.ApplyResources(colLogMessage, "colLogMessage");
            colLogMessage.ColumnEdit = memoEditLog;
            colLogMessage.FieldName = "Message";
            colLogMessage.Name = "colLogMessage";
            colLogMessage.OptionsColumn.AllowFocus = false;
            // 
            // memoEditLog
            // 
            memoEditLog.Name = "memoEditLog";
            memoEditLog.ScrollBars = ScrollBars.None;
            // 
            // tabPda
            // 
            tabPda.Caption = "qualeliaPDA communication";
            tabPda.Controls.Add(grpPdaConnections);
            tabPda.Controls.Add(grpPdaConfig);
            tabPda.Image = Properties.Resources.img_pda;
            tabPda.ItemShowMode = ItemShowMode.ImageAndText;
            tabPda.Name = "tabPda";
            resources.ApplyResources(tabPda, "tabPda");
            tabPda.PageText = "qualeliaPDA communication";
            tabPda.Properties.ShowMode = ItemShowMode.ImageAndText;
            // 
            // grpPdaConnections
            // 
            resources.ApplyResources(grpPdaConnections, "grpPdaConnections");
            grpPdaConnections.Controls.Add(gridPdaConnections);
            grpPdaConnections.Name = "grpPdaConnections";
            // 
            // gridPdaConnections
            // 
            resources.ApplyResources(gridPdaConnections, "gridPdaConnections");
            gridPdaConnections.MainView = gridViewPdaConnections;
            gridPdaConnections.Name = "gridPdaConnections";
            gridPdaConnections.ViewCollection.AddRange(new BaseView[] { gridViewPdaConnections });
            // 
            // gridViewPdaConnections
            // 
            gridViewPdaConnections.Columns.AddRange(new GridColumn[] { colAddress, colPort, colSamplePeriod, colSent, colDropped });
            gridViewPdaConnections.GridControl = gridPdaConnections;
            gridViewPdaConnections.Name = "gridViewPdaConnections";
            gridViewPdaConnections.OptionsBehavior.AutoUpdateTotalSummary = false;
            gridViewPdaConnections.OptionsBehavior.Editable = false;
            gridViewPdaConnections.OptionsBehavior.SmartVertScrollBar = false;
            gridViewPdaConnections.OptionsCustomization.AllowColumnMoving = false;
            gridViewPdaConnections.OptionsCustomization.AllowFilter = false;
            gridViewPdaConnections.OptionsCustomization.AllowGroup = false;
            gridViewPdaConnections.OptionsDetail.AllowZoomDetail = false;
            gridViewPdaConnections.OptionsDetail.EnableMasterViewMode = false;
            gridViewPdaConnections.OptionsDetail.ShowDetailTabs = false;
            gridViewPdaConnections.OptionsDetail.SmartDetailExpand = false;
            gridViewPdaConnections.OptionsFilter.AllowColumnMRUFilterList = false;
            gridViewPdaConnections.OptionsFilter.AllowFilterEditor = false;
            gridViewPdaConnections.OptionsFilter.AllowMRUFilterList = false;
            gridViewPdaConnections.OptionsMenu.EnableColumnMenu = false;
            gridViewPdaConnections.OptionsMenu.EnableFooterMenu = false;
            gridViewPdaConnections.OptionsMenu.EnableGroupPanelMenu = false;
            gridViewPdaConnections.OptionsSelection.EnableAppearanceFocusedCell = false;
            gridViewPdaConnections.OptionsSelection.UseIndicatorForSelection = false;
            gridViewPdaConnections.OptionsView.RowAutoHeight = true;
            gridViewPdaConnections.OptionsView.ShowDetailButtons = false;
            gridViewPdaConnections.OptionsView.ShowGroupPanel = false;
            gridViewPdaConnections.OptionsView.ShowIndicator = false;
            // 
            // colAddress
            // 
            resources.ApplyResources(colAddress, "colAddress");
            colAddress.FieldName = "Address";
            colAddress.Name = "colAddress";
            // 
            // colPort
            // 
            resources.ApplyResources(colPort, "colPort");
            colPort.FieldName = "PortNr";
            colPort.Name = "colPort";
            // 
            // colSamplePeriod
            // 
            resources.ApplyResources(colSamplePeriod, "colSamplePeriod");
            colSamplePeriod.FieldName = "SamplePeriod";
            colSamplePeriod.Name = "colSamplePeriod";
            // 
            // colSent
            // 
            resources.ApplyResources(colSent, "colSent");
            colSent.FieldName = "SentPackets";
            colSent.Name = "colSent";
            // 
            // colDropped
            // 
            resources.ApplyResources(colDropped, "colDropped");
            colDropped.FieldName = "DroppedPackets";
            colDropped.Name = "colDropped";
            // 
            // grpPdaConfig
            // 
            resources.ApplyResources(grpPdaConfig, "grpPdaConfig");
            grpPdaConfig.Controls.Add(layoutControl3);
            grpPdaConfig.Name = "grpPdaConfig";
            // 
            // layoutControl3
            // 
            layoutControl3.AllowCustomization = false;
            layoutControl3.Controls.Add(btnPdaApply);
            layoutControl3.Controls.Add(ckEnablePda);
            layoutControl3.Controls.Add(numPdaPort);
            layoutControl3.Controls.Add(lblPdaPort);
            resources.ApplyResources(layoutControl3, "layoutControl3");
            layoutControl3.Name = "layoutControl3";
            layoutControl3.Root = layoutControlGroup3;
            // 
            // btnPdaApply
            // 
            resources.ApplyResources(btnPdaApply, "btnPdaApply");
            btnPdaApply.Name = "btnPdaApply";
            btnPdaApply.StyleController = layoutControl3;
            btnPdaApply.Click += new EventHandler(btnPdaApply_Click);
            // 
            // ckEnablePda
            // 
            resources.ApplyResources(ckEnablePda, "ckEnablePda");
            ckEnablePda.Name = "ckEnablePda";
            ckEnablePda.Properties.Caption = resources.GetString("ckEnablePda.Properties.Caption");
            ckEnablePda.StyleController = layoutControl3;
            ckEnablePda.EditValueChanged += new EventHandler(PDAConfig_ValueChanged);
            // 
            // numPdaPort
            // 
            resources.ApplyResources(numPdaPort, "numPdaPort");
            numPdaPort.Name = "numPdaPort";
            numPdaPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)resources.GetObject("numPdaPort.Properties.Buttons")) });
            numPdaPort.Properties.IsFloatValue = false;
            numPdaPort.Properties.Mask.EditMask = resources.GetString("numPdaPort.Properties.Mask.EditMask");
            numPdaPort.Properties.MaxValue = new decimal(new int[] { 65535, 0, 0, 0 });
            numPdaPort.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            numPdaPort.StyleController = layoutControl3;
            numPdaPort.EditValueChanged += new EventHandler(PDAConfig_ValueChanged);
            // 
            // lblPdaPort
            // 
            resources.ApplyResources(lblPdaPort, "lblPdaPort");
            lblPdaPort.Name = "lblPdaPort";
            lblPdaPort.StyleController = layoutControl3;
            // 
            // layoutControlGroup3
            // 
            layoutControlGroup3.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup3.GroupBordersVisible = false;
            layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem7, layoutControlItem12, layoutControlItem13, layoutControlItem14 });
            layoutControlGroup3.Location = new Point(0, 0);
            layoutControlGroup3.Name = "layoutControlGroup3";
            layoutControlGroup3.Size = new Size(756, 94);
            layoutControlGroup3.TextVisible = false;
            // 
            // layoutControlItem7
            // 
            layoutControlItem7.Control = lblPdaPort;
            layoutControlItem7.Location = new Point(0, 23);
            layoutControlItem7.Name = "layoutControlItem7";
            layoutControlItem7.Size = new Size(28, 24);
            layoutControlItem7.TextSize = new Size(0, 0);
            layoutControlItem7.TextVisible = false;
            // 
            // layoutControlItem12
            // 
            layoutControlItem12.Control = numPdaPort;
            layoutControlItem12.Location = new Point(28, 23);
            layoutControlItem12.Name = "layoutControlItem12";
            layoutControlItem12.Size = new Size(708, 24);
            layoutControlItem12.TextSize = new Size(0, 0);
            layoutControlItem12.TextVisible = false;
            // 
            // layoutControlItem13
            // 
            layoutControlItem13.Control = ckEnablePda;
            layoutControlItem13.Location = new Point(0, 0);
            layoutControlItem13.Name = "layoutControlItem13";
            layoutControlItem13.Size = new Size(736, 23);
            layoutControlItem13.TextSize = new Size(0, 0);
            layoutControlItem13.TextVisible = false;
            // 
            // layoutControlItem14
            // 
            layoutControlItem14.Control = btnPdaApply;
            layoutControlItem14.ControlAlignment = ContentAlignment.TopRight;
            layoutControlItem14.Location = new Point(0, 47);
            layoutControlItem14.Name = "layoutControlItem14";
            layoutControlItem14.Size = new Size(736, 27);
            layoutControlItem14.TextSize = new Size(0, 0);
            layoutControlItem14.TextVisible = false;
            // 
            // diagTimer
            // 
            diagTimer.Interval = 1000;
            diagTimer.Tick += new EventHandler(OnDiagTimerTick);
            // 
            // emptySpaceItem5
            // 
            emptySpaceItem5.AllowHotTrack = false;
            emptySpaceItem5.Location = new Point(232, 0);
            emptySpaceItem5.Name = "emptySpaceItem5";
            emptySpaceItem5.Size = new Size(504, 66);
            emptySpaceItem5.TextSize = new Size(0, 0);
            // 
            // connTimer
            // 
            connTimer.Interval = 500;
            connTimer.Tick += new EventHandler(OnConnTimerTick);
            // 
            // StatusForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tabControlMain);
            Name = "StatusForm";
            ((ISupportInitialize)tabControlMain).EndInit();
            tabControlMain.ResumeLayout(false);
            tabGeneral.ResumeLayout(false);
            ((ISupportInitialize)gbCameraList).EndInit();
            gbCameraList.ResumeLayout(false);
            ((ISupportInitialize)layoutControl2).EndInit();
            layoutControl2.ResumeLayout(false);
            ((ISupportInitialize)ckAvoidFlickering.Properties).EndInit();
            ((ISupportInitialize)ckDisableAero.Properties).EndInit();
            ((ISupportInitialize)gridCameras).EndInit();
            ((ISupportInitialize)viewCameras).EndInit();
            ((ISupportInitialize)repItemPortEdit).EndInit();
            ((ISupportInitialize)layoutControlGroup2).EndInit();
            ((ISupportInitialize)layoutItemControlAero).EndInit();
            ((ISupportInitialize)layoutControlItem8).EndInit();
            ((ISupportInitialize)layoutControlItem9).EndInit();
            ((ISupportInitialize)layoutControlItem10).EndInit();
            ((ISupportInitialize)emptySpaceItem4).EndInit();
            ((ISupportInitialize)layoutControlItem11).EndInit();
            ((ISupportInitialize)layoutItemAvoidFlashing).EndInit();
            ((ISupportInitialize)gbStatus).EndInit();
            gbStatus.ResumeLayout(false);
            ((ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((ISupportInitialize)numPortNr.Properties).EndInit();
            ((ISupportInitialize)ckAutoStart.Properties).EndInit();
            ((ISupportInitialize)layoutControlGroup1).EndInit();
            ((ISupportInitialize)layoutControlItem1).EndInit();
            ((ISupportInitialize)layoutControlItem2).EndInit();
            ((ISupportInitialize)layoutControlItem3).EndInit();
            ((ISupportInitialize)emptySpaceItem1).EndInit();
            ((ISupportInitialize)layoutControlItem4).EndInit();
            ((ISupportInitialize)layoutControlItem5).EndInit();
            ((ISupportInitialize)emptySpaceItem2).EndInit();
            ((ISupportInitialize)emptySpaceItem3).EndInit();
            ((ISupportInitialize)layoutControlItem6).EndInit();
            tabLog.ResumeLayout(false);
            ((ISupportInitialize)gridLog).EndInit();
            ((ISupportInitialize)viewLog).EndInit();
            ((ISupportInitialize)stampEditLog).EndInit();
            ((ISupportInitialize)memoEditLog).EndInit();
            tabPda.ResumeLayout(false);
            ((ISupportInitialize)grpPdaConnections).EndInit();
            grpPdaConnections.ResumeLayout(false);
            ((ISupportInitialize)gridPdaConnections).EndInit();
            ((ISupportInitialize)gridViewPdaConnections).EndInit();
            ((ISupportInitialize)grpPdaConfig).EndInit();
            grpPdaConfig.ResumeLayout(false);
            ((ISupportInitialize)layoutControl3).EndInit();
            layoutControl3.ResumeLayout(false);
            ((ISupportInitialize)ckEnablePda.Properties).EndInit();
            ((ISupportInitialize)numPdaPort.Properties).EndInit();
            ((ISupportInitialize)layoutControlGroup3).EndInit();
            ((ISupportInitialize)layoutControlItem7).EndInit();
            ((ISupportInitialize)layoutControlItem12).EndInit();
            ((ISupportInitialize)layoutControlItem13).EndInit();
            ((ISupportInitialize)layoutControlItem14).EndInit();
            ((ISupportInitialize)emptySpaceItem5).EndInit();
            ResumeLayout(false);
        }
    }
}
