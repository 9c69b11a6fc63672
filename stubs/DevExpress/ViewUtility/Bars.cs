// Stand-in for the DevExpress WinForms suite (not served by any registry here): the bar manager
// with its controller, bar items and links, and the pop-up menus it shows (raising BeforePopup
// first, so a handler can change the items or cancel), plus the StringId names of text-edit menu
// commands and the SvgImage type bar items can hold (and the Alerter and DXErrorProvider namespaces
// the library imports).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Svg;

namespace DevExpress.Utils.Svg
{
    /// <summary>A vector image; the stand-in only carries it (bar items draw their raster Image).</summary>
    public partial class SvgImage
    {
    }
}

namespace DevExpress.XtraBars.Alerter
{
    internal static class AlerterNamespace
    {
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    internal static class DXErrorProviderNamespace
    {
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>Names of the editors' built-in strings and menu commands.</summary>
    public enum StringId
    {
        TextEditMenuUndo,
        TextEditMenuCut,
        TextEditMenuCopy,
        TextEditMenuPaste,
        TextEditMenuDelete,
        TextEditMenuSelectAll,
    }
}

namespace DevExpress.XtraBars
{
    public partial class BarItemImageOptions
    {
        public System.Drawing.Image Image { get; set; }

        public SvgImage SvgImage { get; set; }
    }

    public partial class BarItem : Component
    {
        public BarItem() { ImageOptions = new BarItemImageOptions(); }

        public string Caption { get; set; }

        public object Tag { get; set; }

        public BarItemImageOptions ImageOptions { get; }

        public event EventHandler ItemClick;

        internal void PerformClick() => ItemClick?.Invoke(this, EventArgs.Empty);
    }

    public partial class BarButtonItem : BarItem
    {
    }

    public partial class BarItemLink
    {
        internal BarItemLink(BarItem item) { Item = item; }

        public BarItem Item { get; }
    }

    public partial class BarItemLinkCollection : IEnumerable<BarItemLink>
    {
        private readonly List<BarItemLink> links = new List<BarItemLink>();

        public int Count => links.Count;

        public BarItemLink this[int index] => links[index];

        public BarItemLink Add(BarItem item)
        {
            var link = new BarItemLink(item);
            links.Add(link);
            return link;
        }

        public void Clear() => links.Clear();

        public IEnumerator<BarItemLink> GetEnumerator() => links.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A pop-up menu of bar item links, shown as a context menu strip.</summary>
    public partial class PopupMenuBase : Component
    {
        public PopupMenuBase() { ItemLinks = new BarItemLinkCollection(); }

        public BarItemLinkCollection ItemLinks { get; }

        public BarManager Manager { get; set; }

        /// <summary>Shows the menu at <paramref name="location"/> of <paramref name="control"/>, unless BeforePopup cancels it.</summary>
        public void ShowPopup(Control control, Point location)
        {
            if (Manager != null && !Manager.RaiseBeforePopup(this))
                return;
            var strip = new ContextMenuStrip();
            foreach (BarItemLink link in ItemLinks)
            {
                BarItem item = link.Item;
                var menuItem = new ToolStripMenuItem(item.Caption, item.ImageOptions.Image, (s, e) => item.PerformClick());
                strip.Items.Add(menuItem);
            }
            strip.Closed += (s, e) => strip.BeginInvoke((Action)strip.Dispose);
            strip.Show(control, location);
        }
    }

    public class PopupCancelEventArgs : CancelEventArgs
    {
        public PopupCancelEventArgs(PopupMenuBase menu) { Menu = menu; }

        public PopupMenuBase Menu { get; }
    }

    public delegate void BarManagerPopupCancelEventHandler(object sender, PopupCancelEventArgs e);

    public partial class BarManagerProperties
    {
        public bool AllowLinkLighting { get; set; } = true;
    }

    /// <summary>Look and feel and bar settings shared by the bar managers that use this controller.</summary>
    public partial class BarAndDockingController : Component
    {
        public BarAndDockingController()
        {
            LookAndFeel = new UserLookAndFeel();
            PropertiesBar = new BarManagerProperties();
        }

        public UserLookAndFeel LookAndFeel { get; }

        public BarManagerProperties PropertiesBar { get; }
    }

    /// <summary>
    /// Owns the bar items of a form and shows their pop-up menus; when the form is disposed the
    /// manager lets go of it.
    /// </summary>
    public partial class BarManager : Component
    {
        private Control form;

        public BarAndDockingController Controller { get; set; }

        public bool DockingEnabled { get; set; } = true;

        public Control Form
        {
            get => form;
            set
            {
                if (form != null)
                    form.Disposed -= OnFormDisposed;
                form = value;
                if (form != null)
                    form.Disposed += OnFormDisposed;
            }
        }

        public event BarManagerPopupCancelEventHandler BeforePopup;

        protected virtual void OnFormDisposed(object sender, EventArgs e)
        {
            Form = null;
            Dispose();
        }

        /// <summary>Raises BeforePopup for <paramref name="menu"/>; false when a handler cancelled it.</summary>
        internal bool RaiseBeforePopup(PopupMenuBase menu)
        {
            var e = new PopupCancelEventArgs(menu);
            BeforePopup?.Invoke(this, e);
            return !e.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && form != null)
                form.Disposed -= OnFormDisposed;
            base.Dispose(disposing);
        }
    }
}
