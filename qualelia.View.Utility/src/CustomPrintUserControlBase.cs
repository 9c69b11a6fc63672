using System;
using System.Drawing;
using System.Windows.Forms;
using qualelia.Client.View;

namespace qualelia.View.Utility
{
    /// <summary>
    /// Control supporting printing
    /// </summary>
    public abstract class CustomPrintUserControlBase : UserControl, IPrintBase
    {
        /// <summary>
        /// Same print-mode geometry as CustomPrintControlBase, for UserControl; while Printing is
        /// true these fields are used instead of the real control.
        /// </summary>
        private Size size;
        private Point location;

        /// <summary>
        /// Offset to add to the location in printing mode
        /// </summary>
        public abstract Size Offset { get; }
        /// <summary> if in printing mode</summary>
        public abstract bool Printing { get; }

        /// <summary>
        /// Gets or sets the location of the control
        /// </summary>
        public new Point Location
        {
            get
            {
                // The stored location is relative to the print parent; Offset adds the parent's
                // position.
                if (Printing) return location + Offset;
                else return base.Location;
            }
            set
            {
                // As in CustomPrintControlBase, these members hide the UserControl ones and only
                // apply through this type.
                if (Printing) location = value;
                else base.Location = value;
            }
        }
        /// <summary>
        /// Gets or sets the bounds of the control
        /// </summary>
        public new Rectangle Bounds
        {
            get
            {
                if (Printing) return new Rectangle(location + Offset, size);
                else return base.Bounds;
            }
            set
            {
                if (Printing)
                {
                    size = value.Size;
                    location = value.Location;
                }
                else base.Bounds = value;
            }
        }
        /// <summary>
        /// Gets the client rectangle of the control
        /// </summary>
        public new Rectangle ClientRectangle
        {
            get
            {
                // In print mode the client rectangle equals Bounds, including the offset.
                if (Printing) return Bounds;
                else return base.ClientRectangle;
            }
        }
        /// <summary>
        /// Gets or sets the x-coordinate of the control
        /// </summary>
        public new int Left
        {
            get
            {
                if (Printing) return location.X + Offset.Width;
                else return base.Left;
            }
            set
            {
                if (Printing) location.X = value;
                else base.Left = value;
            }
        }
        /// <summary>
        /// Gets the x-coordinate of the right edge of control
        /// </summary>
        public new int Right
        {
            get
            {
                if (Printing) return location.X + Offset.Width + size.Width;
                else return base.Right;
            }
        }
        /// <summary>
        /// Gets or sets the y-coordinate of the control
        /// </summary>
        public new int Top
        {
            get
            {
                if (Printing) return location.Y + Offset.Height;
                else return base.Top;
            }
            set
            {
                if (Printing) location.Y = value;
                else base.Top = value;
            }
        }
        /// <summary>
        /// Gets the y-coordinate of the bottom edge of the control
        /// </summary>
        public new int Bottom
        {
            get
            {
                if (Printing) return location.Y + Offset.Height + size.Height;
                else return base.Bottom;
            }
        }
        /// <summary>
        /// Gets or sets the width of the control
        /// </summary>
        public new int Width
        {
            get
            {
                if (Printing) return size.Width;
                else return base.Width;
            }
            set
            {
                if (Printing) size.Width = value;
                else base.Width = value;
            }
        }
        /// <summary>
        /// Gets or sets the height of the control
        /// </summary>
        public new int Height
        {
            get
            {
                if (Printing) return size.Height;
                else return base.Height;
            }
            set
            {
                if (Printing) size.Height = value;
                else base.Height = value;
            }
        }
        /// <summary>
        /// Gets or sets the size of the control and all of its associated components
        /// </summary>
        public new Size Size
        {
            get
            {
                if (Printing) return size;
                else return base.Size;
            }
            set
            {
                if (Printing) size = value;
                else base.Size = value;
            }
        }
        /// <summary>
        /// Gets or sets the height and width of the drawable area of the control (in pixels)
        /// </summary>
        public new Size ClientSize
        {
            get
            {
                if (Printing) return size;
                else return base.ClientSize;
            }
            set
            {
                // Routes through Size so client size and size stay equal in print mode.
                if (Printing) Size = value;
                else base.ClientSize = value;
            }
        }

        /// <summary>
        /// prepares all layouts before printing
        /// </summary>
        public void InitPrint()
        {
            // Children are prepared before PrePrint and reset before PostPrint, the same order as
            // CustomPrintControlBase.
            foreach (Control c in this.Controls)
            {
                IPrintBase pb = c as IPrintBase;
                if (pb != null)
                    pb.InitPrint();
            }
            PrePrint();
        }
        /// <summary>
        /// resets all layouts after printing
        /// </summary>
        public void EndPrint()
        {
            foreach (Control c in this.Controls)
            {
                IPrintBase pb = c as IPrintBase;
                if (pb != null)
                    pb.EndPrint();
            }
            PostPrint();
        }

        /// <summary>
        /// gets called before printing, initializes configuration of fitting, etc
        /// </summary>
        protected virtual void PrePrint()
        { }

        /// <summary>
        /// gets called after printing, resets configuration of fitting, etc
        /// </summary>
        protected virtual void PostPrint()
        { }

        /// <summary>
        /// Raises the MouseDown event
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Clicking takes focus so keyboard input goes to this control.
            this.Focus();
        }

    }


    /// <summary>
    /// Control supporting printing
    /// </summary>
    public class CustomPrintUserControlChild : CustomPrintUserControlBase
    {
        /// <summary>
        /// The print parent is a CustomPrintControlBase, not a user control, so print mode always
        /// comes from that hierarchy.
        /// </summary>
        private CustomPrintControlBase parent;

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomPrintUserControlChild(CustomPrintControlBase parent)
            : base()
        {
            if (parent == null) throw new ArgumentNullException("parent");
            this.parent = parent;
        }

        /// <summary>
        /// Sets parent
        /// </summary>
        public void SetPrintParent(CustomPrintControlBase parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Constructor without print parent
        /// </summary>
        public CustomPrintUserControlChild()
        {
        }

        /// <summary>
        /// Offset to add to the location in printing mode
        /// </summary>
        public sealed override Size Offset
        {
            // Reading Offset requires a print parent to be set.
            get { return new Size(parent.Location); }
        }

        /// <summary> if in printing mode</summary>
        public sealed override bool Printing
        {
            // Without a parent the control never enters print mode.
            get { return parent != null ? parent.Printing : false; }
        }

        ///<summary>Initiates the printing (sets intialization and resetting and calls <see cref="PrintTo(Graphics, Rectangle)"/>).</summary>
        public void Print(Graphics printGfx, Rectangle printRect)
        {
            // Does not switch printing itself; it follows the parent's mode.
            InitPrint();
            PrintTo(printGfx, printRect);
            EndPrint();
        }
        ///<summary>Just sets Bounds to printRect. Should be overridden in derived cases</summary>
        protected virtual void PrintTo(Graphics printGfx, Rectangle printRect)
        {
            Bounds = printRect;
        }
    }
}
