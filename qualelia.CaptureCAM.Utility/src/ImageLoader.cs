/*
 * Image helpers. One writes encoded image bytes to a file and reports success as a bool, logging
 * any failure. Another converts an image to a 32-bit ARGB bitmap by drawing it through GDI
 * AlphaBlend. A third returns the icon associated with a file path. The GDI imports, BITMAPINFO
 * and BLENDFUNCTION exist to support the alpha-blend conversion, which creates and frees its own
 * device contexts and handles within one call.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security.Principal;



namespace qualelia.CaptureCAM.Utility
{
	public static class ImageLoader
	{
		/// <summary>
		/// Decodes the bytes with GDI+ and writes the image to location. Any failure, including
		/// null bytes, decode errors or write errors, is logged through HandleSilent and gives
		/// false instead of an exception.
		/// </summary>
		public static bool SaveBmp(this byte[] bytes, string location)
		{
			try
			{
				if (bytes == null)
					throw new Exception("No bytes passed");
				using (MemoryStream ms = new MemoryStream(bytes))
				{
					using (Image image = Image.FromStream(ms))
					{
						// Save runs while the stream is still open, because a GDI+ image made from
						// a stream needs that stream for its whole lifetime.
						image.Save(location);
						ms.Close();
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				ex.HandleSilent("ImageLoader GetBmp");
				return false;
			}
		}

        #region ALPHABLEND OPERATION

        /// <summary>
        /// The AC_SRC_OVER blend operation goes into BLENDFUNCTION.BlendOp.
        /// </summary>
        private const int AC_SRC_OVER = 0;
        /// <summary>
        /// AC_SRC_ALPHA in AlphaFormat makes AlphaBlend use each source pixel's own alpha as well
        /// as the constant alpha.
        /// </summary>
        private const int AC_SRC_ALPHA = 1;

        /// <summary>
        /// Values match the Windows BI_* compression codes used in BITMAPINFO.biCompression; 0
        /// (BI_RGB) means uncompressed.
        /// </summary>
        public enum BitmapCompressionMode : uint
        {
            BI_RGB = 0,
            BI_RLE8 = 1,
            BI_RLE4 = 2,
            BI_BITFIELDS = 3,
            BI_JPEG = 4,
            BI_PNG = 5
        }

        /// <summary>
        /// Sequential layout matches the native BITMAPINFOHEADER followed by one RGBQUAD, so the
        /// class can be passed by reference to CreateDIBSection.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class BITMAPINFO
        {
            public int biSize;
            public int biWidth;
            public int biHeight;

            public short biPlanes;
            public short biBitCount;
            public int biCompression;
            public int biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public int biClrUsed;
            public int biClrImportant;
            public byte bmiColors_rgbBlue;
            public byte bmiColors_rgbGreen;
            public byte bmiColors_rgbRed;
            public byte bmiColors_rgbReserved;
        }

        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC", SetLastError = true)]
        private static extern IntPtr CreateCompatibleDC([In] IntPtr hdc);

        [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
        public static extern IntPtr SelectObject([In] IntPtr hdc, [In] IntPtr hgdiobj);

        [DllImport("gdi32.dll", EntryPoint = "GdiAlphaBlend")]
        public static extern bool AlphaBlend(IntPtr hdcDest, int nXOriginDest, int nYOriginDest, int nWidthDest, int nHeightDest, IntPtr hdcSrc, int nXOriginSrc, int nYOriginSrc, int nWidthSrc, int nHeightSrc, BLENDFUNCTION blendFunction);


        [DllImport("gdi32.dll", EntryPoint = "CreateDIBSection")]
        private static extern IntPtr CreateDIBSection(IntPtr hdc, [In] ref BITMAPINFO pbmi, uint usage, out IntPtr ppvBits, IntPtr hSection, uint dwOffset);


        [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
        public static extern bool DeleteDC([In] IntPtr hdc);

        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject([In] IntPtr hObject);

        /// <summary>
        /// Field order matches the native BLENDFUNCTION, so it can be passed by value to
        /// GdiAlphaBlend.
        /// </summary>
        public struct BLENDFUNCTION
        {
            public BLENDFUNCTION(byte op, byte flags, byte alpha, byte format)
            {
                BlendOp = op;
                BlendFlags = flags;
                SourceConstantAlpha = alpha;
                AlphaFormat = format;
            }

            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;
        }

        /// <summary>
        /// Copies img into a GDI bitmap, selects that into a memory DC and alpha-blends it over a
        /// new 32bpp ARGB bitmap of the same size, then returns the new bitmap. The caller owns and
        /// disposes the result.
        /// </summary>
        public static System.Drawing.Bitmap ConvertWithAlphaBlend(this System.Drawing.Image img)
        {
            System.Drawing.Bitmap source, bmp;
            System.Drawing.Graphics g;
            source = new System.Drawing.Bitmap(img);
			// The destination starts fully transparent, so the blend leaves the source's alpha
			// visible in the result.
			bmp = new System.Drawing.Bitmap(img.Width, img.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            g = System.Drawing.Graphics.FromImage(img);
            IntPtr hDC = g.GetHdc();

            BITMAPINFO bmi = new BITMAPINFO();
            bmi.biSize = Marshal.SizeOf(bmi);
            bmi.biWidth = 32;
            bmi.biHeight = 32;
            bmi.biPlanes = 1;
            bmi.biBitCount = 32;
            bmi.biCompression = 0;

            IntPtr rgbPtr = IntPtr.Zero;
            IntPtr hBitmap = CreateDIBSection(hDC, ref bmi, 0, out rgbPtr, IntPtr.Zero, 0);


            System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage(bmp);

            IntPtr hdc = gfx.GetHdc();
            {
                IntPtr memdc = CreateCompatibleDC(hdc);

                // GetHbitmap makes a new GDI handle that must be freed with DeleteObject, which
                // happens after the blend.
                IntPtr hSrcBmp = source.GetHbitmap();
                // The previous bitmap is kept so it can be put back before the source handle is
                // deleted, because GDI should not delete a bitmap while it is still selected into
                // a DC.
                IntPtr oldbmp = SelectObject(memdc, hSrcBmp);

                // Constant alpha 0xFF leaves per-pixel alpha as the only source of transparency.
                BLENDFUNCTION bln = new BLENDFUNCTION(AC_SRC_OVER, 0, 0xFF, AC_SRC_ALPHA);
                AlphaBlend(hdc, 0, 0,
                    img.Width, img.Height,
                    memdc, 0, 0,
                    img.Width, img.Height, bln);

                SelectObject(memdc, oldbmp);
                DeleteObject(hSrcBmp);

                DeleteDC(memdc);
            }

            // Each HDC is released before its Graphics is disposed; drawing on the Graphics stays
            // blocked while its HDC is held.
            g.ReleaseHdc();
            g.Dispose();
            DeleteObject(hBitmap);


            gfx.ReleaseHdc(hdc);
            gfx.Dispose();

            return bmp;
        }

        #endregion

		/// <summary>
		/// Returns the icon the shell associates with the file.
		/// </summary>
		public static Icon GetExtractedIcon(string filePath)
		{
			return Icon.ExtractAssociatedIcon(filePath);
		}

    }
}
