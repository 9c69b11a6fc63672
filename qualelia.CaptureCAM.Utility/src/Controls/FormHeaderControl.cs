using System.Drawing;
using System.Windows.Forms;

namespace qualelia.Controls
{
    /// <summary>
    /// Band at the top of a form that shows the form's title.
    /// </summary>
    public class FormHeaderControl : Control
    {
        public FormHeaderControl()
        {
            // ResizeRedraw repaints on every resize so centring and ellipsis are recomputed;
            // double buffering avoids flicker.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Form form = FindForm();
            // Before the control sits on a form there is no title, so nothing is drawn.
            if (form == null)
                return;
            // The bold font is built and disposed on each paint.
            using (var font = new Font(Font, FontStyle.Bold))
                TextRenderer.DrawText(e.Graphics, form.Text, font, ClientRectangle, ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
