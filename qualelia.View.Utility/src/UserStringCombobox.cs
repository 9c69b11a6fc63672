using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using qualelia.View.Utility.UserStrings.UI;
using JetBrains.Annotations;

namespace qualelia.View.Utility
{
    /// <summary> Implements a combobox that can show the user string with the given dictionary.
    public class UserStringCombobox : CustomCombo, IUserStringControl
    {
        /// <summary>
        /// Combobox that picks either a free-text user string or a dictionary key from the host's
        /// IUserStringDictionary service.
        /// </summary>
        [CanBeNull]
        protected qualelia.Client.View.IViewHost3 host;
        [CanBeNull]
        protected UserString userString;
        /// <summary>
        /// Holds the last free-text value, so choosing the custom entry in the list restores it.
        /// </summary>
        private UserString customUserString;

        [CanBeNull]
        protected System.Drawing.Image displayImage;

        public UserStringCombobox([CanBeNull] qualelia.Client.View.IViewHost3 host)
        {
            this.host = host;
            // Create a listbox that will show up when the user clicks on the down arrow
            // of the TextComboBox.
            m_ctrlBinded = new ListBox();

            // Lets the ListBox fill its area completely, even if the last item is only
            // partially shown.
            ListBox.IntegralHeight = false;

            // Makes sure the ListBox takes up the entire ListPanel.
            m_ctrlBinded.Dock = DockStyle.Fill;

            // Tells the combobox that we have set our own ListBox and not to use the
            // default one provided with the Framework.
            m_bControlBinded = true;

            userString = null;
            ReadOnly = true;

            // Sets up an empty free-text value before any UserString is assigned.
            CreateStaticNode("", null);
            HideBorder(m_ctrlBinded, true);

            //for a large list:
            //8000 node = 365 pixel -> add 44 for margin and the dropdownform needs 409 pixel
            //reduce amount of pixel to avoid having the form overflowing the available screen.
            DropDownHeigth = 300;

            DropDownShown += OnDropDownShown;
            DropDownHided += OnDropDownHidden;
            m_editbox.TextChanged += M_editbox_TextChanged;
        }

        /// <summary> Gets or sets the <see cref="UserString"/> represented by this combobox.
        [CanBeNull]
        public qualelia.View.Utility.UserStrings.UI.UserString UserString
        {
            get
            {
                return userString;
            }
            set
            {
                userString = value;
                UpdateDisplay(userString);

                // Only a non-null free-text value is kept as the custom entry.
                if (userString != null && !userString.UseDictionary)
                    customUserString = value;
            }
        }

        /// <summary> Gets the <see cref="ListBox"/> that serves as the dropdown for this combobox.
        [CanBeNull]
        public ListBox ListBox
        {
            get { return m_ctrlBinded as ListBox; }
        }

        /// <summary> Gets the internal <see cref="CustomTextBox"/> that this combobox uses as a text edit area.
        [CanBeNull]
        public CustomTextBox CustomTextBox
        {
            get { return m_editbox; }
        }

        /// <summary> Creates a static node with the given display value and image.
        public void CreateStaticNode(string displayText, Image image)
        {
            customUserString = new UserString(displayText, false);
        }

        /// <summary> Updates all visual characteristics based on the given <see cref="UserString"/>.
        protected virtual void UpdateDisplay([CanBeNull] UserString userString)
        {
            // Dictionary strings show a dictionary icon and are read-only; custom strings are
            // editable and show no icon.
            bool customString = userString != null && !userString.UseDictionary;
            // Set the display image.
            displayImage = customString ? null : Icons.Gui.All.Images.Dictionary(16);

            if (!customString && userString != null && ListBox.Items.Contains(userString))
                ListBox.SelectedItem = userString;

            // Set readonly property depending on source.
            ReadOnly = !customString;

            // A null userString shows an empty text.
            string content = userString?.GetDisplayString(host) ?? string.Empty;
            Value = content;
        }

        private void OnDropDownShown(object sender, EventArgs e)
        {
            ListBox.SelectedItem = userString;
            // The handler is attached only while the list is open, so setting SelectedItem
            // programmatically above does not count as a user choice.
            ListBox.SelectedIndexChanged += ListBox_SelectedIndexChanged;
        }

        private void OnDropDownHidden(object sender, EventArgs e)
        {
            ListBox.SelectedIndexChanged -= ListBox_SelectedIndexChanged;
        }

        protected override void OnBeforeDropDown()
        {
            ListBox listbox = ListBox;

            listbox.Items.Clear();

            // With no host or no dictionary service, the list stays empty.
            var userStringDictionary = host?.GetService<qualelia.Client.View.IUserStringDictionary>();

            if (userStringDictionary != null)
            {
                // null entry
                listbox.Items.Add(new UserStringWrapper(null, host));

                UserStringWrapper custom = new UserStringWrapper(customUserString, host);
                listbox.Items.Add(custom);

                if (userString != null && !userString.UseDictionary)
                    listbox.SelectedItem = custom;

                System.Collections.Generic.ISet<string> keys = userStringDictionary.GetKeys();

                if (keys != null)
                {
                    foreach (var key in keys)
                    {
                        var userStringWrapper = new UserStringWrapper(new qualelia.View.Utility.UserStrings.UI.UserString(key, true), host);
                        listbox.Items.Add(userStringWrapper);

                        // Matches the current dictionary value by key content, because the wrapper
                        // objects are recreated on each dropdown.
                        if (userString != null && userString.UseDictionary && userStringWrapper.UserString.Content == userString.Content)
                            listbox.SelectedItem = userStringWrapper;
                    }
                }
            }
        }

        private void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (host == null)
                return;

            if (ListBox.SelectedItem == null)
                return;

            var userStringWrapper = ListBox.SelectedItem as UserStringWrapper;
            var data = userStringWrapper?.UserString;

            if (data == null)
            {
                // item Edit Value was selected
                var userStringDictionaryEditor = new UserStringDictionaryEditor();
                userStringDictionaryEditor.StartPosition = FormStartPosition.CenterParent;
                userStringDictionaryEditor.SetViewMode();
                userStringDictionaryEditor.ViewHost3 = host;
   
                var owner = FindForm();

                if (owner != null)
                    userStringDictionaryEditor.ShowDialog(owner);              
                else
                    userStringDictionaryEditor.ShowDialog();

                // Selects the key added in the editor only when the editor was confirmed with OK.
                if (userStringDictionaryEditor.DialogResult == DialogResult.OK)
                {
                    string newKey = userStringDictionaryEditor.LastAddedKey;
                    if (!string.IsNullOrEmpty(newKey))
                    {
                        UserString = new UserString(newKey, true);
                    }
                }

                userStringDictionaryEditor.Dispose();
            }
            else
            {
                if (data.UseDictionary)
                    UserString = userStringWrapper.UserString;
                else
                    UserString = customUserString;
            }

            DroppedDown = false;
        }

        protected override bool OnValueValidate(string value)
        {
            return true;
        }

        protected override void OnPrevScrollItems()
        {
            //do nothing
        }

        protected override void OnNextScrollItems()
        {
            //do nothing
        }

        protected override void OnDropDownControlBinding(EventArgsBindDropDownControl e)
        {
            //do nothing
        }

        protected override void OnDropDownSizeChanged()
        {
            base.OnDropDownSizeChanged();
            // The dropdown is at least 400 pixels wide, which leaves room for long keys.
            m_dropDownForm.Size = new Size(Math.Max(m_dropDownForm.Width, 400), m_dropDownForm.Height);
        }

        private void M_editbox_TextChanged(object sender, EventArgs e)
        {
            if (userString == null)
                return;
            if (userString.UseDictionary)
                return;
            // Typing edits the current custom string in place; dictionary keys cannot be edited
            // this way.
            userString.Content = m_editbox.Text;
        }

        //hack to hide border of all controls containing dropdowns, as these only confuse the user that they are dropdown controls
        private static void HideBorder(Control ctrl, bool bRoot)
        {
            if (ctrl is Crownwood.DotNetMagic.Controls.TreeControl)
            {
                Crownwood.DotNetMagic.Controls.TreeControl tree =
                    ctrl as Crownwood.DotNetMagic.Controls.TreeControl;
                tree.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
                return;
            }
            if (ctrl is TreeView)
            {
                TreeView tree = ctrl as TreeView;
                tree.BorderStyle = BorderStyle.None;
                return;
            }
            if (ctrl is UserControl)
            {
                UserControl userCtrl = ctrl as UserControl;
                userCtrl.BorderStyle = BorderStyle.None;

                if (bRoot)
                {   //in root container
                    foreach (Control child in ctrl.Controls)
                    {
                        HideBorder(child, false);
                    }
                }
            }
        }

        protected override void OnPaintCustomData(PaintEventArgs pevent)
        {
            if (displayImage == null)
                return;

            Graphics g = pevent.Graphics;
            Rectangle rect = ClientRectangle;

            if (Enabled)
            {
                // The icon sits 2 pixels from the left and is centered vertically.
                g.DrawImageUnscaled(displayImage, rect.X + 2, rect.Y + (rect.Height - displayImage.Height) / 2);
                return;
            }

            ControlPaint.DrawImageDisabled(
                g,
                displayImage,
                rect.X + 2,
                rect.Y + (rect.Height - displayImage.Height) / 2,
                BackColor);
        }

        protected override void OnCustomEditSize(EventArgsEditCustomSize e)
        {

            if (displayImage != null)
            {
                // Moves the edit area right by the icon width plus 2 pixels, so text does not
                // overlap the icon.
                e.xPos = e.xPos + displayImage.Width + 2;
                e.Width = e.Width - displayImage.Width - 2;
            }
            base.OnCustomEditSize(e);
        }

        /// <summary> Replaces the given control with a UserStringCombobox,
        /// taking over its location, size, tab index, anchor and dock settings.
        public static UserStringCombobox ReplaceControl(Control ctrl, [NotNull] qualelia.Client.View.IViewHost3 host)
        {
            UserStringCombobox cbCombo = new UserStringCombobox(host);
            cbCombo.Location = ctrl.Location;
            cbCombo.Size = ctrl.Size;
            cbCombo.TabIndex = ctrl.TabIndex;
            cbCombo.Anchor = ctrl.Anchor;
            cbCombo.Dock = ctrl.Dock;

            Control parent = ctrl.Parent;
            parent.Controls.Remove(ctrl);
            parent.Controls.Add(cbCombo);
            ctrl.Dispose();

            return cbCombo;
        }
    }
}
