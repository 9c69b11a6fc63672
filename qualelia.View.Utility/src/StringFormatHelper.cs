/*
 * Maps a ContentAlignment value to a new StringFormat. The horizontal part (Left, Center, Right)
 * sets Alignment and the vertical part (Top, Middle, Bottom) sets LineAlignment, each as Near,
 * Center or Far. Wrapping can also be turned off. The caller gets a new disposable StringFormat on
 * each call and should dispose it.
 */
using System.Drawing;

namespace qualelia.View.Utility
{
    public static class StringFormatHelper
    {
        public static StringFormat ContentAlignToStringFormat(System.Drawing.ContentAlignment contentAlignment, bool autoLineBreak = true)
        {
            var sf = new StringFormat();

            // Horizontal and vertical alignment
            switch (contentAlignment)
            {
                // Each case sets both axes; a value outside these nine keeps the StringFormat
                // defaults. For example, BottomRight becomes Far and Far.
                case ContentAlignment.TopLeft:
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Near;
                    break;

                case ContentAlignment.TopCenter:
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Near;
                    break;

                case ContentAlignment.TopRight:
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Near;
                    break;

                case ContentAlignment.MiddleLeft:
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Center;
                    break;

                case ContentAlignment.MiddleCenter:
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    break;

                case ContentAlignment.MiddleRight:
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Center;
                    break;

                case ContentAlignment.BottomLeft:
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Far;
                    break;

                case ContentAlignment.BottomCenter:
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Far;
                    break;

                case ContentAlignment.BottomRight:
                    sf.Alignment = StringAlignment.Far;
                    sf.LineAlignment = StringAlignment.Far;
                    break;
            }

            // Disable automatic line break and trimming
            if (!autoLineBreak)
            {
                // Trimming None leaves clipped text without an ellipsis.
                sf.Trimming = StringTrimming.None;
                // Assigning FormatFlags replaces any flags set before; NoWrap keeps the text on
                // one line.
                sf.FormatFlags = StringFormatFlags.NoWrap;
            }

            return sf;
        }
    }
}
