/*
 * Copies an edited cell's new value to the same column of every other selected cell or row in a
 * grid view. RegisterGrid hooks CellValueChanged. On each change, the optional IsColumnAllowed
 * filter is checked, then the value is written into the selection between BeginDataUpdate and
 * EndDataUpdate. The lockEvents flag keeps those writes from re-entering the handler.
 */
using System;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace qualelia.View.Utility
{
    public class GridMultiSelectionEditHelper
    {
        private readonly GridView view;
        /// <summary>
        /// True while copying. SetRowCellValue raises CellValueChanged again, and without this flag
        /// each write would start another copy pass.
        /// </summary>
        private bool lockEvents;

        public static GridMultiSelectionEditHelper RegisterGrid(GridView view)
        {
            return new GridMultiSelectionEditHelper(view);
        }

        private GridMultiSelectionEditHelper(GridView view)
        {
            this.view = view;

            this.view.CellValueChanged += View_CellValueChanged;
        }

        private void View_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (lockEvents)
                return;

            // With no handler every column is allowed; with several handlers, the last one's
            // result decides.
            if (IsColumnAllowed != null && !IsColumnAllowed(e.Column))
                return;

            lockEvents = true;

            SetSelectedCellsValues(e.Value, e.Column);

            lockEvents = false;
        }

        private void SetSelectedCellsValues(object value, GridColumn col)
        {
            // In cell mode only selected cells under the edited column change, so a selection
            // spanning several columns leaves the other columns alone.
            if (view.OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect)
            {
                var selectedCells = view.GetSelectedCells();
                // A selection of one is just the edited cell, so there is nothing to copy.
                if (selectedCells.Length < 2)
                    return;

                // Any exception ends the pass and is swallowed, but the finally block always
                // closes the data update.
                try
                {
                    view.BeginDataUpdate();
                    foreach (var cellInfo in selectedCells)//NOTE: looks like the selected cells are in a random order
                    {
                        if (ReferenceEquals(cellInfo.Column, col))
                            view.SetRowCellValue(cellInfo.RowHandle, cellInfo.Column, value);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    view.EndDataUpdate();
                }
            }
            else//FullRowMode
            {
                // Every mode other than cell selection writes the value into col for each selected
                // row.
                var selectedRows = view.GetSelectedRows();
                if (selectedRows.Length < 2)
                    return;
                
                try
                {
                    view.BeginDataUpdate();

                    foreach (int rowHandle in selectedRows)//NOTE: looks like the selected rows are always sorted in ascending order
                        view.SetRowCellValue(rowHandle, col, value);
                }
                catch (Exception)
                {
                }
                finally
                {
                    view.EndDataUpdate();
                }
            }

        }

        public event Func<GridColumn, bool> IsColumnAllowed;
    }
}
