// Stand-in for Crownwood DotNetMagic (not served): TabControl and TabPage, written from how the
// view-utility library calls them (a tab strip on top or at the bottom, pages with a Title, one
// of them Selected).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    public class TabPage : Panel
    {
        public TabPage() : this(string.Empty) { }

        public TabPage(string title) { Title = title; }

        public string Title { get; set; }

        internal TabControl Owner { get; set; }

        public bool Selected
        {
            get => Owner != null && Owner.SelectedTab == this;
            set { if (value && Owner != null) Owner.SelectedTab = this; }
        }
    }

    public class TabPageCollection : IEnumerable<TabPage>
    {
        private readonly List<TabPage> pages = new List<TabPage>();
        private readonly TabControl owner;

        internal TabPageCollection(TabControl owner) { this.owner = owner; }

        public int Count => pages.Count;

        public TabPage this[int index] => pages[index];

        public void Add(TabPage page)
        {
            pages.Add(page);
            page.Owner = owner;
            page.Visible = false;
            owner.Controls.Add(page);
            if (owner.SelectedTab == null)
                owner.SelectedTab = page;
            owner.LayoutPages();
        }

        public IEnumerator<TabPage> GetEnumerator() => pages.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => pages.GetEnumerator();
    }

    /// <summary>
    /// Shows the selected page under (or above) a strip of tab titles; a click on a title selects
    /// its page.
    /// </summary>
    public class TabControl : Control
    {
        private TabPage selectedTab;
        private bool positionTop = true;

        public TabControl()
        {
            TabPages = new TabPageCollection(this);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public TabPageCollection TabPages { get; }

        public bool PositionTop
        {
            get => positionTop;
            set { positionTop = value; LayoutPages(); }
        }

        public TabPage SelectedTab
        {
            get => selectedTab;
            set
            {
                if (selectedTab != null)
                    selectedTab.Visible = false;
                selectedTab = value;
                if (selectedTab != null)
                    selectedTab.Visible = true;
                Invalidate();
            }
        }

        private int StripHeight => Font.Height + 8;

        internal void LayoutPages()
        {
            var rect = new Rectangle(0, positionTop ? StripHeight : 0, Width, Math.Max(0, Height - StripHeight));
            foreach (TabPage page in TabPages)
                page.Bounds = rect;
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutPages();
        }

        private IEnumerable<KeyValuePair<TabPage, Rectangle>> TabRects(Graphics g)
        {
            int l = 4;
            int t = positionTop ? 3 : Height - StripHeight;
            foreach (TabPage page in TabPages)
            {
                int w = (int)Math.Ceiling(g.MeasureString(page.Title, Font).Width) + 4;
                yield return new KeyValuePair<TabPage, Rectangle>(page, new Rectangle(l, t, w, StripHeight - 3));
                l += w;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (var tab in TabRects(e.Graphics))
            {
                if (tab.Key.Selected)
                    e.Graphics.FillRectangle(SystemBrushes.Window, tab.Value);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, tab.Value);
                e.Graphics.DrawString(tab.Key.Title, Font, SystemBrushes.ControlText, tab.Value.X + 2, tab.Value.Y + 2);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            using (Graphics g = CreateGraphics())
            {
                foreach (var tab in TabRects(g))
                {
                    if (tab.Value.Contains(e.Location))
                        SelectedTab = tab.Key;
                }
            }
        }
    }
}
