/*
 * Adds a vertical strip of buttons beside a DevExpress GridView that move, sort, delete, copy and
 * paste rows by working directly on the grid's IList data source. The grid's selection and focus
 * events re-evaluate which buttons are enabled, except while a paste or delete is running, when
 * the bPastingOrDeleting flag silences them. Each click runs the internal action first, then
 * raises the matching public event, then refreshes the enabled state. Copy and paste use
 * tab-separated lines, and ToStringForCopy and ParsePastedString convert enum, color and the
 * project's own value types to and from text so that values can round-trip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;

using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using qualelia.View.Utility.Properties;
using qualelia.View.Utility.UserStrings.UI;

namespace qualelia.View.Utility
{
    /// <summary>
    /// Some buttons that allow editing of a DevExpress gridview: 
    /// </summary>
    public class ButtonsForGridViewControl : UserControl
    {
        /// <summary>
        /// Assigned only by the grid-taking constructor; every action and enablement check reads
        /// the grid through this field.
        /// </summary>
        private readonly GridView       gridView;

        /// <summary>
        /// Each of these public events is raised by its button handler after the built-in action
        /// has run and before the buttons are refreshed, with the clicked button as sender.
        /// </summary>
        public event EventHandler       ButtonUp;
        public event EventHandler       ButtonDown;
        public event EventHandler       ButtonDelete;
        public event EventHandler       ButtonCopy;
        public event EventHandler       ButtonPaste;

        /// <summary>
        /// Rebuilt by ConfigureTooltips each time row names or special buttons change, and owned by
        /// components so that Dispose releases it.
        /// </summary>
        private ToolTip                 toolTip;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Builds only the designer layout: no grid is attached, icons and tooltips are not set and
        /// no grid events are handled.
        /// </summary>
        public ButtonsForGridViewControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Inserted into every standard tooltip text through String.Format.
        /// </summary>
        private string              rowNamePlural = Resources.Rows;
        /// <summary>
        /// While true, the grid's SelectionChanged and FocusedRowChanged handlers skip
        /// UpdateButtons; delete and paste set it and reset it in a finally block.
        /// </summary>
        protected bool              bPastingOrDeleting;
        /// <summary>
        /// Static, so changing it affects only controls constructed afterwards, which copy it into
        /// sortOrder.
        /// </summary>
        protected static SortOrder  DefaultSortOrder = SortOrder.Ascending;
        /// <summary>
        /// SortOrder.None disables the sort button and makes its click do nothing; Descending sorts
        /// ascending and then reverses the list.
        /// </summary>
        protected SortOrder         sortOrder;
        protected bool              bReadOnly;

        /// <summary>
        /// Buttons added through AddSpecialButton, kept so that tooltips and the read-only state
        /// can be reapplied to them.
        /// </summary>
        protected List<Button>      specialButtons = new List<Button>();


        /// <summary>
        /// Editable property so that you can use more ButtonsForGridViewControls on one tabpage, but only one active at the same time
        /// </summary>
        public bool ReadOnly
        {
            get { return bReadOnly; }
            set
            {
                // Returning on an unchanged value avoids a redundant refresh of every button.
                if (bReadOnly == value) return;
                bReadOnly = value; // ReadOnly = true impedes clearing when leaving the view, otherwise we can't change the page!
                UpdateButtons();
            }
        }
        /// <param name="gridView">GridView that needs editing for cut, copy, paste, delete, move up and down</param>
        public ButtonsForGridViewControl(GridView gridView)
        {
            // The buttons must exist before icons and tooltips are set on them, so
            // InitializeComponent runs first.
            InitializeComponent();
            InitIcons();
            ConfigureTooltips();

            this.gridView = gridView;
            this.gridView.SelectionChanged += gridView_SelectionChanged;
            this.gridView.FocusedRowChanged += gridView_FocusedRowChanged;

            sortOrder = DefaultSortOrder;

            // Runs last because the enablement checks read the grid's selection and focus through
            // gridView.
            UpdateButtons();
        }

        private void gridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            if (!bPastingOrDeleting) UpdateButtons();
        }

        private void gridView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            if (!bPastingOrDeleting) UpdateButtons();
        }

        /// <summary>
        /// Wraps the grid in a new panel that takes the grid's place in its parent, puts the grid
        /// in it with Fill, and docks the button strip at the panel's right edge. It returns null,
        /// changing nothing, when the grid has no GridControl or the control has no parent.
        /// </summary>
        public static ButtonsForGridViewControl AddButtonsRightOfGrid(GridView gridView)
        {
            DevExpress.XtraGrid.GridControl gridControl = gridView.GridControl;
            if (gridControl == null) return null;
            
            Control parent = gridControl.Parent;
            if (parent == null) return null;

            // The grid's layout is captured before it is moved, because once inside the panel its
            // Dock is overwritten with Fill.
            AnchorStyles anchor = gridControl.Anchor;
            DockStyle dock = gridControl.Dock;
            Point location = gridControl.Location;

            ButtonsForGridViewControl ctrl = new ButtonsForGridViewControl(gridView);

            int width = gridControl.Width;
            int height = gridControl.Height;

            int index = parent.Controls.IndexOf(gridControl);
            parent.Controls.RemoveAt(index);

            // The panel takes the grid's old index, so its z-order and dock order are the grid's.
            Panel panel = new Panel();
            parent.Controls.Add(panel);
            parent.Controls.SetChildIndex(panel, index);

            panel.Dock = dock;
            panel.Anchor = anchor;
            panel.Location = location;
            panel.Width = width;
            panel.Height = height;

            panel.Controls.Add(gridControl);
            gridControl.Dock = DockStyle.Fill;

            // Added after the grid, the strip sits behind it in z-order, so WinForms docks it
            // first at the right and the Fill grid takes the remaining space.
            panel.Controls.Add(ctrl);
            ctrl.Dock = DockStyle.Right;

            return ctrl;
        }

        private void InitIcons()
        {
            btnUp.Image = Icons.Gui.Standard.Images.ArrowUp(16);
            btnDown.Image = Icons.Gui.Standard.Images.ArrowDown(16);
            btnSort.Image = Resources.sort_16;
            btnDelete.Image = Icons.Gui.Standard.Images.Delete(16);
            btnCopy.Image = Icons.Gui.Standard.Images.Copy(16);
            btnPaste.Image = Icons.Gui.Standard.Images.Paste(16);
        }

        /// <summary>
        /// Disposes any previous ToolTip and builds a new one, so calling it again does not stack
        /// tooltips; special buttons take their text from their Tag, or an empty string when Tag is
        /// not a string.
        /// </summary>
        private void ConfigureTooltips()
        {
            DisposeTooltip();
            ConstructTooltip();

            toolTip.UseFading = false;
            toolTip.SetToolTip(btnUp, String.Format(Resources.TooltipButtonUp, rowNamePlural));
            toolTip.SetToolTip(btnDown, String.Format(Resources.TooltipButtonDown, rowNamePlural));
            toolTip.SetToolTip(btnSort, String.Format(Resources.TooltipButtonSort, rowNamePlural));
            toolTip.SetToolTip(btnDelete, String.Format(Resources.TooltipButtonDelete, rowNamePlural));
            toolTip.SetToolTip(btnCopy, String.Format(Resources.TooltipButtonCopy, rowNamePlural));
            toolTip.SetToolTip(btnPaste, String.Format(Resources.TooltipButtonPaste, rowNamePlural));

            foreach (Button button in specialButtons)
                toolTip.SetToolTip(button, (button.Tag as string) ?? string.Empty);
        }

        private void ConstructTooltip()
        {
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }
            toolTip = new System.Windows.Forms.ToolTip(components);
        }

        private void DisposeTooltip()
        {
            if (toolTip != null)
            {
                toolTip.Dispose();
                if (components != null)
                {
                    components.Remove(toolTip);
                }
            }
        }

        /// <summary>
        /// Only the plural name is stored; it is used in the tooltip texts, which are rebuilt at
        /// once.
        /// </summary>
        public void ConfigureRowNames(string rowNameSingular, string rowNamePlural)
        {
            this.rowNamePlural = rowNamePlural;
            ConfigureTooltips();
        }

        /// <summary>
        /// The tooltip text is kept in the button's Tag for ConfigureTooltips to read, and the
        /// button is placed below Paste using the designer spacing. For example, with Delete at 90,
        /// Copy at 143, Up at 3, Down at 32 and Paste at 172, the first special button goes at 172
        /// + 53 = 225 and the second at 225 + 29 = 254.
        /// </summary>
        public void AddSpecialButton(string buttonText, string tooltip, Image image, EventHandler buttonClickHandler)
        {
            Button specialButton = new Button();
            specialButton.Text = buttonText;
            specialButton.Image = image;
            specialButton.Tag = tooltip;
            specialButton.Click += buttonClickHandler;

            int buttonDistance = btnCopy.Top - btnDelete.Top;
            int ButtonHeightPlusSpacing = btnDown.Top - btnUp.Top;
            int topOfFirstSpecialButton = btnPaste.Top + buttonDistance + (specialButtons.Count * ButtonHeightPlusSpacing);
            int leftOfFirstSpecialButton = btnUp.Left;
            specialButton.Width = btnUp.Width;
            specialButton.Height = btnUp.Height;

            specialButton.Top = topOfFirstSpecialButton;
            specialButton.Left = leftOfFirstSpecialButton;

            specialButtons.Add(specialButton);
            this.Controls.Add(specialButton);

            ConfigureTooltips();
        }

        public void ConfigureSortOrder(SortOrder sortOrder)
        {
            if (this.sortOrder == sortOrder) return;
            this.sortOrder = sortOrder;
            UpdateButtons();
        }

        /// <summary>
        /// If the focused row is not part of the selection, the selection is treated as just the
        /// focused row; for example, selected {1, 4} with focus on 6 gives {6}.
        /// </summary>
        private void GetSelectedAndFocusedRowHandles(out int focusedRowHandle, out int[] selectedRowHandles)
        {
            focusedRowHandle = gridView.FocusedRowHandle;
            selectedRowHandles = gridView.GetSelectedRows();
            if (!FocusedRowSelected(selectedRowHandles))
                selectedRowHandles = new[] { focusedRowHandle };
        }

        private bool FocusedRowSelected(int[] selectedRowHandles)
        {
            foreach (int handle in selectedRowHandles)
                if (handle == gridView.FocusedRowHandle)
                    return true;
            return false;
        }
        #region Move Up/Down
        /// <summary>
        /// Handles the Up/Down button for combined grids
        /// </summary>
        private void HandleButtonUpDownInternal(bool bMoveDown)
        {
            // Closing the editor first commits any cell value still being edited before rows are
            // swapped.
            gridView.CloseEditor();

            int focusedRowHandle;
            int[] selectedRowHandles;
            GetSelectedAndFocusedRowHandles(out focusedRowHandle, out selectedRowHandles);

            if (bMoveDown)
            {
                if (!CanMoveDown()) return;
            }
            else
            {
                if (!CanMoveUp()) return;
            }

            // When moving down, the handles are walked in reverse so that, given ascending
            // handles, the lowest row moves first. For selected rows 2 and 3, swapping 3 with 4
            // and then 2 with 3 leaves them at 3 and 4; in forward order the first swap would move
            // row 2 into place 3, and the second swap would carry it on to 4.
            if (bMoveDown)
                Array.Reverse(selectedRowHandles);

            if (!gridView.IsDataRow(focusedRowHandle))
                return;

            List<int> newSelectedRowHandles = new List<int>();
            object focusedObject = gridView.GetRow(focusedRowHandle);

            foreach (int currentHandle in selectedRowHandles)
            {
                int destinationHandle;
                if (bMoveDown)
                    destinationHandle = currentHandle + 1;
                else
                    destinationHandle = currentHandle - 1;

                SwitchRows(currentHandle, destinationHandle);
                newSelectedRowHandles.Add(gridView.GetDataSourceRowIndex(destinationHandle));
            }

            gridView.ClearSelection();
            foreach (int index in newSelectedRowHandles)
                gridView.SelectRow(gridView.GetRowHandle(index));

            // Focus is restored by object identity, since the focused item's handle has changed
            // after the swaps.
            int rowHandle = GetRowHandleOfRow(focusedObject);

            if (gridView.IsDataRow(rowHandle))
                gridView.FocusedRowHandle = rowHandle;

            gridView.Focus();

            if (newSelectedRowHandles.Count > 0)
                gridView.MakeRowVisible(gridView.GetRowHandle(newSelectedRowHandles[0]), false);
        }
        #endregion Move Up/Down

        #region Delete
        /// <summary>
        /// Handles the Delete button for combined grids
        /// </summary>
        private void HandleDeleteInternal()
        {
            try
            {
                bPastingOrDeleting = true; // we don't want the buttons to update during these actions
                int[] selectedRowHandles;
                int focusedRowHandle;
                GetSelectedAndFocusedRowHandles(out focusedRowHandle, out selectedRowHandles);
                if (selectedRowHandles.Length == 0) return;

                if (!CanDelete()) return;

                // Data-source indexes are removed highest first so that each RemoveAt does not shift
                // the indexes of rows still waiting to be removed. For example, {1, 3} become
                // {3, 1}; removing 1 first would turn the old row 3 into row 2.
                selectedRowHandles = Array.ConvertAll(selectedRowHandles, gridView.GetDataSourceRowIndex);
                Array.Sort(selectedRowHandles);
                Array.Reverse(selectedRowHandles); // reverse so we delete from the bottom to the top

                foreach (int rowHandle in selectedRowHandles)
                    RemoveFromDatasource(rowHandle);

                gridView.LayoutChanged();
                gridView.ClearSelection();

                // instead of selecting some legal new value, just dechoose selection, to avoid deleting wrong entries
                gridView.FocusedRowHandle = -1;
                gridView.Focus();
            }
            finally
            {
                bPastingOrDeleting = false;
            }
        }
        #endregion Delete

        #region Copy
        /// <summary>
        /// Returns true if the copy action is allowed.
        /// </summary>
        public bool CanCopy()
        {
            return CanCopy(true);
        }
        /// <summary>
        /// With bCopyAll true the check needs only one data row; otherwise it needs a selected or
        /// focused row.
        /// </summary>
        public bool CanCopy(bool bCopyAll)
        {
            if (bCopyAll) return gridView.DataRowCount > 0;

            int[] selectedRowHandles;
            int focusedRowHandle;
            GetSelectedAndFocusedRowHandles(out focusedRowHandle, out selectedRowHandles);
            return selectedRowHandles.Length > 0;
        }

        /// <summary>
        /// Handles the Copy button for combined grids
        /// </summary>
        public void HandleCopyInternal(bool bSelectedRows)
        {
            gridView.CloseEditor();

            ArrayList list = new ArrayList();
            // GetVisibleColumn returns null once i passes the number of visible columns, so only
            // visible columns are kept, in display order.
            for (int i = 0; i < gridView.Columns.Count; i++)
            {
                GridColumn col = gridView.GetVisibleColumn(i);
                if (col != null) list.Add(col);
            }
            GridColumn[] columns = (GridColumn[])list.ToArray(typeof(GridColumn));

            var output = new StringBuilder();

            for (int i = 0; i < gridView.DataRowCount; i++)
            {
                if (gridView.IsNewItemRow(i)) continue;
                if (bSelectedRows)
                {
                    if (!gridView.IsRowSelected(i) && gridView.FocusedRowHandle != i)
                        continue;
                }
                for (int j = 0; j < columns.Length; j++)
                {
                    GridColumn gridColumn = columns[j];
                    string value = ToStringForCopy(gridView.GetRowCellValue(i, gridColumn));
                    if (j != 0)
                        output.Append("\t" + value);
                    else
                        output.Append(value);
                }
                output.Append("\r\n");
            }
            try
            {
                // Passing true keeps the data on the clipboard after the application exits; any
                // clipboard failure is ignored.
                Clipboard.SetDataObject(new DataObject(output.ToString()), true);
            }
            catch (Exception)
            { }
        }
        #endregion Copy

        /// <summary>
        /// Linear search by reference over the data rows; returns -1 when the object is no longer
        /// shown.
        /// </summary>
        private int GetRowHandleOfRow(object row)
        {
            for (int rowHandle = 0; rowHandle < gridView.DataRowCount; ++rowHandle)
            {
                if (gridView.GetRow(rowHandle) == row) return rowHandle;
            }
            return -1;
        }

        /// <summary>
        /// Swaps two items in the data source by their data-source indexes; nothing happens if the
        /// data source is not an IList.
        /// </summary>
        private void SwitchRows(int rowHandle1, int rowHandle2)
        {
            int index1 = gridView.GetDataSourceRowIndex(rowHandle1);
            int index2 = gridView.GetDataSourceRowIndex(rowHandle2);

            if (!(gridView.DataSource is IList list)) return;
            object item1 = list[index1];
            object item2 = list[index2];

            list[index2] = item1;
            list[index1] = item2;
        }

        /// <summary>
        /// Out-of-range indexes and non-IList data sources are ignored.
        /// </summary>
        private void RemoveFromDatasource(int datasourceIndex)
        {
            if (!(gridView.DataSource is IList list)) return;
            if (datasourceIndex >= 0 && datasourceIndex < list.Count)
                list.RemoveAt(datasourceIndex);
        }


        #region Buttons
        private void btnDown_Click(object sender, EventArgs e)
        {
            HandleButtonUpDownInternal(true);
            ButtonDown?.Invoke(sender, e);
            UpdateButtons();
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            HandleButtonUpDownInternal(false);
            ButtonUp?.Invoke(sender, e);
            UpdateButtons();
        }

        /// <summary>
        /// Sorts a copy of the items with the default comparer, so it needs items that compare with
        /// each other; if the comparer throws InvalidOperationException, the method returns before
        /// the list is cleared and the data stays as it was. The list is then refilled in sorted
        /// order and the previously focused object is focused again.
        /// </summary>
        private void btnSort_Click(object sender, EventArgs e)
        {
            if (sortOrder == SortOrder.None) return;
            object focusedObject = gridView.GetRow(gridView.FocusedRowHandle);
            IList list = gridView.DataSource as IList;
            if (list == null) return;
            var copy = new List<object>();

            for (int i = 0; i < list.Count; i++)
                copy.Add(list[i]);

            try
            {
                copy.Sort();
                if (sortOrder == SortOrder.Descending)
                    copy.Reverse();
            }
            catch (InvalidOperationException)
            {
                return;
            }

            list.Clear();

            int focusedRow = -1;
            for (int i = 0; i < copy.Count; i++)
            {
                list.Add(copy[i]);
                if (copy[i] == focusedObject)
                    focusedRow = i;
            }

            gridView.LayoutChanged();
            gridView.ClearSelection();
            gridView.Focus();

            if (focusedRow >= 0)
                gridView.FocusedRowHandle = gridView.GetRowHandle(focusedRow);

            UpdateButtons();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            HandleDeleteInternal();
            ButtonDelete?.Invoke(sender, e);
            UpdateButtons();
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            HandleCopyInternal(false);
            ButtonCopy?.Invoke(sender, e);
            UpdateButtons();
        }
        private void btnPaste_Click(object sender, EventArgs e)
        {
            HandlePasteInternal();
            ButtonPaste?.Invoke(sender, e);
            UpdateButtons();
        }

        #endregion Buttons
        #region UpdateButtons
        /// <summary>
        /// Copy is enabled whenever the grid has data rows, even in read-only mode; all other
        /// buttons, special ones included, are disabled while read-only.
        /// </summary>
        private void UpdateButtons()
        {
            btnUp.Enabled = !bReadOnly && CanMoveUp();
            btnDown.Enabled = !bReadOnly && CanMoveDown();
            btnDelete.Enabled = !bReadOnly && CanDelete();
            btnSort.Enabled = !bReadOnly && CanSort();
            btnCopy.Enabled = CanCopy(true);
            btnPaste.Enabled = !bReadOnly && CanPaste();

            foreach (Button button in specialButtons)
                button.Enabled = !bReadOnly;
        }

        private bool CanMoveUp()
        {
            return OnlyDataRowsSelected(-1);
        }

        private bool CanMoveDown()
        {
            return OnlyDataRowsSelected(1);
        }

        private bool CanDelete()
        {
            // Only allow if Focused row and all selected rows are dataRows
            return OnlyDataRowsSelected();
        }

        private bool CanSort()
        {
            if (sortOrder == SortOrder.None) return false;
            return gridView.DataRowCount > 1;
        }

        private bool OnlyDataRowsSelected()
        {
            return OnlyDataRowsSelected(0);
        }

        /// <summary>
        /// Checks that every selected handle shifted by the offset is a data row, so the offset
        /// tests the destination of a move. For example, with row 0 selected, Up checks handle -1,
        /// which is not a data row, and the button is disabled. An empty selection gives false.
        /// </summary>
        private bool OnlyDataRowsSelected(int rowHandleOffset)
        {
            int[] selectedRowHandles;
            int focusedRowHandle;
            GetSelectedAndFocusedRowHandles(out focusedRowHandle, out selectedRowHandles);

            for (int i = 0; i < selectedRowHandles.Length; i++)
                if (!gridView.IsDataRow(selectedRowHandles[i] + rowHandleOffset)) return false;
            return selectedRowHandles.Length > 0;
        }

        #endregion UpdateButtons

        #region CanPaste
        /// <summary>
        /// Always true, so the Paste button depends only on the read-only state.
        /// </summary>
        public static bool CanPaste()
        {
            return true;
        }
        #endregion CanPaste

        #region Paste
        /// <summary>
        /// State shared between HandlePasteInternal and view_InvalidValueException: the cell being
        /// written, whether the first error has already been shown, and whether the user chose to
        /// abort.
        /// </summary>
        private GridColumn pasteColumn;
        private int pasteRow;
        private bool bPasteFirstError;
        private bool bPasteAbort;

        /// <summary>
        /// Pastes tab-separated clipboard lines into consecutive rows, starting at the focused row,
        /// or at the first row when none is focused. Each line is split on tabs, and each visible
        /// column takes the item at its VisibleIndex; a line with fewer items leaves the remaining
        /// columns unchanged. A blank line ends the paste, and lines that reach the new-item row
        /// add new rows.
        /// </summary>
        public void HandlePasteInternal()
        {
            IDataObject data = Clipboard.GetDataObject();
            if (data == null) return;

            if (!data.GetDataPresent(DataFormats.Text)) return;
            if (!(data.GetData(DataFormats.Text) is string text)) return;

            var stringReader = new StringReader(text);

            if (gridView.FocusedRowHandle == DevExpress.XtraGrid.GridControl.InvalidRowHandle) gridView.MoveFirst();
            int row = gridView.FocusedRowHandle;

            var columnList = new List<GridColumn>();

            for (int i = 0; i < gridView.Columns.Count; i++)
            {
                GridColumn col = gridView.GetVisibleColumn(i);
                if (col != null) columnList.Add(col);
            }

            if (columnList.Count == 0) return;

            try
            {
                bPastingOrDeleting = true;

                GridColumn[] columns = columnList.ToArray();

                // The handler is attached only for the paste and is detached on both the normal
                // path and the exception path.
                gridView.InvalidValueException += view_InvalidValueException;
                bPasteAbort = false;
                bPasteFirstError = true;
                // Paired with EndDataUpdate in the finally block, so the update ends even when a
                // line fails or the user aborts.
                gridView.BeginDataUpdate();
                bool bNewRow = false;
                string line = stringReader.ReadLine();
                while (!string.IsNullOrEmpty(line))
                {
                    // Writing into the new-item row first turns it into a real row through
                    // AddNewRow.
                    if (gridView.IsNewItemRow(row))
                    {
                        gridView.AddNewRow();
                        bNewRow = true;
                    }

                    string[] items = line.Split('\t');
                    for (int i = 0; i < columns.Length; i++)
                    {
                        int columnIndex = columns[i].VisibleIndex;
                        if (columnIndex >= items.Length) continue;

                        try
                        {
                            pasteRow = row;
                            pasteColumn = columns[i];
                            object valueToSet = ParsePastedString(row, columns[i], items[columnIndex]);
                            gridView.SetRowCellValue(row, columns[i], valueToSet);
                        }
                        catch (Exception)
                        {
                            //error is handled in the invalidValueHandler
                            gridView.InvalidValueException -= view_InvalidValueException;
                            // The finally block still runs, so the flag is cleared and the data
                            // update ends.
                            return; // probably an invalid DynValue
                        }
                        if (bPasteAbort)
                            break; // break inner loop
                    }
                    if (bPasteAbort) break; // break while
                    int previousRow = row;
                    gridView.MoveNext();
                    row = gridView.FocusedRowHandle;
                    // Pasting stops at the last row, where moving next leaves the focus, unless the
                    // new-item row keeps receiving lines.
                    if (row == DevExpress.XtraGrid.GridControl.InvalidRowHandle || (row == previousRow && !gridView.IsNewItemRow(row))) break;
                    line = stringReader.ReadLine();
                }

                gridView.InvalidValueException -= view_InvalidValueException;
                pasteColumn = null;
                if (bNewRow)
                {
                    gridView.MovePrev();
                    // go back to the new row -- this makes the new row translucent again and the added row opaque.
                    gridView.MoveNext();
                }
                // Makes the grid reread the data source after the batch of changes.
                gridView.GridControl.RefreshDataSource();
                UpdateButtons();
            }
            finally
            {
                bPastingOrDeleting = false;
                gridView.EndDataUpdate();
            }

        }

        /// <summary>
        /// Converts the pasted text according to the type of the value currently in the cell,
        /// reversing ToStringForCopy: enums come from their integer value and colors from an ARGB
        /// integer. Text that does not parse, a null current value, an unknown type and any
        /// exception all return the raw string, which is then left to the grid to accept or reject.
        /// </summary>
        private object ParsePastedString(int rowHandle, GridColumn col, string value)
        {
            object valueToSet;
            try
            {
                object currentTotalValue = gridView.GetRowCellValue(rowHandle, col);

                // anything can be set as a string, so try that for the simple ones
                if (currentTotalValue is string)
                {
                    valueToSet = value;
                }
                else if (currentTotalValue is Enum)
                {
                    if (!int.TryParse(value, out var intValue)) return value;
                    valueToSet = Enum.ToObject(currentTotalValue.GetType(), intValue);
                }
                else if (currentTotalValue is EnumWithName oEnum)
                {
                    if (!int.TryParse(value, out var intValue)) return value;
                    valueToSet = oEnum.CloneWithOtherEnum(intValue);
                }
                else if (currentTotalValue is DynValueSettings)
                {
                    valueToSet = DynValueSettings.TryParseForPaste(value);
                }
                else if (currentTotalValue is Color)
                {
                    valueToSet = Color.FromArgb(int.Parse(value));
                }
                else if (currentTotalValue is UserString)
                {
                    valueToSet = UserString.FromString(value);
                }
                else
                {
                    return value; // return a string and see what happens (e.g. if it is editable, DynValueEditor, etc.)
                }
            }
            catch (Exception)
            {
                return value; // return a string and see what happens (e.g. if it is editable, DynValueEditor, etc.)
            }
            return valueToSet;
        }

        /// <summary>
        /// Enums are written as integers and colors as ARGB integers, so that ParsePastedString can
        /// read them back; null gives an empty string.
        /// </summary>
        private static string ToStringForCopy(object currentValue)
        {
            if (currentValue is Enum) return ((int)currentValue).ToString();
            if (currentValue is EnumWithName oEnum) return oEnum.ToInt().ToString();
            if (currentValue is DynValueSettings oSettings) return oSettings.ToStringForCopy();
            if (currentValue is Color oColor)
                return oColor.ToArgb().ToString();
            return currentValue?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Only the first invalid value in a paste shows a dialog, and answering Yes sets
        /// bPasteAbort, which stops the paste loops; later errors are passed over silently.
        /// NoAction keeps the grid from running its own error handling.
        /// </summary>
        private void view_InvalidValueException(object sender, InvalidValueExceptionEventArgs e)
        {
            if (bPasteFirstError)
            {
                bPasteFirstError = false;
                if (pasteColumn != null)
                {
                    string row = pasteRow < 0 ? Resources.NewRow : pasteRow.ToString();
                    // The data update is ended around the dialog so that the grid repaints while
                    // it is shown, and it is begun again so the later EndDataUpdate in the paste
                    // stays balanced.
                    gridView.EndDataUpdate();
                    gridView.GridControl.Update();
                    bPasteAbort = MessageBox.Show(this, String.Format(Resources.PasteError, pasteColumn.Caption, row, e.Value != null ? e.Value.ToString() : "NULL", e.ErrorText), "", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes;
                    gridView.BeginDataUpdate();
                }
            }
            e.ExceptionMode = ExceptionMode.NoAction;
        }

        #endregion Paste

        #region InitializeComponent

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the ToolTip, so disposing it releases the tooltip as well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnUp = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnPaste = new System.Windows.Forms.Button();
            this.btnSort = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnUp
            // 
            this.btnUp.Location = new System.Drawing.Point(7, 3);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(23, 23);
            this.btnUp.TabIndex = 0;
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            this.btnDown.Location = new System.Drawing.Point(7, 32);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(23, 23);
            this.btnDown.TabIndex = 0;
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(7, 90);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(23, 23);
            this.btnDelete.TabIndex = 0;
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnCopy
            // 
            this.btnCopy.Location = new System.Drawing.Point(7, 143);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(23, 23);
            this.btnCopy.TabIndex = 0;
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnPaste
            // 
            this.btnPaste.Location = new System.Drawing.Point(7, 172);
            this.btnPaste.Name = "btnPaste";
            this.btnPaste.Size = new System.Drawing.Size(23, 23);
            this.btnPaste.TabIndex = 0;
            this.btnPaste.UseVisualStyleBackColor = true;
            this.btnPaste.Click += new System.EventHandler(this.btnPaste_Click);
            // 
            // btnSort
            // 
            this.btnSort.Location = new System.Drawing.Point(7, 61);
            this.btnSort.Name = "btnSort";
            this.btnSort.Size = new System.Drawing.Size(23, 23);
            this.btnSort.TabIndex = 0;
            this.btnSort.UseVisualStyleBackColor = true;
            this.btnSort.Click += new System.EventHandler(this.btnSort_Click);
            // 
            // ButtonsForGridViewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnPaste);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.btnSort);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Name = "ButtonsForGridViewControl";
            this.Size = new System.Drawing.Size(40, 321);
            this.ResumeLayout(false);

        }
        #endregion


        #endregion //InitializeComponent

        /// <summary>
        /// Created and placed by InitializeComponent; InitIcons, ConfigureTooltips and
        /// UpdateButtons all expect them to exist.
        /// </summary>
        private Button btnUp;
        private Button btnDown;
        private Button btnDelete;
        private Button btnCopy;
        private Button btnPaste;
        private Button btnSort;
    }
}
