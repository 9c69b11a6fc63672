/*
 * Paints a DevExpress check box with an optional image between the check glyph and the caption.
 * The check is drawn with its caption rectangle emptied. The image is then scaled or centred in
 * that area, and the caption text is drawn to its right.
 */
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using System.Drawing;
using System.Drawing.Imaging;

namespace qualelia.CaptureCAM.Utility.Controls
{
    public class CheckEditPainterEx : DevExpress.XtraEditors.Drawing.CheckEditPainter
    {
        public Image Image { private get; set; }

        // The margin for which the image is drawn from the check-box
        const int ImageMargin = 2;

        /// <summary>
        /// Draws the <see cref="CheckEdit"/> check.
        /// </summary>
        /// <param name="info">The <see cref="ControlGraphicsInfoArgs"/> object.</param>
        protected override void DrawCheck(ControlGraphicsInfoArgs info)
        {
            // View infos of any other type fall back to the stock drawing.
            var ve = info.ViewInfo as DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo;
            if (ve == null)
            {
                base.DrawCheck(info);
                return;
            }
            
            ve.CheckInfo.Cache = info.Cache;
            ve.CheckInfo.IsDrawOnGlass = info.IsDrawOnGlass;
            // The caption rectangle is saved so the finally block can put it back after it is
            // emptied below.
            Rectangle captionRect = ve.CheckInfo.CaptionRect;
            ve.AllowDrawFocusRect = false;
            try
            {
                // With an empty caption rectangle, the check painter has no caption area to use;
                // the caption text is drawn separately further down.
                ve.CheckInfo.CaptionRect = Rectangle.Empty;
                // If the animator drew a frame, only the caption call follows; otherwise the whole
                // check object is painted.
                if (!XtraAnimator.Current.DrawFrame(info.Cache, ve.OwnerEdit, 0))
                    ve.CheckPainter.DrawObject(ve.CheckInfo);
                else
                    ve.CheckPainter.DrawCaption(ve.CheckInfo);

                Rectangle Rect = captionRect;
                
                //Change to draw an image on the captionRect
                if (Image != null)
                {
                    int imgHeight = Image.Height;
                    int imgWidth = Image.Width;
                    int top = captionRect.Y;

                    // A 20x40 image in a 16-pixel-high caption gets scale 0.4 and is drawn 8x16. A
                    // 10-pixel-high image in the same caption keeps its size at top Y+3.
                    if (imgHeight > captionRect.Height)
                    {
                        //downscale image
                        double scale = (double)captionRect.Height / imgHeight;
                        imgHeight = captionRect.Height;
                        imgWidth = (int)(imgWidth * scale);
                    }
                    else
                    {
                        //center image in captionRect
                        top = captionRect.Y + (captionRect.Height - imgHeight) / 2;
                    }
                    
                    
                    info.Graphics.DrawImage(Image, captionRect.X + ImageMargin, top, imgWidth, imgHeight);
                    
                    // change captionRect so Caption starts 2p to the right of the image
                    int offset = imgWidth + (ImageMargin*2);
                    // The offset counts the margin on both sides, so a 16-pixel-wide image moves
                    // the caption 20 pixels right.
                    Rect = new Rectangle(captionRect.X + offset, captionRect.Y, captionRect.Width, captionRect.Height);

                }
                
                info.Graphics.DrawString(ve.CheckInfo.Caption, ve.CheckInfo.Appearance.GetFont(), ve.CheckInfo.Appearance.GetForeBrush(info.Cache), Rect.X, Rect.Y);
            }
            finally
            {
                // Clears the cache set above and restores the saved caption rectangle, even if
                // drawing throws.
                ve.CheckInfo.Cache = null;
                ve.CheckInfo.CaptionRect = captionRect;
            }
        }
        
    }
}
