/*
 * Paints the caption and frame of a DevExpress skinned form. The caption text is centred in the
 * space the caption buttons leave free and is pushed clear of the form icon. After the skin draws
 * its own borders, the left, right and bottom frame strips are filled with white. That fill goes
 * through a temporary graphics buffer when the double-buffer flag is set and straight into the
 * cache otherwise.
 */
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;

namespace qualelia.CaptureCAM.Utility
{
    public class BaseQualeliaDxFormPainter : DevExpress.Skins.XtraForm.FormPainter
    {
        private Skin ribbonFormSkin;

        public BaseQualeliaDxFormPainter(Control owner, ISkinProvider provider) : base(owner, provider)
        {
            this.ribbonFormSkin = RibbonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default);
        }

        /// <summary>
        /// Nothing is drawn when the caption is empty or there is no text area. HTML captions are
        /// handed to the base HTML routine and skip the manual layout below.
        /// </summary>
        protected override void DrawText(GraphicsCache cache)
        {
            string text = Text;
            if (string.IsNullOrEmpty(text) || TextBounds.IsEmpty)
            {
                return;
            }

            // A new appearance object built on the default one carries the ellipsis trimming and
            // the horizontal centring used for this one draw.
            AppearanceObject textObject = new AppearanceObject(GetDefaultAppearance());
            textObject.TextOptions.Trimming = Trimming.EllipsisCharacter;
            textObject.TextOptions.HAlignment = HorzAlignment.Center;

            if (this.AllowHtmlDraw)
            {
                DrawHtmlText(cache, textObject);
                return;
            }

            // The text box is centred inside the caption area that remains after the button bounds
            // are laid out, using the full text-area width and the measured text height.
            Rectangle rect = RectangleHelper.GetCenterBounds(
                base.Buttons.CalcBounds(null, base.ButtonPainter, GetCaptionClient(CaptionBounds)),
                new Size(TextBounds.Width, CalcTextHeight(cache.Graphics, textObject)));
            // When the centred box starts left of the icon's right edge plus the indent, its left
            // side is moved right and its right edge stays put. Example: icon right 20 and indent
            // 4 give 24; a box at X 18, width 100 becomes X 24, width 94, still ending at 118.
            if (IconBounds.Right + IconToCaptionIndent > rect.X)
            {
                rect.Width -= IconBounds.Right + IconToCaptionIndent - rect.X;
                rect.X = (IconBounds.Right + IconToCaptionIndent);
            }

            // The shadow is drawn first so the caption text lands on top of it.
            DrawTextShadow(cache, textObject, rect);
            cache.DrawString(text, textObject.Font,
                textObject.GetForeBrush(cache), new RectangleF(rect.X, rect.Y, rect.Width, rect.Height),
                textObject.GetStringFormat());
        }

        /// <summary>
        /// The skin borders are drawn first, and the three strips below then paint over them. The
        /// left strip loses its first pixel column and the right strip its last column. The bottom
        /// strip loses one pixel on each side and its last row. The top frame is left as the skin
        /// drew it.
        /// </summary>
        protected override void DrawBorders(GraphicsCache cache, bool doubleBuffer)
        {
            base.DrawBorders(cache, doubleBuffer);

            DrawBorder(cache, doubleBuffer,
                        RibbonSkins.SkinFormFrameLeft, new Rectangle(FrameLeft.X + 1, FrameLeft.Y, FrameLeft.Width - 1, FrameLeft.Height));

            DrawBorder(cache, doubleBuffer,
                        RibbonSkins.SkinFormFrameRight, new Rectangle(FrameRight.X, FrameRight.Y, FrameRight.Width - 1, FrameRight.Height));

            DrawBorder(cache, doubleBuffer,
                        RibbonSkins.SkinFormFrameBottom, new Rectangle(FrameBottom.X + 1, FrameBottom.Y, FrameBottom.Width - 2, FrameBottom.Height - 1));
        }

        /// <summary>
        /// Fills r with white. With double buffering, the fill is drawn into a buffer the size of r
        /// and then rendered onto the cache's graphics. If anything in that path throws, the strip
        /// is left unpainted and painting goes on.
        /// </summary>
        private void DrawBorder(GraphicsCache cache, bool doubleBuffer, string elementName, Rectangle r, bool drawVerticals = false)
        {
            if (doubleBuffer)
            {
                try
                {
                    using (var solidBuffer = XtraBufferedGraphicsManager.Current.Allocate(cache.Graphics, r))
                    {
                        using (var gsolid = new GraphicsCache(solidBuffer.Graphics))
                        {
                            gsolid.FillRectangle(Brushes.White, r);
                        }

                        solidBuffer.Render();
                    }
                }
                catch
                {
                }
            }
            else
            {
                cache.FillRectangle(Brushes.White, r);
            }
        }
    }
}
