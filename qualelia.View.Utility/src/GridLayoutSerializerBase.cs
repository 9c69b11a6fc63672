/*
 * Tracks and restores the layout of a DevExpress grid view's columns (width, position, visibility)
 * and builds a context submenu for toggling columns. The constructor snapshots every column into
 * originalColumns and currentColumns. UpdateCurrentStateAfterLoad brings currentColumns into
 * on-screen order, and it stays that way through drag-drops (OnColumnMoved) and menu toggles.
 * Subclasses pass parsed ColumnInfo lists to LoadFinished, which merges them with the snapshot in
 * Apply and resyncs currentColumns. Reset re-applies GetColumnsForReset. Close detaches the drag
 * handler and resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace qualelia.View.Utility
{
    public abstract class GridLayoutSerializerBase
    {
        #region Private Fields

        /// <summary>
        /// Every view column in left-to-right display order. Hidden columns stay in the slot they
        /// last held, so renumbering from this list puts a re-shown column back where it was.
        /// </summary>
        private readonly List<GridColumn> currentColumns;
        /// <summary>
        /// Field names excluded by IsColumnAllowed; null blocks none.
        /// </summary>
        private readonly List<string> blockedColumns;

        #endregion

        #region Constructors

        protected GridLayoutSerializerBase(GridView view, int version, List<string> blockedColumns = null)
        {
            this.version = version;
            this.view = view;
            this.blockedColumns = blockedColumns;

            // This handler is removed only in Close.
            this.view.DragObjectDrop += view_DragObjectDrop;

            originalColumns = new List<ColumnInfo>(view.Columns.Count);
            currentColumns = new List<GridColumn>(view.Columns.Count);

            // Compacts the visible indices to 0..n-1 before the snapshot, so originalColumns holds
            // gap-free positions.
            UpdateVisibleIndices(view.Columns, true);

            foreach (GridColumn col in view.Columns)
            {
                currentColumns.Add(col);
                originalColumns.Add(new ColumnInfo(col));
            }
        }

        #endregion

        #region Public Methods

        public virtual void Close()
        {
            view.DragObjectDrop -= view_DragObjectDrop;
            Reset();
        }

        /// <summary>
        /// Cancelled drops and drags of anything other than a column leave currentColumns
        /// unchanged.
        /// </summary>
        void view_DragObjectDrop(object sender, DragObjectDropEventArgs e)
        {
            if (!e.Canceled)
            {
                GridColumn col = e.DragObject as GridColumn;
                if (col != null)
                {
                    OnColumnMoved(col);
                }
            }
        }

        /// <summary>
        /// Moves the dropped column in currentColumns next to its new on-screen neighbour, leaving
        /// hidden columns in their relative places. For example, a column dropped at visible index
        /// 2 is reinserted just before the column now at index 3.
        /// </summary>
        protected virtual void OnColumnMoved(GridColumn col)
        {
            if (!col.Visible)
                return;

            int colVisibleIndex = col.VisibleIndex;
            GridColumn leftNeighbour = null;
            GridColumn rightNeighbour = null;

            foreach (var nextCol in currentColumns)
            {
                if (nextCol.VisibleIndex == colVisibleIndex + 1)
                {
                    rightNeighbour = nextCol;
                    break;
                }
                // The left neighbour only matters when no right neighbour exists, i.e. the column
                // was dropped into the last visible position.
                if (colVisibleIndex > 0 && leftNeighbour == null && nextCol.VisibleIndex == colVisibleIndex - 1)
                {
                    leftNeighbour = nextCol;
                }
            }

            // If the column is the only visible one, neither neighbour exists and the list stays
            // as is.
            if (rightNeighbour != null)
            {
                currentColumns.Remove(col);
                int index = currentColumns.IndexOf(rightNeighbour);
                currentColumns.Insert(index, col);
            }
            else if (leftNeighbour != null)
            {
                currentColumns.Remove(col);
                int index = currentColumns.IndexOf(leftNeighbour);
                currentColumns.Insert(index + 1, col);
            }
        }

        /// <summary>
        /// Numbers visible columns 0, 1, 2 and so on in list order. With bSort the list is first
        /// ordered by current VisibleIndex, so 0, 2, 5 become 0, 1, 2. Without it, the list's own
        /// order decides the positions, which is how currentColumns order is pushed onto the grid.
        /// </summary>
        private void UpdateVisibleIndices(IEnumerable<GridColumn> cols, bool bSort)
        {
            var sorted = new List<GridColumn>(cols);
            if (bSort)//NOTE: sort is necessary to keep columns order in currentColumns list synchronized with actual columns positions
                sorted.Sort((x, y) => x.VisibleIndex - y.VisibleIndex);

            int curIdx = 0;
            foreach (var col in sorted)
            {
                if (col.Visible)
                    col.VisibleIndex = curIdx++;
            }
        }

        /// <summary>
        /// For each visible slot, swaps in the column that the grid now shows at that index. For
        /// example, [A(1), B(0)] becomes [B, A], while hidden columns keep their places.
        /// </summary>
        private void UpdateCurrentStateAfterLoad()
        {
            //after load and apply sorting, update the info about current columns order (in currentColumns list)
            int curIdx = 0;
            for (int i = 0; i < currentColumns.Count; ++i)
            {
                GridColumn col = currentColumns[i];
                if (col.Visible)
                {
                    if (col.VisibleIndex != curIdx)
                    {
                        //find column that has expected visible index right now
                        int idx = currentColumns.FindIndex(el => el.VisibleIndex == curIdx);

                        //and swap this two columns in 'current' list
                        if (idx != -1)
                        {
                            currentColumns[i] = currentColumns[idx];
                            currentColumns[idx] = col;
                        }
                    }
                    curIdx++;
                }
            }
        }

        /// <summary>
        /// Returns the submenu even when it is empty; in that case it is not added to popupMenu and
        /// has no reset item or closing handler.
        /// </summary>
        public ToolStripMenuItem AddCommandsToContextMenu(ContextMenuStrip popupMenu)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(Properties.Resources.MenuColumns);

            foreach (GridColumn col in view.Columns)
            {
                if (IsColumnAllowed(col))
                {
                    // Line breaks in captions are flattened: "Unit-\r\nPrice" becomes "UnitPrice"
                    // and "Unit\r\nPrice" becomes "Unit Price". Tag carries the column for
                    // OnCustomizeColumn.
                    var item = new ToolStripMenuItem(col.Caption.Replace("-\r\n", "").Replace("\r\n", " "), null, OnCustomizeColumn) { Checked = col.Visible, Tag = col };
                    menu.DropDownItems.Add(item);
                }
            }

            if (!menu.HasDropDownItems)
                return menu;

            menu.DropDownItems.Add(new ToolStripSeparator());

            var resetItem = new ToolStripMenuItem(Properties.Resources.MenuResetColumns, null, OnResetColumns) { Tag = "reset" };
            menu.DropDownItems.Add(resetItem);

            // Keeps the dropdown open after a column toggle; see OnColumnsMenuClosing.
            menu.DropDown.Closing += OnColumnsMenuClosing;

            popupMenu.Items.Add(menu);

            return menu;
        }

        protected virtual List<ColumnInfo> GetColumnsForReset()
        {
            return originalColumns;
        }

        public void Reset()
        {
            Apply(GetColumnsForReset());
            // Compacts the indices left by Apply, syncs currentColumns to them, then renumbers
            // from currentColumns so the grid and the list agree.
            UpdateVisibleIndices(view.Columns, true);
            UpdateCurrentStateAfterLoad();
            UpdateVisibleIndices(currentColumns, false);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Used by subclasses after parsing a stored layout; cols must be non-null because Apply
        /// unions it.
        /// </summary>
        protected void LoadFinished(List<ColumnInfo> cols)
        {
            Apply(cols);
            UpdateCurrentStateAfterLoad();
        }

        /// <summary>
        /// Columns without a caption never appear in the menu or in XML saves.
        /// </summary>
        protected bool IsColumnAllowed(GridColumn col)
        {
            if (col.Caption.Length == 0)
                return false;

            return blockedColumns == null || !blockedColumns.Contains(col.FieldName);
        }

        /// <summary>
        /// Toggles the column's visibility, then renumbers twice: first to compact the grid's
        /// indices, then from currentColumns so a re-shown column returns to its remembered slot.
        /// Raises ColumnVisibilityChanged with the column as sender.
        /// </summary>
        protected virtual void OnCustomizeColumn(object sender, EventArgs e)
        {
            var menu = sender as ToolStripMenuItem;

            if (menu == null)
                return;

            var col = menu.Tag as GridColumn;

            if (col == null)
                return;

            // Invert visibility on tagged column object
            col.Visible = !col.Visible;
            menu.Checked = col.Visible;

            UpdateVisibleIndices(view.Columns, true);
            UpdateVisibleIndices(currentColumns, false);

            ColumnVisibilityChanged?.Invoke(col, EventArgs.Empty);
        }

        /// <summary>
        /// Cancels closing after any item click except the reset item, so several columns can be
        /// toggled in one visit.
        /// </summary>
        protected void OnColumnsMenuClosing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
            {
                var menu = sender as ToolStripDropDown;
                // The closing event does not name the clicked item, so it is looked up under the
                // cursor.
                var item = menu?.GetItemAt(menu.PointToClient(Cursor.Position));
                var tag = item?.Tag as string;

                if (tag != null && tag == "reset")
                {
                    e.Cancel = false;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// ColumnsReset is raised only from the menu, not by direct Reset calls.
        /// </summary>
        protected virtual void OnResetColumns(object sender, EventArgs e)
        {
            Reset();
            ColumnsReset?.Invoke(this, EventArgs.Empty);
        }

        protected void Apply(List<ColumnInfo> columns)
        {
            List<ColumnInfo> mergedColumns;
            // Copies the list so the sort below cannot reorder the stored originalColumns.
            if (ReferenceEquals(columns, originalColumns))
                mergedColumns = new List<ColumnInfo>(originalColumns);
            else
                mergedColumns = columns.Union(originalColumns, new ColumnInfoMergeComparer()).ToList();

            // Setting VisibleIndex in ascending order builds the positions left to right.
            mergedColumns.Sort((x, y) => x.VisibleIndex - y.VisibleIndex);

            // disable autosizing columns when reconfiguring
            // columns are autosized on every position change if option is set
            bool autoSize = view.OptionsView.ColumnAutoWidth;
            // With auto width on, every position change would resize the columns, so it is
            // switched off until all settings are applied.
            if (autoSize)
                view.OptionsView.ColumnAutoWidth = false;

            // Make all columns visible before applying settings
            foreach (GridColumn col in view.Columns)
            {
                // Every column starts visible, so each ApplySettings call positions it from a full
                // set.
                col.Visible = true;
            }

            // Apply the new layout
            foreach (ColumnInfo col in mergedColumns)
            {
                col.ApplySettings();
            }

            if (autoSize)
                view.OptionsView.ColumnAutoWidth = true;
        }
        #endregion
        #region Protected Fields

        protected int version;
        protected GridView view;
        /// <summary>
        /// The layout captured at construction; it is the default reset target and the merge base
        /// in Apply.
        /// </summary>
        protected List<ColumnInfo> originalColumns;
        #endregion

        #region Public Events

        public event EventHandler ColumnVisibilityChanged;
        public event EventHandler ColumnsReset;

        #endregion

        #region Nested Classes

        private class ColumnInfoMergeComparer : IEqualityComparer<ColumnInfo>
        {
            public bool Equals(ColumnInfo x, ColumnInfo y)
            {
                // A null is never equal to anything, not even another null.
                return (x != null) && (y != null) && (x.FieldName == y.FieldName);
            }

            public int GetHashCode(ColumnInfo obj)
            {
                return obj.FieldName?.GetHashCode() ?? 0;
            }
        }

        /// <summary>
        /// Snapshot of one column's field name, width and visible index, plus the live GridColumn
        /// that ApplySettings writes to.
        /// </summary>
        protected class ColumnInfo
        {
            #region Constructors

            public ColumnInfo() { }

            public ColumnInfo(GridColumn col)
            {
                FieldName = col.FieldName;
                Width = col.Width;
                VisibleIndex = col.VisibleIndex;
                Column = col;
            }

            #endregion

            #region Public Fields

            public string FieldName;
            public int Width;
            public int VisibleIndex;
            public GridColumn Column;

            #endregion

            #region Public Methods

            public bool Load(XmlNode node)
            {
                //field name
                FieldName = XmlHelper.LoadElementString(node, "FieldName", string.Empty);

                // column width
                Width = XmlHelper.LoadElementInt(node, "Width", -1);

                // column visible index
                VisibleIndex = XmlHelper.LoadElementInt(node, "VisibleIndex", int.MinValue);

                // int.MinValue marks a missing VisibleIndex, so the entry is valid only with a
                // field name, a non-negative width and an index present.
                return !string.IsNullOrEmpty(FieldName) && Width >= 0 && VisibleIndex > int.MinValue;
            }

            public void Save(XmlWriter xmlOut)
            {
                //field name
                XmlHelper.AddElement(xmlOut, "FieldName", FieldName);

                // width
                XmlHelper.AddElement(xmlOut, "Width", Width);

                // visible index
                XmlHelper.AddElement(xmlOut, "VisibleIndex", VisibleIndex);
            }

            /// <summary>
            /// Parses "FieldName;Width;VisibleIndex", e.g. "Qty;60;1"; any parts after the third
            /// are ignored.
            /// </summary>
            public bool Load(string line)
            {
                string[] cols = line.Split(';');
                if (cols.Length < 3)
                    return false;

                FieldName = cols[0];

                if (!int.TryParse(cols[1], out Width))
                    return false;

                if (!int.TryParse(cols[2], out VisibleIndex))
                    return false;

                return FieldName.Length > 0;
            }

            public string Save()
            {
                StringBuilder md = new StringBuilder();
                md.Append(FieldName);
                md.Append(';');
                md.Append(Width);
                md.Append(';');
                md.Append(VisibleIndex);
                return md.ToString();
            }

            /// <summary>
            /// Requires Column to be set; both loaders bind it before Apply runs.
            /// </summary>
            public void ApplySettings()
            {
                Column.Width = Width;

                Column.VisibleIndex = VisibleIndex;
            }
            #endregion
        }

        #endregion
    }
}
