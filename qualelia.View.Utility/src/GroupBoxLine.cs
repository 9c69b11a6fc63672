/*
 * A group box that draws only its caption in textColor, followed by a horizontal line from the
 * caption's right edge to the control's right edge at half the caption height. Each property
 * setter invalidates the control so changes repaint at once. Design-time drawing is handled by
 * GroupBoxLineDesigner.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    [Designer(typeof(GroupBoxLineDesigner))]
    public class GroupBoxLine : GroupBox
    {
        #region Protected Fields

        protected Color lineColor;

        protected Color textColor;

        protected float lineWidth;

        #endregion

        #region Public Properties

        [Description("The line color.")]
        [Category("Appearance")]
        public Color LineColor
        {
            get { return lineColor; }

            set
            {
                lineColor = value;
                this.Invalidate();
            }
        }

        [Description("The text color.")]
        [Category("Appearance")]
        public Color TextColor
        {
            get { return textColor; }
            set
            {
                textColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Pen width for the divider line; the constructor sets it to 1.
        /// </summary>
        public float LineWidth
        {
            get
            {
                return lineWidth;
            }
            set
            {
                lineWidth = value;
                this.Invalidate();
            }
        }

        #endregion

        #region Constructors

        public GroupBoxLine()
        {
            textColor = Color.FromArgb(0, 70, 213);
            lineColor = Color.FromArgb(208, 208, 191);
            lineWidth = 1.0F;
        }

        #endregion


        #region Overridden Methods

        /// <summary>
        /// base.OnPaint is not called, so the standard group box frame is not drawn and this method
        /// paints everything visible.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics grfx = e.Graphics;
            SizeF sizeText;
            if (!string.IsNullOrEmpty(this.Text))
            {
                sizeText = grfx.MeasureString(this.Text, this.Font);
                using (SolidBrush solidBrushText = new SolidBrush(textColor))
                {
                    grfx.DrawString(this.Text, this.Font, solidBrushText, new PointF(0.0f, 0.0f));
                }
            }
            else
                sizeText = new SizeF(0, this.Height);

            using (Pen pen = new Pen(lineColor, lineWidth))
            {
                // For example, a 60×14 caption on a 200-pixel-wide control gives a line from (60,
                // 7) to (200, 7).
                grfx.DrawLine(pen, sizeText.Width, sizeText.Height / 2, this.Width, sizeText.Height / 2);
            }
        }
        #endregion
    }
}
