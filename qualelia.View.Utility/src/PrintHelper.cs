/*
 * Sends a control to printing through its own IPrintable implementation when it has one, and
 * otherwise through a bitmap snapshot of it. It also holds colour helpers that change brightness
 * in HSB space. Two text printers either shrink a font to fit a rectangle or scale it by the ratio
 * of print size to screen size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using qualelia.Client.View;

namespace qualelia.View.Utility
{
    /// <summary>
    /// Utility class for printing Drawing Controls
    /// </summary>
    public static class PrintHelper
    {
        /// <summary>
        /// Print a control using a given printer
        /// </summary>
        public static void Print(IPrinter printer, Control c, string title, bool showSettings)
        {
            // Controls that do not implement IPrintable are wrapped in PrintableControlImage, so
            // the printer always receives an IPrintable.
            IPrintable p = c as IPrintable;
            if (p != null)
                printer.Print(p, title, showSettings);
            else 
                printer.Print(new PrintableControlImage(c), title, showSettings);
        }

        /// <summary>
        /// Print a printable control
        /// </summary>
        public static void Print(Graphics printGfx, Rectangle rect, Control c)
        {
	        var printable = c as IPrintable;
	        if (printable != null)
		        printable.Print(printGfx, rect);
	        else
		        new PrintableControlImage(c).Print(printGfx, rect);
        }

        /// <summary> ensures different visibility of background and foreground color</summary>
        public static System.Drawing.Color EnsureVisibility(System.Drawing.Color fore, System.Drawing.Color back)
        {
            float hueF = fore.GetHue();
            float hueB = back.GetHue();
            float satF = fore.GetSaturation();
            float satB = back.GetSaturation();
            float brightF = fore.GetBrightness();
            float brightB = back.GetBrightness();
            // The required brightness gap is 0.1 on a background brighter than 0.4 and 0.2 on a
            // darker one; when the gap is already that large, fore is returned unchanged.
            var offsetB = brightB > 0.4f ? 0.1f : 0.2f;

            bool offsetF = false;
            if (Math.Abs(brightF - brightB) < offsetB)//brightness
            {
                // When the summed brightness is at most 0.4 or at least 1.8, both colours are very
                // dark or very light, and fore is adjusted whatever its hue and saturation.
                if (brightF + brightB > 0.4f && brightF + brightB < 1.8f)
                {
                    // Saturations 0.2 or more apart leave fore as it is; if both saturations are
                    // above 0.4, only hues within 60 degrees force an adjustment, while lower
                    // saturation always does.
                    if (Math.Abs(satF - satB) < 0.2f)//saturation -> color
                    {
                        if (Math.Min(satF, satB) > 0.4f)
                        {
                            if (Math.Abs(hueF - hueB) < 60)//hue
                            {
                                offsetF = true;
                            }
                        }
                        else
                        {
                            offsetF = true;
                        }
                    }
                }
                else
                {
                    offsetF = true;
                }
            }

            if (offsetF)
            {
                // Brightness becomes the background's plus or minus the gap, on fore's side,
                // flipped to the other side if that would leave the range 0 to 1. Alpha, hue and
                // saturation are kept: fore 0.5 on back 0.45 becomes 0.55.
                if (brightF >= brightB)
                    fore = HsbColor.FromHsb(fore.A, hueF, satF, (brightB + offsetB <= 1f ? brightB + offsetB : brightB - offsetB));
                else
                    fore = HsbColor.FromHsb(fore.A, hueF, satF, (brightB - offsetB >= 0f ? brightB - offsetB : brightB + offsetB));

            }

            return fore;
        }

        /// <summary>
        /// Lightens a color
        /// </summary>
        public static System.Drawing.Color Lighten(System.Drawing.Color c)
        {
            float hue = c.GetHue();
            float sat = c.GetSaturation();
            float bri = c.GetBrightness();

            // A brightness of 0.9 becomes 1.0, not 1.1.
            bri = Math.Min(1f, bri + 0.2f);

            return HsbColor.FromHsb(c.A, hue, sat, bri);
        }

        /// <summary>
        /// Prints a text on a graphics object.
        /// The text is aligned in the printable rectangle, and it is scaled to fit this rectangle.
        /// </summary>
        public static void PrintText(Graphics printGfx, string text, Font font, Brush brush, ContentAlignment cAlign, int pixParentWidth, RectangleF printRect)
        {
            Graphics g = Graphics.FromHwnd(IntPtr.Zero);

            SizeF sFont = g.MeasureString(text, font);
            g.Dispose();

            // This is the screen width of the parent over the screen width of the text, capped at
            // 1: a 150 pixel parent and a 300 pixel text give 0.5.
            float estimatedTextAreaWidth = Math.Min(1f, pixParentWidth / sFont.Width);

            sFont = printGfx.MeasureString(text, font);

            float fontSize = font.Size;
            if (sFont.Width > printRect.Width)
            {
                // Traced: font size 10, print width 200, printed text width 400 and ratio 0.5 give
                // 10 * 200 / 400 / 0.5 = 10.
                fontSize = (font.Size * printRect.Width / sFont.Width / estimatedTextAreaWidth);
            }

            Font printFont = new Font(font.FontFamily, fontSize, font.Style);

            // The text is measured again with the final font, because the alignment below depends
            // on its real printed size.
            sFont = printGfx.MeasureString(text, printFont);

            float xMargin = printRect.Left;
            // The alignment flags are tested by column here and by row below; anything not centre
            // or right stays at the left edge, and anything not middle or bottom stays at the top.
            if ((cAlign & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
                xMargin = printRect.Left + (printRect.Width - sFont.Width) / 2;
            else if ((cAlign & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
                xMargin = printRect.Right - sFont.Width;

            float yMargin = printRect.Top;
            if ((cAlign & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
                yMargin = printRect.Top + (printRect.Height - sFont.Height) / 2;
            else if ((cAlign & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
                yMargin = printRect.Bottom - sFont.Height;
            printGfx.DrawString(text, printFont, brush, xMargin, yMargin);
            printFont.Dispose();
        }

        /// <summary>
        /// Prints a text on a graphics object.
        /// The font is scaled by the ratio between printRect and screenRect.
        /// </summary>
        public static void PrintText(Graphics printGfx, string text, Font font, Brush brush, ContentAlignment cAlign, RectangleF printRect, Rectangle screenRect)
        {
            Font printFont = font;
            if (printRect.Width != screenRect.Width || printRect.Height != screenRect.Height)
            {
                // This is the same factor that ProportionalPrintLayout computes, and the smaller
                // of the two axis ratios scales the font.
                double xRatio = 0.01 * printRect.Width / screenRect.Width * ProportionalPrintLayout.DpiX;
                double yRatio = 0.01 * printRect.Height / screenRect.Height * ProportionalPrintLayout.DpiY;

                float fontSize = (float)(font.SizeInPoints * Math.Min(xRatio, yRatio));
                printFont = new Font(font.FontFamily, fontSize, font.Style);
            }
            printGfx.DrawString(text, printFont, brush, printRect, StringFormatHelper.ContentAlignToStringFormat(cAlign, true));
            // Only a font created here is disposed; the caller's font is left alone.
            if (printFont != font)
                printFont.Dispose();
        }

    }
}
