/*
 * A single-line filter box with cue text and a 16-pixel icon inside its right edge. Each text
 * change raises FilterChanged with the current text, and the icon is shown only while there is
 * text. Hovering turns the icon into a remove image, and clicking it in that state clears the
 * text, which in turn raises FilterChanged with an empty filter.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    public class FilterEventArgs : EventArgs
    {
        public FilterEventArgs(string filter)
        {
            Filter = filter;
        }
        public string Filter { get; set; }
    }

    public class FilterTextBox : TextBox
    {
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        private readonly Image filterImage;
        private readonly Image filterRemoveImage;

        private readonly PictureBox filterIcon;

        public FilterTextBox(string cueText)
        {
            filterImage = Icons.Gui.All.Images.Filter(16);
            filterRemoveImage = Icons.Gui.All.Images.FilterRemove(16);

            // With AutoSize off the height can be set freely; the icon is centered vertically
            // against it.
            AutoSize = false;
            BorderStyle = BorderStyle.FixedSingle;
            TextChanged += filterTextBox_OnTextChanged;
            SizeChanged += filterTextBox_OnSizeChanged;
            filterIcon = new PictureBox();
            filterIcon.Size = new Size(16, 16);
            filterIcon.Cursor = Cursors.Default;
            filterIcon.Image = filterImage;
            filterIcon.Visible = false;
            filterIcon.MouseClick += filterImage_OnMouseClick;
            filterIcon.MouseEnter += filterIcon_OnMouseEnter;
            filterIcon.MouseLeave += filterIcon_OnMouseLeave;

            Controls.Add(filterIcon);

            CueProvider.SetCue(this, cueText);
        }

        private void filterTextBox_OnTextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Text))
            {
                filterIcon.Visible = false;
            }
            else
            {
                filterIcon.Visible = true;
            }
            FilterChanged?.Invoke(this, new FilterEventArgs(Text));
        }

        private void filterTextBox_OnSizeChanged(object sender, EventArgs e)
        {
            // The handler is attached before the icon is created, so it returns while filterIcon
            // is still unassigned.
            if (filterIcon == null) return;
            //put image at the right
            filterIcon.Location = new Point(Width - filterIcon.Width - 2, (Height - 16) / 2);
            //make space for the filter icon
            SendMessage(Handle, 0x00D3, (IntPtr)2, (IntPtr)((filterIcon.Width + 3) << 16));
        }

        private void filterImage_OnMouseClick(object sender, MouseEventArgs e)
        {
            // Clearing only happens after the hover handlers have swapped in the remove image.
            if (filterIcon.Image == filterRemoveImage)
            {
                Text = string.Empty;
            }
        }

        private void filterIcon_OnMouseEnter(object sender, EventArgs e)
        {
            if (filterIcon.Image == filterImage)
            {
                filterIcon.Image = filterRemoveImage;
            }
        }

        private void filterIcon_OnMouseLeave(object sender, EventArgs e)
        {
            if (filterIcon.Image == filterRemoveImage)
            {
                filterIcon.Image = filterImage;
            }
        }

        public EventHandler<FilterEventArgs> FilterChanged;

        /// <summary>
        /// Appends forwarded key text, moves the caret to the end and takes focus; when the box
        /// already has focus, nothing is appended.
        /// </summary>
        public void ActivateOnKeyPress(string text)
        {
            if (!Focused)
            {
                Text += text;
                SelectionStart = Text.Length;
                Focus();
            }
        }
    }
}
