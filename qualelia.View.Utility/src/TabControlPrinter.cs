using System;
using System.Drawing;
using Crownwood.DotNetMagic.Controls;
using System.Drawing.Drawing2D;

namespace qualelia.View.Utility
{
	/// <summary>
    /// Class to print a tabControl header only
    /// </summary>
    public static class TabControlPrinter
    {
        #region printing
        /// <summary>
        /// prints the header part of the tabcontrol, returns the remaining rectangle
        /// </summary>
        public static Rectangle PrintHeader(Graphics gfx, TabControl tab, Font fNormal, Font fSelected, Color cFrom, Color cTo, Pen border, Rectangle rect)
        {
            bool bOrientationTop = tab.PositionTop;
            // b and t are the lower and upper edges of the tab strip: font height plus 8 tall, 3
            // pixels in from the header edge.
            int b = bOrientationTop ? rect.Y + fNormal.Height + 8 : rect.Bottom - 3;
            int l = rect.Left + 4;
            int t = bOrientationTop ? rect.Y + 3 : rect.Bottom - fNormal.Height - 8;
            
            int r = l;
            // The gradient runs from the header's outer edge toward the content; the selected tab
            // uses the reversed colours.
            LinearGradientBrush bFrom = new LinearGradientBrush(new Point(l, bOrientationTop ? t : b), new Point(l, bOrientationTop ? b : t), cFrom, cTo);
            LinearGradientBrush bSelect = new LinearGradientBrush(new Point(l, bOrientationTop ? t : b), new Point(l, bOrientationTop ? b : t), cTo, cFrom);

            Blend blend = new Blend();
            // The blend reaches the end colour at 60% and holds it to the edge.
            blend.Factors = new float[] { 0f, 1f, 1f };
            blend.Positions = new float[] { 0f, 0.6f, 1f };
            bSelect.Blend = blend;
            bFrom.Blend = blend;

            // Draw out the line from the left of the client area, up until the tabs
            if (bOrientationTop)
                gfx.DrawLine(border, rect.Left, b - 0.5f, l, b - 0.5f);
            else
                gfx.DrawLine(border, rect.Left, t + 0.5f, l, t + 0.5f);

            foreach (TabPage page in tab.TabPages)
            {
                Font f = page.Selected ? fSelected : fNormal;
                Brush grad = page.Selected ? bSelect : bFrom;
                
                
                // Tab width is the text width rounded up plus 4, and tabs are placed side by side.
                r = l + (int)Math.Ceiling(gfx.MeasureString(page.Title, f).Width) + 4;
                GraphicsPath path = GetTabPath(bOrientationTop, l, r, t, b, page.Selected);
                gfx.FillPath(grad, path);
                gfx.DrawPath(border, path);
                // Text is inset 2 pixels from the tab's corner.
                gfx.DrawString(page.Title, f, Brushes.Black, l + 2, t + 2);
                l = r;
            }

            // Now draw out the line to the end of the client area, from the end of the tabs
            if (bOrientationTop)
                gfx.DrawLine(border, r, b - 0.5f, rect.Right, b - 0.5f);
            else
                gfx.DrawLine(border, r, t + 0.5f, rect.Right, t + 0.5f);

            bSelect.Dispose();
            bFrom.Dispose();
            // Returns the area left over below or above the header.
            if (bOrientationTop)
                return new Rectangle(rect.X, b, rect.Width, rect.Bottom - b);
            else
                return new Rectangle(rect.X, rect.Top, rect.Width, t - rect.Top);
        }

        /// <summary>
        /// returns graphics path for specific tab
        /// </summary>
        public static GraphicsPath GetTabPath(bool bOrientationTop, float l, float r, float t, float b, bool selected)
        {
            GraphicsPath path = new GraphicsPath();       // start a new path
            path.StartFigure();                           // start the figure off!

            // Half-pixel shift lines up the 1-pixel border with the pixel grid.
            float offset = bOrientationTop ? -0.5f : 0.5f;
            t += offset;
            b += offset;

            if (bOrientationTop)
            {                                              // Move in top down
                path.AddLine(l, b, l, t + 2);          // draw a line up the left
                path.AddArc(l, t, 4, 4, 180, 90);      // round off corner
                path.AddLine(l + 2, t, r - 2, t);          // top of tab
                path.AddArc(r - 4, t, 4, 4, 270, 90);  // round off corner
                path.AddLine(r, t + 2, r, b);          // down the right
            }
            else
            {                                           // Move in bottom up
                path.AddLine(l, t, l, b - 2);          // draw a line down the left
                path.AddArc(l, b - 4, 4, 4, 180, -90); // round off corner
                path.AddLine(l + 2, b, r - 2, b);          // bottom of tab
                path.AddArc(r - 4, b - 4, 4, 4, 90, -90);// round off corner
                path.AddLine(r, b - 2, r, t);          // up the right

            }
            // The selected tab stays open on the content side, so no line separates it from the
            // content.
            if (!selected)
                path.CloseFigure();                   // Close off the shape
            return path;
        }
        #endregion
    }
}
