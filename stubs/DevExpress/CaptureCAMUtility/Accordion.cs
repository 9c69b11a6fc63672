// Stand-in for DevExpress (not served by any registry here): the accordion
// (DevExpress.XtraBars.Navigation.AccordionControl), a stack of clickable headers over content panels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace DevExpress.XtraBars.Navigation
{
    public enum ElementStyle { Group, Item }

    public enum ScrollBarMode { Default, Auto }

    public delegate void ExpandStateChangedEventHandler(object sender, ExpandStateChangedEventArgs e);

    public class ExpandStateChangedEventArgs : EventArgs
    {
        public ExpandStateChangedEventArgs(AccordionControlElement element)
        {
            Element = element;
        }

        public AccordionControlElement Element { get; private set; }
    }

    public class AccordionControlElementStateAppearances
    {
        public AccordionControlElementStateAppearances()
        {
            Normal = new AppearanceObject();
        }

        public AppearanceObject Normal { get; private set; }
    }

    public class AccordionControlAppearances
    {
        public AccordionControlAppearances()
        {
            Group = new AccordionControlElementStateAppearances();
        }

        public AccordionControlElementStateAppearances Group { get; private set; }
    }

    public class AccordionControlElementAppearances
    {
        public AccordionControlElementAppearances()
        {
            Normal = new AppearanceObject();
            Hovered = new AppearanceObject();
            Pressed = new AppearanceObject();
        }

        public AppearanceObject Normal { get; private set; }
        public AppearanceObject Hovered { get; private set; }
        public AppearanceObject Pressed { get; private set; }
    }

    /// <summary>The panel an item element shows when expanded.</summary>
    public partial class AccordionContentContainer : XtraScrollableControl
    {
    }

    public class AccordionControlElementCollection : IEnumerable
    {
        private readonly List<AccordionControlElement> elements = new List<AccordionControlElement>();
        private readonly AccordionControl control;
        private readonly AccordionControlElement parent;

        internal AccordionControlElementCollection(AccordionControl control, AccordionControlElement parent)
        {
            this.control = control;
            this.parent = parent;
        }

        internal int Count
        {
            get { return elements.Count; }
        }

        internal AccordionControlElement this[int index]
        {
            get { return elements[index]; }
        }

        public void AddRange(AccordionControlElement[] items)
        {
            foreach (var element in items)
            {
                element.Owner = control ?? (parent != null ? parent.Owner : null);
                element.ParentElement = parent;
                elements.Add(element);
            }
            if (control != null)
                control.LayoutElements();
        }

        public int IndexOf(AccordionControlElement element)
        {
            return elements.IndexOf(element);
        }

        public IEnumerator GetEnumerator()
        {
            return elements.GetEnumerator();
        }
    }

    public partial class AccordionControlElement : Component
    {
        private bool expanded;
        private bool visible = true;
        private string text;
        private AccordionControl owner;

        public AccordionControlElement()
        {
            Appearance = new AccordionControlElementAppearances();
            Elements = new AccordionControlElementCollection(null, this);
            HeaderVisible = true;
        }

        internal AccordionControl Owner
        {
            get { return owner ?? (ParentElement != null ? ParentElement.Owner : null); }
            set { owner = value; }
        }

        internal AccordionControlElement ParentElement { get; set; }

        public AccordionControlElementAppearances Appearance { get; private set; }
        public AccordionContentContainer ContentContainer { get; set; }
        public AccordionControlElementCollection Elements { get; private set; }
        public bool HeaderVisible { get; set; }
        public string Name { get; set; }
        public ElementStyle Style { get; set; }

        public string Text
        {
            get { return text; }
            set { text = value; if (Owner != null) Owner.Invalidate(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; if (Owner != null) Owner.LayoutElements(); }
        }

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (expanded == value)
                    return;
                expanded = value;
                if (Owner != null)
                    Owner.OnElementExpandChanged(this);
            }
        }
    }

    public class AccordionElementBaseViewInfo
    {
        public AccordionElementBaseViewInfo(AccordionControlElement element, Rectangle headerBounds)
        {
            Element = element;
            HeaderBounds = headerBounds;
        }

        public AccordionControlElement Element { get; private set; }
        public Rectangle HeaderBounds { get; private set; }
    }

    /// <summary>Where the top-level element headers lie.</summary>
    public class AccordionControlViewInfo
    {
        private readonly AccordionControl control;

        internal AccordionControlViewInfo(AccordionControl control)
        {
            this.control = control;
            ElementsInfo = new List<AccordionElementBaseViewInfo>();
        }

        public List<AccordionElementBaseViewInfo> ElementsInfo { get; private set; }

        public void CalcViewInfo()
        {
            control.LayoutElements();
        }
    }

    /// <summary>
    /// Elements stacked top to bottom: a header bar per element (a click toggles Expanded), and
    /// below an expanded element its child elements or, for an item, its content container.
    /// </summary>
    public partial class AccordionControl : Control, ISupportInitialize
    {
        /// <summary>
        /// Headers here are a fixed 26 pixels whatever the font, whereas DevExpress sizes them from
        /// the skin and font.
        /// </summary>
        private const int HeaderHeight = 26;
        private readonly AccordionControlViewInfo viewInfo;
        private readonly List<AccordionElementBaseViewInfo> headers = new List<AccordionElementBaseViewInfo>();
        private bool initializing;

        public AccordionControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            Appearance = new AccordionControlAppearances();
            Elements = new AccordionControlElementCollection(this, null);
            viewInfo = new AccordionControlViewInfo(this);
        }

        public event ExpandStateChangedEventHandler ExpandStateChanged;

        public AccordionControlAppearances Appearance { get; private set; }
        public AccordionControlElementCollection Elements { get; private set; }
        /// <summary>
        /// ScrollBarMode is never read in this stub, and the control has no scrolling, so elements
        /// below the bottom edge are cut off rather than scrolled to as in DevExpress.
        /// </summary>
        public ScrollBarMode ScrollBarMode { get; set; }
        public IStyleController StyleController { get; set; }

        public object GetViewInfo()
        {
            return viewInfo;
        }

        public void ExpandAll()
        {
            foreach (AccordionControlElement element in Elements)
                Expand(element);
        }

        private static void Expand(AccordionControlElement element)
        {
            element.Expanded = true;
            foreach (AccordionControlElement child in element.Elements)
                Expand(child);
        }

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            LayoutElements();
        }

        internal void OnElementExpandChanged(AccordionControlElement element)
        {
            LayoutElements();
            if (!initializing && ExpandStateChanged != null)
                ExpandStateChanged(this, new ExpandStateChangedEventArgs(element));
        }

        internal void LayoutElements()
        {
            headers.Clear();
            viewInfo.ElementsInfo.Clear();
            int y = 0;
            foreach (AccordionControlElement element in Elements)
            {
                int top = y;
                y = LayoutElement(element, y, true);
                Rectangle header = element.Visible && element.HeaderVisible ? new Rectangle(0, top, Width, HeaderHeight) : new Rectangle(0, top, Width, 0);
                viewInfo.ElementsInfo.Add(new AccordionElementBaseViewInfo(element, header));
            }
            Invalidate();
        }

        private int LayoutElement(AccordionControlElement element, int y, bool shown)
        {
            shown &= element.Visible;
            if (shown && element.HeaderVisible)
            {
                headers.Add(new AccordionElementBaseViewInfo(element, new Rectangle(0, y, Width, HeaderHeight)));
                y += HeaderHeight;
            }
            bool open = shown && (element.Expanded || !element.HeaderVisible);
            foreach (AccordionControlElement child in element.Elements)
                y = LayoutElement(child, y, open);
            if (element.ContentContainer != null)
            {
                element.ContentContainer.Visible = open;
                if (open)
                {
                    element.ContentContainer.SetBounds(0, y, Width, element.ContentContainer.Height);
                    y += element.ContentContainer.Height;
                }
            }
            return y;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutElements();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            var hit = headers.Find(h => h.HeaderBounds.Contains(e.Location));
            if (hit != null)
                hit.Element.Expanded = !hit.Element.Expanded;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            AppearanceObject group = Appearance.Group.Normal;
            foreach (var header in headers)
            {
                // Only the Normal appearance is drawn. Hovered and Pressed are never used here,
                // unlike DevExpress, which switches to them while the mouse is over or pressing a
                // header.
                AppearanceObject look = header.Element.Appearance.Normal;
                Color back = look.Options.UseBackColor ? look.BackColor : SystemColors.ControlLight;
                using (var brush = new SolidBrush(back))
                    e.Graphics.FillRectangle(brush, header.HeaderBounds);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, header.HeaderBounds.X, header.HeaderBounds.Y,
                    header.HeaderBounds.Width - 1, header.HeaderBounds.Height - 1);
                using (StringFormat format = group.GetStringFormat())
                using (var brush = new SolidBrush(ForeColor))
                {
                    if (!group.Options.UseTextOptions)
                        format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    e.Graphics.DrawString(header.Element.Text, Font, brush, header.HeaderBounds, format);
                }
            }
        }
    }
}
