/*
 * Holds the data for one ImageCombo entry: its text, an index into the combo's ImageList, a mark
 * that makes ImageCombo draw the text bold, a fore color and a free tag object. Each constructor
 * sets a leading run of these values; the rest keep their field defaults.
 */
using System.Drawing;

namespace qualelia.View.Utility
{
	public class ImageComboItem
	{
		public ImageComboItem() 
		{
		}
		public ImageComboItem(string Text)
		{
			text=Text;
		}
		public ImageComboItem(string Text,int ImageIndex)
		{
			text=Text;
			imageindex=ImageIndex;
		}
		public ImageComboItem(string Text,int ImageIndex,bool Mark)
		{
			text=Text;
			imageindex=ImageIndex;
			mark=Mark;
		}
		public ImageComboItem(string Text,int ImageIndex,bool Mark,Color ForeColor)
		{
			text=Text;
			imageindex=ImageIndex;
			mark=Mark;
			forecolor=ForeColor;
		}
		public ImageComboItem(string Text,int ImageIndex,bool Mark,Color ForeColor,object Tag)
		{
			text=Text;
			imageindex=ImageIndex;
			mark=Mark;
			forecolor=ForeColor;
			tag=Tag;
		}

		public Color ForeColor 
		{
			get { return forecolor;}
			set { forecolor = value;}
		}

		public int ImageIndex 
		{
			get { return imageindex;}
			set { imageindex = value;}
		}

		public bool Mark
		{
			get { return mark;}
			set { mark = value;}
		}

		public object Tag 
		{
			get { return tag;}
			set { tag = value;}
		}

		public string Text 
		{
			get { return text;}
			set { text = value;}
		}

		public override string ToString()
		{
			return text;
		}

		protected bool mark = false;
		protected object tag=null;
		protected string text=null;
		/// <summary>
		/// Transparent is the value ImageCombo checks for: such an item is drawn in the control's
		/// own fore color.
		/// </summary>
		protected Color forecolor = Color.FromKnownColor(KnownColor.Transparent);
		/// <summary>
		/// -1 means no image; ImageCombo draws the image only for an index of zero or more.
		/// </summary>
		protected int imageindex=-1;
    }
}
