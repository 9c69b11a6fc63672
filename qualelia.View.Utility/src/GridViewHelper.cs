/*
 * Computes a row indicator width wide enough for the current row count. It measures the RowCount
 * text (e.g. "1500") in the row font, then adds the indicator image width and 10 pixels.
 */
using System.Drawing;
using qualelia.Utility;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.Drawing;

namespace qualelia.View.Utility
{
    public static class GridViewHelper
    {
        private const int indicatorWidthPadding = 10; // add this for sure

        public static int CalculateNeededIndicatorWidth(GridView gridView)
        {
            using (Graphics graphics = Graphics.FromHwnd(gridView.GridControl.Handle))
            {
                SizeF sizeText = graphics.MeasureString(gridView.RowCount.ToString(), gridView.PaintAppearance.Row.GetFont());
                return System.Convert.ToInt32(sizeText.Width) + GridPainter.Indicator.ImageSize.Width + indicatorWidthPadding; // add this for sure;
            }
        }
    }
}
