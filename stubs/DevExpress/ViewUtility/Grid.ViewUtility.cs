// Stand-in for the DevExpress WinForms suite (not served by any registry here): what the
// view-utility library's grid helpers add to the grid: row access by handle, row and cell
// selection, focus moves, data updates, the new-item row, the view's events (SelectionChanged,
// CellValueChanged, InvalidValueException, DragObjectDrop, InitNewRow, PopupMenuShowing), hit info,
// the row indicator's painter metrics and the view's context menu (GridViewMenu).
// The grid view hooks these onto its grid control's DataGridView the first time one of them is
// used (and again when the view is shown in another grid control).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.Data
{
    public class SelectionChangedEventArgs : EventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ExceptionMode { DisplayError, ThrowException, NoAction, Ignore }

    public class InvalidValueExceptionEventArgs : EventArgs
    {
        public InvalidValueExceptionEventArgs(Exception exception, object value)
        {
            Exception = exception;
            Value = value;
            ErrorText = exception?.Message;
            ExceptionMode = ExceptionMode.DisplayError;
        }

        public Exception Exception { get; }

        public object Value { get; }

        public string ErrorText { get; set; }

        public ExceptionMode ExceptionMode { get; set; }
    }

    public delegate void InvalidValueExceptionEventHandler(object sender, InvalidValueExceptionEventArgs e);
}

namespace DevExpress.XtraGrid
{
    public partial class GridControl
    {
        /// <summary>Handle of the row for new entries shown under the data rows.</summary>
        public const int NewItemRowHandle = int.MinValue + 1;
    }
}

namespace DevExpress.XtraGrid.Menu
{
    /// <summary>A context menu of a grid view.</summary>
    public partial class GridViewMenu : DevExpress.Utils.Menu.DXPopupMenu
    {
        public GridViewMenu(GridView view) { View = view; }

        public GridView View { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value)
        {
            RowHandle = rowHandle;
            Column = column;
            Value = value;
        }

        public int RowHandle { get; }

        public GridColumn Column { get; }

        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class DragObjectDropEventArgs : EventArgs
    {
        public DragObjectDropEventArgs(object dragObject, bool canceled)
        {
            DragObject = dragObject;
            Canceled = canceled;
        }

        public object DragObject { get; }

        public bool Canceled { get; }
    }

    public delegate void DragObjectDropEventHandler(object sender, DragObjectDropEventArgs e);

    public partial class BaseView
    {
        /// <summary>Ends an open cell edit, keeping the typed value.</summary>
        public void CloseEditor()
        {
            (this as GridView)?.HideItemEditor(true);
            DataGridView grid = Grid;
            if (grid != null && grid.IsCurrentCellInEditMode)
                grid.EndEdit();
        }
    }

    /// <summary>Row access of a view by row handle (the row's position on screen).</summary>
    public partial class ColumnView
    {
        private int dataUpdates;

        public event InvalidValueExceptionEventHandler InvalidValueException;

        /// <summary>Number of data rows.</summary>
        public int DataRowCount => rows.Length;

        /// <summary>The data source item shown in the row, or null.</summary>
        public object GetRow(int rowHandle) => IsValidRowHandle(rowHandle) ? list[rows[rowHandle]] : null;

        /// <summary>The handle of the row showing data source item <paramref name="dataSourceIndex"/>.</summary>
        public int GetRowHandle(int dataSourceIndex)
        {
            int handle = Array.IndexOf(rows, dataSourceIndex);
            return handle >= 0 ? handle : GridControl.InvalidRowHandle;
        }

        public bool IsDataRow(int rowHandle) => IsValidRowHandle(rowHandle);

        public bool IsNewItemRow(int rowHandle) => rowHandle == GridControl.NewItemRowHandle;

        /// <summary>Starts a batch of data changes; the view is read again when the last batch ends.</summary>
        public void BeginDataUpdate() => dataUpdates++;

        public void EndDataUpdate()
        {
            if (dataUpdates > 0 && --dataUpdates == 0)
                RefreshData();
        }

        /// <summary>
        /// Raises InvalidValueException for a value the view could not take; false when a handler
        /// chose to throw.
        /// </summary>
        internal bool RaiseInvalidValueException(Exception exception, object value)
        {
            var e = new InvalidValueExceptionEventArgs(exception, value);
            InvalidValueException?.Invoke(this, e);
            return e.ExceptionMode != ExceptionMode.ThrowException;
        }

        /// <summary>Removes the row's item from the data source.</summary>
        public void DeleteRow(int rowHandle)
        {
            if (!IsValidRowHandle(rowHandle))
                return;
            int index = rows[rowHandle];
            if (list is IBindingList bindingList && !bindingList.AllowRemove)
                return;
            list.RemoveAt(index);
            RefreshData();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>What lies under a point of a grid view.</summary>
    public class GridHitInfo
    {
        public GridHitInfo(int rowHandle, GridColumn column)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; }

        public GridColumn Column { get; }

        public bool InRow => RowHandle != GridControl.InvalidRowHandle;

        public bool InRowCell => InRow && Column != null;
    }
}

namespace DevExpress.XtraGrid.Views.Grid.Drawing
{
    /// <summary>Metrics of the grid's painted parts.</summary>
    public static class GridPainter
    {
        public static IndicatorPainter Indicator { get; } = new IndicatorPainter();
    }

    /// <summary>The row indicator: its glyph is an arrow of this size.</summary>
    public class IndicatorPainter
    {
        public Size ImageSize => new Size(12, 12);
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridMultiSelectMode { RowSelect, CellSelect }

    public enum NewItemRowPosition { None, Top, Bottom }

    public partial class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }

        public GridMultiSelectMode MultiSelectMode { get; set; }
    }

    public partial class GridOptionsView
    {
        public NewItemRowPosition NewItemRowPosition { get; set; }

        public bool ColumnAutoWidth { get; set; } = true;
    }

    public partial class GridOptionsHint
    {
        public bool ShowCellHints { get; set; } = true;

        public bool ShowColumnHeaderHints { get; set; } = true;
    }

    public class GridViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
    }

    public class GridCell
    {
        public GridCell(int rowHandle, GridColumn column)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; }

        public GridColumn Column { get; }
    }

    public class InitNewRowEventArgs : EventArgs
    {
        public InitNewRowEventArgs(int rowHandle) { RowHandle = rowHandle; }

        public int RowHandle { get; }
    }

    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(GridHitInfo hitInfo, Point point)
        {
            HitInfo = hitInfo;
            Point = point;
        }

        public GridHitInfo HitInfo { get; }

        public Point Point { get; }

        /// <summary>The menu to show; left null, none is shown.</summary>
        public Menu.GridViewMenu Menu { get; set; }

        public bool Allow { get; set; } = true;
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public partial class GridView
    {
        private DataGridView hookedGrid;
        private SelectionChangedHandlers selectionChanged;
        private CellValueChangedEventHandler cellValueChanged;
        private DragObjectDropEventHandler dragObjectDrop;
        private InitNewRowEventHandler initNewRow;
        private PopupMenuShowingEventHandler popupMenuShowing;
        private readonly GridOptionsHint optionsHint = new GridOptionsHint();
        private readonly GridViewAppearances paintAppearance = new GridViewAppearances();

        public GridOptionsHint OptionsHint => optionsHint;

        /// <summary>Appearances the rows are painted with (the grid's own font and colours).</summary>
        public GridViewAppearances PaintAppearance
        {
            get
            {
                DataGridView grid = Grid;
                if (grid != null)
                    paintAppearance.Row.Font = grid.DefaultCellStyle.Font ?? grid.Font;
                return paintAppearance;
            }
        }

        public event DevExpress.Data.SelectionChangedEventHandler SelectionChanged
        {
            add { Hook(); selectionChanged.Handlers += value; }
            remove { selectionChanged.Handlers -= value; }
        }

        public event CellValueChangedEventHandler CellValueChanged
        {
            add { Hook(); cellValueChanged += value; }
            remove { cellValueChanged -= value; }
        }

        /// <summary>Raised when the user has dragged a column header to another place.</summary>
        public event DragObjectDropEventHandler DragObjectDrop
        {
            add { Hook(); dragObjectDrop += value; }
            remove { dragObjectDrop -= value; }
        }

        public event InitNewRowEventHandler InitNewRow
        {
            add { Hook(); initNewRow += value; }
            remove { initNewRow -= value; }
        }

        /// <summary>Raised on a right click; the handler's Menu is shown at the click.</summary>
        public event PopupMenuShowingEventHandler PopupMenuShowing
        {
            add { Hook(); popupMenuShowing += value; }
            remove { popupMenuShowing -= value; }
        }

        private class SelectionChangedHandlers
        {
            public DevExpress.Data.SelectionChangedEventHandler Handlers;
        }

        /// <summary>Attaches the handlers behind these members to the DataGridView that shows the view.</summary>
        private void Hook()
        {
            if (selectionChanged == null)
                selectionChanged = new SelectionChangedHandlers();
            DataGridView grid = Grid;
            if (grid == null || grid == hookedGrid)
                return;
            if (hookedGrid != null)
            {
                hookedGrid.SelectionChanged -= OnGridSelectionChanged;
                hookedGrid.CellValuePushed -= OnGridCellValuePushed;
                hookedGrid.ColumnDisplayIndexChanged -= OnGridColumnDisplayIndexChanged;
                hookedGrid.MouseUp -= OnGridMouseUp;
                hookedGrid.KeyDown -= OnGridKeyDown;
                hookedGrid.MouseDoubleClick -= OnGridMouseDoubleClick;
            }
            hookedGrid = grid;
            grid.SelectionChanged += OnGridSelectionChanged;
            grid.CellValuePushed += OnGridCellValuePushed;
            grid.ColumnDisplayIndexChanged += OnGridColumnDisplayIndexChanged;
            grid.MouseUp += OnGridMouseUp;
            grid.KeyDown += OnGridKeyDown;
            grid.MouseDoubleClick += OnGridMouseDoubleClick;
            ApplyHookedOptions();
        }

        /// <summary>Options the DataGridView shows: multi-select, column moving and the new-item row.</summary>
        private void ApplyHookedOptions()
        {
            DataGridView grid = hookedGrid;
            if (grid == null)
                return;
            grid.MultiSelect = OptionsSelection.MultiSelect;
            grid.SelectionMode = OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect
                ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
            grid.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
            grid.ShowCellToolTips = OptionsHint.ShowCellHints;
        }

        private void OnGridSelectionChanged(object sender, EventArgs e)
        {
            selectionChanged?.Handlers?.Invoke(this, new DevExpress.Data.SelectionChangedEventArgs());
        }

        private void OnGridCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            GridColumn column = ColumnAt(e.ColumnIndex);
            if (IsValidRowHandle(e.RowIndex))
                cellValueChanged?.Invoke(this, new CellValueChangedEventArgs(e.RowIndex, column, GetRowCellValue(e.RowIndex, column)));
        }

        /// <summary>Column headers dragged to another place: the columns take the new order as VisibleIndex.</summary>
        private void OnGridColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (!(e.Column.Tag is GridColumn column) || draggingLayout)
                return;
            draggingLayout = true;
            hookedGrid.BeginInvoke((Action)(() =>
            {
                draggingLayout = false;
                foreach (DataGridViewColumn gridColumn in hookedGrid.Columns)
                    if (gridColumn.Tag is GridColumn c)
                        c.VisibleIndex = gridColumn.DisplayIndex;
                dragObjectDrop?.Invoke(this, new DragObjectDropEventArgs(column, false));
            }));
        }

        private bool draggingLayout;

        private void OnGridMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || popupMenuShowing == null)
                return;
            var args = new PopupMenuShowingEventArgs(CalcHitInfo(e.Location), e.Location);
            popupMenuShowing(this, args);
            if (args.Allow && args.Menu != null)
                args.Menu.ShowPopup(hookedGrid, e.Location);
        }

        private bool ShowsNewItemRow => OptionsView.NewItemRowPosition != NewItemRowPosition.None && OptionsBehavior.Editable;

        /// <summary>Moving down from the last row enters the new-item row: a new data item is added and its first cell edited.</summary>
        private void OnGridKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Down || !ShowsNewItemRow || (RowCount > 0 && FocusedRowHandle != RowCount - 1))
                return;
            e.Handled = true;
            AddNewRow();
            ShowEditor();
        }

        /// <summary>A double click below the rows adds a new row, as the new-item row would.</summary>
        private void OnGridMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (ShowsNewItemRow && hookedGrid.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.None)
            {
                AddNewRow();
                ShowEditor();
            }
        }

        public GridHitInfo CalcHitInfo(Point pt)
        {
            DataGridView grid = Grid;
            if (grid == null)
                return new GridHitInfo(GridControl.InvalidRowHandle, null);
            DataGridView.HitTestInfo hit = grid.HitTest(pt.X, pt.Y);
            int row = hit.RowIndex < 0 ? GridControl.InvalidRowHandle
                : hit.RowIndex >= RowCount ? GridControl.NewItemRowHandle : hit.RowIndex;
            return new GridHitInfo(row, hit.ColumnIndex >= 0 ? ColumnAt(hit.ColumnIndex) : null);
        }

        /// <summary>The visible column at display position <paramref name="visibleIndex"/>, or null.</summary>
        public GridColumn GetVisibleColumn(int visibleIndex)
        {
            List<GridColumn> visible = GetVisibleColumns();
            return visibleIndex >= 0 && visibleIndex < visible.Count ? visible[visibleIndex] : null;
        }

        /// <summary>Adds an item to the data source, shows it as the last row, focuses it and raises InitNewRow.</summary>
        public void AddNewRow()
        {
            if (!(ListBindingHelper.GetList(DataSource) is IBindingList bindingList) || !bindingList.AllowNew)
                return;
            int handle = DataRowCount;
            object item = bindingList.AddNew();
            initNewRow?.Invoke(this, new InitNewRowEventArgs(handle));
            (item as IEditableObject)?.EndEdit();
            RefreshData();
            FocusedRowHandle = GetRowHandle(bindingList.IndexOf(item));
        }

        public int[] GetSelectedRows()
        {
            DataGridView grid = Grid;
            if (grid == null)
                return new int[0];
            IEnumerable<int> handles = grid.SelectionMode == DataGridViewSelectionMode.FullRowSelect
                ? grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index)
                : grid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex);
            return handles.Where(IsValidRowHandle).Distinct().OrderBy(h => h).ToArray();
        }

        public GridCell[] GetSelectedCells()
        {
            DataGridView grid = Grid;
            if (grid == null)
                return new GridCell[0];
            return grid.SelectedCells.Cast<DataGridViewCell>().Where(c => IsValidRowHandle(c.RowIndex))
                .Select(c => new GridCell(c.RowIndex, ColumnAt(c.ColumnIndex))).ToArray();
        }

        public bool IsRowSelected(int rowHandle)
        {
            DataGridView grid = Grid;
            return grid != null && IsValidRowHandle(rowHandle) && grid.Rows[rowHandle].Selected;
        }

        public void SelectRow(int rowHandle)
        {
            DataGridView grid = Grid;
            if (grid != null && IsValidRowHandle(rowHandle))
                grid.Rows[rowHandle].Selected = true;
        }

        public void ClearSelection() => Grid?.ClearSelection();

        public void MoveFirst() => FocusedRowHandle = 0;

        public void MoveLast() => FocusedRowHandle = RowCount - 1;

        /// <summary>Focuses the next row; past the last row the focus goes to the new-item row, if shown, else it stays.</summary>
        public void MoveNext()
        {
            int next = FocusedRowHandle + 1;
            if (next < RowCount)
                FocusedRowHandle = next;
            else if (ShowsNewItemRow)
                SetFocusedRowHandleCore(GridControl.NewItemRowHandle);
        }

        public void MovePrev()
        {
            if (focusedRowHandle == GridControl.NewItemRowHandle)
                FocusedRowHandle = RowCount - 1;
            else if (focusedRowHandle > 0)
                FocusedRowHandle = focusedRowHandle - 1;
        }

        private void SetFocusedRowHandleCore(int handle)
        {
            int previous = focusedRowHandle;
            focusedRowHandle = handle;
            if (previous != handle)
                RaiseFocusedRowChanged(previous, handle);
        }

        /// <summary>Scrolls the row into view.</summary>
        public void MakeRowVisible(int rowHandle, bool invalidate)
        {
            DataGridView grid = Grid;
            if (grid != null && IsValidRowHandle(rowHandle) && !grid.Rows[rowHandle].Displayed)
                grid.FirstDisplayedScrollingRowIndex = rowHandle;
            if (invalidate)
                grid?.Invalidate();
        }

        /// <summary>Writes the value of an open cell edit to the data source.</summary>
        public bool PostEditor()
        {
            DataGridView grid = Grid;
            return grid == null || !grid.IsCurrentCellInEditMode || grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>Ends the edit of the focused row's data item.</summary>
        public bool UpdateCurrentRow()
        {
            CloseEditor();
            (GetRow(FocusedRowHandle) as IEditableObject)?.EndEdit();
            return true;
        }

        public void Focus() => Grid?.Focus();

        public void Invalidate()
        {
            Hook();
            ApplyHookedOptions();
            Grid?.Invalidate();
        }
    }
}
