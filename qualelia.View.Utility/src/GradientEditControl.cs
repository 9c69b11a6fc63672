/*
 * Edits a multi-stop colour gradient, drawn as a horizontal bar with pegs beneath it. The pegs,
 * kept sorted by Location in the range 0 to 1, are the only state. Blend turns them into a
 * ColorBlend for painting and for callers, and its setter replaces them. The mouse handlers select
 * pegs through HitTest, drag interior pegs and open a remove menu. Double-click recolours a peg or
 * inserts one, and the Delete key removes the selected peg. Pegs at exactly 0 or 1 are never
 * dragged or removed, and each user edit raises ValueChanged.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Icons.Gui.Standard;

#endregion

namespace qualelia.View.Utility
{
    //GradientEditControl class 
    public class GradientEditControl : Control
    {
        //Peg class
        private class Peg : IComparable
        {
            /// <summary>
            /// Fraction of the gradient width, from 0 at the left end to 1 at the right.
            /// </summary>
            public float Location;
            public Color Color;

            public const int PegWidth = 8, PegHeight = 8, PegTriangleHeight = 5;
            /// <summary>
            /// 8 + 5 + 2 = 15 pixels, the strip reserved under the gradient in OnSizeChanged and
            /// used as the hit height.
            /// </summary>
            public const int TotalPegHeight = PegHeight + PegTriangleHeight + 2;

            public Peg(float location, Color color)
            {
                Location = location;
                Color = color;
            }

            /// <summary>
            /// tipLocation.X is the peg's left edge. The triangle tip sits PegWidth/2 = 4 pixels to
            /// its right, and the colour box starts PegHeight/4 = 2 pixels below the triangle base.
            /// </summary>
            public void Paint(Graphics g, Point tipLocation, bool bSelected)
            {
                Brush b = new SolidBrush(Color);
                Point[] poly = new Point[3];
                poly[0] = new Point(tipLocation.X + PegWidth / 2, tipLocation.Y);//tip
                poly[1] = new Point(tipLocation.X, tipLocation.Y + PegTriangleHeight);//left
                poly[2] = new Point(tipLocation.X + PegWidth, tipLocation.Y + PegTriangleHeight);//right
                if (bSelected)
                    g.FillPolygon(Brushes.Black, poly);
                else
                    g.FillPolygon(Brushes.White, poly);
                g.DrawPolygon(Pens.Black, poly);
                Rectangle rect = new Rectangle(tipLocation.X, tipLocation.Y + PegTriangleHeight + PegHeight / 4, PegWidth, PegHeight);
                g.FillRectangle(b, rect);
                g.DrawRectangle(Pens.Black, rect);
                b.Dispose();
            }

            /// <summary>
            /// Lets pegs.Sort order pegs by Location. Comparing against anything that is not a Peg
            /// throws.
            /// </summary>
            public int CompareTo(object obj)
            {
                Peg p = obj as Peg;
                if (p == null)
                    throw new NotSupportedException();

                float f = Location - p.Location;
                if (f == 0.0f)
                    return 0;
                if (f > 0.0f)
                    return 1;
                return -1;
            }
        }
        readonly ArrayList pegs;
        readonly ColorDialog colorDlg;

        Peg selectedPeg;
        Rectangle gradientRect;
        /// <summary>
        /// True from a left press on an interior peg until the mouse is released.
        /// </summary>
        bool bDragging;

        readonly ContextMenuStrip contextMenu;

        public GradientEditControl()
        {
            pegs = new ArrayList();
            // Starts with two white end pegs, so the blend always has positions 0 and 1 until a
            // caller replaces it.
            pegs.Add(new Peg(0.0f, Color.White));
            pegs.Add(new Peg(1.0f, Color.White));
            selectedPeg = (Peg)pegs[0];
            colorDlg = StandardColorDialog.GetInstance();

            contextMenu = new ContextMenuStrip();
            var removeColorPointMenuItem = new ToolStripMenuItem(Properties.Resources.RemoveColorPoint, Images.Delete(16), OnDeleteSelectedPeg);
            
            contextMenu.Items.Add(removeColorPointMenuItem);
            // Double buffering stops flicker while dragging, and ResizeRedraw repaints the whole
            // bar on resize.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }

        public ColorBlend Blend
        {
            get
            {
                // A new ColorBlend is built on each read, in list order. GDI+ needs interpolation
                // positions to rise from 0 to 1, which is why every location change re-sorts the
                // pegs.
                ColorBlend blend = new ColorBlend(pegs.Count);
                for (int i = 0; i < pegs.Count; ++i)
                {
                    Peg p = (Peg)pegs[i];
                    blend.Colors[i] = p.Color;
                    blend.Positions[i] = p.Location;
                }
                return blend;
            }
            set
            {
                pegs.Clear();
                // Takes one peg per colour, reading Positions at the same index. Nothing is sorted
                // here, so the positions must already be ascending. ValueChanged is not raised.
                for (int i = 0; i < value.Colors.Length; ++i)
                {
                    pegs.Add(new Peg(value.Positions[i], value.Colors[i]));
                }
                Invalidate();
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // For a 200×40 client area this gives a rectangle at (6, 2), 188 wide and 40 − 15 − 6
            // = 19 high, so the pegs start at y = 23.
            gradientRect = new Rectangle(6, 2, ClientSize.Width - 8 - 4, ClientSize.Height - Peg.TotalPegHeight - 2 - 4);
            base.OnSizeChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // erase background
            Brush brush = new SolidBrush(BackColor);
            e.Graphics.FillRectangle(brush, e.ClipRectangle);
            brush.Dispose();

            // draw gradient
            LinearGradientBrush gradBrush = new LinearGradientBrush(gradientRect, Color.Black, Color.Black, 0, false);
            gradBrush.InterpolationColors = Blend;

            e.Graphics.FillRectangle(gradBrush, gradientRect);
            e.Graphics.DrawRectangle(Pens.Black, gradientRect);

            gradBrush.Dispose();

            // draw pegs
            Point location = new Point(2, gradientRect.Bottom + 2);
            foreach (Peg peg in pegs)
            {
                // With a width of 188 and Location 0.5, the peg's left edge is at 96 and its tip
                // at 100, which is gradientRect.X 6 + 94. Each tip lines up with its position on
                // the bar.
                location.X = (int)(2 + gradientRect.Width * peg.Location);
                peg.Paint(e.Graphics, location, (peg == selectedPeg));
            }
        }

        private Peg HitTest(Point location)
        {
            // The hit box matches a painted peg: PegWidth wide and TotalPegHeight tall, starting
            // just below the gradient.
            Rectangle r = new Rectangle(2, gradientRect.Bottom + 2, Peg.PegWidth, Peg.PegTriangleHeight + Peg.PegHeight + 2);
            ArrayList testList = new ArrayList();
            //test max first
            for (int i = 1; i < pegs.Count - 1; ++i)
            {
                Peg p = pegs[i] as Peg;
                testList.Add(p);
            }
            testList.Add(pegs[0] as Peg);
            testList.Add(pegs[pegs.Count - 1] as Peg);

            foreach (Peg peg in testList)
            {
                r.X = (int)(2 + gradientRect.Width * peg.Location);
                if (r.Contains(location))
                {
                    return peg;
                }
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Point location = new Point(e.X, e.Y);
            Peg hit = HitTest(location);
            if (hit != null)
            {
                selectedPeg = hit;
                if (e.Button == MouseButtons.Left)
                {
                    // End pegs can be selected for recolouring but not dragged. Capture keeps
                    // mouse events arriving while the pointer is outside the control.
                    if (selectedPeg.Location != 0 && selectedPeg.Location != 1.0f)
                    {
                        bDragging = true;
                        Capture = true;
                    }
                }
                Invalidate();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Point location = new Point(e.X, e.Y);
            if (bDragging)
            {
                bDragging = false;
                Capture = false;

                if (ClientRectangle.Contains(location))
                {
                    // Inside the control, the release point sets the final location. 
                    if (selectedPeg != null && selectedPeg.Location != 0 && selectedPeg.Location != 1.0f)
                    {
                        // For example, a release at x = 100 on a 188-wide bar gives (100 − 6) /
                        // 188 = 0.5. A result outside the open range (0, 1) leaves the dragged
                        // position, but ValueChanged is still raised.
                        float newLocation = (float)(location.X - gradientRect.X) / gradientRect.Width;
                        if ((newLocation > 0.0f) && (newLocation < 1.0f))
                        {
                            selectedPeg.Location = newLocation;
                            pegs.Sort();
                            Invalidate();
                        }
                        OnValueChanged();
                    }
                }
                else if (selectedPeg != null)
                {
                    // Released outside: the peg keeps the location OnDragging gave it.
                    OnValueChanged();
                }
            }
            else
            {
                // just a mouse up, can be context menu.
                if (selectedPeg != null && selectedPeg.Location != 0 && selectedPeg.Location != 1.0f
                                        && (HitTest(location) == selectedPeg)
                                        && (e.Button == MouseButtons.Right))
                {
                    // Cursor.Position is already in screen coordinates, which is what Show
                    // expects.
                    contextMenu.Show(Cursor.Position);

                }
            }
            base.OnMouseUp(e);
            // Takes focus so that a following Delete key reaches OnKeyDown.
            Focus();
        }

        private void OnDeleteSelectedPeg(object sender, EventArgs e)
        {
            if (selectedPeg != null && selectedPeg.Location != 0 && selectedPeg.Location != 1.0f && pegs.Count > 0)
            {
                pegs.Remove(selectedPeg);
                // After removal the selection falls back to the first peg, so selectedPeg never
                // points at a peg that has been removed.
                selectedPeg = ((Peg)pegs[0]);
                Invalidate();
                OnValueChanged();
            }
        }



        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (bDragging)
            {
                OnDragging(e.X);
            }

            base.OnMouseMove(e);
        }

        protected void OnDragging(Int32 e_x)
        {
            if (selectedPeg == null)
                return;

            // The x value is clamped to the client area, then converted. At x = 200, (200 − 6) /
            // 188 ≈ 1.03 is rejected, so a drag never moves a peg onto 0 or 1.
            float newLocation = (float)(Math.Min(Math.Max(e_x, ClientRectangle.Left), ClientRectangle.Right) - gradientRect.X) / gradientRect.Width;
            if ((newLocation > 0.0f) && (newLocation < 1.0f))
            {
                selectedPeg.Location = newLocation;
                pegs.Sort();
                Invalidate();
            }

        }




        protected override void OnDoubleClick(EventArgs e)
        {
            // DoubleClick carries no coordinates, so the cursor's screen position is converted to
            // client coordinates.
            Point location = PointToClient(Cursor.Position);

            Peg hit = HitTest(location);
            if (hit != null)
            {
                colorDlg.Color = hit.Color;
                if (colorDlg.ShowDialog(this) == DialogResult.OK)
                {
                    hit.Color = colorDlg.Color;
                    Invalidate();
                    OnValueChanged();
                }
            }
            else
            {
                // might be adding new colorstop
                if ((location.X > gradientRect.X) && (location.X < gradientRect.Right))
                {
                    float newLocation = (float)(location.X - gradientRect.X) / gradientRect.Width;
                    if ((newLocation > 0.0f) && (newLocation < 1.0f))
                    {
                        // The new peg takes the colour the gradient already has at that spot, so
                        // inserting it does not change the look. If the dialog is cancelled, the
                        // peg stays with that colour and ValueChanged is not raised.
                        Peg newPeg = new Peg(newLocation, GetColor(newLocation));
                        pegs.Add(newPeg);
                        pegs.Sort();
                        Invalidate();
                        colorDlg.Color = newPeg.Color;
                        if (colorDlg.ShowDialog(this) == DialogResult.OK)
                        {
                            newPeg.Color = colorDlg.Color;
                            Invalidate();
                            OnValueChanged();
                        }
                    }
                }
            }

            base.OnDoubleClick(e);
        }

        Color GetColor(float location)
        {
            // Renders the current blend across the whole client width and reads row 0. For a width
            // of 200 and location 0.47, it samples pixel x = 94.
            Rectangle rect = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height);
            LinearGradientBrush lgb = new LinearGradientBrush(rect, Color.Black, Color.Black, 0, false);
            lgb.InterpolationColors = Blend;

            Bitmap b = new Bitmap(rect.Width, rect.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            Graphics g = Graphics.FromImage(b);
            g.FillRectangle(lgb, rect);
            g.Dispose();

            Color result = b.GetPixel((int)(location * rect.Width), 0);
            b.Dispose();
            lgb.Dispose();

            return result;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Delete is ignored mid-drag, so the peg under the mouse is not removed while it is
            // captured.
            if (selectedPeg != null && selectedPeg.Location != 0 && selectedPeg.Location != 1.0f
                                    && pegs.Count > 0
                                    && !bDragging && !Capture
                                    && (e.KeyCode == Keys.Delete))
            {
                pegs.Remove(selectedPeg);
                selectedPeg = ((Peg)pegs[0]);
                Invalidate();
                OnValueChanged();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Raised only for user edits. Setting Blend does not raise it.
        /// </summary>
        protected void OnValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ValueChanged;


    }
}
