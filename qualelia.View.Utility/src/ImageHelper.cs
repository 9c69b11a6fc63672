using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    /// <summary>
    /// Adaptation to the image layout with the selection of the alignment
    /// </summary>
    public static class ImageHelper
    {

        /// <summary>
        /// Scale image with the size of image array
        /// </summary>
        /// <param name="image"></param>
        /// <param name="targetSize"></param>
        /// <returns></returns>
        public static Image ScaleImage(Image image, Size targetSize)
        {
            // The result keeps the source pixel format; an indexed format is drawn as 32bpp ARGB,
            // since Graphics.FromImage cannot draw on it.
            Bitmap returnImage = new Bitmap(targetSize.Width, targetSize.Height,
                (image.PixelFormat & PixelFormat.Indexed) != 0 ? PixelFormat.Format32bppArgb : image.PixelFormat);
            Rectangle rect = new Rectangle(0, 0, targetSize.Width, targetSize.Height);
            using (Graphics g = Graphics.FromImage(returnImage))
            {
                g.DrawImage(image, rect);
            }
            return returnImage;
        }
        

        /// <summary>
        /// TFS 42717: Mit diesem Image können Semitransparenze mist sehr schlechte Qualität erkennen.
        /// --> Dieser Schritt ist notwendig um das Bild exakt zu finden.
        /// </summary>
        /// <param name="image"></param>
        public static Image FillSemitransparentPixel(Image image, int threshold = 128)
        {
            // Anything that is not a Bitmap leaves result null, so the LockBits call below throws
            // for such images.
            Bitmap result = image as Bitmap;

            if (image == null) return result;

            // Alpha is forced to fully opaque or fully transparent: with threshold 128, alpha 200
            // becomes 255 and alpha 100 becomes 0, while RGB is kept.
            Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            int width = bitmap.Width;
            int height = bitmap.Height; 
            var rect = new System.Drawing.Rectangle(0, 0, width, height);

            var newData = bitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            var data = result.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            unsafe
            {
                int* pNewRow = (int*)newData.Scan0.ToPointer();
                int* pRow = (int*)data.Scan0.ToPointer();

                for (int y = 0; y < height; ++y)
                {
                    for (int x = 0; x < width; ++x)
                    {
                        Color c = Color.FromArgb(pRow[x]);
                        // The comparison is inclusive, so alpha equal to threshold counts as
                        // opaque.
                        if (c.A >= threshold)
                            pNewRow[x] = Color.FromArgb(0xFF, c.R, c.G, c.B).ToArgb();
                        else
                            pNewRow[x] = Color.FromArgb(0x00, c.R, c.G, c.B).ToArgb();
                    }
                    // Stride is in bytes and may include padding, so rows advance by stride/4 ints
                    // rather than by width.
                    pNewRow += newData.Stride / 4;
                    pRow += data.Stride / 4;
                }
                bitmap.UnlockBits(newData);
                result.UnlockBits(data);
            }

            return bitmap;
        }

		/// <summary>
		/// This Methode create a new picture which uses two layer: 
		/// the first layer ist the color
		/// the second layer/image is the image
		/// TFS 42717: Mit diesem Image können Semitransparenze mit sehr schlechte Qualität erkennet.
		/// --> Dieser Schritt ist notwendig um das Bild exakt zu finden.
		/// </summary>
		/// <param name="image"></param>
		/// <param name="color"></param>
		public static void SetColorOnImage(Image image, Color color)
		{
			// Fills the whole image with one color and overwrites all previous content.
			using (Graphics g = Graphics.FromImage(image))
			{ 
				using(SolidBrush brush = new SolidBrush(color)) 
				{ 
				g.FillRectangle(brush, new Rectangle(0,0, image.Width, image.Height));
				}
            }
		}
        
        /// <summary>
        /// Calculates a new image by using the settings of the destinationRectangle,
        /// imageLayout with upper-left, etc
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="destinationRectangle"></param>
        /// <param name="layout"></param>
        /// <param name="alignment"></param>
        /// <param name="backGroundColor"></param>
        /// <returns></returns>
        public static Image CalculateImage(
            Image sourceImage, Rectangle destinationRectangle,
            ImageLayout layout,
            ContentAlignment alignment,
            Color backGroundColor)
        {
            if (sourceImage == null)
                return null;

            // A zero or negative width or height gives no image.
            if (destinationRectangle.Width <= 0 || destinationRectangle.Height <= 0)
                return null;

            switch (layout)
            {
            case ImageLayout.None:
                return CalculateNoneImage(sourceImage, destinationRectangle, alignment, backGroundColor);
            case ImageLayout.Stretch:
                return CalculateStretchImage(sourceImage, destinationRectangle);
            case ImageLayout.Tile:
                return CalculateTileImage(sourceImage, destinationRectangle);
            case ImageLayout.Center:
                return CalculateNoneImage(
                    sourceImage, destinationRectangle, ContentAlignment.MiddleCenter, backGroundColor);
            case ImageLayout.Zoom:
                return CalculateFitImage(sourceImage, destinationRectangle, alignment, backGroundColor);
            // Unknown layouts return the source image itself rather than a new copy, so callers
            // must not dispose the result without checking.
            default:
                return sourceImage;
            }
        }

        /// <summary>
        /// Calculates the upper left point for the image
        /// </summary>
        /// <param name="alignment"></param>
        /// <param name="imageSize"></param>
        /// <param name="destinationRectangle"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private static void CalculateLocation(
            ContentAlignment alignment, Size imageSize, Rectangle destinationRectangle, out int x, out int y)
        {
            // Offsets are relative to the destination size, not its location. Example: width 100,
            // image 60, TopCenter gives x = 20.
            switch (alignment)
            {
            case ContentAlignment.TopLeft:
                x = 0;
                y = 0;
                break;
            case ContentAlignment.TopCenter:
                x = (destinationRectangle.Width - imageSize.Width) / 2;
                y = 0;
                break;
            case ContentAlignment.TopRight:
                x = destinationRectangle.Width - imageSize.Width;
                y = 0;
                break;
            case ContentAlignment.MiddleLeft:
                x = 0;
                y = (destinationRectangle.Height - imageSize.Height) / 2;
                break;
            case ContentAlignment.MiddleCenter:
                x = (destinationRectangle.Width - imageSize.Width) / 2;
                y = (destinationRectangle.Height - imageSize.Height) / 2;
                break;
            case ContentAlignment.MiddleRight:
                x = destinationRectangle.Width - imageSize.Width;
                y = (destinationRectangle.Height - imageSize.Height) / 2;
                break;
            case ContentAlignment.BottomLeft:
                x = 0;
                y = destinationRectangle.Height - imageSize.Height;
                break;
            case ContentAlignment.BottomCenter:
                x = (destinationRectangle.Width - imageSize.Width) / 2;
                y = destinationRectangle.Height - imageSize.Height;
                break;
            case ContentAlignment.BottomRight:
                x = destinationRectangle.Width - imageSize.Width;
                y = destinationRectangle.Height - imageSize.Height;
                break;
            default:
                x = 0;
                y = 0;
                break;
            }
            // An image larger than the destination would get a negative offset; clamping pins it
            // to the top-left and crops the overflow instead.
            x = Math.Max(0, x);
            y = Math.Max(0, y);
        }

        /// <summary>
        /// Creates an image for None-Layout by positioning the original image using
        /// ContentAlignment-setting
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="destinationRectangle"></param>
        /// <param name="alignment"></param>
        /// <param name="backgroundColor"></param>
        /// <returns></returns>
        private static Image CalculateNoneImage(
            Image sourceImage, Rectangle destinationRectangle, ContentAlignment alignment, Color backgroundColor)
        {
            Bitmap result = new Bitmap(destinationRectangle.Width, destinationRectangle.Height);
            
            // Work-Around remove the resolution (the same was also done in the old code, so that no new regression);
            // A better solution would be, that the resolution of the plugin is passed
            Bitmap bitmap = (sourceImage as Bitmap);
            // Changes the DPI of the caller's bitmap in place, so DrawImage maps pixels one to one
            // with no DPI scaling.
            if (bitmap != null)
                bitmap.SetResolution(result.HorizontalResolution, result.VerticalResolution);

			//Set Color on image
			SetColorOnImage(result, backgroundColor);
            int x, y;
            CalculateLocation(alignment, sourceImage.Size, destinationRectangle, out x, out y);
            using (Graphics g = Graphics.FromImage(result))
            {
                // The destination rectangle is the source region to copy, so the image is cropped
                // to the destination size starting at its top-left.
                g.DrawImage(sourceImage, x, y, destinationRectangle, GraphicsUnit.Pixel);
            }
            return result;
        }

        /// <summary>
        /// Creates an image for Tile-Layout
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="destinationRectangle"></param>
        /// <returns></returns>
        private static Image CalculateTileImage(Image sourceImage, Rectangle destinationRectangle)
        {
            Bitmap result = new Bitmap(destinationRectangle.Width, destinationRectangle.Height);
            using (Graphics g = Graphics.FromImage(result))
            {
                using (Bitmap bitmap = new System.Drawing.Bitmap(sourceImage))
                {
                    using (TextureBrush brush = new TextureBrush(bitmap))
                    {
                        // The texture starts at graphics origin 0,0; a destination rectangle with
                        // a nonzero location leaves that part of the result unfilled.
                        g.FillRectangle(brush, destinationRectangle);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Creates an image for stretch layout
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="destinationRectangle"></param>
        /// <returns></returns>
        private static Image CalculateStretchImage(Image sourceImage, Rectangle destinationRectangle)
        {
            // No background fill is done; the aspect ratio is ignored.
            Bitmap result = new Bitmap(destinationRectangle.Width, destinationRectangle.Height);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.DrawImage(sourceImage, 0, 0, destinationRectangle.Width, destinationRectangle.Height);
            }
            return result;
        }

        /// <summary>
        /// Creates an image for fit/zoom layout
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="destinationRectangle"></param>
        /// <param name="alignment"></param>
        /// <param name="backColor"></param>
        /// <returns></returns>
        private static Image CalculateFitImage(
            Image sourceImage, Rectangle destinationRectangle, ContentAlignment alignment, Color backColor)
        {
            int sourceWidth = sourceImage.Width;
            int sourceHeight = sourceImage.Height;
    
            // Uniform scale by the smaller ratio. Example: source 200x100 into 100x100 gives 0.5,
            // drawn 100x50 and then aligned.
            float nPercentW = ((float)destinationRectangle.Width/sourceWidth);
            float nPercentH = ((float)destinationRectangle.Height/sourceHeight);

            float nPercent = Math.Min(nPercentW, nPercentH);

            // Truncation can make the drawn size up to one pixel smaller than the exact scaled
            // size.
            int destWidth = (int)(sourceWidth*nPercent);
            int destHeight = (int)(sourceHeight*nPercent);

            Bitmap result = new Bitmap(destinationRectangle.Width, destinationRectangle.Height);

			SetColorOnImage(result, backColor);
            int x, y;
            CalculateLocation(alignment, new Size(destWidth, destHeight), destinationRectangle, out x, out y);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.DrawImage(sourceImage, x, y, destWidth, destHeight);
            }
            
            return result;
        }

        public static Image ChangeImageBrightness(Image source, int brightnessPercent)
        {
            // Only the upper bound is clamped: 150 becomes 100, while negative values pass through
            // unchanged.
            if (brightnessPercent > 100)
                brightnessPercent = 100;

            float brightnessFactor = brightnessPercent / 100f;

            return ChangeImageBrightness(source, brightnessFactor);
        }

        /// <summary>
        /// Change the brightness of the given image.
        /// Based on http://www.codeproject.com/Articles/2966/Gamma-Correction
        /// </summary>
        /// <param name="source"></param>
        /// <param name="brightnessFactor"></param>
        /// <returns></returns>
        private static Image ChangeImageBrightness(Image source, float brightnessFactor)
        {
            try
            {
                // Draws the source onto a new bitmap through the color matrix and scales R, G and B
                // by the factor while keeping alpha.
                Bitmap bitmap = new Bitmap(source.Width, source.Height);

                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    using (var attributes = new ImageAttributes())
                    {
                        int width = source.Width;
                        int height = source.Height;

                        //This matrix will change the brightness
                        ColorMatrix cm = new ColorMatrix(
                            new float[][]
                                {
                                    new float[] { brightnessFactor, 0, 0, 0, 0},
                                    new float[] { 0, brightnessFactor, 0, 0, 0},
                                    new float[] { 0, 0, brightnessFactor, 0, 0},
                                    new float[] { 0, 0, 0, 1, 0},
                                    new float[] { 0, 0, 0, 0, 1}
                                });

                        attributes.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                        g.DrawImage(source, new Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel, attributes);

                        return bitmap;
                    }
                }
            }
            catch (Exception)
            {
                // On any failure the unchanged source is returned, so callers cannot tell that
                // nothing was applied.
                return source;
            }
        }

        public static Color ChangeColorBrightness(Color color, int brightnessPercent)
        {
            if (brightnessPercent > 100)
                brightnessPercent = 100;

            float brightnessFactor = brightnessPercent / 100f;

            return ChangeColorBrightness(color, brightnessFactor);
        }

        /// <summary>
        /// Change the brightness of the given color.
        /// Based on http://www.codeproject.com/Articles/2966/Gamma-Correction
        /// </summary>
        /// <param name="color"></param>
        /// <param name="brightnessFactor"></param>
        /// <returns></returns>
        private static Color ChangeColorBrightness(Color color, float brightnessFactor)
        {
            // Example: R 200 at 50% gives 100. A negative percent yields a negative channel, and
            // Color.FromArgb throws for it.
            return Color.FromArgb(color.A, (int)(color.R * brightnessFactor), (int)(color.G * brightnessFactor), (int)(color.B * brightnessFactor));
        }
    }
}
