/*
 * Offers a folder picker made of an editable combo box and a Browse button, with a history of
 * recently chosen folders stored through the Profiler. History is read on a background task at
 * construction and bound to the combo on the UI thread. It is written back once, on the parent's
 * FormClosing or on Dispose, whichever comes first, and only after loading has finished. Typing
 * updates the path and HasValidPath quietly; SelectedPath change notices come on validation, on
 * Tab, on a committed list choice or after a browse. The optional extension list is passed to the
 * static converter attached to SelectedPath.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Threading;
using System.Security;
using System.IO;

using qualelia.View.Utility;
using qualelia.Logging;

namespace qualelia.CaptureCAM.Utility
{
    [Obfuscation]
    public class FolderBrowserControl : BaseBindingControl
    {
        /// <summary>
        /// Owner for the browse dialog and source of the FormClosing hook that saves history; the
        /// constructor refuses null.
        /// </summary>
        Form _parent;
        ///<remarks>It could be <c>null</c></remarks>
        Profiler _profiler;

        private const string DefaultFolderSelectDescription = "Please select a folder";

        private enum LoadingHistoryState
        {
            Unloaded = 0,
            Loading = 1,
            Loaded = 2
        }

        ComboBox cbDirectory;
        Button btBrowse;

        const int BrowseButtonWidth = 80;
        const int ControlHeight = 23;
        const int MaxHistoryKeys = 10;
        const string historyKeyNameFormat = "ChosenFolder{0}";

        ///<remarks>Value of type <c>LoadingHistoryState</c></remarks>
        int bLoadingHistory = (int)LoadingHistoryState.Unloaded;

        /// <summary>
        /// Profile key names ChosenFolder1 to ChosenFolder10. They are filled while loading and
        /// reused by index when saving.
        /// </summary>
        private string[] historyKeyNames;
        /// <summary>
        /// Folders in display and save order, with no repeats. The capacity leaves room for the
        /// initial folder plus the ten stored entries.
        /// </summary>
        List<string> historyQueue;
        private Task loadHistoryTask;
        /// <summary>
        /// Set on the first save, so a FormClosing followed by Dispose writes only once.
        /// </summary>
        private bool bHistorySaved = false;
        private bool _hasValidPath;

        /// <summary>
        /// Typed view over the int field, which stays an int so LoadHistoryAsync can switch it
        /// atomically with Interlocked.Exchange.
        /// </summary>
        private LoadingHistoryState LoadingState { get { return (LoadingHistoryState)bLoadingHistory; } set { bLoadingHistory = (int)value; } }

        public FolderBrowserControl(Form parent, Profiler p)
            : this(parent, p, DefaultFolderSelectDescription, string.Empty, null)
        { }
        public FolderBrowserControl(Form parent, Profiler p, string folderSelectDescription)
            : this(parent, p, folderSelectDescription, string.Empty, null)
        { }
        public FolderBrowserControl(Form parent, Profiler p, string folderSelectDescription, string initialDirectory)
            : this(parent, p, folderSelectDescription, initialDirectory, null)
        { }

        private string _folderSelectDialogDescription = string.Empty;
        private string _initialFolder = string.Empty;
        private char[] _invalidPathChars = Path.GetInvalidPathChars();
        private string _selectedPath = string.Empty;

        /// <summary>
        /// An empty description falls back to the default text. A non-null allowedExtensions
        /// replaces the converter's static list, which every instance shares. Controls are built
        /// before history loading starts because the load completion writes to the combo.
        /// </summary>
        public FolderBrowserControl(Form parent, Profiler p, string folderSelectDescription, string initialDirectory, params string[] allowedExtensions)
        {
            if (parent == null)
                throw new Exception("Unreferenced parent in FolderBrowserControl");

            _parent = parent;
            _profiler = p;
            _initialFolder = initialDirectory;
            _folderSelectDialogDescription = !string.IsNullOrEmpty(folderSelectDescription) ? folderSelectDescription : DefaultFolderSelectDescription;
            if (allowedExtensions != null)
                SelectedPathToFoldersConverter.SetExtensions(allowedExtensions);

            InitControls();
            InitHistory();
        }

        private void InitControls()
        {
            _parent.FormClosing += parentFormClosing;

            cbDirectory = new ComboBox();
            cbDirectory.DropDownStyle = ComboBoxStyle.DropDown;
            cbDirectory.TabIndex = 0;
            Controls.Add(cbDirectory);
            cbDirectory.Location = new System.Drawing.Point(0, 1);
            cbDirectory.KeyPress += cbDirectoryKeyPress;
            cbDirectory.TextChanged += cbDirectoryTextChanged;
            cbDirectory.Validated += cbDirectoryValidated;
            cbDirectory.SelectionChangeCommitted += cbDirectorySelectionChangeCommitted;
            cbDirectory.PreviewKeyDown += cbDirectoryPreviewKeyDown;
            // 
            // btBrowse
            // 
            btBrowse = new Button();
            btBrowse.FlatAppearance.BorderColor = Color.LightSlateGray;
            btBrowse.FlatAppearance.MouseDownBackColor = Color.LightSlateGray;
            btBrowse.FlatAppearance.MouseOverBackColor = Color.FromArgb(192, 255, 255);
            btBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btBrowse.Size = new System.Drawing.Size(BrowseButtonWidth, ControlHeight);
            btBrowse.TabIndex = 1;
            btBrowse.Text = qualelia.CaptureCAM.Utility.Properties.Resources.FolderBrowserControl_Browse;
            btBrowse.UseVisualStyleBackColor = true;
            btBrowse.CausesValidation = false;
            Controls.Add(btBrowse);
            btBrowse.Click += btBrowse_Click;
            // 
            // this
            // 
            Size = new System.Drawing.Size(380, ControlHeight);
        }

        private void InitHistory()
        {
            // LoadHistoryAsync runs on a pool thread. The continuation runs however the task ended
            // and moves the result onto the UI thread.
            loadHistoryTask = Task.Factory.StartNew(LoadHistoryAsync).ContinueWith(LoadHistoryCompleted);
        }

        /// <summary>
        /// Height is pinned to ControlHeight. The button stays at the right edge and the combo
        /// fills the rest minus a 5-pixel gap: a width of 380 puts the button at x 300 and makes
        /// the combo 295 wide.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Height = ControlHeight;
            btBrowse.Location = new Point(ClientSize.Width - BrowseButtonWidth, 0);
            cbDirectory.Size = new Size(btBrowse.Left - 5, 21);
        }

        /// <summary>
        /// Normalises the combo text into _selectedPath without raising a notice and reports
        /// whether the text counts as a path. Empty text returns false and keeps the old path, and
        /// text equal to the stored path returns true at once. GetFullPath turns C:\a\..\b into
        /// C:\b. A SecurityException keeps the raw text and still counts as valid, while any other
        /// failure clears the path and returns false.
        /// </summary>
        private bool SetSelectedPath()
        {
            string sel = cbDirectory.Text.Trim();
            if (string.IsNullOrEmpty(sel))
                return false;

            if (_selectedPath == sel)
                return true;

            try
            {
                _selectedPath = Path.GetFullPath(sel);
                return true;
            }
            catch (SecurityException)
            {
                _selectedPath = sel;
                return true;
            }
            catch (Exception)
            {
                _selectedPath = string.Empty;
                return false;
            }
        }

        public bool HasValidPath
        {
            get
            {
                return _hasValidPath;
            }
            private set
            {
                // XOR is true only when the new value differs from the stored one, so the notice
                // fires only on a real change.
                if (value ^ _hasValidPath)
                {
                    _hasValidPath = value;
                    RaisePropertyChanged("HasValidPath");
                }
            }
        }

        /// <summary>
        /// The converter turns this path into the names of the files directly inside the folder.
        /// </summary>
        [TypeConverter(typeof(SelectedPathToFoldersConverter))]
        public string SelectedPath
        {
            get
            {
                return _selectedPath;
            }
            // Used only for a committed list choice; typing and browsing write the field through
            // SetSelectedPath instead.
            private set
            {
                if (_selectedPath != value)
                {
                    _selectedPath = value;
                    RaisePropertyChanged("SelectedPath");
                }
            }
        }

        /// <summary>
        /// Character 8 (backspace) always passes. Any other character in Path.GetInvalidPathChars
        /// is marked handled, so it never reaches the text.
        /// </summary>
        private void cbDirectoryKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != 8)
            {
                if (_invalidPathChars.Contains(e.KeyChar))
                    e.Handled = true;
            }
        }

        private void cbDirectoryTextChanged(object sender, EventArgs e)
        {
            HasValidPath = SetSelectedPath();
        }

        /// <summary>
        /// Typing changes the path without a notice, so a valid path is announced once editing is
        /// validated.
        /// </summary>
        private void cbDirectoryValidated(object sender, EventArgs e)
        {
            if (HasValidPath)
                RaisePropertyChanged("SelectedPath");
        }

        /// <summary>
        /// A picked history entry is stored as given, not normalised, and raises the notice when it
        /// differs from the current path.
        /// </summary>
        private void cbDirectorySelectionChangeCommitted(object sender, EventArgs e)
        {
            var item = (sender as ComboBox).SelectedItem;
            if (item != null)
                SelectedPath = item.ToString();
        }

        /// <summary>
        /// Tab also announces a valid path.
        /// </summary>
        private void cbDirectoryPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                if (HasValidPath)
                    RaisePropertyChanged("SelectedPath");
            }
        }

        /// <summary>
        /// Saves history first, which does nothing if it is already saved or still loading. It then
        /// disposes the load task, unhooks every handler and clears the converter's extensions for
        /// every instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SaveHistory();
                if (loadHistoryTask != null)
                {
                    loadHistoryTask.Dispose();
                }

                if (_parent != null && !_parent.IsDisposed)
                {
                    _parent.FormClosing -= parentFormClosing;
                }

                btBrowse.Click -= btBrowse_Click;
                cbDirectory.KeyPress -= cbDirectoryKeyPress;
                cbDirectory.TextChanged -= cbDirectoryTextChanged;
                cbDirectory.Validated -= cbDirectoryValidated;
                cbDirectory.SelectionChangeCommitted -= cbDirectorySelectionChangeCommitted;
                cbDirectory.PreviewKeyDown -= cbDirectoryPreviewKeyDown;

                SelectedPathToFoldersConverter.ClearExtensions();
            }

            base.Dispose(disposing);
        }

        private void parentFormClosing(object sender, FormClosingEventArgs e)
        {
            SaveHistory();
        }

        /// <summary>
        /// Only a call that finds the state Unloaded does the work; LoadHistoryInCombo later marks
        /// it Loaded. The initial folder goes first, then ChosenFolder1 to ChosenFolder10 in order,
        /// skipping empty and repeated values. With no profiler, only the initial folder is kept
        /// and the key names stay null, which SaveHistory never reaches.
        /// </summary>
        private void LoadHistoryAsync()
        {
            if (Interlocked.Exchange(ref bLoadingHistory, (int)LoadingHistoryState.Loading) == (int)LoadingHistoryState.Unloaded)
            {
                historyKeyNames = new string[MaxHistoryKeys];
                historyQueue = new List<string>(MaxHistoryKeys + 1);
                if (!string.IsNullOrEmpty(_initialFolder))
                    historyQueue.Add(_initialFolder);
                if (_profiler == null)
                    return;
                for (int i = 0; i < MaxHistoryKeys; i++)
                {
                    string keyName = string.Format(historyKeyNameFormat, i + 1);
                    historyKeyNames[i] = keyName;
                    string historyKeyValue = _profiler.ReadProfileString(string.Empty, keyName, string.Empty);
                    if (!string.IsNullOrEmpty(historyKeyValue) && !historyQueue.Contains(historyKeyValue))
                        historyQueue.Add(historyKeyValue);
                }
            }
        }

        /// <summary>
        /// Runs as the task continuation, normally off the UI thread; Invoke moves the binding onto
        /// the UI thread and waits for it.
        /// </summary>
        private void LoadHistoryCompleted(Task loadTask)
        {
            if (InvokeRequired)
            {
                Invoke((Action)LoadHistoryInCombo);
            }
            else
            {
                LoadHistoryInCombo();
            }
        }

        /// <summary>
        /// The combo gets an array snapshot, so SaveHistory consuming historyQueue later does not
        /// change the listed items. Loaded is set even when the list is null, and SaveHistory then
        /// skips saving.
        /// </summary>
        private void LoadHistoryInCombo()
        {
            if (historyQueue != null)
            {
                cbDirectory.DataSource = historyQueue.ToArray();
            }
            LoadingState = LoadingHistoryState.Loaded;
        }

        /// <summary>
        /// Example: a history of [init, A, B] with combo text A. Slot 0 writes A to ChosenFolder1
        /// and removes it from the list. Slots 1 and 2 dequeue init and B into ChosenFolder2 and
        /// ChosenFolder3, and the rest find the list empty. keyIndex advances only on a write, so
        /// keys stay contiguous, and keys past the last one written are not touched. Empty combo
        /// text makes slot 0 write nothing.
        /// </summary>
        private void SaveHistory()
        {
            if (LoadingState == LoadingHistoryState.Loaded && historyQueue != null && !bHistorySaved)
            {
                // Marked saved before the profiler check, so a missing profiler also stops any
                // later attempt.
                bHistorySaved = true;
                if (_profiler == null)
                    return;

                // the current folder goes first, followed by the remaining history entries
                int keyIndex = 0;
                for (int slot = 0; slot < MaxHistoryKeys; slot++)
                {
                    string folder = string.Empty;
                    if (slot == 0)
                    {
                        folder = cbDirectory.Text.Trim();
                        historyQueue.Remove(folder);
                    }
                    else if (historyQueue.Count > 0)
                    {
                        folder = historyQueue.Dequeue();
                    }

                    if (!string.IsNullOrEmpty(folder))
                        _profiler.WriteProfileString(string.Empty, historyKeyNames[keyIndex++], folder);
                }
            }
        }

        /// <summary>
        /// The dialog starts at the current path only when that path is valid. Setting the combo
        /// text runs TextChanged, which updates _selectedPath and HasValidPath, so the notice is
        /// raised here only if the path actually changed.
        /// </summary>
        private void btBrowse_Click(object sender, EventArgs e)
        {
            using (var folderDlg = new FolderBrowserDialogEx())
            {
                folderDlg.Description = _folderSelectDialogDescription;
                folderDlg.UseDescriptionForTitle = true;

                if (HasValidPath)
                {
                    folderDlg.SelectedPath = _selectedPath;
                }

                if (folderDlg.ShowDialog(_parent) == DialogResult.OK)
                {
                    String previousPath = _selectedPath;
                    cbDirectory.Text = folderDlg.SelectedPath;

                    if (HasValidPath && previousPath != _selectedPath)
                        RaisePropertyChanged("SelectedPath");
                }
            }
        }
    }
}
