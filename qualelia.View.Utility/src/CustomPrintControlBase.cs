using System;
using System.Drawing;
using System.Windows.Forms;
using qualelia.Client.View;

namespace qualelia.View.Utility
{
    /// <summary>
    /// Control supporting printing
    /// </summary>
    public abstract class CustomPrintControlBase : Control, IPrintBase
    {
        /// <summary>
        /// Print-mode geometry, kept apart from the real control so layout during printing does not
        /// move it on screen. These values stay after printing ends.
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
                // In print mode the stored location is relative to the print parent; Offset adds
                // the parent's position.
                if (Printing) return location + Offset;
                else return base.Location;
            }
            set
            {
                // These members hide the Control ones with new, so they only apply when called
                // through this type or a derived type, not through a Control reference.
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
                // Bounds combines the stored size with the offset location, matching Location and
                // Size.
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
                // In print mode the client rectangle equals Bounds, including the offset, rather
                // than starting at 0,0.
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
                // Left and Top add the offset like Location; Right and Bottom add the size as
                // well.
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
                // Width and Height setters change only one part of the stored size and leave the
                // location as it is.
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
                // Routes through Size so print-mode client size and size always hold the same
                // value.
                if (Printing) Size = value;
                else base.ClientSize = value;
            }
        }

        /// <summary>
        /// prepares all layouts before printing
        /// </summary>
        public void InitPrint()
        {
            // Children are prepared before this control's own PrePrint, so an override can rely on
            // children being ready.
            foreach (Control c in Controls)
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
            // Children are reset before this control's PostPrint, mirroring InitPrint.
            foreach (Control c in Controls)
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
    public class CustomPrintControl : CustomPrintControlBase
    {
        private bool printing;

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomPrintControl()
        {
            // A new control starts in screen mode.
            printing = false;
        }

        /// <summary>
        /// Offset to add to the location in printing mode
        /// </summary>
        public sealed override Size Offset
        {
            // The root of a print hierarchy has no parent, so it adds no offset.
            get { return Size.Empty; }
        }

        /// <summary> if in printing mode</summary>
        public sealed override bool Printing
        {
            get { return printing; }
        }

        ///<summary>Initiates the printing (sets intialization and resetting and calls <see cref="PrintTo(Graphics, Rectangle)"/>).</summary>
        public void Print(Graphics printGfx, Rectangle printRect)
        {
            InitPrint();
            // Printing is switched on only after InitPrint and off before EndPrint, so PrePrint
            // and PostPrint run with screen geometry while PrintTo sees print geometry. If PrintTo
            // throws, printing stays on and EndPrint is not called.
            printing = true;
            PrintTo(printGfx, printRect);
            printing = false;
            EndPrint();
        }

        ///<summary>Just sets Bounds to printRect. Should be overridden in derived cases</summary>
        protected virtual void PrintTo(Graphics printGfx, Rectangle printRect)
        {
            // Stores printRect as print-mode bounds, since printing is on at this point.
            Bounds = printRect;
        }

        ///<summary>Initiates the printing (sets intialization and resetting and calls <see cref="PrintTo(Graphics, Rectangle, PrintCommand , object[] )"/>).</summary>
        public void Print(Graphics printGfx, Rectangle printRect, PrintCommand printCommand, object[] printCommandInfo)
        {
            InitPrint();
            printing = true;
            PrintTo(printGfx, printRect, printCommand, printCommandInfo);
            printing = false;
            EndPrint();
        }

        ///<summary>Just sets Bounds to printRect. Should be overridden in derived cases</summary>
        protected virtual void PrintTo(Graphics printGfx, Rectangle printRect, PrintCommand printCommand, object[] printCommandInfo)
        {
            Bounds = printRect;
        }

    }

    /// <summary>
    /// Control supporting printing
    /// </summary>
    public class CustomPrintControlChild : CustomPrintControlBase
    {
        private CustomPrintControlBase parent;

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomPrintControlChild(CustomPrintControlBase parent)
            : base()
        {
            // A null parent is refused here; the parameterless constructor leaves it unset until
            // SetPrintParent.
            if (parent == null) throw new ArgumentNullException("parent");
            this.parent = parent;
        }

        ///<summary>Sets parent of this custom printing control.</summary>
        public void SetPrintParent(CustomPrintControlBase parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Constructor without print parent
        /// </summary>
        public CustomPrintControlChild()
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
            // Without a parent the child never enters print mode.
            get { return parent != null ? parent.Printing : false; }
        }

        ///<summary>Initiates the printing (sets intialization and resetting and calls <see cref="PrintTo(Graphics, Rectangle)"/>).</summary>
        public void Print(Graphics printGfx, Rectangle printRect)
        {
            // A child does not switch printing itself; it is in print mode only while its parent
            // is.
            InitPrint();
            PrintTo(printGfx, printRect);
            EndPrint();
        }
        ///<summary>Just sets Bounds to printRect. Should be overridden in derived cases</summary>
        protected virtual void PrintTo(Graphics printGfx, Rectangle printRect)
        {
            Bounds = printRect;
        }

        ///<summary>Initiates the printing (sets intialization and resetting and calls <see cref="PrintTo(Graphics, Rectangle, PrintCommand , object[] )"/>).</summary>
        public void Print(Graphics printGfx, Rectangle printRect, PrintCommand printCommand, object[] printCommandInfo)
        {
            InitPrint();
            PrintTo(printGfx, printRect, printCommand, printCommandInfo);
            EndPrint();
        }

        ///<summary>Just sets Bounds to printRect. Should be overridden in derived cases</summary>
        protected virtual void PrintTo(Graphics printGfx, Rectangle printRect, PrintCommand printCommand, object[] printCommandInfo)
        {
            Bounds = printRect;
        }
    }
}
