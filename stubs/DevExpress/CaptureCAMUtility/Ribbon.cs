// Stand-in for DevExpress (not served by any registry here): the ribbon
// (DevExpress.XtraBars.Ribbon): a row of page tabs over the selected page's groups of item buttons,
// painted on a plain WinForms control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon.ViewInfo;

namespace DevExpress.XtraBars
{
    public partial class BarManager
    {
        /// <summary>Whether F10 opens the keyboard menu of the bars.</summary>
        public bool UseF10KeyForMenu { get; set; } = true;

        /// <summary>Whether Alt opens the keyboard menu of the bars.</summary>
        public bool UseAltKeyForMenu { get; set; } = true;
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    public enum RibbonQuickAccessToolbarLocation { Default, Above, Below, Hidden }

    public class RibbonBarManager : BarManager
    {
    }

    public class RibbonPageGroup : System.ComponentModel.Component
    {
        public RibbonPageGroup()
        {
            ItemLinks = new BarItemLinkCollection();
            ShowCaptionButton = true;
        }

        public string Text { get; set; }
        public bool ShowCaptionButton { get; set; }
        public BarItemLinkCollection ItemLinks { get; private set; }
    }

    public class RibbonPage : System.ComponentModel.Component
    {
        private readonly List<RibbonPageGroup> groups = new List<RibbonPageGroup>();

        public string Text { get; set; }

        internal RibbonControl Ribbon { get; set; }

        internal IEnumerable<RibbonPageGroup> Groups
        {
            get { return groups; }
        }

        /// <summary>Adds a group; the ribbon showing the page is told of it.</summary>
        public void AddGroup(RibbonPageGroup group)
        {
            groups.Add(group);
            if (Ribbon != null)
                Ribbon.GroupAdded(group);
        }
    }

    public class RibbonPageCategory : System.ComponentModel.Component
    {
        public string Text { get; set; }
    }

    public class RibbonPageCollection : IEnumerable
    {
        private readonly List<RibbonPage> pages = new List<RibbonPage>();
        private readonly RibbonControl ribbon;

        internal RibbonPageCollection(RibbonControl ribbon)
        {
            this.ribbon = ribbon;
        }

        internal int Count
        {
            get { return pages.Count; }
        }

        public void AddRange(RibbonPage[] items)
        {
            foreach (RibbonPage page in items)
            {
                page.Ribbon = ribbon;
                pages.Add(page);
                foreach (RibbonPageGroup group in page.Groups)
                    ribbon.GroupAdded(group);
            }
            ribbon.Invalidate();
        }

        public IEnumerator GetEnumerator()
        {
            return pages.GetEnumerator();
        }
    }

    public class RibbonPageCategoryCollection : IEnumerable
    {
        private readonly List<RibbonPageCategory> categories = new List<RibbonPageCategory>();

        public void AddRange(RibbonPageCategory[] items)
        {
            categories.AddRange(items);
        }

        public IEnumerator GetEnumerator()
        {
            return categories.GetEnumerator();
        }
    }

    /// <summary>
    /// Page tabs in the top row, the selected page's item buttons below; clicking a tab selects its
    /// page, clicking an item button raises the item's ItemClick.
    /// </summary>
    public partial class RibbonControl : Control
    {
        private const int RowHeight = 24;
        private RibbonPage selectedPage;

        public RibbonControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            Manager = new RibbonBarManager();
            Pages = new RibbonPageCollection(this);
            PageCategories = new RibbonPageCategoryCollection();
            Dock = DockStyle.Top;
            Height = RowHeight * 2 + 4;
        }

        public RibbonBarManager Manager { get; private set; }
        public RibbonPageCollection Pages { get; private set; }
        public RibbonPageCategoryCollection PageCategories { get; private set; }
        public DefaultBoolean ShowApplicationButton { get; set; }
        public RibbonQuickAccessToolbarLocation ToolbarLocation { get; set; }

        public RibbonPage SelectedPage
        {
            get { return selectedPage; }
            set { selectedPage = value; Invalidate(); }
        }

        protected virtual void OnGroupAdded(RibbonPageGroup group)
        {
            Invalidate();
        }

        internal void GroupAdded(RibbonPageGroup group)
        {
            OnGroupAdded(group);
        }

        public RibbonHitInfo CalcHitInfo(Point pt)
        {
            var info = new RibbonHitInfo();
            foreach (var item in ItemBounds())
            {
                if (item.Value.Contains(pt))
                    info.Item = item.Key;
            }
            return info;
        }

        private IEnumerable<KeyValuePair<BarItemLink, Rectangle>> ItemBounds()
        {
            if (selectedPage == null)
                yield break;
            int x = 2;
            foreach (RibbonPageGroup group in selectedPage.Groups)
            {
                foreach (BarItemLink link in group.ItemLinks)
                {
                    int width = TextRenderer.MeasureText(link.Item.Caption ?? string.Empty, Font).Width + 12;
                    yield return new KeyValuePair<BarItemLink, Rectangle>(link, new Rectangle(x, RowHeight + 2, width, RowHeight));
                    x += width + 2;
                }
                x += 8;
            }
        }

        private IEnumerable<KeyValuePair<RibbonPage, Rectangle>> TabBounds()
        {
            int x = 2;
            foreach (RibbonPage page in Pages)
            {
                int width = TextRenderer.MeasureText(page.Text ?? string.Empty, Font).Width + 16;
                yield return new KeyValuePair<RibbonPage, Rectangle>(page, new Rectangle(x, 0, width, RowHeight));
                x += width;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            foreach (var tab in TabBounds())
                if (tab.Value.Contains(e.Location))
                    SelectedPage = tab.Key;
            RibbonHitInfo hit = CalcHitInfo(e.Location);
            if (hit.InItem)
                hit.Item.Item.PerformClick();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (var tab in TabBounds())
            {
                if (tab.Key == selectedPage)
                    e.Graphics.FillRectangle(SystemBrushes.ControlLightLight, tab.Value);
                TextRenderer.DrawText(e.Graphics, tab.Key.Text, Font, tab.Value, ForeColor);
            }
            foreach (var item in ItemBounds())
            {
                e.Graphics.DrawRectangle(SystemPens.ControlDark, item.Value);
                TextRenderer.DrawText(e.Graphics, item.Key.Item.Caption, Font, item.Value, ForeColor);
            }
        }
    }
}

namespace DevExpress.XtraBars.Ribbon.ViewInfo
{
    public class RibbonHitInfo
    {
        public BarItemLink Item { get; internal set; }

        public bool InItem
        {
            get { return Item != null; }
        }
    }
}
