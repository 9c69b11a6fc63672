// Stand-in for the DevExpress WinForms suite (not served by any registry here): DXMenuItem,
// DXSubMenuItem and DXPopupMenu. A pop-up menu is shown
// as a WinForms context menu strip whose entries run the items' click handlers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    public partial class DXMenuItem : IDisposable
    {
        public DXMenuItem() : this(string.Empty, null, null) { }

        public DXMenuItem(string caption, EventHandler click, System.Drawing.Image image)
        {
            Caption = caption;
            Image = image;
            if (click != null)
                Click += click;
        }

        public string Caption { get; set; }

        public System.Drawing.Image Image { get; set; }

        public object Tag { get; set; }

        public bool Enabled { get; set; } = true;

        public event EventHandler Click;

        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        internal virtual ToolStripItem CreateStripItem()
        {
            return new ToolStripMenuItem(Caption, Image, (s, e) => PerformClick()) { Enabled = Enabled };
        }

        public void Dispose()
        {
            Click = null;
            Tag = null;
        }
    }

    public partial class DXMenuItemCollection : IEnumerable<DXMenuItem>
    {
        private readonly List<DXMenuItem> items = new List<DXMenuItem>();

        public int Count => items.Count;

        public DXMenuItem this[int index] => items[index];

        public void Add(DXMenuItem item) => items.Add(item);

        public void Remove(DXMenuItem item) => items.Remove(item);

        public void Clear() => items.Clear();

        public IEnumerator<DXMenuItem> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class DXSubMenuItem : DXMenuItem
    {
        public DXSubMenuItem() : this(string.Empty) { }

        public DXSubMenuItem(string caption) : base(caption, null, null) { }

        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();

        internal override ToolStripItem CreateStripItem()
        {
            var item = (ToolStripMenuItem)base.CreateStripItem();
            foreach (DXMenuItem child in Items)
                item.DropDownItems.Add(child.CreateStripItem());
            return item;
        }
    }

    /// <summary>A menu shown at a point of a control.</summary>
    public partial class DXPopupMenu : DXSubMenuItem
    {
        public void ShowPopup(Control control, Point location)
        {
            var strip = new ContextMenuStrip();
            foreach (DXMenuItem item in Items)
                strip.Items.Add(item.CreateStripItem());
            strip.Closed += (s, e) => strip.BeginInvoke((Action)strip.Dispose);
            strip.Show(control, location);
        }
    }
}
