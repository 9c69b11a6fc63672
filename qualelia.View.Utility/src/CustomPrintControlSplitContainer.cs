/*
 * Stacks its visible CustomPrintControlChild children as full-width bands of equal height, one
 * below another, and splits the print rectangle the same way when printing. UpdateControls redoes
 * the screen layout whenever the container resizes, a child is added or removed, or a child's
 * visibility changes. PrintTo then prints each band through the child's own Print.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    /// <summary>
    /// Acts like a split container to serve as base control for several controls to be printed
    /// </summary>
    public class CustomPrintControlSplitContainer : CustomPrintControlChild
    {

        #region ctor
        /// <summary>
        /// Constructor
        /// </summary>
        public CustomPrintControlSplitContainer(CustomPrintControlBase parent)
            : base(parent)
        { }
        #endregion

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateControls();    
        }
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded (e);
            // Subscribing here and unsubscribing in OnControlRemoved means that showing or hiding
            // a child starts a relayout, while a removed child no longer does.
            e.Control.VisibleChanged += Control_VisibleChanged;

            UpdateControls();
        }
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved (e);
            e.Control.VisibleChanged -= Control_VisibleChanged;

            UpdateControls();
        }

        void Control_VisibleChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        private List<CustomPrintControlChild> GetVisibleControls()
        {
            List<CustomPrintControlChild> l = new List<CustomPrintControlChild>();
            foreach(Control c in Controls)
            {
                if (c.Visible)
                {
                    CustomPrintControlChild ch = c as CustomPrintControlChild;
                    if (ch != null)
                        l.Add(ch);
                }
            }

            return l;
        }

        private void UpdateControls()
        {
            var l = GetVisibleControls();
            if (l.Count == 0)
                return;
            // Integer division leaves any remainder unused at the bottom: a height of 100 with 3
            // visible children gives bands of 33 placed at y 0, 33 and 66.
            int h = (Height / l.Count);
            for (int i = 0; i < l.Count; ++i)
            {
                // These setters are the child's print-aware properties, so while Printing is true
                // they change the stored print geometry rather than the real control.
                l[i].Height = h;
                l[i].Width = Width;
                l[i].Location = new Point(0, h * i);
            }
        }

        protected override void PrintTo(Graphics printGfx, Rectangle printRect)
        {
            base.PrintTo(printGfx, printRect);

            var l = GetVisibleControls();
            if (l.Count == 0)
                return;
            // A print rectangle at (10, 20) that is 90 high, with 3 children, gives bands 30 high
            // starting at y 20, 50 and 80.
            int h = (printRect.Height / l.Count);
            for (int i = 0; i < l.Count; ++i)
            {
                l[i].Print(printGfx, new Rectangle(printRect.X, printRect.Y + h * i, printRect.Width, h));
            }
        }
    }
}
