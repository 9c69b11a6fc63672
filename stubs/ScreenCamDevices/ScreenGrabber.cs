// Stand-in for the screen camera's grabber/encoder device: copies an area of the screen and
// encodes it as a JPEG frame for the camera's stream.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ScreenCamDevices
{
    public class ScreenGrabber : IDisposable
    {
        private Bitmap frame;

        public ScreenGrabber(Rectangle area)
        {
            Area = area;
            RasterOperation = CopyPixelOperation.SourceCopy;
            frame = new Bitmap(area.Width, area.Height, PixelFormat.Format24bppRgb);
        }

        public Rectangle Area { get; private set; }

        /// <summary>
        /// SourceCopy, or SourceCopy | CaptureBlt to include layered windows (this makes the
        /// cursor flicker).
        /// </summary>
        public CopyPixelOperation RasterOperation { get; set; }

        public byte[] GrabFrame()
        {
            using (Graphics g = Graphics.FromImage(frame))
                g.CopyFromScreen(Area.Location, Point.Empty, Area.Size, RasterOperation);
            using (MemoryStream ms = new MemoryStream())
            {
                frame.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        public void Dispose()
        {
            frame.Dispose();
        }
    }
}
