using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
	/// <summary>
	/// Label with dark text when disabled.
	/// </summary>
	public class LabelWithoutDisabledLook : Label
	{
		/// <summary>
		/// Kept in step with ForeColor by OnForeColorChanged, so painting ignores Enabled.
		/// </summary>
		private readonly SolidBrush foreColorBrush;
		private readonly StringFormat stringFormat;

		/// <summary>
		/// constructor
		/// </summary>
		public LabelWithoutDisabledLook()
		{
			foreColorBrush = new SolidBrush(ForeColor);
			stringFormat = new StringFormat();

			TextAlignChanged += OnTextAlignChanged;
		}

        /// <summary>
        /// method on TextAlignChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTextAlignChanged(object sender, System.EventArgs e)
		{
			// Only horizontal alignment is mapped; the vertical alignment keeps the StringFormat
			// default.
			stringFormat.Alignment = ConvertTextAlignment(TextAlign);
		}

        /// <summary>
        /// convert contentAlignment -> StringAlignment
        /// </summary>
        /// <param name="contentAlignment"></param>
        private static StringAlignment ConvertTextAlignment(ContentAlignment contentAlignment)
		{
			// Only MiddleLeft and MiddleRight are honoured. Any other value, for example TopLeft,
			// is centred.
			if (contentAlignment == ContentAlignment.MiddleLeft)
				return StringAlignment.Near;
			if (contentAlignment == ContentAlignment.MiddleRight)
				return StringAlignment.Far;
			return StringAlignment.Center;
		}

        /// <summary>
        /// paints the text with the fore color, also when disabled
        /// </summary>
        /// <param name="e"></param>

        protected override void OnPaint(PaintEventArgs e)
		{
			// Label's own text drawing is skipped, so the greyed disabled look never appears.
			e.Graphics.DrawString(Text, Font, foreColorBrush, ClientRectangle, stringFormat);
		}

        /// <summary>
        /// method on changing color
        /// </summary>
        /// <param name="e"></param>

		protected override void OnForeColorChanged(System.EventArgs e)
		{
			base.OnForeColorChanged(e);
			foreColorBrush.Color = ForeColor;
		}
	}
}
