/*
 * Edits a user string dictionary in a grid that has a key column plus one column per culture code.
 * Setting ViewHost3 loads the services, copies the dictionary's cultures and strings into a
 * DataTable and takes snapshots of both. After that, all edits (cell changes, added or removed
 * languages, pasted rows) touch only the table and the cultureCodes list. When the form closes
 * through OK, ConfirmChanges clears the dictionary's strings, brings its cultures in line with the
 * list and writes every table cell back. Closing any other way compares the state with the
 * snapshots and asks before discarding.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Grid;
using qualelia.Client.View;
using qualelia.Utility;
using qualelia.View.Utility.Properties;

namespace qualelia.View.Utility.UserStrings.UI
{
    public partial class UserStringDictionaryEditor : Form
    {
        #region Fields

        /// <summary>
        /// Grid data source: column 0 holds the key and each later column is named by a culture
        /// code, in the same order as cultureCodes.
        /// </summary>
        private DataTable dataTable;
        /// <summary>
        /// Signature of the table built by GetHashOfTable right after loading, used by CheckChanges
        /// to detect edited cells.
        /// </summary>
        private string firstDataTableHash;
        /// <summary>
        /// Cultures currently shown. It gains and loses entries together with the table columns, so
        /// its order matches the columns after the key column.
        /// </summary>
        private List<string> cultureCodes;
        /// <summary>
        /// Copy of cultureCodes taken at load; CheckChanges compares the two lists position by
        /// position.
        /// </summary>
        private List<string> firstCultureCodes;
        /// <summary>
        /// Handle of the row started in the grid's new-item row, or -1 when there is none;
        /// OnRemoveClick keeps it aligned when rows are deleted.
        /// </summary>
        private int lastAddedRowHandle;
        private IViewHost3 viewHost3;
        private IUserStringDictionary userStringDictionary;
        private ILanguageManager languageManager;
        /// <summary>
        /// Context menu and its single item are built once in the constructor; the item's Tag
        /// carries the row handle chosen in GridView_PopupMenuShowing.
        /// </summary>
        private readonly GridViewMenu menu;
        private readonly DXMenuItem deleteItem;
        /// <summary>
        /// Submenu that is filled lazily by LoadOtherLanguages each time it opens.
        /// </summary>
        private ToolStripMenuItem otherLanguagesItem;
        /// <summary>
        /// Set only by the OK button, so that FormClosing saves instead of prompting.
        /// </summary>
        private bool bSaveChanges;
        #endregion


        #region Properties

        /// <summary>
        /// The setter must run before the form is useful. The order matters: RetrieveLanguages
        /// fills cultureCodes, which LoadGrid and UpdateToolStrip read, and UpdateToolStrip also
        /// needs languageManager.
        /// </summary>
        public IViewHost3 ViewHost3
        {
            get => viewHost3;
            set
            {
                viewHost3 = value;
                userStringDictionary = viewHost3.GetService<IUserStringDictionary>();
                languageManager = viewHost3.GetService<ILanguageManager>();

                RetrieveLanguages();
                LoadGrid();
                UpdateToolStrip();
            }
        }

        /// <summary>
        /// Reads the key cell of the row recorded by InitNewRow. Returns "" when no row was added,
        /// when the grid has no columns, or when that cell is not a string.
        /// </summary>
        public string LastAddedKey =>
            (lastAddedRowHandle >= 0 && gridView.Columns.Count > 0 &&
             gridView.GetRowCellValue(lastAddedRowHandle, gridView.Columns[0]) is string result)
                ? result
                : "";

        public bool ViewMode { get; private set; }

        #endregion


        #region Constructor

        /// <summary>
        /// The grid view is built with AutoPopulateColumns off, so grid columns appear only through
        /// GridControl_DataSourceChanged, which is subscribed here before any data source is set.
        /// </summary>
        public UserStringDictionaryEditor()
        {
            InitializeComponent();
            InitializeControlIcons();

            Icon = Icons.Gui.All.Ico.Dictionary();

            // initialize the menu once:
            menu = new GridViewMenu(gridView);
            deleteItem = new DXMenuItem(Resources.Remove, OnRemoveClick, Icons.Gui.Standard.Images.Delete(16));
            menu.Items.Add(deleteItem);
            gridView.PopupMenuShowing += GridView_PopupMenuShowing;

            gridControl.DataSourceChanged += GridControl_DataSourceChanged;
            gridView.InitNewRow += GridView_InitNewRow;

            ViewMode = false;
            lastAddedRowHandle = -1;
        }

        private void InitializeControlIcons()
        {
            addLanguage.Image = Icons.Gui.Standard.Images.Plus(16);
            removeLanguage.Image = Icons.Gui.Standard.Images.Delete(16);
            copy.Image = Icons.Gui.Standard.Images.Copy(16);
            paste.Image = Icons.Gui.Standard.Images.Paste(16);
        }

        /// <summary>
        /// Called from Dispose because menu and deleteItem are not held in the components
        /// container.
        /// </summary>
        private void DisposeMenu()
        {
            deleteItem.Dispose();
            menu.Dispose();
        }

        /// <summary>
        /// Hides the toolbar so that languages cannot be added or removed and copy/paste is not
        /// offered, then moves to the last row.
        /// </summary>
        public void SetViewMode()
        {
            ViewMode = true;
            toolStrip.Visible = !ViewMode;

            gridView.MoveLast();
        }

        #endregion


        #region DataTable

        private void RetrieveLanguages()
        {
            // The second list is a separate copy, so later Add/Remove calls on cultureCodes leave
            // the snapshot unchanged.
            cultureCodes = new List<string>(userStringDictionary.GetCultureCodes());
            firstCultureCodes = new List<string>(cultureCodes);
        }

        /// <summary>
        /// Rebuilds the table from the dictionary. Each row holds the key followed by GetString for
        /// every culture, in cultureCodes order. The grid then sees the table through
        /// DataSourceChanged.
        /// </summary>
        private void LoadGrid()
        {
            dataTable = new DataTable();
            dataTable.Columns.Add(Resources.Key);

            foreach (var cultureCode in cultureCodes)
            {
                var column = new DataColumn(cultureCode) {Caption = GetNativeCultureName(cultureCode)};
                dataTable.Columns.Add(column);
            }

            foreach (var key in userStringDictionary.GetKeys())
            {
                var row = new List<object> {key};
                foreach (string cultureCode in cultureCodes)
                {
                    row.Add(userStringDictionary.GetString(cultureCode, key));
                }

                dataTable.Rows.Add(row.Cast<object>().ToArray());
            }

            gridControl.DataSource = dataTable;

            // The snapshot is taken after binding, so it reflects exactly what the user starts
            // from.
            firstDataTableHash = GetHashOfTable(dataTable);
        }

        /// <summary>
        /// Builds a comparison string, not a digest, by joining every cell with '_' and ending each
        /// row with "__". For example, rows [k1, a, b] and [k2, c, d] give "k1_a_b___k2_c_d___".
        /// </summary>
        private static string GetHashOfTable(DataTable table)
        {
            if (table == null)
            {
                return string.Empty;
            }

            StringBuilder strb = new StringBuilder();

            foreach (DataRow row in table.Rows)
            {
                for (int i = 0; i < row.ItemArray.Length; i++)
                {
                    object value = row.ItemArray[i];
                    if (value != null)
                    {
                        strb.Append(value);
                        strb.Append('_');
                    }
                }

                strb.Append("__");
            }

            return strb.ToString();
        }

        /// <summary>
        /// Any open cell edit is committed first so that it is not lost. The grid is then unbound
        /// while the schema changes, and rebinding fires DataSourceChanged, which drops the stale
        /// grid column. An unknown code leaves the table unchanged.
        /// </summary>
        private void RemoveColumn(string cultureCode)
        {
            gridView.PostEditor();
            gridView.UpdateCurrentRow();

            gridControl.DataSource = null;
            var colIdx = dataTable.Columns.IndexOf(cultureCode);
            if (colIdx >= 0)
            {
                dataTable.Columns.RemoveAt(colIdx);
            }

            gridControl.DataSource = dataTable;
            gridView.Invalidate();
        }

        /// <summary>
        /// Same commit, unbind and rebind sequence as RemoveColumn. The new column is appended,
        /// which keeps the column order in line with cultureCodes.Add.
        /// </summary>
        private void AddColumn(string cultureCode)
        {
            gridView.PostEditor();
            gridView.UpdateCurrentRow();

            gridControl.DataSource = null;

            var col = new DataColumn(cultureCode) {Caption = GetNativeCultureName(cultureCode)};
            dataTable.Columns.Add(col);

            gridControl.DataSource = dataTable;
            gridView.Invalidate();
        }
        #endregion


        #region Gridview
        /// <summary>
        /// Keeps the grid columns in sync with the table. It adds a grid column for each table
        /// column that lacks one, with the key caption or the culture's native name, and makes
        /// every column visible. Grid columns whose field no longer exists are then removed. The
        /// event also fires while DataSource is being set to null, and the first condition ignores
        /// that case.
        /// </summary>
        private void GridControl_DataSourceChanged(object sender, EventArgs e)
        {
            if (gridControl.DataSource != null && this.dataTable != null && gridControl.DataSource == dataTable)
            {
                foreach (DataColumn col in this.dataTable.Columns)
                {
                    var gridcol = gridView.Columns[col.ColumnName];
                    if (gridcol == null)
                    {
                        gridcol = new GridColumn();
                        gridcol.FieldName = col.ColumnName;

                        if (col.ColumnName == Resources.Key)
                        {
                            gridcol.Caption = Resources.Key;
                        }
                        else
                        {
                            gridcol.Caption = GetNativeCultureName(col.ColumnName);
                        }

                        gridView.Columns.Add(gridcol);
                    }

                    gridcol.Visible = true;
                }

                // Columns are collected first because removing from gridView.Columns while
                // enumerating it would invalidate the loop.
                var colsToRemove = new List<GridColumn>();
                foreach (GridColumn col in gridView.Columns)
                {
                    int index = this.dataTable.Columns.IndexOf(col.FieldName);
                    if (index < 0)
                    {
                        colsToRemove.Add(col);
                    }
                }

                foreach (GridColumn col in colsToRemove)
                {
                    gridView.Columns.Remove(col);
                }
            }
        }

        private void GridView_InitNewRow(object sender, InitNewRowEventArgs e)
        {
            // When the new-item row starts, the table has not received the row yet, so the current
            // row count is the index it will get. For example, with 4 rows the new row is recorded
            // as 4.
            lastAddedRowHandle = this.dataTable.Rows.Count;
        }

        #endregion


        #region ToolStrip

        /// <summary>
        /// Rebuilds both drop-downs from scratch after every language change. "Add" offers the
        /// common cultures that are not yet present, plus the lazy "other" submenu. "Remove" lists
        /// every present code in sorted order. English is left out of both.
        /// </summary>
        private void UpdateToolStrip()
        {
            addLanguage.DropDownItems.Clear();
            removeLanguage.DropDownItems.Clear();

            var cultureCodesHashSet = new SortedSet<string>(cultureCodes);

            var mostCommonCultures = languageManager.GetMostCommonCultures();

            foreach (var languageInfo in mostCommonCultures)
            {
                //skip english culture
                if (languageInfo.IetfLanguageTag == "en")
                {
                    continue;
                }

                var subitem = new ToolStripMenuItem(languageInfo.NativeName) {Tag = languageInfo};

                if (!cultureCodesHashSet.Contains(languageInfo.IetfLanguageTag))
                {
                    addLanguage.DropDownItems.Add(subitem);
                    subitem.Click += AddLanguageButtonOnClick;
                }
            }

            otherLanguagesItem = new ToolStripMenuItem(Resources.OtherLanguages);
            otherLanguagesItem.DropDownOpening += OtherLanguagesItem_DropDownOpening;
            addLanguage.DropDownItems.Add(otherLanguagesItem);
            // The placeholder gives the submenu an arrow, so that DropDownOpening can fire;
            // LoadOtherLanguages replaces it with the real entries.
            otherLanguagesItem.DropDownItems.Add(new ToolStripMenuItem("Dummy"));

            foreach (var cultureCode in cultureCodesHashSet)
            {
                if (cultureCode == "en")
                {
                    continue;
                }

                var languageInfo = System.Globalization.CultureInfo.GetCultureInfoByIetfLanguageTag(cultureCode);
                var subitem = new ToolStripMenuItem(languageInfo.NativeName) { Tag = languageInfo };
                subitem.Click += RemoveLanguageButtonOnClick;
                removeLanguage.DropDownItems.Add(subitem);
            }

            addLanguage.Enabled = true;
            // With "en" as the only culture the remove list stays empty, and the button is
            // disabled.
            removeLanguage.Enabled = removeLanguage.DropDownItems.Count > 0;
        }

        private void OtherLanguagesItem_DropDownOpening(object sender, EventArgs e)
        {
            LoadOtherLanguages();
        }

        /// <summary>
        /// Lists neutral cultures by native name. It skips regional tags, the invariant culture,
        /// those already in the common list above, and those already shown. The list is rebuilt on
        /// every opening, so it reflects the current cultureCodes.
        /// </summary>
        private void LoadOtherLanguages()
        {
            if (otherLanguagesItem == null)
            {
                return;
            }

            otherLanguagesItem.DropDownItems.Clear();

            var mostCommonCultures = new List<System.Globalization.CultureInfo>(languageManager.GetMostCommonCultures());
            var allCultures = new List<System.Globalization.CultureInfo>(System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.NeutralCultures));
            allCultures.Sort((x, y) => x.NativeName.CompareTo(y.NativeName));

            var items = new List<ToolStripMenuItem>(allCultures.Count);

            foreach (var culture in allCultures)
            {
                // don't include cultures than contain a dash, these are culture with regional info such as en-US
                if (culture.IetfLanguageTag.Contains("-") || culture.EnglishName.Contains("Invariant") ||
                    mostCommonCultures.Contains(culture))
                {
                    continue;
                }

                if (cultureCodes.Contains(culture.IetfLanguageTag))
                {
                    continue;
                }

                var item = new ToolStripMenuItem(culture.NativeName) { Tag = culture };
                item.Click += AddLanguageButtonOnClick;
                items.Add(item);
            }

            otherLanguagesItem.DropDownItems.AddRange(items.ToArray());
        }

        /// <summary>
        /// After confirmation, drops the language from the list and the table only. The dictionary
        /// itself is changed later, by ConfirmChanges on OK.
        /// </summary>
        private void RemoveLanguageButtonOnClick(object sender, EventArgs eventArgs)
        {
            var toolStripItem = (ToolStripMenuItem) sender;

            var languageInfo = (System.Globalization.CultureInfo) toolStripItem.Tag;
            if (MessageBox.Show(this, string.Format(Resources.UserStringDictionaryEditor_RemoveLanguageButtonOnClick_Are_you_sure_you_want_to_delete_the_language___0___, 
                // Are you sure you want to delete the language '{0}'?
                languageInfo.NativeName),
                    Resources.UserStringDictionaryEditor_RemoveLanguageButtonOnClick_Delete_language_, // Delete language
                    MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }

            cultureCodes.Remove(languageInfo.IetfLanguageTag);

            RemoveColumn(languageInfo.IetfLanguageTag);

            UpdateToolStrip();
        }

        /// <summary>
        /// The Contains check keeps cultureCodes free of duplicates. The column is then appended,
        /// so the list and the table columns keep the same order.
        /// </summary>
        private void AddLanguageButtonOnClick(object sender, EventArgs eventArgs)
        {
            var toolStripItem = (ToolStripMenuItem) sender;

            var languageInfo = (System.Globalization.CultureInfo) toolStripItem.Tag;
            if (!cultureCodes.Contains(languageInfo.IetfLanguageTag))
            {
                cultureCodes.Add(languageInfo.IetfLanguageTag);
            }

            AddColumn(languageInfo.IetfLanguageTag);

            UpdateToolStrip();
        }

        /// <summary>
        /// Falls back to the raw code when the runtime does not know the culture, so captions never
        /// fail.
        /// </summary>
        private static string GetNativeCultureName(string cultureCode)
        {
            try
            {
                return System.Globalization.CultureInfo.GetCultureInfo(cultureCode).NativeName;
            }
            catch (System.Globalization.CultureNotFoundException)
            {
                return cultureCode;
            }
        }
        #endregion

        /// <summary>
        /// The flag must be set before Close, because the FormClosing handler reads it to choose
        /// saving over the discard prompt.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            bSaveChanges = true;
            Close();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns true when anything may have changed. Culture lists must match in order, not just
        /// as sets: removing "de" from ["de","fr"] and adding it again gives ["fr","de"], which
        /// counts as a change. Cell edits are detected by comparing table signatures.
        /// </summary>
        private bool CheckChanges()
        {
            if (userStringDictionary == null)
            {
                return true;
            }

            // Compares the edited culture list position by position with the snapshot taken at
            // load.
            List<string> cultureCodes = this.cultureCodes;
            if (this.firstCultureCodes == null)
            {
                return true;
            }

            if (this.firstCultureCodes.Count != cultureCodes.Count)
            {
                return true;
            }

            for (int i = 0; i < cultureCodes.Count; i++)
            {
                if (cultureCodes[i] != this.firstCultureCodes[i])
                {
                    return true;
                }
            }

            // compare the data table to the initial dataTable
            string hashOfTable = GetHashOfTable(dataTable);
            if (hashOfTable != this.firstDataTableHash)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Without OK, a changed state asks the user: No keeps the form open and Yes closes while
        /// discarding. Either way DialogResult becomes Cancel. With OK, the edits are written back
        /// before the result becomes OK.
        /// </summary>
        private void UserStringDictionaryEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!this.bSaveChanges)
            {
                if (this.CheckChanges())
                {
                    string saveChanges = Resources.UserString_SavingWhenClosing;
                    DialogResult result = MessageBox.Show(this, saveChanges, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (result == DialogResult.No)
                    {
                        // cancel the operation such that the dialog stays open.
                        e.Cancel = true;
                    }
                }

                this.DialogResult = DialogResult.Cancel;
            }
            else
            {
                this.ConfirmChanges();
                this.DialogResult = DialogResult.OK;
            }
        }


        /// <summary>
        /// Removes every string for every culture and key first, so that keys deleted in the grid
        /// disappear. It then removes cultures missing from the list and adds new ones, passing
        /// "en" as the second argument. Finally it writes back every non-null string cell of each
        /// row that has a string key.
        /// </summary>
        private void ConfirmChanges()
        {
            // replace all the table values with those from the datatable.

            foreach (var cultureCode in this.userStringDictionary.GetCultureCodes())
            {
                foreach (string key in this.userStringDictionary.GetKeys())
                {
                    this.userStringDictionary.RemoveString(cultureCode, key);
                }
            }

            List<string> originalCultureCodes = this.userStringDictionary.GetCultureCodes();
            foreach (var code in originalCultureCodes)
            {
                if (!cultureCodes.Contains(code))
                {
                    this.userStringDictionary.RemoveCulture(code);
                }
            }

            foreach (var code in cultureCodes)
            {
                if (!originalCultureCodes.Contains(code))
                {
                    this.userStringDictionary.AddCulture(code, "en");
                }
            }

            // Commits an edit still open in a cell, so that the loop below reads its final value.
            this.gridView.PostEditor();
            this.gridView.UpdateCurrentRow();

            foreach (DataRow row in this.dataTable.Rows)
            {
                string key = row.ItemArray[0] as string;
                if (key != null)
                {
                    for (int i = 1; i < row.ItemArray.Length; i++)
                    {
                        // Empty DBNull cells fail the string cast and are skipped, so a culture
                        // simply gets no entry for that key.
                        string userString = row.ItemArray[i] as string;
                        if (userString != null)
                        {
                            string cultureName = this.dataTable.Columns[i].ColumnName;
                            this.userStringDictionary.UpdateString(cultureName, key, userString);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes tab-separated text: a header of column names, whose first cell is the key column
        /// name that paste_Click checks, then one line per row with a string key. Every cell is
        /// followed by a tab, so each line ends with a trailing tab.
        /// </summary>
        private void copy_Click(object sender, EventArgs e)
        {
            StringBuilder strb = new StringBuilder();

            foreach (DataColumn col in this.dataTable.Columns)
            {
                strb.Append(col.ColumnName);
                strb.Append('\t');
            }
            strb.AppendLine();

            foreach (DataRow row in this.dataTable.Rows)
            {
                string key = row.ItemArray[0] as string;
                if (key != null)
                {
                    strb.Append(key);
                    strb.Append('\t');
                    for (int i = 1; i < row.ItemArray.Length; i++)
                    {
                        string text = row.ItemArray[i] as string;
                        strb.Append(text);
                        strb.Append('\t');
                    }

                    strb.AppendLine();
                }
            }

            Clipboard.SetText(strb.ToString());
        }

        /// <summary>
        /// Expects the layout produced by copy_Click. The header row maps each column to a culture
        /// code, and cells under codes not currently shown are ignored. The trailing empty cell and
        /// a final empty line are harmless, because an empty header code matches no culture and
        /// UpdateOrCreateKey ignores empty keys.
        /// </summary>
        private void paste_Click(object sender, EventArgs e)
        {
            List<List<string>> cellsInRows = new List<List<string>>();

            var clipboardText = Clipboard.GetText();
            // Lines are split only on "\r\n", the line ending used by AppendLine in copy_Click.
            var lines = clipboardText.Split(new[] {"\r\n"}, StringSplitOptions.None);
            foreach (string line in lines)
            {
                List<string> cells = line.Split('\t').ToList();
                cellsInRows.Add(cells);
            }

            if (cellsInRows.Count == 0)
            {
                return;
            }

            List<string> header = cellsInRows[0];
            if (header.Count == 0 || header[0] != Resources.Key)
            {
                MessageBox.Show(this,
                    Resources.UserStringDictionaryEditor_paste_Click_The_data_on_the_clipboard_should_have_a_header_to_indicate_the_languages_of_each_column_, // The data on the clipboard should have a header to indicate the languages of each column.
                    Resources.UserStringDictionaryEditor_paste_Click_Invalid_data_on_clipboard, // Invalid data on clipboard
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Counts pasted rows whose key already exists, so the user can confirm overwriting. A
            // key that appears twice on the clipboard is counted twice.
            ISet<string> keys = this.GetKeys();
            int numberOfKeysToOverride = 0;
            for (int i = 1; i < cellsInRows.Count; i++)
            {
                List<string> row = cellsInRows[i];
                if (row.Count == 0)
                {
                    continue;
                }

                string key = row[0];
                if (keys.Contains(key))
                {
                    numberOfKeysToOverride++;
                }
            }

            if (numberOfKeysToOverride > 0)
            {
                string message = string.Format(Resources.UserStringDictionaryEditor_paste_Click_Are_you_sure_you_want_to_override__0__strings_with_the_values_from_the_clipboard_, // Are you sure you want to override {0} strings with the values from the clipboard?
                    numberOfKeysToOverride);
                if (MessageBox.Show(this, message,
                        Resources.UserStringDictionaryEditor_paste_Click_Overwrite_strings_, // Overwrite strings?
                        MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return;
                }
            }

            var cultureCodesHashSet = new HashSet<string>(cultureCodes);

            for (int i = 1; i < cellsInRows.Count; i++)
            {
                List<string> row = cellsInRows[i];
                string key = row[0];

                // Math.Min stops at whichever is shorter, the row or the header, so a short row
                // never indexes past its own cells.
                for (int j = 1; j < Math.Min(row.Count, header.Count); j++)
                {
                    string cultureCode = header[j];
                    if (cultureCodesHashSet.Contains(cultureCode))
                    {
                        string userString = row[j];
                        UpdateOrCreateKey(cultureCode, key, userString);
                    }
                }
            }
        }

        /// <summary>
        /// Gathers the string keys of all table rows; rows with an empty key cell are left out.
        /// </summary>
        private ISet<string> GetKeys()
        {
            var set = new HashSet<string>();
            foreach (var item in this.dataTable.Rows)
            {
                var stringKey = ((DataRow)item).ItemArray[0] as string;
                if (stringKey != null)
                {
                    set.Add(stringKey);
                }
            }

            return set;
        }

        /// <summary>
        /// Sets one cell for an existing key, or appends a new row. A new row is built from
        /// cultureCodes order, which relies on the columns following that list. For example, with
        /// ["de","fr"], pasting "Bonjour" for fr under the new key "greet" adds ["greet", "",
        /// "Bonjour"].
        /// </summary>
        private void UpdateOrCreateKey(string cultureCode, string key, string userString)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            var colIdx = this.dataTable.Columns.IndexOf(cultureCode);
            if (colIdx < 0)
            {
                return;
            }

            foreach (DataRow row in this.dataTable.Rows)
            {
                object[] items = row.ItemArray;
                // Only the first row with a matching key is updated.
                if (items.Length > 0 && items[0] as string == key)
                {
                    items[colIdx] = userString;
                    // ItemArray returns a copy, so the edited array has to be assigned back for
                    // the row to change.
                    row.ItemArray = items;
                    return;
                }
            }

            List<string> rowContents = new List<string> {key};
            foreach (string otherCode in this.cultureCodes)
            {
                if (otherCode == cultureCode)
                {
                    rowContents.Add(userString);
                }
                else
                {
                    rowContents.Add(string.Empty);
                }
            }

            this.dataTable.Rows.Add(rowContents.Cast<object>().ToArray());
        }

        /// <summary>
        /// Deletes the row stored by the popup handler and shifts the tracked new row to match.
        /// Deleting the tracked row clears it to -1, and deleting an earlier row moves it down one.
        /// For example, with the tracked row at 5, deleting row 2 makes it 4.
        /// </summary>
        private void OnRemoveClick(object sender, EventArgs e)
        {
            var itemTag = deleteItem.Tag;
            if (itemTag is int rowHandle)
            {
                gridView.DeleteRow(rowHandle);
                gridView.RefreshData();

                if (this.lastAddedRowHandle == rowHandle)
                {
                    this.lastAddedRowHandle = -1;
                }
                else if (rowHandle >= 0 && rowHandle < this.lastAddedRowHandle)
                {
                    this.lastAddedRowHandle--;
                }
            }
        }

        /// <summary>
        /// The menu is offered only on real data rows, never on the new-item row. The row handle is
        /// stored on the item so that OnRemoveClick knows which row to delete.
        /// </summary>
        private void GridView_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            if (e.HitInfo.InRow && gridView.IsValidRowHandle(e.HitInfo.RowHandle) && e.HitInfo.RowHandle != GridControl.NewItemRowHandle)
            {
                deleteItem.Tag = e.HitInfo.RowHandle;
                e.Menu = menu;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                DisposeMenu();
            }
            base.Dispose(disposing);
        }
    }
}
