using System.Drawing;
using System.Windows.Forms;
using qualelia.Client.View;

namespace qualelia.View.Utility
{
    /// <summary>Implements <see cref="IPrintable"/> for any Control based on DrawToBitmap.</summary>
    public class PrintableControlImage : IPrintable
    {
        private readonly Control c;

        /// <summary>Construcor.</summary>
        public PrintableControlImage(Control c)
        {
            this.c = c;
        }

        /// <summary>size in pixels</summary>
        public System.Drawing.Size PixelSize => c.Size;

        /// <summary>Draws a bitmap of the control into the print rectangle.</summary>
        public void Print(Graphics printGfx, Rectangle printRect)
        {
            // The snapshot is taken at the control's current screen size and then stretched into
            // printRect, so the printed aspect ratio follows printRect, not the control.
            var image = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(image, new Rectangle(new System.Drawing.Point(0, 0), c.Size));
            // DrawImage scales the bitmap to fill printRect exactly.
            printGfx.DrawImage(image, printRect);
        }
    }
}
