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
			// Both the horizontal and the vertical alignment are mapped.
			stringFormat.Alignment = ConvertTextAlignment(TextAlign);
			stringFormat.LineAlignment = ConvertLineAlignment(TextAlign);
		}

		/// <summary>
		/// convert contentAlignment -> vertical StringAlignment
		/// </summary>
		/// <param name="contentAlignment"></param>
		private static StringAlignment ConvertLineAlignment(ContentAlignment contentAlignment)
		{
			if ((contentAlignment & (ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight)) != 0)
				return StringAlignment.Near;
			if ((contentAlignment & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
				return StringAlignment.Far;
			return StringAlignment.Center;
		}

        /// <summary>
        /// convert contentAlignment -> StringAlignment
        /// </summary>
        /// <param name="contentAlignment"></param>
        private static StringAlignment ConvertTextAlignment(ContentAlignment contentAlignment)
		{
			// Any left alignment is Near, any right alignment is Far, the rest is centred.
			if ((contentAlignment & (ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft)) != 0)
				return StringAlignment.Near;
			if ((contentAlignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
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
