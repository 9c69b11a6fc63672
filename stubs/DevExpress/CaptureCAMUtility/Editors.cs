// Stand-in for DevExpress (not served by any registry here): what the capture utility adds to the
// editors (DevExpress.XtraEditors): scrollable panel, label links, image-list buttons and the colour
// picker used as a grid cell editor (shown with the WinForms colour dialog).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.Utils
{
    public delegate void HyperlinkClickEventHandler(object sender, HyperlinkClickEventArgs e);

    public class HyperlinkClickEventArgs : EventArgs
    {
        public string Link { get; set; }
    }
}

namespace DevExpress.XtraEditors
{
    public enum ShowTabs { All, RGBModel }

    /// <summary>A panel that scrolls its content, painted with its Appearance.</summary>
    public partial class XtraScrollableControl : ScrollableControl
    {
        public XtraScrollableControl()
        {
            AutoScroll = true;
            Appearance = new AppearanceObject();
        }

        public AppearanceObject Appearance { get; private set; }

        /// <summary>Whether the mouse wheel scrolls the content as the scroll bar does.</summary>
        public bool FireScrollEventOnMouseWheel { get; set; }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (!Appearance.Options.UseBackColor)
            {
                base.OnPaintBackground(e);
                return;
            }
            using (var brush = new SolidBrush(Appearance.BackColor))
                e.Graphics.FillRectangle(brush, ClientRectangle);
        }
    }

    public partial class LabelControl
    {
        private static readonly Regex HrefTag = new Regex("<href=?([^>]*)>(.*?)</href>", RegexOptions.IgnoreCase);

        /// <summary>Whether the text may hold tags such as &lt;href=link&gt;text&lt;/href&gt;.</summary>
        public bool AllowHtmlString { get; set; }

        public event HyperlinkClickEventHandler HyperlinkClick;

        /// <summary>A click on a label whose text holds a link raises HyperlinkClick with that link.</summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Match link = AllowHtmlString ? HrefTag.Match(Text ?? string.Empty) : Match.Empty;
            if (link.Success && HyperlinkClick != null)
                HyperlinkClick(this, new HyperlinkClickEventArgs { Link = link.Groups[1].Length > 0 ? link.Groups[1].Value : link.Groups[2].Value });
        }
    }

    public partial class SimpleButton
    {
        private object imageList;

        /// <summary>The images ImageIndex points into: an ImageCollection or an ImageList.</summary>
        public new object ImageList
        {
            get { return imageList; }
            set
            {
                imageList = value;
                var images = value as ImageCollection;
                base.ImageList = images != null ? images.ImageList : value as ImageList;
            }
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemTextEdit
    {
        /// <summary>Text shown while the value is empty.</summary>
        public string NullText { get; set; }
    }

    /// <summary>Colours offered first in the colour picker.</summary>
    public class ColorCollection : IEnumerable
    {
        private readonly List<Color> colors = new List<Color>();

        public void Clear()
        {
            colors.Clear();
        }

        public void InsertColor(Color color)
        {
            colors.Insert(0, color);
        }

        internal int[] ToCustomColors()
        {
            return colors.ConvertAll(c => c.B << 16 | c.G << 8 | c.R).ToArray();
        }

        public IEnumerator GetEnumerator()
        {
            return colors.GetEnumerator();
        }
    }

    public partial class RepositoryItemColorEdit : RepositoryItemPopupBase
    {
        public RepositoryItemColorEdit()
        {
            StandardColors = new ColorCollection();
        }

        public event EventHandler ColorChanged;

        public ColorCollection StandardColors { get; private set; }
        public bool ShowSystemColors { get; set; }
        public bool ShowWebColors { get; set; }

        /// <summary>Lets the user pick a colour, starting from the given one; null when cancelled.</summary>
        internal Color? PickColor(IWin32Window owner, Color start)
        {
            using (var dialog = new ColorDialog())
            {
                dialog.Color = start;
                dialog.FullOpen = true;
                dialog.CustomColors = StandardColors.ToCustomColors();
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return null;
                return dialog.Color;
            }
        }

        internal void RaiseColorChanged()
        {
            if (ColorChanged != null)
                ColorChanged(this, EventArgs.Empty);
        }
    }

    public class ColorDialogOptions
    {
        public bool AllowTransparency { get; set; }
        public bool ShowMakeWebSafeButton { get; set; }
        public ShowTabs ShowTabs { get; set; }
    }

    public partial class RepositoryItemColorPickEdit : RepositoryItemColorEdit
    {
        public RepositoryItemColorPickEdit()
        {
            ColorDialogOptions = new ColorDialogOptions();
        }

        public ColorDialogOptions ColorDialogOptions { get; private set; }
    }
}
