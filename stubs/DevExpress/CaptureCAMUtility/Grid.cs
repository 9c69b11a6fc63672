// Stand-in for DevExpress (not served by any registry here): what the capture utility adds to the
// grid view (DevExpress.XtraGrid): visible index, read-only rows and colour cells edited with the
// colour picker.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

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
        private DataGridView colorHookedGrid;

        /// <summary>
        /// The row's place among the shown rows (rows are not grouped, so the row handle itself);
        /// the colour cells of the grid are hooked up here, as the view's focus handler asks this
        /// once the rows are loaded.
        /// </summary>
        public int GetVisibleIndex(int rowHandle)
        {
            HookColorCells();
            return IsValidRowHandle(rowHandle) ? rowHandle : -1;
        }

        private void HookColorCells()
        {
            DataGridView grid = Grid;
            if (grid == null || grid == colorHookedGrid)
                return;
            colorHookedGrid = grid;
            grid.CellBeginEdit += OnColorCellBeginEdit;
            grid.CellFormatting += OnColorCellFormatting;
        }

        private GridColumn GridColumnAt(int index)
        {
            return index >= 0 && index < colorHookedGrid.Columns.Count ? colorHookedGrid.Columns[index].Tag as GridColumn : null;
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
            Color? picked = colorEdit.PickColor(colorHookedGrid.FindForm(), value is Color ? (Color)value : Color.Empty);
            if (picked == null)
                return;
            SetRowCellValue(e.RowIndex, column, picked.Value);
            colorHookedGrid.InvalidateRow(e.RowIndex);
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
