// Stand-in for DevExpress (not served by any registry here): what the capture utility adds to the
// grid view (DevExpress.XtraGrid): row handle / visible index, posting the editor, value change
// events, read-only rows and colour cells edited with the colour picker.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Base
{
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value)
        {
            RowHandle = rowHandle;
            Column = column;
            Value = value;
        }

        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public object Value { get; private set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridOptionsBehavior
    {
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }

        /// <summary>Values can not be changed: the same as not Editable.</summary>
        public bool ReadOnly
        {
            get { return !Editable; }
            set { Editable = !value; }
        }
    }

    public partial class GridView
    {
        private CellValueChangedEventHandler cellValueChanged;
        private DataGridView hookedGrid;

        /// <summary>Raised when an edited value has been stored in the row.</summary>
        public event CellValueChangedEventHandler CellValueChanged
        {
            add { cellValueChanged += value; HookGrid(); }
            remove { cellValueChanged -= value; }
        }

        public int GetVisibleIndex(int rowHandle)
        {
            return IsValidRowHandle(rowHandle) ? rowHandle : -1;
        }

        public int GetRowHandle(int visibleIndex)
        {
            return IsValidRowHandle(visibleIndex) ? visibleIndex : GridControl.InvalidRowHandle;
        }

        /// <summary>Stores the value of the open cell editor in the row.</summary>
        public bool PostEditor()
        {
            DataGridView grid = Grid;
            return grid != null && grid.IsCurrentCellInEditMode && grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void HookGrid()
        {
            DataGridView grid = Grid;
            if (grid == null || grid == hookedGrid)
                return;
            hookedGrid = grid;
            grid.CellValuePushed += (s, e) => RaiseCellValueChanged(e.RowIndex, e.ColumnIndex);
            grid.CellBeginEdit += OnColorCellBeginEdit;
            grid.CellFormatting += OnColorCellFormatting;
        }

        private GridColumn GridColumnAt(int index)
        {
            return index >= 0 && index < hookedGrid.Columns.Count ? hookedGrid.Columns[index].Tag as GridColumn : null;
        }

        private void RaiseCellValueChanged(int rowHandle, int columnIndex)
        {
            GridColumn column = GridColumnAt(columnIndex);
            if (cellValueChanged != null && column != null)
                cellValueChanged(this, new CellValueChangedEventArgs(rowHandle, column, GetRowCellValue(rowHandle, column)));
        }

        /// <summary>A colour cell is edited in the colour picker instead of a text box.</summary>
        private void OnColorCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            GridColumn column = GridColumnAt(e.ColumnIndex);
            var colorEdit = column != null ? column.ColumnEdit as RepositoryItemColorEdit : null;
            if (colorEdit == null || e.Cancel)
                return;
            e.Cancel = true;
            object value = GetRowCellValue(e.RowIndex, column);
            Color? picked = colorEdit.PickColor(hookedGrid.FindForm(), value is Color ? (Color)value : Color.Empty);
            if (picked == null)
                return;
            SetRowCellValue(e.RowIndex, column, picked.Value);
            hookedGrid.InvalidateRow(e.RowIndex);
            colorEdit.RaiseColorChanged();
        }

        private void OnColorCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            GridColumn column = GridColumnAt(e.ColumnIndex);
            if (e.RowIndex < 0 || column == null || !(column.ColumnEdit is RepositoryItemColorEdit) || !(e.Value is Color))
                return;
            Color color = (Color)e.Value;
            e.CellStyle.BackColor = e.CellStyle.SelectionBackColor = color;
            e.CellStyle.ForeColor = e.CellStyle.SelectionForeColor = color.GetBrightness() < 0.5 ? Color.White : Color.Black;
            e.Value = string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
            e.FormattingApplied = true;
        }
    }
}
