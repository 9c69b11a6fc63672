using System;
using System.Drawing;

namespace qualelia.View.Utility
{
    /// <summary> class that does the rescaling</summary>
    public class ProportionalPrintLayout
    {
        /// <summary>
        /// Screen DPI is read once per process and used for every conversion below.
        /// </summary>
        static ProportionalPrintLayout()
        {
            var gfx = Graphics.FromHwnd(IntPtr.Zero);
            DpiX = gfx.DpiX;
            DpiY = gfx.DpiY;
            gfx.Dispose();
        }

        private readonly double ratioX, ratioY;
        private Point pixOrigin, printOrigin;

        /// <summary> constructor</summary>
        /// <param name="pixRect">rectangle (in pixels) of the printable area on screen</param>
        /// <param name="printRect">rectangle (in print units) of the printable area on the printer</param>
        public ProportionalPrintLayout(Rectangle pixRect, Rectangle printRect)
        {
            pixOrigin = pixRect.Location;
            printOrigin = printRect.Location;
            // Print units are hundredths of an inch. The ratio is print size in screen pixels over
            // screen size. Example: 96 dpi, screen 960 px, print 1000 gives 1000 * 0.96 / 960 =
            // 1.0.
            ratioX = 0.01 * printRect.Width / pixRect.Width * DpiX;
            ratioY = 0.01 * printRect.Height / pixRect.Height * DpiY;
        }

        /// <summary> horizontal resolution</summary>
        public static float DpiX { get; }

        /// <summary> vertical resolution</summary>
        public static float DpiY { get; }

        /// <summary> get the width of a rectangle</summary>
        public int GetWidth(int pixWidth, bool stretch)
        {
            // Converts pixels to hundredths of an inch, e.g. 96 px at 96 dpi gives 100; stretch
            // also applies the page ratio.
            double rWidth = 100.0 * pixWidth / DpiX;
            if (stretch) rWidth *= ratioX;
            return (int)Math.Round(rWidth);
        }
        /// <summary> get the height of a rectangle</summary>
        public int GetHeight(int pixHeight, bool stretch)
        {
            double rHeight = 100.0 * pixHeight / DpiY;
            if (stretch) rHeight *= ratioY;
            return (int)Math.Round(rHeight);
        }
        /// <summary> get the size of a rectangle</summary>
        public Size GetSize(Size pixSize, bool stretch)
        {
            return new Size(GetWidth(pixSize.Width, stretch), GetHeight(pixSize.Height, stretch));
        }
        /// <summary>calculates printing position of a rectangle in pixels</summary>
        /// <param name="pixRect">pixel rectangle </param>
        /// <returns> converted pixel rectangle</returns>
        public Rectangle GetRectangle(Rectangle pixRect)
        {
            // The position is taken relative to pixOrigin, scaled, and moved onto printOrigin;
            // each value is rounded separately, so edges may be off by one unit.
            return new Rectangle(
				printOrigin.X + GetWidth(pixRect.X - pixOrigin.X, true),
				printOrigin.Y + GetHeight(pixRect.Y - pixOrigin.Y, true),
				GetWidth(pixRect.Width, true),
				GetHeight(pixRect.Height, true)
			    );
        }
        /// <summary> gets the font size</summary>
        /// <param name="sizeInPts">size in points</param>
        /// <returns> resulting size</returns>
        public float GetFontSize(float sizeInPts)
        {
	        // Only the vertical ratio is used, so text follows the page height scale.
	        return (float)(sizeInPts * ratioY);
        }
    }
}
