// Stand-in for the DevExpress WinForms suite (not served by any registry here): the tab pane
// (DevExpress.XtraBars.Navigation.TabPane and its pages), a header strip of page buttons over the
// selected page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraBars.Navigation
{
    public enum ItemShowMode { Default, ImageAndText }

    public partial class NavigationPageProperties
    {
        public ItemShowMode ShowMode { get; set; }
    }

    public partial class NavigationPageBase : XtraUserControl
    {
        private string caption;

        public string Caption
        {
            get { return caption; }
            set { caption = value; if (Parent != null) Parent.Invalidate(); }
        }
    }

    public partial class TabNavigationPage : NavigationPageBase
    {
        private readonly NavigationPageProperties properties = new NavigationPageProperties();
        private string pageText;

        public NavigationPageProperties Properties
        {
            get { return properties; }
        }

        public System.Drawing.Image Image { get; set; }
        public ItemShowMode ItemShowMode { get; set; }

        /// <summary>The text of the page's button in the header; the Caption when not set.</summary>
        public string PageText
        {
            get { return pageText ?? Caption; }
            set { pageText = value; if (Parent != null) Parent.Invalidate(); }
        }
    }

    public partial class SelectedPageChangedEventArgs : EventArgs
    {
        public SelectedPageChangedEventArgs(NavigationPageBase oldPage, NavigationPageBase page)
        {
            OldPage = oldPage;
            Page = page;
        }

        public NavigationPageBase OldPage { get; private set; }
        public NavigationPageBase Page { get; private set; }
    }

    public delegate void SelectedPageChangedEventHandler(object sender, SelectedPageChangedEventArgs e);

    public partial class NavigationPageCollection : IEnumerable
    {
        private readonly List<NavigationPageBase> pages = new List<NavigationPageBase>();
        private readonly TabPane owner;

        internal NavigationPageCollection(TabPane owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return pages.Count; }
        }

        public NavigationPageBase this[int index]
        {
            get { return pages[index]; }
        }

        public void AddRange(NavigationPageBase[] pages)
        {
            this.pages.AddRange(pages);
            owner.OnPagesChanged();
        }

        public IEnumerator GetEnumerator()
        {
            return pages.GetEnumerator();
        }
    }

    /// <summary>Pages stacked under a header of page buttons; a click on a button selects its page.</summary>
    public partial class TabPane : Control, ISupportInitialize
    {
        private const int HeaderHeight = 30;
        private readonly NavigationPageCollection pages;
        private NavigationPageBase selectedPage;

        public TabPane()
        {
            pages = new NavigationPageCollection(this);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        public event SelectedPageChangedEventHandler SelectedPageChanged;

        public NavigationPageCollection Pages
        {
            get { return pages; }
        }

        public Size RegularSize { get; set; }

        public NavigationPageBase SelectedPage
        {
            get { return selectedPage; }
            // No SelectedPageChanging event is raised first, so a handler cannot refuse the new
            // page. The library's TabPane allows this.
            set
            {
                if (value == selectedPage)
                    return;
                NavigationPageBase old = selectedPage;
                selectedPage = value;
                OnPagesChanged();
                SelectedPageChangedEventHandler handler = SelectedPageChanged;
                if (handler != null)
                    handler(this, new SelectedPageChangedEventArgs(old, value));
            }
        }

        public override Rectangle DisplayRectangle
        {
            get { return new Rectangle(0, HeaderHeight, Width, Math.Max(0, Height - HeaderHeight)); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            OnPagesChanged();
        }

        internal void OnPagesChanged()
        {
            if (selectedPage == null && pages.Count > 0)
                selectedPage = pages[0];
            foreach (NavigationPageBase page in pages)
            {
                page.Bounds = DisplayRectangle;
                page.Visible = page == selectedPage;
            }
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            OnPagesChanged();
        }

        private IEnumerable<KeyValuePair<NavigationPageBase, Rectangle>> HeaderButtons()
        {
            int x = 2;
            foreach (NavigationPageBase page in pages)
            {
                TabNavigationPage tab = page as TabNavigationPage;
                string text = tab != null ? tab.PageText : page.Caption;
                int width = TextRenderer.MeasureText(text ?? string.Empty, Font).Width + 16
                    + (tab != null && tab.Image != null ? tab.Image.Width + 4 : 0);
                yield return new KeyValuePair<NavigationPageBase, Rectangle>(page, new Rectangle(x, 2, width, HeaderHeight - 4));
                x += width + 2;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            foreach (KeyValuePair<NavigationPageBase, Rectangle> button in HeaderButtons())
                if (button.Value.Contains(e.Location))
                    SelectedPage = button.Key;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, HeaderHeight - 1, Width, HeaderHeight - 1);
            foreach (KeyValuePair<NavigationPageBase, Rectangle> button in HeaderButtons())
            {
                Rectangle r = button.Value;
                TabNavigationPage tab = button.Key as TabNavigationPage;
                if (button.Key == selectedPage)
                {
                    e.Graphics.FillRectangle(SystemBrushes.ControlLightLight, r);
                    e.Graphics.DrawRectangle(SystemPens.Highlight, r.X, r.Y, r.Width - 1, r.Height - 1);
                }
                int textX = r.X + 8;
                if (tab != null && tab.Image != null)
                {
                    e.Graphics.DrawImage(tab.Image, textX, r.Y + (r.Height - tab.Image.Height) / 2, tab.Image.Width, tab.Image.Height);
                    textX += tab.Image.Width + 4;
                }
                TextRenderer.DrawText(e.Graphics, tab != null ? tab.PageText : button.Key.Caption, Font,
                    new Rectangle(textX, r.Y, r.Right - textX, r.Height), ForeColor, TextFormatFlags.VerticalCenter);
            }
        }
    }
}
