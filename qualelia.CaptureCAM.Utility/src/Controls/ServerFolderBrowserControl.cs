/*
 * Lets the user pick a directory in one of two ways. With an IServerBrowser it offers a popup tree
 * of server drives and folders; without one it offers a plain text box. Drive roots load once in
 * the background, and the completion callback is either marshalled to the UI thread or queued
 * until the window handle exists. It then builds the root nodes and resolves any path that was
 * entered while loading. Typed text is debounced into SelectedDirectory, while popup and
 * validation run ProcessNewPath, which splits the path into its ancestors and walks or extends the
 * tree to focus the matching node. ReadOnly, Feedback and BrowseCaption raise change notifications
 * by name, which the data bindings use to update the editor and labels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using qualelia.Logging;
using qualelia.CaptureCAM.Utility.Domain;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;

namespace qualelia.CaptureCAM.Utility.Controls
{
    [System.Reflection.Obfuscation]
    public partial class ServerFolderBrowserControl : BaseQualeliaDxControl
    {
        #region Fields

        /// <summary>
        /// Static, so it is shared by every instance. ProcessNewPath tests each character of the
        /// trimmed input against it, and InvalidPathChar hands out this same array.
        /// </summary>
        private static char[] invalidPathChars = Path.GetInvalidPathChars();

        private IServerBrowser _serverBrowser;
        /// <summary>
        /// Changed only through Interlocked calls, so only one drive load can start at a time. A
        /// failed load puts it back to 0 so the next popup or validation retries. Only the value 2
        /// lets ProcessNewPath search the tree directly.
        /// </summary>
        private int iLoadDrivesState = 0; //0->not loaded   1->loading   2->loaded

        /// <summary>
        /// Current frame of the loading animation, shown as the feedback item's image and advanced
        /// by TmrProgress_Tick.
        /// </summary>
        private int iProgressImageIndex = 0;
        /// <summary>
        /// The constructor replaces this with the last valid index of the loaded strip. For
        /// example, 8 frames give 7, so frames cycle 0..7.
        /// </summary>
        private int maxImageIndex = 7;

        /// <summary>
        /// Cursor to restore once the drive load completes, captured just before the wait cursor is
        /// shown.
        /// </summary>
        Cursor savedcursor = Cursor.Current;

        #region Thread-safe GUI Update

        /// <summary>
        /// Guards methodsToInvoke and the IsHandleCreated check in LoadDrivesFinished. A callback
        /// therefore either sees the handle and invokes at once, or is queued before
        /// OnHandleCreated replays the queue, and never falls between the two.
        /// </summary>
        object oInvokeLock = new object();
        /// <summary>
        /// Calls that arrived before the control had a window handle; Invoke cannot marshal without
        /// one.
        /// </summary>
        List<GuiThreadInvokeData> methodsToInvoke = new List<GuiThreadInvokeData>();

        /// <summary>
        /// One deferred call: the delegate and the argument array to pass to Invoke later.
        /// </summary>
        class GuiThreadInvokeData
        {
            public Delegate Method { get; set; }
            public object[] Parameters { get; set; }
        }

        /// <summary>
        /// Replays queued calls in arrival order once the handle exists, then empties the queue so
        /// none runs twice. The base call comes first so the handle is fully set up before any
        /// replayed call touches child controls.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            lock (oInvokeLock)
            {
                foreach (var method in methodsToInvoke)
                {
                    // This runs on the UI thread, so Invoke executes the delegate synchronously
                    // here.
                    Invoke(method.Method, method.Parameters);
                }
                methodsToInvoke.Clear();
            }
        }

        #endregion

        #region Directory Input

        /// <summary>
        /// Path entered while drives were still loading. LoadDrivesAsync stores it, and
        /// LoadDrivesFinishedSafe resolves it against the new roots and then sets it back to null.
        /// </summary>
        private LoadPathPersistData loadpathData;

        class LoadPathPersistData
        {
            public List<string> DirNames { get; set; }
            public string Path { get; set; }
        }

        #endregion    

        #region Input Lookup Edit

        /// <summary>
        /// Bound one way onto the active input control's ReadOnly property, so the editor follows
        /// this value.
        /// </summary>
        private bool _readOnly;
        /// <summary>
        /// Set or retrieve the control ReadOnly state.
        /// </summary>
        public const string ReadOnlyPropName = "ReadOnly";

        #endregion

        #region Feedback

        /// <summary>
        /// Null means no message. An error message also clears SelectedDirectory, see the Feedback
        /// setter.
        /// </summary>
        FeedbackMessage _feedback = null;
        /// <summary>
        /// Set or retrieve the control Feedback. 
        /// For example it could display error messages from underlying logic.
        /// </summary>
        public const string FeedbackPropName = "Feedback";

        #endregion

        #region Selected Path

        /// <summary>
        /// Always stored trimmed; compared case-insensitively against new values and the editor
        /// text.
        /// </summary>
        private string _selectedDirectory = string.Empty;
        /// <summary>
        /// Set or retrieve the currently selected path.
        /// </summary>
        public const string SelectedDirectoryPropName = "SelectedDirectory";

        #endregion

        #region Browse Caption

        /// <summary>
        /// Starts as null, so the constructor's first assignment always differs and always applies
        /// one of the two layout arrangements, even for an empty label text.
        /// </summary>
        private string _browseCaption = null;
        /// <summary>
        /// Set or retrieve caption to be displayed before the path browser. Use null to hide.
        /// </summary>
        public const string BrowseCaptionPropName = "BrowseCaption";

        #endregion

        #region Optional Feedback Zone

        /// <summary>
        /// The feedback row taken out of the table while feedback is disabled, kept so it can be
        /// put back. It stays null until feedback is first disabled.
        /// </summary>
        private RowDefinition _rowDefinition;
        private bool _disableFeedback;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// InitializeComponent must run first because both input builders add their control to
        /// panelinput. A non-null serverBrowser selects the tree popup and starts loading drives at
        /// once; null selects the plain text box, in which case no tree or drive load exists.
        /// </summary>
        public ServerFolderBrowserControl(IServerBrowser serverBrowser)
        {
            InitializeComponent();

            _serverBrowser = serverBrowser;

            if (_serverBrowser != null)
            {
                InitLookupTreeList();
                LoadDrivesAsync();
            }
            else
            {
                InitTextBox();
            }
            
            // The progress frames come from a resource image strip appended to the collection that
            // the layout control uses as its image list.
            this.icProgress.AddImageStrip(qualelia.CaptureCAM.Utility.Properties.Resources.progress);
            maxImageIndex = this.icProgress.Images.Count - 1;

            // Copies the designer caption in, which also arranges columns and padding through the
            // BrowseCaption setter.
            this.BrowseCaption = lblCaption.Text;
            // Equals the field's default, so the setter returns early and the layout keeps its
            // designer rows.
            this.DisableFeedback = false;
            // Bindings are added last, after the properties they read hold their initial values.
            InitBindings();
        }

        #endregion

        #region Initialization and Disposal

        /// <summary>
        /// Builds the popup editor, its container and the folder tree in code. BeginInit/EndInit
        /// bracket the setup so the controls apply their settings together.
        /// </summary>
        private void InitLookupTreeList()
        {
            folderLookup = new PopupContainerEdit();
            folderLookupContainer = new PopupContainerControl();
            serverFolderTreeList = new DevExpress.XtraTreeList.TreeList();
            colLocation = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            colPath = new DevExpress.XtraTreeList.Columns.TreeListColumn();

            ((System.ComponentModel.ISupportInitialize)(folderLookup.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(folderLookupContainer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(serverFolderTreeList)).BeginInit();

            // Column order matters: CreateNode passes {Name, Path} to AppendNode, which fills
            // columns by position.
            this.serverFolderTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colLocation,
            this.colPath});
            this.serverFolderTreeList.Name = "serverFolderTreeList";
            this.serverFolderTreeList.TabIndex = 0;
            serverFolderTreeList.OptionsBehavior.Editable = false;
            serverFolderTreeList.OptionsView.EnableAppearanceEvenRow = true;
            serverFolderTreeList.OptionsView.ShowColumns = false;
            serverFolderTreeList.OptionsView.ShowHorzLines = false;
            serverFolderTreeList.OptionsView.ShowIndicator = false;
            serverFolderTreeList.OptionsView.ShowVertLines = false;
            serverFolderTreeList.OptionsView.ShowButtons = true;
            serverFolderTreeList.Dock = System.Windows.Forms.DockStyle.Fill;
            // The image for each node comes from the GetStateImage handler, using indexes into
            // icTreeList.
            serverFolderTreeList.StateImageList = icTreeList;
            serverFolderTreeList.GetStateImage += serverFolderTreeList_GetStateImage;
            // Children are loaded lazily, the first time a node is expanded.
            serverFolderTreeList.BeforeExpand += serverFolderTreeList_BeforeExpand;
            // Click and DoubleClick share one handler, so a single click on a row already selects
            // it.
            serverFolderTreeList.DoubleClick += HandleTreeListMouseClick;
            serverFolderTreeList.Click += HandleTreeListMouseClick;

            this.colLocation.Caption = qualelia.CaptureCAM.Utility.Properties.Resources.BrowseControl_LocationTreeColumn;
            this.colLocation.FieldName = "Name";
            this.colLocation.Name = "colLocation";
            this.colLocation.OptionsColumn.AllowEdit = false;
            this.colLocation.OptionsColumn.ReadOnly = true;
            this.colPath.Caption = qualelia.CaptureCAM.Utility.Properties.Resources.BrowseControl_PathTreeColumn;
            this.colLocation.MinWidth = 34;
            this.colLocation.Visible = true;
            this.colLocation.VisibleIndex = 0;

            this.colPath.FieldName = "Path";
            this.colPath.Name = "colPath";

            this.folderLookupContainer.Controls.Add(this.serverFolderTreeList);
            this.folderLookupContainer.Size = new System.Drawing.Size(400, 500);

            folderLookup.Name = "folderLookup";
            folderLookup.TabIndex = 3;
            folderLookup.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new  DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)});

            folderLookup.Properties.NullText = String.Empty;
            folderLookup.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;

            // The tree lives inside the popup of folderLookup; QueryPopUp prepares it before it
            // opens.
            folderLookup.Properties.PopupControl = folderLookupContainer;
            folderLookup.QueryPopUp += folderLookup_QueryPopUp;
            folderLookup.Validating += folderLookup_Validating;
            folderLookup.TextChanged += folderLookup_TextChanged;
            folderLookup.MaximumSize = new System.Drawing.Size(350, 0);
            folderLookup.Dock = DockStyle.Fill;
            panelinput.Controls.Add(folderLookup);
            // DataSourceUpdateMode.Never makes this one-way: changes to this control's ReadOnly
            // reach the editor, never the reverse.
            folderLookup.DataBindings.Add(ReadOnlyPropName, this, ReadOnlyPropName, false, DataSourceUpdateMode.Never);

            ((System.ComponentModel.ISupportInitialize)(folderLookup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(folderLookupContainer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(serverFolderTreeList)).EndInit();
        }

        /// <summary>
        /// Fallback input used when no server browser exists; ProcessNewPath then accepts any path
        /// that does not throw.
        /// </summary>
        private void InitTextBox()
        {
            txtFolder = new TextBox();

            this.txtFolder.Name = "txtFolder";
            this.txtFolder.TabIndex = 3;
            this.txtFolder.Validating += txtFolder_Validating;
            this.txtFolder.MaximumSize = new System.Drawing.Size(350, 20);
            txtFolder.Dock = DockStyle.Fill;
            this.panelinput.Controls.Add(txtFolder);
            txtFolder.DataBindings.Add(ReadOnlyPropName, this, ReadOnlyPropName, false, DataSourceUpdateMode.Never);
        }

        /// <summary>
        /// Feedback is bound twice with formatting enabled, so one message value supplies both the
        /// label text and its color. This relies on the type converter declared on Feedback.
        /// </summary>
        private void InitBindings()
        {
            layout.UseLocalBindingContext = true;
            lblErrorMsg.DataBindings.Add("Text", this, FeedbackPropName, true, DataSourceUpdateMode.Never);
            lblErrorMsg.DataBindings.Add("ForeColor", this, FeedbackPropName, true, DataSourceUpdateMode.Never);
            lblCaption.DataBindings.Add("Text", this, BrowseCaptionPropName, false, DataSourceUpdateMode.Never);                   
        }
        
        /// <summary>
        /// Timers are stopped first so no tick can fire against disposed controls. Handlers are
        /// detached from each runtime-created control before it is disposed. Each check for null
        /// covers the input mode that was not built.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopLoadingDrivesProgress();
                StopManualInputProcessing();

                if (serverFolderTreeList != null)
                {
                    serverFolderTreeList.GetStateImage -= serverFolderTreeList_GetStateImage;
                    serverFolderTreeList.BeforeExpand -= serverFolderTreeList_BeforeExpand;
                    serverFolderTreeList.DoubleClick -= HandleTreeListMouseClick;
                    serverFolderTreeList.Click -= HandleTreeListMouseClick;
                    serverFolderTreeList.Dispose();
                }

                if (folderLookupContainer != null)
                {
                    folderLookupContainer.Dispose();
                }

                if (folderLookup != null)
                {
                    folderLookup.QueryPopUp -= folderLookup_QueryPopUp;
                    folderLookup.Validating -= folderLookup_Validating;
                    folderLookup.TextChanged -= folderLookup_TextChanged;
                    folderLookup.Dispose();
                }

                if (txtFolder != null)
                {
                    txtFolder.Validating -= txtFolder_Validating;
                    txtFolder.Dispose();
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the same array instance that path validation uses.
        /// </summary>
        public static char[] InvalidPathChar
        {
            get { return invalidPathChars; }
        }

        /// <summary>
        /// Notifies only on an actual change, which avoids needless binding refreshes.
        /// </summary>
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    RaisePropertyChanged(ReadOnlyPropName);
                }
            }
        }

        /// <summary>
        /// Ignored completely while DisableFeedback is true. Setting an error message empties
        /// SelectedDirectory, which also blanks the editor through SetCurrPath. A non-error
        /// message, such as the loading notice, leaves the selection alone.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(FeedbackConverter))]
        public FeedbackMessage Feedback
        {
            get { return _feedback; }
            set
            {
                if (DisableFeedback)
                {
                    return;
                }

                if (_feedback != value)
                {
                    _feedback = value;
                    RaisePropertyChanged(FeedbackPropName);

                    if (_feedback != null && _feedback.IsError)
                    {
                        //  invalidate the selected path value
                        SelectedDirectory = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Updates when either the stored value or the editor text differs, ignoring case. For
        /// example, with "C:\Data" stored and "C:\Dat" typed, assigning "C:\Data" still rewrites
        /// the editor and raises the notification. If both already match, nothing happens.
        /// </summary>
        public string SelectedDirectory
        {
            get { return _selectedDirectory; }
            set
            {
                // trim the incoming value to prevent a potential equality issue
                value = value.Trim();

                if (!_selectedDirectory.Equals(value, StringComparison.OrdinalIgnoreCase) || !GetCurrPath().Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    _selectedDirectory = value;
                    SetCurrPath(value);
                    RaisePropertyChanged(SelectedDirectoryPropName);
                }
            }
        }

        /// <summary>
        /// Null or empty hides the caption: the input and feedback items move to column 0, span
        /// both columns, and lose horizontal padding. Any other text puts them back in column 1
        /// with horizontal padding 2. In both cases the current top padding is reused for the
        /// bottom.
        /// </summary>
        public string BrowseCaption
        {
            get { return _browseCaption; }
            set
            {
                if (_browseCaption != value)
                {
                    _browseCaption = value;
                    
                    if (string.IsNullOrEmpty(value))
                    {
                        layoutItemCaption.Visibility = LayoutVisibility.Never;
                        layoutItemLookUp.OptionsTableLayoutItem.ColumnIndex = 0;
                        layoutItemLookUp.OptionsTableLayoutItem.ColumnSpan = 2;
                        layoutItemFeedback.OptionsTableLayoutItem.ColumnIndex = 0;
                        layoutItemFeedback.OptionsTableLayoutItem.ColumnSpan = 2;
                        
                        // set the input control padding to match the feedback control
                        int paddingVertical = layoutItemLookUp.Padding.Top;
                        layoutItemLookUp.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, paddingVertical, paddingVertical);
                    }
                    else
                    {
                        layoutItemCaption.Visibility = LayoutVisibility.Always;
                        layoutItemLookUp.OptionsTableLayoutItem.ColumnIndex = 1;
                        layoutItemLookUp.OptionsTableLayoutItem.ColumnSpan = 1;
                        layoutItemFeedback.OptionsTableLayoutItem.ColumnIndex = 1;
                        layoutItemFeedback.OptionsTableLayoutItem.ColumnSpan = 1;

                        // set the input control padding to match the feedback control
                        int paddingVertical = layoutItemLookUp.Padding.Top;
                        layoutItemLookUp.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 2, paddingVertical, paddingVertical);
                    }
                    RaisePropertyChanged(BrowseCaptionPropName);
                }
            }
        }

        /// <summary>
        /// Disabling hides the feedback item and removes the table's second row, so the control
        /// shrinks to the input line. Enabling puts that saved row back. Both branches keep the
        /// left padding as horizontal padding and set the vertical padding to 0. While disabled,
        /// Feedback assignments are dropped and ProcessNewPath always accepts.
        /// </summary>
        public bool DisableFeedback
        {
            get { return _disableFeedback; }
            set
            {
                if (_disableFeedback == value)
                {
                    return;
                }

                _disableFeedback = value;

                if (value)
                {
                    layoutItemFeedback.Visibility = LayoutVisibility.Never;

                    // Row 1 is the auto-sized row holding layoutItemFeedback in the designer
                    // table.
                    _rowDefinition = layoutGroup.OptionsTableLayoutGroup.RowDefinitions[1];
                    layoutGroup.OptionsTableLayoutGroup.Remove(_rowDefinition);

                    int paddingHorizontal = layoutItemLookUp.Padding.Left;
                    layoutItemLookUp.Padding = new DevExpress.XtraLayout.Utils.Padding(paddingHorizontal, paddingHorizontal, 0, 0);
                }
                else
                {
                    layoutItemFeedback.Visibility = LayoutVisibility.Always;

                    layoutGroup.OptionsTableLayoutGroup.Add(_rowDefinition);

                    int paddingHorizontal = layoutItemLookUp.Padding.Left;
                    layoutItemLookUp.Padding = new DevExpress.XtraLayout.Utils.Padding(paddingHorizontal, paddingHorizontal, 0, 0);
                }
            }
        }
        #endregion

        #region UI Events

        /// <summary>
        /// Indexes match the designer key names in icTreeList: 0 is the drive image for root nodes,
        /// 3 the open folder for expanded nodes, and 2 the closed folder otherwise.
        /// </summary>
        private void serverFolderTreeList_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            if (e.Node == null)
            {
                return;
            }

            // a root level node is a drive
            if (e.Node.Level == 0)
            {
                e.NodeImageIndex = 0;
            }
            else
            {
                if (e.Node.Expanded)
                {
                    e.NodeImageIndex = 3;
                }
                else
                {
                    e.NodeImageIndex = 2;
                }
            }
        }

        /// <summary>
        /// Loads a node's subfolders from the server just before it opens. Nodes are merged only
        /// when LoadSubfolders reports that it created children. Failures are logged silently and
        /// the node expands with whatever children it already has.
        /// </summary>
        private void serverFolderTreeList_BeforeExpand(object sender, BeforeExpandEventArgs e)
        {
            if (e.Node == null || _serverBrowser == null)
            {
                return;
            }

            try
            {
                ServerBrowseItem item = e.Node.Tag as ServerBrowseItem;

                if (item == null)
                {
                    return;
                }

                bool created = item.LoadSubfolders(_serverBrowser);
                if (created == true)
                {
                    CreateNodes(item.SubFolders, e.Node);
                }
            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "ServerFolderBrowserControl serverFolderTreeList_BeforeExpand");
            }
        }

        /// <summary>
        /// Handle a mouse click event on a tree list.
        /// This will also fire for a single click which is missed by the DoubleClick event.
        /// </summary>
        private void HandleTreeListMouseClick(object sender, EventArgs e)
        {
            // Casts the arguments to MouseEventArgs to get the click position inside the tree.
            TreeListHitInfo hi = serverFolderTreeList.CalcHitInfo(((MouseEventArgs)e).Location);

            if (hi.Node != null)
            {
                // Only a hit on a row cell or its indicator selects a folder; clicks elsewhere,
                // such as on the expand button, do nothing here.
                if (hi.HitInfoType == HitInfoType.RowIndicator
                    || hi.HitInfoType == HitInfoType.Cell)
                {
                    // The editor value becomes the ServerBrowseItem itself. GetCurrPath then reads
                    // its ToString, and that text is what SelectedDirectory stores.
                    folderLookup.EditValue = hi.Node.Tag;
                    folderLookup.ClosePopup();
                    this.SelectedDirectory = GetCurrPath();
                }
            }
        }

        /// <summary>
        /// Handle events on the directory input combin edit
        /// </summary>
        private void folderLookup_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Retries the drive load if a previous load failed. If text is present, it also
            // locates that path so the tree opens focused on it.
            LoadDrivesAsync();
            string path = folderLookup.EditValue?.ToString() ?? string.Empty;
            if (!string.IsNullOrWhiteSpace(path))
            {
                ProcessNewPath(path);
            }
        }

        /// <summary>
        /// Cancelling keeps focus in the editor while the path cannot be resolved. This includes
        /// the time while drives are still loading, because ProcessNewPath returns false then.
        /// </summary>
        private void folderLookup_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string path = folderLookup.EditValue?.ToString() ?? string.Empty;

            if (!ProcessNewPath(path))
            {
                e.Cancel = true;
            }
            else
            {
                //  reset the manual input timer to avoid overlapping input processing
                StopManualInputProcessing();
                this.SelectedDirectory = GetCurrPath();
            }
        }

        private void folderLookup_TextChanged(object sender, EventArgs e)
        {
            // Any edit clears the old message and restarts the 500 ms wait before the text is
            // committed.
            Feedback = null;
            StartManualInputProcessing();
        }

        /// <summary>
        /// In text-box mode ProcessNewPath accepts any path unless it throws. On acceptance the
        /// message is cleared and the text becomes the selection.
        /// </summary>
        private void txtFolder_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string path = txtFolder.Text;

            if (!ProcessNewPath(path))
            {
                e.Cancel = true;
            }
            else
            {
                Feedback = null;
                this.SelectedDirectory = GetCurrPath();
            }
        }

        #endregion

        #region Tree Operations

        /// <summary>
        /// Merges items into the parent's children by position. A child already at index i that
        /// compares equal is kept; otherwise a new node is appended and moved to index i. Roots,
        /// with a null parent, are always appended. For example, children [A, B] and items [A, C,
        /// B] give [A, C, B]: A is kept, C is inserted at 1, and B then matches at 2.
        /// </summary>
        private void CreateNodes(List<ServerBrowseItem> items, TreeListNode parent)
        {
            if (items == null)
            {
                return;
            }

            // Batches the node changes so the tree updates once, at EndUnboundLoad.
            serverFolderTreeList.BeginUnboundLoad();
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (item == null)
                {
                    // A null item is skipped, but its index still counts toward positions.
                    continue;
                }

                //  check if a node has been created or modified
                bool adjustPosition = false;
                if (parent != null && i < parent.Nodes.Count)
                {
                    ServerBrowseItem treeItem = parent.Nodes[i].Tag as ServerBrowseItem;
                    if (treeItem != null && treeItem.CompareTo(item) == 0)
                    {
                        continue;
                    }
                    adjustPosition = true;
                }

                TreeListNode node = CreateNode(item, parent);
                if (adjustPosition)
                {
                    serverFolderTreeList.SetNodeIndex(node, i);
                }
            }
            serverFolderTreeList.EndUnboundLoad();
        }

        /// <summary>
        /// HasChildren is forced true so every node shows an expand button, and its real children
        /// are loaded by BeforeExpand. The Tag keeps the item for later comparisons and path
        /// lookups.
        /// </summary>
        private TreeListNode CreateNode(ServerBrowseItem item, TreeListNode parent)
        {
            TreeListNode node = serverFolderTreeList.AppendNode(new object[] { item.Name, item.Path }, parent);
            node.HasChildren = true;
            node.Tag = item;
            return node;
        }
        #endregion

        #region Load Data

        /// <summary>
        /// Starts a load with no pending path to resolve afterwards.
        /// </summary>
        private void LoadDrivesAsync()
        {
            LoadDrivesAsync(null, null);
        }

        /// <summary>
        /// Does nothing unless the state is 0. While a load runs or after a successful one, calls
        /// return at once, and any path passed in is not stored.
        /// </summary>
        private void LoadDrivesAsync(List<string> dirNames, string path)
        {
            if (_serverBrowser == null)
            {
                return;
            }

            /*
             * Use the Interlocked.CompareExchange() method to check that the state variable is 0 (not loaded),
             * mark it as loading and start a background process to retrieve the server data.
             */
            if (System.Threading.Interlocked.CompareExchange(ref iLoadDrivesState, 1, 0) == 0)
            {
                savedcursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                StartLoadingDrivesProgress();

                // The pending path is recorded only when one is given, so a plain retry keeps no
                // stale path.
                if (dirNames != null || !string.IsNullOrEmpty(path))
                {
                    if (loadpathData == null)
                    {
                        loadpathData = new LoadPathPersistData();
                    }
                    loadpathData.DirNames = dirNames;
                    loadpathData.Path = path;
                }
                // The callback may arrive on another thread; LoadDrivesFinished handles the
                // marshalling.
                _serverBrowser.LoadRootsAsync(LoadDrivesFinished);
            }
        }

        /// <summary>
        /// Queues the result if the control has no handle yet; otherwise it marshals to the UI
        /// thread when needed or runs directly.
        /// </summary>
        private void LoadDrivesFinished(ServerRoots roots)
        {
            lock (oInvokeLock)
            {
                if (!IsHandleCreated)
                {
                    methodsToInvoke.Add(new GuiThreadInvokeData()
                    {
                        Method = new LoadRootsCallback( LoadDrivesFinishedSafe),
                        Parameters = new object[] { roots }
                    });
                    return;
                }
            }

            if (InvokeRequired)
            {
                Invoke(new LoadRootsCallback(LoadDrivesFinishedSafe), new object[] { roots });
            }
            else
            {
                LoadDrivesFinishedSafe(roots);
            }
        }

        /// <summary>
        /// Restores the cursor, clears the loading message and builds root nodes on success. It
        /// then resolves any pending path, even after a failed load; with an empty tree that
        /// produces the root-not-found error. The finally block always clears the pending path and
        /// stops the animation. It sets the state to 2 on success or 0 on failure, so a later popup
        /// or validation retries.
        /// </summary>
        private void LoadDrivesFinishedSafe(ServerRoots roots)
        {
            bool loadSuccess = false;
            try
            {
                Cursor.Current = savedcursor;
                Feedback = null;
                if (roots != null && roots.Succeeded == true)
                {
                    loadSuccess = true;
                    CreateNodes(roots.Roots, null);
                }
                if (loadpathData != null && ProcessNewPath(loadpathData.DirNames, loadpathData.Path) == true)
                {
                    SelectedDirectory = GetCurrPath();
                }

            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "ServerFolderBrowserControl LoadDrivesFinished");
                // Replaces the message that the catch block might otherwise leave unclear with an
                // explicit load-failed error.
                Feedback = new FeedbackMessage(Properties.Resources.BrowseControl_LoadingDrivesFailed, true);
                loadSuccess = false;
            }
            finally
            {
                loadpathData = null;
                StopLoadingDrivesProgress();
                System.Threading.Interlocked.Exchange(ref iLoadDrivesState, loadSuccess ? 2 : 0);
            }
        }

        #endregion

        #region Load Data Progress
        /// <summary>
        /// Shows the loading notice, disposes any earlier timer, then shows the feedback text
        /// again, because StopLoadingDrivesProgress hides it. At 125 ms per tick, an 8-frame strip
        /// completes one cycle per second.
        /// </summary>
        private void StartLoadingDrivesProgress()
        {
            Feedback = new FeedbackMessage(Properties.Resources.BrowseControl_LoadingDrives, false);

            StopLoadingDrivesProgress();

            this.layoutItemFeedback.TextVisible = true;

            tmrProgress = new Timer();
            tmrProgress.Interval = 125;
            tmrProgress.Tick += TmrProgress_Tick;
            tmrProgress.Start();
        }

        /// <summary>
        /// Hides the feedback item's text and disposes the timer. It is safe to call when no timer
        /// exists, which Dispose and the start routine rely on.
        /// </summary>
        private void StopLoadingDrivesProgress()
        {
            try
            {
                this.layoutItemFeedback.TextVisible = false;

                if (tmrProgress != null)
                {
                    tmrProgress.Stop();
                    tmrProgress.Tick -= TmrProgress_Tick;
                    tmrProgress.Dispose();
                    tmrProgress = null;
                }
            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "ServerFolderBrowserControl StopLoadingDrivesProgress");
            }
        }

        /// <summary>
        /// Wraps at the last frame: with maxImageIndex 7 the sequence is 0..7, then 0 again.
        /// </summary>
        private void TmrProgress_Tick(object sender, EventArgs e)
        {
            if (iProgressImageIndex >= maxImageIndex)
            {
                iProgressImageIndex = 0;
            }
            else
            {
                iProgressImageIndex++;
            }
            layoutItemFeedback.ImageIndex = iProgressImageIndex;
        }

        #endregion

        #region Path Navigation

        /// <summary>
        /// Process new path asynchronously to find it in the tree or load roots.
        /// </summary>
        /// <param name="path">full directory path</param>
        /// <returns>true if successful</returns>
        private bool ProcessNewPath(string path)
        {
            // An empty path is accepted at once. Later steps overwrite result, so the
            // invalid-character outcome does not decide the return value; only the tree lookup,
            // the text-box branch, an exception or DisableFeedback do.
            bool result = false;
            try
            {
                Feedback = null;
                path = (path ?? string.Empty).Trim();

                if (string.IsNullOrEmpty(path))
                {
                    result = true;
                    return result;
                }

                // prevent invalid characters in the input path
                if (path.Any(pathchar => invalidPathChars.Contains(pathchar)))
                {
                    Feedback = new FeedbackMessage(Properties.Resources.BrowseControl_InvalidPathChars, true);
                    result = false;
                }

                if (txtFolder != null)
                {
                    // no server to load folders from - directory and root acceptable
                    result = true;
                }

                // Collected deepest first and ending at the drive root. The overload that takes
                // the list walks it from the end.
                List<string> dirNames = new List<string>();
                // An empty path has already been accepted above, so the path is never empty here.
                path = EnsureRootPath(path);
                string dirPath = path;
                // A trailing separator makes the first GetDirectoryName call return the full path
                // itself. For example, "C:\Data\Cam" yields "C:\Data\Cam", "C:\Data", "C:\", and
                // then the loop stops because the root has no parent.
                if (dirPath[dirPath.Length - 1] != Path.DirectorySeparatorChar)
                {
                    dirPath += Path.DirectorySeparatorChar;
                }
                while (!string.IsNullOrEmpty(dirPath = Path.GetDirectoryName(dirPath)))
                {
                    dirNames.Add(dirPath);
                }

                if (serverFolderTreeList != null)
                {
                    // While drives are not loaded, the path is stored for after the load, and the
                    // lookup waits for it; otherwise the lookup runs against the loaded tree.
                    if (this.iLoadDrivesState != 2)
                    {
                        //start asynchronous loading
                        LoadDrivesAsync(dirNames, path);
                        result = false;
                    }
                    else
                    {
                        result = ProcessNewPath(dirNames, path);
                    }
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "ServerFolderBrowserControl ProcessNewPath");
                Feedback = new FeedbackMessage(Properties.Resources.BrowseControl_ParseException, true);
                result = false;
            }

            // With feedback disabled, every outcome is accepted.
            if (DisableFeedback)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Normalizes a drive to the form "X:\". "D" becomes "D:\", and "D:" becomes "D:\".
        /// "D:Data" also becomes "D:\", dropping the text after the colon, while "C:\Data" is
        /// returned unchanged. A leading colon gives an empty string.
        /// </summary>
        private string EnsureRootPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            int pos = path.IndexOf(@":\", StringComparison.OrdinalIgnoreCase);
            //  drive is available with correct path
            if (pos > 0)
            {
                return path;
            }

            //  search any colon character
            pos = path.IndexOf(@":", StringComparison.OrdinalIgnoreCase);
            //  no colon character found
            if (pos < 0)
            {
                return string.Format(@"{0}:\", path);
            }
            else if (pos == 0)
            {
                //  colon is first character
                return string.Empty;
            }

            //  path with drive but without backslash
            return string.Format(@"{0}:\", path.Substring(0, pos));
        }

        /// <summary>
        /// Process new path that may exist in the already loaded tree
        /// </summary>
        private bool ProcessNewPath(List<string> dirNames, string path)
        {
            // Text-box mode has no tree to search, and disabled feedback accepts everything.
            if (folderLookup == null || DisableFeedback)
            {
                return true;
            }

            TreeListNode node = null;
            int index = -1;

            //  if new drives have been loaded asynchronously, search new root node
            if (serverFolderTreeList.Nodes != null)
            {
                string nodePath = string.Empty;
                // The last ancestor is the drive root, which is searched among the top-level nodes
                // first. index tracks the next deeper level still to match.
                if (dirNames != null && dirNames.Count > 0)
                {
                    index = dirNames.Count - 1;
                    nodePath = dirNames[index];
                }
                else
                {
                    // Without ancestors, only the root derived from the path itself is searched.
                    nodePath = Path.GetPathRoot(EnsureRootPath(path));
                }

                for (int i = 0; i < serverFolderTreeList.Nodes.Count; i++)
                {
                    TreeListNode n = serverFolderTreeList.Nodes[i];
                    ServerBrowseItem item = n.Tag as ServerBrowseItem;
                    if (item != null && item.CompareTo(nodePath) == 0)
                    {
                        node = n;

                        // Descends through already loaded children, one ancestor level at a time.
                        // It stops at a node with no loaded children or at a level with no match,
                        // leaving index at the first unmatched level. If every level matches,
                        // index ends at -1 and nothing is created.
                        while (--index >= 0)
                        {
                            if (node.Nodes.Count == 0)
                            {
                                break;
                            }
                            string nodeName = dirNames[index];
                            bool found = false;

                            foreach (TreeListNode n1 in node.Nodes)
                            {
                                ServerBrowseItem item1 = n1.Tag as ServerBrowseItem;
                                if (item1 != null && item1.CompareTo(nodeName) == 0)
                                {
                                    node = n1;
                                    found = true;
                                    break;
                                }
                            }

                            if (found == false)
                            {
                                break;
                            }
                        }
                        break;
                    }
                }
            }

            // No top-level node matched the drive, so the path is rejected with an error message.
            if (node == null)
            {
                Feedback = new FeedbackMessage(Properties.Resources.BrowseControl_RootNotFound, true);
                return false;
            }

            // create missing nodes
            while (index >= 0)
            {
                // Adds placeholder folder nodes for the unmatched levels, each named after its
                // last path segment. For example, if C:\ and Data are found but Data has no loaded
                // children, index stays 0 and a "Cam" node for C:\Data\Cam is added under Data.
                // Placeholders can still expand and load their real children later.
                var nodeName = dirNames[index];
                int pos = nodeName.LastIndexOf(Path.DirectorySeparatorChar);
                string itemName = nodeName;
                if (pos >= 0 && pos + 1 < nodeName.Length)
                {
                    //item displayed to user without "\" character
                    itemName = nodeName.Substring(pos + 1);
                }
                ServerBrowseItem dummyItem = new ServerBrowseItem(ServerBrowseItemType.Folder, itemName, nodeName);

                node = CreateNode(dummyItem, node);

                index--;
            }

            if (node != null)
            {
                // Focusing the deepest node makes the popup open at the entered folder.
                serverFolderTreeList.SetFocusedNode(node);
            }

            return true;
        }

        /// <summary>
        /// The TextChanged handler is detached around the assignment, so a programmatic update
        /// neither clears feedback nor starts the debounce timer.
        /// </summary>
        private void SetCurrPath(string path)
        {
            if (txtFolder != null)
            {
                txtFolder.Text = path;
            }

            if (folderLookup != null)
            {
                folderLookup.TextChanged -= folderLookup_TextChanged;
                folderLookup.EditValue = path;
                folderLookup.TextChanged += folderLookup_TextChanged;
            }
        }

        /// <summary>
        /// The text box takes precedence. After a tree click, the editor value is a
        /// ServerBrowseItem, so its ToString is read.
        /// </summary>
        private string GetCurrPath()
        {
            string path = string.Empty;

            if (txtFolder != null)
            {
                path = txtFolder.Text ?? string.Empty;
            }
            else if (folderLookup != null)
            {
                path = folderLookup.EditValue?.ToString() ?? string.Empty;
            }

            return path;
        }

        /// <summary>
        /// Commits the current input at once, without waiting for the debounce timer or for
        /// validation, and returns the stored, trimmed result.
        /// </summary>
        public string ForceUpdateSelectedPath()
        {
            this.SelectedDirectory = GetCurrPath();
            return this.SelectedDirectory;
        }
        #endregion

        #region Manual Input Handling

        /// <summary>
        /// Debounce: the timer is created on the first edit and restarted on each later one, so
        /// only a 500 ms pause in typing lets it fire.
        /// </summary>
        private void StartManualInputProcessing()
        {
            if (tmrInput == null)
            {
                tmrInput = new Timer();
                tmrInput.Interval = 500;
                tmrInput.Tick += TmrInput_Tick;
                tmrInput.Start();
            }
            else
            {
                tmrInput.Stop();
                tmrInput.Start();
            }
        }

        private void StopManualInputProcessing()
        {
            try
            {
                if (tmrInput != null)
                {
                    tmrInput.Stop();
                    tmrInput.Tick -= TmrInput_Tick;
                    tmrInput.Dispose();
                    tmrInput = null;
                }
            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "ServerFolderBrowserControl StopManualInputProcessing");
            }
        }

        /// <summary>
        /// Stops rather than disposes, so the next edit restarts the same timer. It commits the raw
        /// text directly; the tree lookup happens only on validation or popup.
        /// </summary>
        private void TmrInput_Tick(object sender, EventArgs e)
        {
            tmrInput?.Stop(); 
            this.SelectedDirectory = GetCurrPath();
        }
        #endregion
    }
}
