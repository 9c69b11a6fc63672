using System;
using System.Drawing;
using System.Windows.Forms;

namespace qualelia.Utility.Controls
{
    /// <summary>
    ///     Eventargs containing the new listboxitem text
    /// </summary>
    public class ChangedItemTextEventArgs : EventArgs
    {
        /// <summary>
        ///     Contains the new text
        /// </summary>
        public string NewText;
        /// <summary>
        ///     The changed item
        /// </summary>
        public object Item;
        /// <summary>
        ///     The changed item's index
        /// </summary>
        public int Index;

        /// <summary>
        ///     Constructor of a ChangedItemTextEventArgs
        /// </summary>
        /// <param name="newText">the new Text</param>
        /// <param name="item">The changed item</param>
        /// <param name="index">The index of the item</param>
        public ChangedItemTextEventArgs(string newText, object item, int index)
        {
            NewText = newText;
            Item = item;
            Index = index;
        }
    }

    /// <summary>
    ///     The eventargs to concern if an item can be edited
    /// </summary>
    public class AllowItemEditEventArgs : EventArgs
    {
        /// <summary>
        ///     The item that is about to be edited
        /// </summary>
        public object Item;
        /// <summary>
        /// The item's index
        /// </summary>
        public int Index;

        /// <summary>
        ///     Creates the event args
        /// </summary>
        /// <param name="item"></param>
        /// <param name="index"></param>
        public AllowItemEditEventArgs(object item, int index)
        {
            Item = item;
            Index = index;
        }
    }

    //delegate definitions

    /// <summary>
    ///     Handler to check if an item is allowed to be edited
    /// </summary>
    public delegate bool AllowItemEditHandler(object sender, AllowItemEditEventArgs e);
    /// <summary>
    ///     Handler to signal that the text of a list item has changed
    /// </summary>
    public delegate void ChangedItemTextHandler(object sender, ChangedItemTextEventArgs e);

    /// <summary>
    ///     A ListBox that support live text editing of its items
    /// </summary>
    public class EditableListBox : ListBox
    {
        /// <summary>
        /// Constructor of EditableListBox
        /// </summary>
        public EditableListBox()
        {
            // -1 means no item has been clicked yet, so the first click on a row selects it
            // instead of opening the editor.
            currentIndex = -1;

            //we need the OwnerDraw because of the SingleClick editing
            DrawMode = DrawMode.OwnerDrawFixed;
            // Fixed height so GetItemRectangle and the edit box placement agree for every row
            // under OwnerDrawFixed.
            ItemHeight = 16;

            textFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;

            // Editing is on by default; setting AllowLabelEdit to false makes CanEdit refuse every
            // edit before BeforeLabelEdit is raised.
            allowLabelEdit = true;

            //add the textbox and initialize
            editBox = new TextBox();
            editBox.AutoSize = true;
            editBox.BorderStyle = BorderStyle.FixedSingle;
            editBox.Visible = false;

            // Losing focus raises ChangedItemText; the box itself is not hidden here, so owners
            // call HideEditBox when done.
            editBox.LostFocus += editBox_LostFocus;
            editBox.TextChanged += editBox_TextChanged;

            editBox.KeyDown += editBox_KeyDown;
            editBox.PreviewKeyDown += editBox_PreviewKeyDown;

            editBox.VisibleChanged += EditBox_VisibleChanged;

            // The edit box is a child of the list, so its Location is in list client coordinates
            // as given by GetItemRectangle.
            Controls.Add(editBox);
        }

        /// <summary>
        ///     fired when an item is about to be edited (give sender a chance to cancel the edit)
        /// </summary>
        public event AllowItemEditHandler BeforeLabelEdit;

        #region Property Definitions

        /// <summary>
        ///     The textbox used for editing
        /// </summary>
        protected TextBox editBox;
        /// <summary>
        /// Index last clicked; a second click on this same index starts editing, which gives the
        /// click-to-select, click-again-to-edit behaviour.
        /// </summary>
        protected int currentIndex;
        protected TextFormatFlags textFlags;
        protected bool allowLabelEdit;

        /// <summary>
        /// Gets or sets if editing is allowed
        /// </summary>
        public bool AllowLabelEdit
        {
            get
            {
                return allowLabelEdit;
            }
            set
            {
                allowLabelEdit = value;
            }
        }

        #endregion


        #region Overal & EditBox event handling

        /// <summary>
        /// Clicks are ignored for selection while the edit box is showing, so the row being edited
        /// keeps its selection.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            int index = IndexFromPoint(e.X, e.Y);
            //if already selected
            if (CanEdit(index) && index >= 0 && index == currentIndex && !editBox.Visible)
            {
                ShowLabelEdit(index);
            }
            else if (!editBox.Visible)
            {
                // if not already selected
                currentIndex = index;
                SelectedIndex = currentIndex;
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Checks if an item is allowed to be edited (and fires beforelabeledit to give a chance to cancel)
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool CanEdit(int index)
        {
            if (!allowLabelEdit)
            {
                return false;
            }

            // With a BeforeLabelEdit handler attached, its return value alone decides; for an
            // index outside the list the handler gets a null item.
            if (BeforeLabelEdit != null)
            {
                object item = null;
                if (index >= 0 && index < Items.Count)
                {
                    item = Items[index];
                }
                return BeforeLabelEdit(this, new AllowItemEditEventArgs(item, index));
            }

            return true;
        }

        /// <summary>
        /// Responds to a key press if an item is selected
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            //if pressing f2 and the item is allowed to be edited, show
            if (e.KeyCode == Keys.F2 && CanEdit(SelectedIndex))
            {
                ShowLabelEdit(SelectedIndex);
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Selects a certain item and opens the editbox so user can edit item text
        /// </summary>
        /// <param name="item"></param>
        public void SelectAndShowLabelEdit(object item)
        {
            int index = Items.IndexOf(item);
            if (index >= 0)
            {
                // Set item as selected in two different ways
                SelectedItem = item;
                currentIndex = index;
                ShowLabelEdit(index);
            }
        }

        /// <summary>
        /// Lets the textbox appear and lets user edit item text, Selects all text in the textbox
        /// </summary>
        /// <param name="index"></param>
        public void ShowLabelEdit(int index)
        {
            if (index < 0 || index >= Items.Count)
            {
                return;
            }

            // Set around showing and focusing so that a HideEditBox call arriving from the focus
            // change cannot hide the box being opened.
            bIgnoreHideLabelEdit = true;
            editBox.Location = CalculateEditBoxLocation(index);
            editBox.Text = GetItemText(Items[index]);
            editBox.SelectAll();
            editBox.Show();
            editBox.Focus();
            bIgnoreHideLabelEdit = false;
        }

        /// <summary>
        /// Centres the edit box vertically on the row: a 22 pixel box over a 16 pixel row gives
        /// deltaHeight 3, so the box starts 3 pixels above the row.
        /// </summary>
        protected virtual Point CalculateEditBoxLocation(int index)
        {
            // determine item border
            Rectangle itemRectangle = GetItemRectangle(index);

            // Determine height of textBox
            int deltaHeight = (editBox.Height - itemRectangle.Height) / 2;
            // put textbox on right position
            return new Point(itemRectangle.X, itemRectangle.Y - deltaHeight);
        }

        /// <summary>
        /// Updates the Text of the editBox
        /// </summary>
        /// <param name="text">text to set</param>
        public void ChangeEditBoxText(string text)
        {
            editBox.Text = text;
            editBox.SelectAll();
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            //delegate work
            HelpOnDrawItem(e);

            // Raise event after item has been drawed
            base.OnDrawItem(e);
        }

        /// <summary>
        /// While the box is visible the edited row is painted blank, so the old text does not show
        /// around the box edges.
        /// </summary>
        protected virtual void HelpOnDrawItem(DrawItemEventArgs e)
        {
            // Draw item
            if (Items.Count > e.Index && e.Index >= 0)
            {
                // Clear rectangle if textbox is visible
                if (editBox.Visible && e.Index == currentIndex)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
                }
                else
                {
                    Color textColor;
                    if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                        textColor = SystemColors.HighlightText;
                    }
                    else
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
                        textColor = SystemColors.WindowText;
                    }

                    // Draw text item
                    TextRenderer.DrawText(e.Graphics, Items[e.Index].ToString(), e.Font, e.Bounds, textColor, textFlags);
                }
            }
        }

        // The changed itemtext event, can be used to update wrapped item
        public event ChangedItemTextHandler ChangedItemText;

        private void editBox_LostFocus(object sender, EventArgs e)
        {
            // Reports SelectedItem and SelectedIndex, not currentIndex, so the event names
            // whatever is selected when focus leaves.
            ChangedItemText?.Invoke(this, new ChangedItemTextEventArgs(editBox.Text, SelectedItem, SelectedIndex));
            Invalidate();
        }

        private bool bIgnoreHideLabelEdit;
        /// <summary>
        /// Hides the editbox
        /// </summary>
        public void HideEditBox()
        {
            if (bIgnoreHideLabelEdit)
            {
                return;
            }

            editBox.Hide();
        }

        /// <summary>
        /// True if the editBox is not visible, false otherwise
        /// </summary>
        public bool EditBoxHidden
        {
            get
            {
                return !editBox.Visible;
            }
        }

        public event EventHandler EditBoxVisibleChanged;

        private void EditBox_VisibleChanged(object sender, EventArgs e)
        {
            EditBoxVisibleChanged?.Invoke(sender,e);
        }

        private void editBox_TextChanged(object sender, EventArgs e)
        {
            using (Graphics g = editBox.CreateGraphics())
            {
                SizeF size = g.MeasureString(editBox.Text, editBox.Font);
                // Width grows with the text plus 10 pixels of padding but never past the list's
                // client width; text measuring 80.4 gives 90.
                editBox.Width = Math.Min(ClientSize.Width, (int)(size.Width + 0.5) + 10);
            }
        }

        private void editBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Return commits through the same path as losing focus, so ChangedItemText can
                // fire twice if focus then leaves the box.
                editBox_LostFocus(sender, e);
            }
        }

        private void editBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Marks Return as an input key so that the text box receives it instead of a form
                // default button.
                e.IsInputKey = true;
            }
        }
        #endregion


        #region standard extras

        /// <summary>
        /// Simple sort
        /// </summary>
        public void DoSort()
        {
            Sort();
        }

        #endregion
    }
}
