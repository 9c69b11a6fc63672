using System.Drawing;
using System.Windows.Forms;

namespace qualelia.CaptureCAM.Utility.Forms
{
    /// <summary>
    /// class for Dialog Images
    /// </summary>
    class DialogImageList
    {
        /// <summary>
        /// Image list of dialog icons
        /// </summary>
        public static ImageList ImageList;

        /// <summary>
        /// Enum of dialog icons. Do not change the order/numbering
        /// </summary>
        public enum DialogImages
        {
            /// <summary>
            /// Values are indexes into the image strip, so order must match the left-to-right order
            /// of icons in the resource.
            /// </summary>
            Information = 0,
            Question = 1,
            Warning = 2,
            Error = 3
        }

        /// <summary>
        /// static constructor
        /// </summary>
        static DialogImageList()
        {
            ImageList = new ImageList();
            ImageList.ImageSize = new Size(32, 32);
            ImageList.ColorDepth = ColorDepth.Depth32Bit;
            // AddStrip cuts the strip into 32x32 images, so the strip height must be 32 and its
            // width a multiple of 32.
            ImageList.Images.AddStrip(Properties.Resources.DialogImages_32);
        }
        
        /// <summary>
        /// Gets the System.Drawing.Image for the specified dialog message.
        /// </summary>
        /// <param name="image">Icon of the message box.</param>
        /// <returns>A System.Drawing.Image that represents the icon of the message box</returns>
        public static Image GetImage(DialogImages image)
        {
            int imageIndex = (int)image;
            // Returns null instead of throwing when the strip holds fewer icons than the requested
            // index.
            if (ImageList == null || ImageList.Images.Count <= imageIndex)
                return null;
            return ImageList.Images[imageIndex];
        }
    }
}
