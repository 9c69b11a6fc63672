/*
 * Design-time support for GroupBoxLine. It hides FlatStyle from the property grid and draws a
 * dashed frame so the control's bounds stay visible in the designer, since the control itself
 * paints no border.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace qualelia.View.Utility
{
    public class GroupBoxLineDesigner : ParentControlDesigner
    {
        #region Public Methods

        protected override void PostFilterProperties(IDictionary id)
        {
            id.Remove("FlatStyle");
            base.PostFilterProperties(id);
        }

        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            DrawBorder(pe.Graphics);
            base.OnPaintAdornments(pe);
        }
        #endregion

        #region Private Methods

        private void DrawBorder(Graphics graphics)
        {
            Control ctl = this.Control;

            // Get control rectangle
            Rectangle rc = ctl.ClientRectangle;
            Color ColorOfBorder;

            Color backColor = ctl.BackColor;

            // Dark backgrounds (brightness below 0.5) get a lighter frame and others a darker one,
            // so the frame contrasts either way.
            if (backColor.GetBrightness() < 0.5)
                ColorOfBorder = ControlPaint.Light(ctl.BackColor);
            else
                ColorOfBorder = ControlPaint.Dark(ctl.BackColor);

            using (Pen pen = new Pen(ColorOfBorder))
            {
                pen.DashPattern = new float[] { 3, 1 };
                // Draw border
                rc.Width--;
                rc.Height--;
                graphics.DrawRectangle(pen, rc);
            }
        }

        #endregion
    }
}
