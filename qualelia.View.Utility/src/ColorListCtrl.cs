/*
 * Edits a ColorList in place through a list box whose rows show the colors with the last color at
 * the top. Each row shows either its percentage band or its stop position beside a color swatch.
 * Buttons add a blended color, delete a color, pick a new color in the color dialog or restore the
 * default scheme. Dragging a row moves its color, and with UsePositions a click on a row's left
 * half opens a text box over it for typing a new position. Every change is written straight into
 * the held ColorList and then mirrored into the rows by UpdateItems, and RangeChanged fires when a
 * typed position lies outside the previous range.
 */
using System; // ReSharper disable ALL
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    public partial class ColorListCtrl : UserControl
    {
        /// <summary>
        /// The ColorList being edited, held by reference, so every edit here changes the caller's
        /// object.
        /// </summary>
        ColorList list;
        /// <summary>
        /// Inline text box for positions; editItem below is the row it edits and is null while no
        /// edit is open.
        /// </summary>
        TextBox editBox;
        ListBoxItem editItem;
        /// <summary>
        /// Row under the mouse while a drag is running, -1 otherwise.
        /// </summary>
        int iDragging = -1;
        bool readOnly;

        /// <summary>
        /// The default scheme is loaded into the dialog's custom color slots, converted to the BGR
        /// layout those slots use.
        /// </summary>
        public ColorListCtrl(ColorList list)
        {
            InitializeComponent();

            this.list = list;
            UpdateItems();
            colorDialog1.AllowFullOpen = true;

            var defaultList = new ColorList();
            defaultList.SetDefaults();
            var defaults = defaultList.Colors.ToArray();
            for (int i = 0; i < defaults.Length; i++)
            {
                defaults[i] = ToBGR(Color.FromArgb(defaults[i]));
            }
            colorDialog1.CustomColors = defaults;

            InitializeEditing();
        }

        /// <summary>
        /// ColorDialog.CustomColors takes Win32 COLORREF values with red in the low byte and blue
        /// in the third, the reverse of the ToArgb layout.
        /// </summary>
        static protected int ToBGR(Color color)
        {
            return color.B << 16 | color.G << 8 | color.R;
        }

        #region Properties

        /// <summary>
        /// Assigning a different object reloads the rows; assigning the same reference does
        /// nothing.
        /// </summary>
        public ColorList List
        {
            get { return list; }
            set
            {
                if (list == value)
                    return;

                list = value;
                UpdateItems();
            }
        }

        /// <summary>
        /// An open position edit is committed first, under the current mode, before the rows change
        /// their text.
        /// </summary>
        public bool UsePositions
        {
            get { return list.UsePositions; }
            set
            {
                if (list.UsePositions == value)
                    return;

                EndEditing();

                list.UsePositions = value;
                UpdateItems();
            }
        }

        /// <summary>
        /// Disabling the list box as well stops selection, dragging, double-click editing and
        /// position editing.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                btAdd.Enabled = !value;
                btDefaults.Enabled = !value;
                btDelete.Enabled = !value;
                btEdit.Enabled = !value;

                ckUseInter.Enabled = !value;

                listBox.Enabled = !value; // to prevent changing
            }
        }        

        #endregion

        /// <summary>
        /// Rows are listed in reverse: with ten colors, row 0 shows Colors[9] and row 9 shows
        /// Colors[0]. Applying it twice returns the original index, so it converts in both
        /// directions.
        /// </summary>
        int ConvertIndex(int index)
        {
            return list.Colors.Count - 1 - index;
        }

        /// <summary>
        /// Brings the rows in line with the list, reusing existing rows and invalidating only those
        /// whose text, color or position changed, then removing surplus rows. It reads Positions at
        /// every color index, so Positions must be at least as long as Colors.
        /// </summary>
        private void UpdateItems()
        {
            if (UsePositions == false)
            {
                // Without positions each color covers 100 / Count percent, matching the bands
                // GetColor uses: with ten colors, list index 0 reads "< 10.0 %", index 3 reads
                // "30.0 -> 40.0 %" and index 9 reads "> 90.0 %".
                double step = 100.0 / list.Colors.Count;
                string strFmt = "f1"; // 1 digit after decimal point
                for (int i = 0; i < list.Colors.Count; i++)
                {
                    int index = ConvertIndex(i);
                    string text;
                    if (index == 0)
                    {
                        text = "< " + step.ToString(strFmt) + " %";
                    }
                    else if (index == (list.Colors.Count - 1))
                    {
                        text = "> " + (100.0 - step).ToString(strFmt) + " %";
                    }
                    else
                    {
                        text = string.Format("{0} -> {1} %", (index * step).ToString(strFmt), ((index + 1) * step).ToString(strFmt));
                    }

                    if ( i< listBox.Items.Count)
                    {
                        if (((ListBoxItem)listBox.Items[i]).Update(
                            text,
                            Color.FromArgb(list.Colors[index]),
                            list.Positions[index]))
                        {
                            // only on change, this prevents flickering
                            listBox.Invalidate(listBox.GetItemRectangle(i));
                        }
                    }
                    else
                    {
                        listBox.Items.Add(new ListBoxItem(
                            text,
                            Color.FromArgb(list.Colors[index]),
                            list.Positions[index]
                            ));
                    }
                }
            }
            else
            {
                for (int i = 0; i < list.Colors.Count; i++)
                {
                    int index = ConvertIndex(i);
                    // Shown in the current culture, the same culture float.TryParse uses when
                    // EndEditing reads a typed position back.
                    string text = list.Positions[index].ToString();

                    if (i < listBox.Items.Count)
                    {
                        if (((ListBoxItem)listBox.Items[i]).Update(
                            text,
                            Color.FromArgb(list.Colors[index]),
                            list.Positions[index]))
                        {
                            // only on change, this prevents flickering
                            listBox.Invalidate(listBox.GetItemRectangle(i));
                        }
                    }
                    else
                    {
                        listBox.Items.Add(new ListBoxItem(
                            text,
                            Color.FromArgb(list.Colors[index]),
                            list.Positions[index]
                            ));
                    }
                }
            }
            while (listBox.Items.Count > list.Colors.Count)
                listBox.Items.RemoveAt(listBox.Items.Count - 1);


            // update ui
            ckUseInter.Checked = list.UseIntermediateColors;
            // Add is allowed only below 20 colors and delete only above 2, so deleting through
            // this control stops at two colors.
            btAdd.Enabled = !ReadOnly && (list.Colors.Count < 20);
            btDelete.Enabled = !ReadOnly && (list.Colors.Count > 2);
        }

        #region List Item

        /// <summary>
        /// A row's displayed text, swatch color and position; DrawItem paints from these fields,
        /// and EndEditing finds the row by this object.
        /// </summary>
        private class ListBoxItem
        {
            public string Text;
            public Color Color;
            public float Position;

            public ListBoxItem(string text, Color color, float position)
            {
                Text = text;
                Color = color;
                Position = position;
            }

            public override string ToString()
            {
                return Text;
            }

            /// <summary>
            /// Always stores the new values and reports whether any differed, so UpdateItems can
            /// skip repainting unchanged rows.
            /// </summary>
            public bool Update(string text, Color color, float position)
            {
                var changed = (Text != text)
                              || (Color != color)
                              || (Position != position);

                Text = text;
                Color = color;
                Position = position;
                return changed;
            }
        }
        #endregion

        #region List Drawing

        /// <summary>
        /// The row is cleared to white, the text is right-aligned in the left half, and the right
        /// half holds a swatch inset by two pixels. The swatch border is two pixels wide when the
        /// row is selected. The background is painted before the index check, so an area with no
        /// item is still cleared.
        /// </summary>
        private void listBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.White, e.Bounds);

            if (e.Index < 0 || e.Index >= listBox.Items.Count)
                return;

            var item = listBox.Items[e.Index] as ListBoxItem;
            if (item == null)
                return;

            var textRect = e.Bounds;
            textRect.Width /= 2;
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Far;
            format.LineAlignment = StringAlignment.Center;
            e.Graphics.DrawString(item.Text, Font, Brushes.Black, textRect, format);

            using (var brush = new SolidBrush(item.Color))
            {
                var rect = new Rectangle(textRect.Right + 2, textRect.Top + 2, textRect.Width - 4, textRect.Height - 4);
                e.Graphics.FillRectangle(brush, rect);
                using (var pen = new Pen(Color.Black, (e.State & DrawItemState.Selected) == DrawItemState.Selected ? 2 : 1))
                {
                    e.Graphics.DrawRectangle(pen, rect);
                }
            }
        }

        #endregion

        /// <summary>
        /// Writes the checkbox straight into the list; UpdateItems setting Checked runs this again
        /// with the same value.
        /// </summary>
        private void ckUseInter_CheckedChanged(object sender, EventArgs e)
        {
            list.UseIntermediateColors = ckUseInter.Checked;
        }

        /// <summary>
        /// Inserts the average of the selected row's color and the row above it, or row 1 when the
        /// top row is selected. The new position is the average of their positions, so the stops
        /// stay ascending. With ten colors and row 3 selected, rows 3 and 2 are list indices 6 and
        /// 7; the new color goes in at index 7, becomes row 3 and is selected. With row 0 selected,
        /// the new color lands in row 1 and row 0 stays selected.
        /// </summary>
        private void btAdd_Click(object sender, EventArgs e)
        {
            var editedIndex = Math.Max(0, listBox.SelectedIndex);
            var color1 = ((ListBoxItem)listBox.Items[editedIndex]).Color;
            var color2 = ((ListBoxItem)listBox.Items[editedIndex > 0 ? editedIndex - 1 : 1]).Color;
            var newColor = Color.FromArgb((color1.R + color2.R) / 2, (color1.G + color2.G) / 2, (color1.B + color2.B) / 2);

            var index = ConvertIndex(editedIndex > 0 ? editedIndex - 1 : 0);
            list.Colors.Insert(index, newColor.ToArgb());

            var pos1 = ((ListBoxItem)listBox.Items[editedIndex]).Position;
            var pos2 = ((ListBoxItem)listBox.Items[editedIndex > 0 ? editedIndex - 1 : 1]).Position;
            var newPos = (pos1 + pos2) / 2;

            list.Positions.Insert(index, newPos);

            UpdateItems();
            listBox.SelectedIndex = editedIndex;
        }

        /// <summary>
        /// Removes the selected row, or row 0 without a selection, from both lists, and keeps the
        /// selection on the same row, or on the new last row if the removed one was last.
        /// </summary>
        private void btDelete_Click(object sender, EventArgs e)
        {
            var editedIndex = Math.Max(0, listBox.SelectedIndex);
            var index = ConvertIndex(editedIndex);
            list.Colors.RemoveAt(index);
            list.Positions.RemoveAt(index);
            
            UpdateItems();

            listBox.SelectedIndex = Math.Min(listBox.Items.Count - 1, editedIndex);
            btDelete.Enabled = (listBox.Items.Count > 2);
        }

        /// <summary>
        /// Opens the dialog on the row's current color; on OK both the row and the list entry are
        /// set, and the list box is repainted without rebuilding rows.
        /// </summary>
        private void btEdit_Click(object sender, EventArgs e)
        {
            var editedIndex = Math.Max(0, listBox.SelectedIndex);

            colorDialog1.Color = ((ListBoxItem)listBox.Items[editedIndex]).Color;
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                ((ListBoxItem)listBox.Items[editedIndex]).Color = colorDialog1.Color;
                list.Colors[ConvertIndex(editedIndex)] = colorDialog1.Color.ToArgb();
                listBox.Invalidate();
            }

        }

        /// <summary>
        /// Restores the Default scheme with positions 0 to 100 and reloads the rows; the flags keep
        /// their values.
        /// </summary>
        private void btDefaults_Click(object sender, EventArgs e)
        {
            list.SetDefaults();
            UpdateItems();
        }

        /// <summary>
        /// Requires a selection, since btEdit_Click would otherwise fall back to row 0.
        /// </summary>
        private void listBox_DoubleClick(object sender, EventArgs e)
        {
            if (listBox.SelectedIndex >= 0)
                btEdit_Click(sender, e);
        }

        /// <summary>
        /// A left click on a row's left half, when positions are shown, opens the inline editor;
        /// anywhere else on a row it commits any open edit and starts a drag. Capturing the mouse
        /// keeps MouseMove and MouseUp coming to the list box while the pointer is outside it.
        /// </summary>
        private void listBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var index = listBox.IndexFromPoint(e.X, e.Y);
                if (index == -1)
                {
                    EndEditing();
                    return;
                }

                var itemRect = listBox.GetItemRectangle(index);
                var editRect = new Rectangle(itemRect.X, itemRect.Y, itemRect.Width / 2, itemRect.Height);
                if (UsePositions && editRect.Contains(e.X, e.Y))
                {
                    StartEditing(editRect, listBox.Items[index] as ListBoxItem);
                }
                else
                {
                    EndEditing();

                    iDragging = index;
                    listBox.Capture = true;
                }
            }
        }

        /// <summary>
        /// A release of any button ends a drag, including when no drag was running.
        /// </summary>
        private void listBox_MouseUp(object sender, MouseEventArgs e)
        {
            listBox.Capture = false;
            iDragging = -1;
        }

        /// <summary>
        /// Each time the pointer reaches another row, the dragged color is moved there and that row
        /// becomes the drag row, so further moves are measured from it. Only Colors is reordered;
        /// Positions keeps its order, so the stops stay on their rows while the colors move across
        /// them. With ten colors, dragging row 2 onto row 4 removes list index 7 and reinserts it
        /// at index 5.
        /// </summary>
        private void listBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (iDragging >= 0)
            {
                var index = listBox.IndexFromPoint(e.X, e.Y);
                if (index == -1 || index == iDragging)
                    return;

                var indexInListBox = ConvertIndex(iDragging);
                var indexInList2 = ConvertIndex(index);

                var color = list.Colors[indexInListBox];
                list.Colors.RemoveAt(indexInListBox);
                list.Colors.Insert(indexInList2, color);

                UpdateItems();
                listBox.SelectedIndex = index;
                iDragging = index;
            }
        }

        /// <summary>
        /// The box is a child of the list box, so rectangles from GetItemRectangle can be used as
        /// its bounds directly.
        /// </summary>
        private void InitializeEditing()
        {
            editBox = new TextBox();
            editBox.BorderStyle = BorderStyle.None;
            editBox.Font = Font;
            editBox.TextAlign = HorizontalAlignment.Right;
            editBox.Visible = false;
            listBox.Controls.Add(editBox);
        }
        /// <summary>
        /// Reopening the same row is ignored; opening another row commits the previous edit first.
        /// The LostFocus handler is attached on each start and removed in EndEditing, so it is
        /// subscribed at most once at a time.
        /// </summary>
        private void StartEditing(Rectangle editRect, ListBoxItem item)
        {
            if (editItem != null)
            {
                if (editItem == item)
                    return;

                EndEditing();
            }

            editItem = item;
            editBox.Bounds = editRect;
            editBox.Text = item.Text;
            editBox.Visible = true;
            editBox.Focus();
            editBox.SelectAll();
            editBox.LostFocus += new EventHandler(editBox_LostFocus);
        }

        private void editBox_LostFocus(object sender, EventArgs e)
        {
            EndEditing();
        }

        /// <summary>
        /// Commits the typed position: the row's color and position are taken out of both lists and
        /// reinserted before the first stop greater than the new value, which keeps Positions
        /// ascending. Text that does not parse is dropped and the list is left unchanged. E.g.
        /// stops 0, 25, 50, 100 with 25 changed to 75 become 0, 50, 75, 100.
        /// </summary>
        private void EndEditing()
        {
            if (editItem == null)
                return;

            // The handler is detached before the box is hidden, so a focus loss caused by hiding
            // it cannot run this method again.
            editBox.LostFocus -= new EventHandler(editBox_LostFocus);
            editBox.Visible = false;

            float pos;
            if (float.TryParse(editBox.Text, out pos))
            {
                // The check uses Min and Max from before the edited stop is removed, so moving an
                // end stop inward does not raise RangeChanged.
                var rangeChanged = (pos > list.Max || pos < list.Min);

                var index = ConvertIndex(listBox.Items.IndexOf(editItem));
                var color = list.Colors[index];
                list.Colors.RemoveAt(index);
                list.Positions.RemoveAt(index);

                int newIndex = 0;
                for (; newIndex < list.Positions.Count; newIndex++)
                {
                    if (pos < list.Positions[newIndex])
                        break;
                }

                list.Colors.Insert(newIndex, color);
                list.Positions.Insert(newIndex, pos);

                UpdateItems();
                // RangeChanged is raised with the ColorList as sender.
                if (rangeChanged && RangeChanged != null)
                    RangeChanged(list, EventArgs.Empty);
            }

            editItem = null;
        }

        /// <summary>
        /// Rescales all positions linearly onto min..max, but only when either end differs from the
        /// current one by more than 0.0001.
        /// </summary>
        public void SetRange(float min, float max)
        {
            if (Math.Abs(min - list.Min) > 0.0001 || Math.Abs(max - list.Max) > 0.0001)
            {
                list.UpdateRange(min, max);
                UpdateItems();
            }
        }

        /// <summary>
        /// Raised from EndEditing when a typed position lies outside the range the list had before
        /// the edit.
        /// </summary>
        public event EventHandler RangeChanged;
    }
}
