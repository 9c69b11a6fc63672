using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace qualelia.View.Utility
{
    /// <summary>
    /// ComboBox with check boxes in the dropdown combobox items.
    /// </summary>
    public class CheckedCombobox : PopupContainerEdit
    {
        private ListView listView;

        /// <summary>
        /// Show a context menu with 'Select All' and 'Deselect All' commands
        /// </summary>
        private bool showContextMenu;

        /// <summary>
        /// Ignore ItemCheck event if true, to avoid circular event calls.
        /// </summary>
        private bool ignoreItemChecked;

        /// <summary>
        /// Special item with special action and not an actual item.
        /// </summary>
        private readonly ListViewItem specIt_SelectAll;

        /// <summary>
        /// Special item with special action and not an actual item.
        /// </summary>
        private readonly ListViewItem specIt_SelectNone;

        private readonly int nSpecials;

        private enum SpecialItemType
        {
            /// <summary>
            /// Special item to check all items.
            /// </summary>
            SelectAll,

            /// <summary>
            /// Special item to uncheck all items.
            /// </summary>
            SelectNone,
        }

        public CheckedCombobox() : this(false, false) { }

        public CheckedCombobox(bool bShowAll, bool bShowNone)
        {
            showContextMenu = false;

            Properties.ShowPopupCloseButton = false;
            Properties.PopupSizeable=true;

            if (bShowAll)
            {
                specIt_SelectAll = new ListViewItem(qualelia.View.Utility.Properties.Resources.All) { Tag = SpecialItemType.SelectAll };
                nSpecials++;
            }

            if (bShowNone)
            {
                specIt_SelectNone = new ListViewItem(qualelia.View.Utility.Properties.Resources.None) { Tag = SpecialItemType.SelectNone };
                nSpecials++;
            }
            
            listView = new ListView();
            ColumnHeader header = new ColumnHeader();
            listView.Columns.Add(header);
            listView.View = System.Windows.Forms.View.Details;
            listView.HeaderStyle = ColumnHeaderStyle.None;
            listView.Sorting = SortOrder.Ascending;
            // The sorter needs a reference back to this control to read the current Sorting value
            // on every compare.
            listView.ListViewItemSorter = new ListItemsSorter(this);
            listView.CheckBoxes = true;
            listView.Scrollable = true;
            listView.Dock = DockStyle.Fill;
            listView.BorderStyle = BorderStyle.None;
            listView.ItemCheck += ListViewOnItemCheck;
            listView.ItemChecked += ListViewOnItemChecked;
            // The handle is created now so items and column sizing work before the popup is first
            // shown.
            listView.CreateControl();
           
            Clear();

            var popupContainerControl = new DevExpress.XtraEditors.PopupContainerControl();
            popupContainerControl.Controls.Add(listView);
            Properties.PopupControl = popupContainerControl;

            showContextMenu = false;
            ignoreItemChecked = false;
        }

        /// <summary>
        /// Gets the sort order.
        /// </summary>
        public SortOrder Sorting
        {
            get { return listView.Sorting; }
            set { listView.Sorting = value; }
        }

        /// <summary>
        /// Gets or sets whether the context menu with the 'Select All' and 'Deselect All'
        /// commands is shown.
        /// </summary>
        [Category("Behavior")]
        public bool ShowContextMenu
        {
            get { return showContextMenu; }
            set
            {
                if (showContextMenu == value) return;

                showContextMenu = value;
                if (showContextMenu)
                {
                    listView.ContextMenu = CreateContextMenu();
                }
                else
                {
                    listView.ContextMenu = null;
                }
            }
        }

        /// <summary>
        /// Gets the checked items.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<object> CheckedItems
        {
            get
            {
                var items = new List<object>();
                foreach(ListViewItem item in listView.CheckedItems)
                {
                    if(!(item.Tag is SpecialItemType))
                    items.Add(item.Tag);
                }
                return items;
            }
        }

        /// <summary>
        /// Gets the number of checked items.
        /// </summary>
        [Browsable(false)]
        public int CheckedItemsCount
        {
            get
            {
                int count = 0;
                foreach (object item in listView.CheckedItems)
                {
                    if (!(((ListViewItem)item).Tag is SpecialItemType))
                        count++;
                }
                return count;
            }
        }

        /// <summary>
        /// Gets the number of items.
        /// </summary>
        [Browsable(false)]
        public int ItemCount
        {
            // nSpecials is fixed in the constructor and counts the special entries that Clear
            // always keeps in the list.
            get { return listView.Items.Count - nSpecials; }
        }

        /// <summary>
        /// Gets whether all items are checked.
        /// </summary>
        [Browsable(false)]
        public bool IsAllChecked
        {
            get { return CheckedItemsCount == ItemCount; }
        }

        /// <summary>
        /// Enumerates the items.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<object> Items
        {
            get 
            {
                var items = new List<object>();
                foreach (ListViewItem item in listView.Items)
                {
                    if (!(item.Tag is SpecialItemType))
                        items.Add(item.Tag);
                }
                return items;
            }
        }

        /// <summary>
        /// Gets the item at the specified index.
        /// </summary>
        /// <param name="i">Index of the item to return.</param>
        /// <returns></returns>
        [Browsable(false)]
        public object this[int i]
        {
            get
            {
                // Indexes passed in skip the special entries, which the sorter always keeps at the
                // front. A negative index is not range-checked here and goes straight to the list
                // view.
                i += nSpecials;
                if (i >= listView.Items.Count) return null;
                return listView.Items[i].Tag;
            }
            set
            {
                i += nSpecials;
                if (i >= listView.Items.Count) return;
                listView.Items[i].Tag = value;
            }
        }

        /// <summary>
        /// Clears all the items from the combobox.
        /// </summary>
        public override void Clear()
        {
            listView.Items.Clear();
            // The special entries are added back after every clear, and the sorter keeps them
            // ahead of the real entries.
            if(specIt_SelectAll != null) Add(specIt_SelectAll, false);
            if(specIt_SelectNone != null) Add(specIt_SelectNone, false);
            // This is set directly because adding unchecked entries raises no ItemChecked event to
            // update the text.
            Text = qualelia.View.Utility.Properties.Resources.None;
        }

        /// <summary>
        /// Add item.
        /// </summary>
        /// <param name="obj">Object to add.</param>
        /// <param name="isChecked">Indicates whether the item is initially checked or not.</param>
        public void Add(object obj, bool isChecked = false)
        {
            // The item text comes from ToString at add time. The Tag keeps the object for equality
            // lookups and for CheckedItems.
            Add(new ListViewItem(obj.ToString()) { Tag = obj }, isChecked);
        }

        /// <summary>
        /// Add item.
        /// </summary>
        /// <param name="item">Item to add.</param>
        /// <param name="isChecked">Indicates whether the item is initially checked or not.</param>
        private void Add(ListViewItem item, bool isChecked)
        {
            item.Checked = isChecked;
            listView.Items.Add(item);
            // The single header-less column is resized to the widest text so long entries are not
            // clipped.
            listView.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Returns the index of the specified item.
        /// </summary>
        /// <param name="obj">The object to find.</param>
        /// <returns></returns>
        public int IndexOf(object obj)
        {
            if (obj == null) return -1;

            for (int i = 0; i < listView.Items.Count; i++)
            {
                // Equality uses the Tag's Equals, so duplicate equal objects resolve to the first
                // match in sorted order.
                if (listView.Items[i].Tag != null && listView.Items[i].Tag.Equals(obj))                
                    return i - nSpecials;
            }
            return -1;
        }

        /// <summary>
        /// Returns a value indicating whether an item is checked.
        /// </summary>
        /// <param name="index">The index of the item.</param>
        /// <returns></returns>
        public bool GetItemChecked(int index)
        {
            index += nSpecials;
            if (index >= listView.Items.Count) return false;
            return listView.Items[index].Checked;
        }

        /// <summary>
        /// Returns a value indicating whether an item is checked.
        /// </summary>
        /// <param name="obj">The object to check.</param>
        /// <returns></returns>
        public bool GetItemChecked(object obj)
        {
            if (obj == null) return false;
            foreach (ListViewItem item in listView.Items)
            {
                if (item.Tag != null && item.Tag.Equals(obj))
                    return item.Checked;
            }
            return false;
        }

        /// <summary>
        /// Sets the checked-value of the item with the specified index.
        /// </summary>
        /// <param name="index">Index of the item.</param>
        /// <param name="isChecked">Checked value.</param>
        public void SetItemChecked(int index, bool isChecked)
        {
            index += nSpecials;
            if (index >= listView.Items.Count) return;
            listView.Items[index].Checked = isChecked;
        }

        /// <summary>
        /// Sets the checked-value of the item with the specified object.
        /// </summary>
        /// <param name="obj">Object of the item.</param>
        /// <param name="isChecked">Checked value.</param>
        public void SetItemChecked(object obj, bool isChecked)
        {
            if (obj == null) return;
            foreach (ListViewItem item in listView.Items)
            {
                if (item.Tag != null && item.Tag.Equals(obj))
                {
                    item.Checked = isChecked;
                    return;
                }
            }
        }

        /// <summary>
        /// Event handler occurring when an item is checked or unchecked.
        /// </summary>
        [Category("Action")]
        public event ItemCheckEventHandler ItemCheck;

        /// <summary>
        /// Event handler for the <see cref="ListView.ItemCheck"/> event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void ListViewOnItemCheck(object sender, ItemCheckEventArgs e)
        {
            // With no real entries, any click on a special entry is reverted so it cannot stay
            // checked over an empty list.
            if (ItemCount <= 0)
            {
                e.NewValue = e.CurrentValue;
                return;
            }

            // Call CheckedComboBox's ItemCheck event handler
            if (ItemCheck != null && e.Index >= nSpecials)
                ItemCheck(sender, new ItemCheckEventArgs(e.Index - nSpecials, e.NewValue, e.CurrentValue));
        }

        /// <summary>
        /// Event handler for the <see cref="ListView.ItemChecked "/> event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void ListViewOnItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Set while this handler or the select/deselect methods change check states, so the
            // nested ItemChecked events from those changes do nothing.
            if (ignoreItemChecked) return;

            int totalItems = ItemCount;
                   
            if(totalItems <= 0)
            {
                Text = string.Empty;
                return;
            }

            // Checking or unchecking a special entry applies its action to every real entry.
            // Unchecking "all" therefore also checks all entries again.
            if(e.Item?.Tag is SpecialItemType)
            {
                SpecialItemType changedSpecial = (SpecialItemType)e.Item.Tag;
                if(changedSpecial == SpecialItemType.SelectAll)
                    SelectAll(sender, EventArgs.Empty);
                else if(changedSpecial == SpecialItemType.SelectNone)
                    DeselectAll(sender, EventArgs.Empty);
            }

            int checkedCount = CheckedItemsCount;
            // Recomputing the special entries' check marks raises ItemChecked again, so the guard
            // must be set before these assignments and cleared only afterwards.
            ignoreItemChecked = true;

            // Index -1 means the special entry is not in the list, for example while Clear has
            // removed it and not yet added it back.
            if(specIt_SelectAll != null && specIt_SelectAll.Index != -1)
                specIt_SelectAll.Checked = checkedCount == totalItems;

            if(specIt_SelectNone != null && specIt_SelectNone.Index != -1)
                specIt_SelectNone.Checked = checkedCount == 0;

            UpdateText();
            ignoreItemChecked = false;
        }

        /// <summary>
        /// Updates the displayed text from the checked items.
        /// </summary>
        private void UpdateText()
        {
            // Get all checked items, excluding specials
            List<ListViewItem> checkedItems = listView.CheckedItems.Cast<ListViewItem>()
                .Where(item => !(item.Tag is SpecialItemType)).ToList();

            // no checked items
            int count = checkedItems.Count;
            if (count == 0)
            {
                Text = qualelia.View.Utility.Properties.Resources.None;
            }
            // all items checked
            else if (count == ItemCount)
            {
                Text = qualelia.View.Utility.Properties.Resources.All;
            }
            // some items checked
            else
            {
                // The summary lists at most three entries. With five checked it reads "a; b; c
                // ...".
                var firstNames = checkedItems.Take(3).Select(item => item.Text);
                string text = string.Join("; ", firstNames);

                // if more than 3 items are checked
                if (count > 3) text += " ...";

                Text = text;
            }
        }

        protected override void ClosePopup(PopupCloseMode closeMode)
        {
            // Cancel is turned into an immediate close, so closing the popup by cancelling keeps
            // the check changes already made.
            if (closeMode == PopupCloseMode.Cancel)
            {
                closeMode = PopupCloseMode.Immediate;
            }
            base.ClosePopup(closeMode);

        }
        /// <summary>
        /// Creates a context menu with the commands 'Select All' and 'Deselect All'.
        /// </summary>
        /// <returns>The context menu.</returns>
        private ContextMenu CreateContextMenu()
        {
            ContextMenu contextMenu = new ContextMenu();
            MenuItem menuItem = new MenuItem(qualelia.View.Utility.Properties.Resources.SelectAll, SelectAll);
            contextMenu.MenuItems.Add(menuItem);

            menuItem = new MenuItem(qualelia.View.Utility.Properties.Resources.DeselectAll, DeselectAll);
            contextMenu.MenuItems.Add(menuItem);
            return contextMenu;
        }

        /// <summary>
        /// Event handler for the <see cref="MenuItem.Click"/> event 'Select All'.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void SelectAll(object sender, EventArgs e)
        {
            // The guard is held across the whole loop so one change of text happens at the end
            // instead of one ItemChecked pass per entry.
            ignoreItemChecked = true;

            foreach (ListViewItem item in listView.Items)
                if (!(item.Tag is SpecialItemType)) item.Checked = true;

            if(specIt_SelectAll != null && specIt_SelectAll.Index != -1)
                specIt_SelectAll.Checked = true;

            if(specIt_SelectNone != null && specIt_SelectNone.Index != -1)
                specIt_SelectNone.Checked = false;

            ignoreItemChecked = false;
            // The text is set directly because the suppressed events never reach UpdateText.
            Text = qualelia.View.Utility.Properties.Resources.All;

        }

        /// <summary>
        /// Event handler for the <see cref="MenuItem.Click"/> event 'Deselect All'.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void DeselectAll(object sender, EventArgs e)
        {
            ignoreItemChecked = true;

            foreach (ListViewItem item in listView.Items)
                if (!(item.Tag is SpecialItemType)) item.Checked = false;

            if (specIt_SelectAll != null && specIt_SelectAll.Index != -1)
                specIt_SelectAll.Checked = false;

            if (specIt_SelectNone != null && specIt_SelectNone.Index != -1)
                specIt_SelectNone.Checked = true;

            ignoreItemChecked = false;
            Text = qualelia.View.Utility.Properties.Resources.None;
        }

        /// <summary>
        /// Releases the list view and the editor's resources.
        /// </summary>
        /// <param name="disposing">True to release managed resources.</param>
        public new void Dispose(bool disposing)
        {
            // The list view is released explicitly and the field is cleared. The popup container
            // that holds it is not released here.
            if (disposing)
            {
                listView.Dispose();
                listView = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Compares the list items:
        /// - Special items are always smallest in value.
        /// - Both-items are sorted by text.
        /// </summary>
        private class ListItemsSorter : IComparer
        {
            private readonly CheckedCombobox checkCombo;

            public ListItemsSorter(CheckedCombobox checkCombo)
            {
                this.checkCombo = checkCombo;
            }

            public int Compare(object x, object y)
            {
                // A non-item argument sorts first. ListView only ever passes ListViewItem here.
                if (!(x is ListViewItem a)) return -1;
                if (!(y is ListViewItem b)) return -1;
                
                if(a.Tag is SpecialItemType)
                {
                    if(b.Tag is SpecialItemType b1)
                    {
                        SpecialItemType a1 = (SpecialItemType)a.Tag;
                        // Two special entries are ordered by their enum values, so "all" always
                        // comes before "none".
                        return a1 - b1;
                    }
                    return -1;
                }

                // b has no SpecialItemType
                if(b.Tag is SpecialItemType) return 1;

                // Special entries stay first whatever the sort direction is. Only the real entries
                // are reversed for descending order.
                if (checkCombo.Sorting != SortOrder.Ascending)
                    return b.Text.CompareTo(a.Text);
                return a.Text.CompareTo(b.Text);

            }
        }
    }

    /// <summary>
    /// Extensions to convert standard comboboxes to the
    /// check-box enabled comboboxes.
    /// </summary>
    public static class CheckedComboxExtensions
    {
        /// <summary>
        /// Converts the standard winforms combobox to a <see cref="CheckedCombobox"/>.
        /// </summary>
        /// <param name="comboBox">The original combobox.</param>
        /// <returns>
        /// The indicated combobox, in the location and state as the original combo box.
        /// </returns>
        public static CheckedCombobox ReplaceWithCheckedCombobox(this ComboBox comboBox)
        {
            // The context menu is switched on because the replacement has no "all" or "none"
            // entries of its own.
            var cc = new CheckedCombobox();
            cc.ShowContextMenu = true;

            cc.Location = comboBox.Location;
            cc.TabIndex = comboBox.TabIndex;
            cc.Dock = comboBox.Dock;
            cc.Anchor = comboBox.Anchor;
            cc.Width = comboBox.Width;
            Control parent = comboBox.Parent;
            // The original combo box is removed and disposed, so callers must use the returned
            // control from now on. If the combo box has no parent, this throws.
            parent.Controls.Remove(comboBox);
            parent.Controls.Add(cc);
            comboBox.Dispose();
            return cc;
        }
    }
}
