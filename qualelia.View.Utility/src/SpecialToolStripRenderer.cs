/*
 * Paints a checked look on split buttons. CheckedToolStripSplitButton adds a Checked flag that
 * repaints the item when it changes. SpecialToolStripRenderer takes its colour table from the
 * current ToolStripManager renderer when that is a professional renderer. When a checked split
 * button is neither hovered nor pressed, it paints the button part with the selected-button fill
 * and border, fills the splitter, and draws the drop-down arrow itself. Every other item, or
 * state, goes to the base renderer.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace qualelia.View.Utility
{
    public class CheckedToolStripSplitButton : ToolStripSplitButton
    {
        public CheckedToolStripSplitButton(string s, Image i, EventHandler e)
            : base(s, i, e)
        {
        }
        private bool checkedvar;
        public bool Checked
        {
            get { return checkedvar; }
            set
            {
                if (checkedvar != value)
                {
                    checkedvar = value;
                    // Repaints only when the value really changes, so setting the same value again
                    // draws nothing.
                    this.Invalidate();
                }
            }
        }
    }

    public class SpecialToolStripRenderer : ToolStripProfessionalRenderer
    {
        public SpecialToolStripRenderer() : base((ToolStripManager.Renderer as ToolStripProfessionalRenderer)?.ColorTable) { }

        bool UseSystemColors
        {
            // True when the colour table asks for system colours or visual styles are off;
            // RenderSelectedButtonFillMethod then uses a solid highlight instead of a gradient.
            get { return ColorTable.UseSystemColors || !ToolStripManager.VisualStylesEnabled; }
        }

        protected override void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e)
        {
            try
            {
                bool bCallBase = false;
                CheckedToolStripSplitButton checkedstb = e.Item as CheckedToolStripSplitButton;
                if (checkedstb != null)
                {
                    // The checked look is drawn only at rest, so hover and press feedback still
                    // come from the base renderer.
                    if (checkedstb.Checked && !checkedstb.ButtonSelected && !checkedstb.ButtonPressed)
                    {
                        Graphics g = e.Graphics;
                        Rectangle bounds = checkedstb.SplitterBounds;
                        // A splitter with no area ends the method here, with nothing painted and
                        // no base call.
                        if (bounds.Width <= 0 || bounds.Height <= 0)
                            return;
                        RenderItemInternal(e, true, checkedstb.SplitterBounds);
                        using (Brush brush = new SolidBrush(ColorTable.ButtonSelectedBorder))
                        { g.FillRectangle(brush, checkedstb.SplitterBounds); }
                        var rect = checkedstb.DropDownButtonBounds;
                        // An empty drop-down area returns after the button part is filled, so no
                        // arrow is drawn and the base is not called.
                        if (rect.Width <= 0 || rect.Height <= 0)
                            return;
                        DrawArrow(new ToolStripArrowRenderEventArgs(g, checkedstb, rect, SystemColors.ControlText, ArrowDirection.Down));
                        // The flag set here makes the base call below be skipped, because the
                        // custom painting has replaced it.
                        bCallBase = true;
                    }
                }

                if (!bCallBase)
                    base.OnRenderSplitButtonBackground(e);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void RenderItemInternal(ToolStripItemRenderEventArgs e, bool useHotBorder, Rectangle splitterBounds)
        {
            Graphics g = e.Graphics;
            ToolStripItem item = e.Item;

            Rectangle bounds = new Rectangle(Point.Empty, item.Size);
            // Spans from the item's left edge through the splitter's first column; a splitter at X
            // 20 gives a width of 21.
            bounds.Width = splitterBounds.X + 1;
            RenderSelectedButtonFillMethod(g, bounds);
            // The fill has already been done above; only the border needs more than one pixel each
            // way.
            if (bounds.Width <= 1 || bounds.Height <= 1)
                return;
            if (useHotBorder)
            {
                using (Pen borderPen = new Pen(ColorTable.ButtonSelectedBorder))
                {
                    // DrawRectangle covers width plus one pixels, so subtracting 1 keeps the
                    // outline inside; width 21 draws columns 0 to 20.
                    g.DrawRectangle(borderPen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                }
            }
        }
        private void RenderSelectedButtonFillMethod(Graphics g, Rectangle bounds)
        {
            // A gradient brush cannot be built over an empty rectangle, so zero width or height
            // draws nothing.
            if (bounds.Width == 0 || bounds.Height == 0)
                return;
            if (UseSystemColors == false)
            {
                using (Brush fillBrush = new LinearGradientBrush(bounds,
                    ColorTable.ButtonSelectedGradientBegin, ColorTable.ButtonSelectedGradientEnd,
                    LinearGradientMode.Vertical))
                {
                    g.FillRectangle(fillBrush, bounds);
                }
            }
            else
            {
                using (Brush fillBrush = new SolidBrush(ColorTable.ButtonSelectedHighlight))
                {
                    g.FillRectangle(fillBrush, bounds);
                }
            }
        }
    }
}
