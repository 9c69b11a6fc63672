using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
	/// <summary>
	/// Combo box that draws an optional image per item and, for ImageComboItem entries, a custom
	/// text color and bold text.
	/// </summary>
	public class ImageCombo : ComboBox
	{
		public ImageCombo()
		{
			// must change draw mode
            DrawMode = DrawMode.OwnerDrawFixed;
		}

        /// <summary>
        /// Releases the cached bold font that OnDrawItem may have created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (cachedBrush != null)
                {
                    cachedBrush.Dispose();
                    cachedBrush = null;
                }
                if (cachedBoldFont != null)
                {
                    cachedBoldFont.Dispose();
                    cachedBoldFont = null;
                }
            }

            base.Dispose(disposing);
        }

        public ImageList ImageList { get; set; } = new ImageList();

        /// <summary>
        /// The bold font is reused while the base font keeps its name and point size, and is
        /// rebuilt otherwise; the old one is disposed first, so a returned font must not be kept
        /// past the next call.
        /// </summary>
        private Font GetBoldFont(Font baseFont)
        {
            if (cachedBoldFont == null || cachedBoldFont.Name != baseFont.Name ||
                cachedBoldFont.SizeInPoints != baseFont.SizeInPoints)
            {
                cachedBoldFont?.Dispose();
                cachedBoldFont = new Font(baseFont, FontStyle.Bold);
            }

            return cachedBoldFont;
        }

        private SolidBrush cachedBrush = null;
        private Font cachedBoldFont = null;

		// handle draw item event
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// draw background and focus rect
			e.DrawBackground();
			// Text is always offset by the image width, even when an item has no image, so all
			// entries line up.
			e.DrawFocusRectangle();

			// if we have no item, just draw the text
			if(e.Index<0)
			{
				// Index is negative when no item is selected, for example when the edit area
				// draws; the control's own Text is shown instead.
				TextRenderer.DrawText(e.Graphics,Text,e.Font,
					new Point(e.Bounds.Left + ImageList.ImageSize.Width,e.Bounds.Top),
					e.ForeColor);
				base.OnDrawItem (e);
				return;
			}

			// if the item is an ImageComboItem, use its properties
			ImageComboItem item = Items[e.Index] as ImageComboItem;
			// Transparent ForeColor means the item has no color of its own, so the system color
			// from the event is used.
			if(item!=null)
			{
				// calculate foreground color
				Color clr = item.ForeColor!=Color.FromKnownColor(KnownColor.Transparent)?
					item.ForeColor:e.ForeColor;

				// calculate font
				Font mainFont = item.Mark?GetBoldFont(e.Font):e.Font;

				// draw the image
				if(item.ImageIndex>=0)
					ImageList.Draw(e.Graphics,e.Bounds.Left,e.Bounds.Top,item.ImageIndex);

				// draw the text
				TextRenderer.DrawText(e.Graphics,item.Text,mainFont,
					new Point(e.Bounds.Left + ImageList.ImageSize.Width,e.Bounds.Top),
					clr);                
			}
			else
			{
				// if the item is not an ImageComboItem, just draw the text
				TextRenderer.DrawText(e.Graphics,Items[e.Index].ToString(),e.Font,
					new Point(e.Bounds.Left + ImageList.ImageSize.Width,e.Bounds.Top),
					e.ForeColor);
			}

			// raise the event
			base.OnDrawItem(e);
		}
	}
}
