// Stand-in for the DevExpress WinForms suite (not served by any registry here): the layout control
// (DevExpress.XtraLayout, DevExpress.XtraLayout.Utils). Each item's control is placed at the item's
// designer Location/Size inside the root group (widths scaled to the control's width), with the item's
// text as a label where TextVisible.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutVisibility { Always, Never }
}

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, Custom }

    public partial class BaseLayoutItem : Component, ISupportInitialize
    {
        private Point location;
        private Size size;
        private string text;
        private bool textVisible = true;
        private LayoutVisibility visibility;

        public string Name { get; set; }
        /// <summary>
        /// MinSize and MaxSize are never read in this stub, so no size limit is enforced. The
        /// library applies them when SizeConstraintsType is Custom.
        /// </summary>
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public Size TextSize { get; set; }
        public bool AllowHotTrack { get; set; }

        /// <summary>The group holding this item; null for a root group.</summary>
        public LayoutGroup Parent { get; internal set; }

        internal virtual LayoutControl Owner
        {
            get { return Parent != null ? Parent.Owner : null; }
        }

        public Point Location
        {
            get { return location; }
            set { location = value; OnChanged(); }
        }

        public Size Size
        {
            get { return size; }
            set { size = value; OnChanged(); }
        }

        public int Width
        {
            get { return size.Width; }
            set { Size = new Size(value, size.Height); }
        }

        /// <summary>A new height moves the items below this one by the difference, so no gap is left.</summary>
        public int Height
        {
            get { return size.Height; }
            set
            {
                int delta = value - size.Height;
                if (delta != 0 && Parent != null)
                    Parent.Items.ShiftBelow(this, delta);
                Size = new Size(size.Width, value);
            }
        }

        public string Text
        {
            get { return text ?? Name; }
            set { text = value; OnChanged(); }
        }

        public bool TextVisible
        {
            get { return textVisible; }
            set { textVisible = value; OnChanged(); }
        }

        public LayoutVisibility Visibility
        {
            get { return visibility; }
            set { visibility = value; OnChanged(); }
        }

        internal Rectangle Bounds
        {
            get { return new Rectangle(location, size); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            OnChanged();
        }

        protected void OnChanged()
        {
            LayoutControl owner = Owner;
            if (owner != null)
                owner.UpdateLayout();
        }
    }

    public partial class EmptySpaceItem : BaseLayoutItem
    {
    }

    /// <summary>An item showing one control, with the item's text as its label.</summary>
    public partial class LayoutControlItem : BaseLayoutItem
    {
        private Control control;
        private bool contentVisible = true;
        private ContentAlignment controlAlignment;
        private bool controlAligned;

        public bool TrimClientAreaToControl { get; set; }

        public Control Control
        {
            get { return control; }
            set { control = value; OnChanged(); }
        }

        public bool ContentVisible
        {
            get { return contentVisible; }
            set { contentVisible = value; OnChanged(); }
        }

        /// <summary>Once set, the control keeps its own size and is aligned inside the item.</summary>
        public ContentAlignment ControlAlignment
        {
            get { return controlAlignment; }
            set { controlAlignment = value; controlAligned = true; OnChanged(); }
        }

        internal bool ShowsContent
        {
            get { return Visibility != LayoutVisibility.Never && contentVisible && Height > 0; }
        }

        internal Rectangle LabelBounds(Rectangle bounds, System.Drawing.Font font)
        {
            if (!TextVisible)
                return new Rectangle(bounds.X, bounds.Y, 0, bounds.Height);
            int width = TextSize.Width > 0 ? TextSize.Width : TextRenderer.MeasureText(Text ?? string.Empty, font).Width;
            return new Rectangle(bounds.X, bounds.Y, width, bounds.Height);
        }

        internal Rectangle ControlBounds(Rectangle bounds, System.Drawing.Font font)
        {
            Rectangle label = LabelBounds(bounds, font);
            Rectangle client = Rectangle.FromLTRB(label.Width > 0 ? label.Right + 5 : bounds.X, bounds.Y, bounds.Right, bounds.Bottom);
            if (!controlAligned)
                return client;
            Size own = control.Size;
            int x = client.X, y = client.Y;
            if (controlAlignment == ContentAlignment.TopRight || controlAlignment == ContentAlignment.MiddleRight || controlAlignment == ContentAlignment.BottomRight)
                x = client.Right - own.Width;
            else if (controlAlignment == ContentAlignment.TopCenter || controlAlignment == ContentAlignment.MiddleCenter || controlAlignment == ContentAlignment.BottomCenter)
                x = client.X + (client.Width - own.Width) / 2;
            if (controlAlignment == ContentAlignment.BottomLeft || controlAlignment == ContentAlignment.BottomCenter || controlAlignment == ContentAlignment.BottomRight)
                y = client.Bottom - own.Height;
            else if (controlAlignment == ContentAlignment.MiddleLeft || controlAlignment == ContentAlignment.MiddleCenter || controlAlignment == ContentAlignment.MiddleRight)
                y = client.Y + (client.Height - own.Height) / 2;
            return new Rectangle(x, y, own.Width, own.Height);
        }
    }

    public partial class LayoutGroup : BaseLayoutItem
    {
        private readonly LayoutGroupItemCollection items;

        public LayoutGroup()
        {
            items = new LayoutGroupItemCollection(this);
        }

        public LayoutGroupItemCollection Items
        {
            get { return items; }
        }

        /// <summary>
        /// This stub never reads GroupBordersVisible, so no group border or caption is ever
        /// painted. The library draws them when this is true.
        /// </summary>
        public bool GroupBordersVisible { get; set; }
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }

        internal LayoutControl RootOwner { get; set; }

        internal override LayoutControl Owner
        {
            get { return RootOwner ?? base.Owner; }
        }
    }

    public partial class LayoutControlGroup : LayoutGroup
    {
    }

    public partial class LayoutGroupItemCollection : IEnumerable
    {
        private readonly List<BaseLayoutItem> items = new List<BaseLayoutItem>();
        private readonly LayoutGroup group;

        internal LayoutGroupItemCollection(LayoutGroup group)
        {
            this.group = group;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public BaseLayoutItem this[int index]
        {
            get { return items[index]; }
        }

        public void AddRange(BaseLayoutItem[] items)
        {
            foreach (BaseLayoutItem item in items)
            {
                item.Parent = group;
                this.items.Add(item);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        /// <summary>Moves the items lying below the given one (and overlapping it sideways) by delta pixels.</summary>
        internal void ShiftBelow(BaseLayoutItem item, int delta)
        {
            Rectangle bounds = item.Bounds;
            foreach (BaseLayoutItem other in items)
            {
                Rectangle b = other.Bounds;
                if (other != item && b.Top >= bounds.Bottom && b.Left < bounds.Right && b.Right > bounds.Left)
                    other.Location = new Point(b.X, b.Y + delta);
            }
        }
    }

    public partial class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    /// <summary>Places the controls of its Root group's items, widened to its width; paints the items' labels.</summary>
    public partial class LayoutControl : Control, ISupportInitialize, IStyleController
    {
        private readonly OptionsCustomizationForm optionsCustomizationForm = new OptionsCustomizationForm();
        private LayoutControlGroup root;
        private bool initializing;

        public LayoutControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>
        /// This stub ignores AllowCustomization and never offers a customization form. The library
        /// lets users rearrange items at run time when it is true.
        /// </summary>
        public bool AllowCustomization { get; set; }

        public OptionsCustomizationForm OptionsCustomizationForm
        {
            get { return optionsCustomizationForm; }
        }

        public LayoutControlGroup Root
        {
            get { return root; }
            set
            {
                root = value;
                if (root != null)
                    root.RootOwner = this;
                UpdateLayout();
            }
        }

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            UpdateLayout();
        }

        internal void UpdateLayout()
        {
            if (initializing)
                return;
            PerformLayout();
            Invalidate();
        }

        /// <summary>
        /// The indent of the root's items (half the root size left over around them), and the factor that
        /// widens or narrows them to the control's width.
        /// </summary>
        private Point RootOffset(out double scaleX)
        {
            int right = 0;
            foreach (BaseLayoutItem item in root.Items)
                right = Math.Max(right, item.Bounds.Right);
            int indent = Math.Max(0, (root.Width - right) / 2);
            int available = ClientSize.Width - root.Location.X - 2 * indent;
            scaleX = right > 0 && available > 0 ? (double)available / right : 1;
            return new Point(root.Location.X + indent, root.Location.Y + indent);
        }

        private IEnumerable<KeyValuePair<LayoutControlItem, Rectangle>> PlacedItems()
        {
            double scaleX;
            Point offset = RootOffset(out scaleX);
            return PlacedItems(root, offset, scaleX, true);
        }

        private IEnumerable<KeyValuePair<LayoutControlItem, Rectangle>> PlacedItems(LayoutGroup group, Point offset, double scaleX, bool visible)
        {
            foreach (BaseLayoutItem item in group.Items)
            {
                int left = offset.X + (int)Math.Round(item.Location.X * scaleX);
                Rectangle bounds = new Rectangle(left, item.Location.Y + offset.Y,
                    offset.X + (int)Math.Round((item.Location.X + item.Width) * scaleX) - left, item.Height);
                bool shown = visible && item.Visibility != LayoutVisibility.Never;
                LayoutGroup inner = item as LayoutGroup;
                LayoutControlItem controlItem = item as LayoutControlItem;
                if (inner != null)
                    foreach (KeyValuePair<LayoutControlItem, Rectangle> placed in PlacedItems(inner, bounds.Location, scaleX, shown))
                        yield return placed;
                else if (controlItem != null)
                    yield return new KeyValuePair<LayoutControlItem, Rectangle>(controlItem,
                        shown ? Rectangle.Inflate(bounds, -2, -2) : Rectangle.Empty);
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (root == null || initializing)
                return;
            foreach (KeyValuePair<LayoutControlItem, Rectangle> placed in PlacedItems())
            {
                Control control = placed.Key.Control;
                if (control == null)
                    continue;
                bool show = !placed.Value.IsEmpty && placed.Key.ShowsContent;
                if (show)
                    control.Bounds = placed.Key.ControlBounds(placed.Value, Font);
                control.Visible = show;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (root == null)
                return;
            foreach (KeyValuePair<LayoutControlItem, Rectangle> placed in PlacedItems())
            {
                LayoutControlItem item = placed.Key;
                if (!placed.Value.IsEmpty && item.ShowsContent && item.TextVisible && !string.IsNullOrEmpty(item.Text))
                    TextRenderer.DrawText(e.Graphics, item.Text, Font, item.LabelBounds(placed.Value, Font), ForeColor,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }
    }
}
