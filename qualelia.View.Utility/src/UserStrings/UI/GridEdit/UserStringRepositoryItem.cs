/*
 * Supplies a DevExpress combo-box repository item whose values are UserString objects, and
 * registers UserStringGridEdit as its editor type. Text or null edit values are parsed into
 * UserString, and display text comes from ViewHost3. UserStringGridEdit.DoShowPopup calls
 * LoadItems to refill the list with a dictionary option, a plain-text option and one entry per
 * dictionary key. AttachRepositoryItem binds an item to a grid column and hooks cell drawing, so
 * dictionary-backed values show a dictionary icon before their text.
 */
using DevExpress.Accessibility;
using DevExpress.Utils.Win;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using qualelia.Client.View;
using qualelia.Client.View.Resources;
using Icons;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace qualelia.View.Utility.UserStrings.UI.GridEdit
{
    public class UserStringRepositoryItem : RepositoryItemComboBox
    {
        /// <summary>
        /// Statically register the control
        /// </summary>
        static UserStringRepositoryItem()
        {
            // The static constructor runs before the first instance is created, so the editor
            // registration exists before any editor of this type is built.
            RegisterChannelTreeEdit();
        }

        public static void RegisterChannelTreeEdit()
        {
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(
            nameof(UserStringGridEdit),
            typeof(UserStringGridEdit),
            typeof(UserStringRepositoryItem),
            typeof(ComboBoxViewInfo),
            new ButtonEditPainter(),
            false,
            EditImageIndexes.ComboBoxEdit,
            typeof(ComboBoxEditAccessible)));
        }

        public UserStringRepositoryItem()
        {
            // One empty entry keeps the list from starting empty; LoadItems clears it once a host
            // is set.
            this.Items.Add("");
            HotTrackItems = false;
            this.AllowMouseWheel = false;
            this.ParseEditValue += UserStringRepositoryItem_ParseEditValue;
            this.CustomItemDisplayText += UserStringRepositoryItem_CustomItemDisplayText;
            this.Popup += UserStringRepositoryItem_Popup;
        }

        /// <summary>
        /// Makes the popup at least 400 pixels wide: a 250-pixel popup grows to 400, while a
        /// 520-pixel one stays as it is.
        /// </summary>
        private static void UserStringRepositoryItem_Popup(object sender, EventArgs e)
        {
            var combo = sender as IPopupControl;
            if (combo != null)
            {
                var cntrl = combo.PopupWindow as PopupBaseForm;
                cntrl.Width = Math.Max(cntrl.Width, 400);
            }
        }

        /// <summary>
        /// to get access to the names in the user string dictionary
        /// </summary>
        public IViewHost3 ViewHost3 { get; set; }

        /// <summary>
        /// The item must be a UserStringRepositoryItem. ViewHost3 is copied so that a copy of this
        /// item can still resolve dictionary names.
        /// </summary>
        public override void Assign(RepositoryItem item)
        {
            var userStringItem = (UserStringRepositoryItem)item;
            ViewHost3 = userStringItem.ViewHost3;

            base.Assign(item);
        }

        /// <summary>
        /// UserString values take their text from GetDisplayString with the host; any other value
        /// falls back to the base formatting.
        /// </summary>
        public override string GetDisplayText(DevExpress.Utils.FormatInfo format, object editValue)
        {
            UserString l_userString = editValue as UserString;
            if (l_userString != null)
            {
                return l_userString.GetDisplayString(ViewHost3);
            }
            return base.GetDisplayText(format, editValue);
        }

        public override string EditorTypeName
        {
            get { return nameof(UserStringGridEdit); }
        }

        /// <summary>
        /// The item order is fixed: the dictionary option, then a plain-text option, then the
        /// dictionary keys. A null userString is treated as an empty, non-dictionary string.
        /// Without a host, the previous items stay untouched.
        /// </summary>
        public void LoadItems(UserString userString)
        {
            if (userString == null)
            {
                userString = new UserString("", false);
            }
            var l_host = ViewHost3;
            if (l_host == null)
            {
                return;
            }

            var items = Items;
            items.Clear();

            // Add some initial options at the start that can be
            // used to open the quick panel dictionary.
            items.Add(new QPanelDictionaryUserString(userString.Content, userString.UseDictionary));
            // For a plain value "abc", the second entry is UserString("abc", false). For a
            // dictionary value, that entry is an empty plain string.
            if (userString.UseDictionary)
                items.Add(new UserString("", false));
            else
                items.Add(new UserString(userString.Content, false));


            var keys = l_host.GetService<IUserStringDictionary>().GetKeys();
            if (keys != null)
            {
                foreach (string key in keys)
                {
                    // When the current value is a dictionary reference to this key, the current
                    // instance is added instead of a new UserString for that key.
                    if (userString.UseDictionary && userString.Content == key)
                    {
                        items.Add(userString);
                    }
                    else
                    {
                        items.Add(new UserString(key, true));
                    }
                }
            }
        }

        /// <summary>
        /// Strings become UserString through FromString, and null becomes FromString(string.Empty).
        /// Any other value, such as an existing UserString, stays unhandled and is left to the
        /// default parsing.
        /// </summary>
        private void UserStringRepositoryItem_ParseEditValue(object sender, ConvertEditValueEventArgs e)
        {
            string stringVal = e.Value as string;
            if (stringVal != null)
            {
                e.Value = UserString.FromString(stringVal);
                e.Handled = true;
            }
            else if (e.Value == null)
            {
                e.Value = UserString.FromString(string.Empty);
                e.Handled = true;
            }
        }

        private void UserStringRepositoryItem_CustomItemDisplayText(object sender, CustomItemDisplayTextEventArgs e)
        {
            e.DisplayText = GetTextToDisplay(e.Item);
        }

        public string GetTextToDisplay(object item)
        {
            return UserStringWrapper.ToStringForDropdown(item as UserString, ViewHost3);
        }

        public static UserStringRepositoryItem AttachRepositoryItem(
            GridView gridView,
            GridColumn col,
            IViewHost3 host,
            bool bDictionaryAllowed)
        {
            UserStringRepositoryItem repItem = new UserStringRepositoryItem { ViewHost3 = host };
            if (!bDictionaryAllowed)
            {
                repItem.AllowDropDownWhenReadOnly = DevExpress.Utils.DefaultBoolean.False;
                // In this branch the right-hand side is always true, so the item becomes
                // read-only, and its dropdown cannot open while it is read-only.
                repItem.ReadOnly = !bDictionaryAllowed; // to avoid "run-in" when user double clicks on empty string
            }
            gridView.GridControl.RepositoryItems.Add(repItem);
            col.ColumnEdit = repItem;
            // The handler is attached to the whole view, so it runs for every cell; the check
            // inside it limits the custom drawing to this column type.
            gridView.CustomDrawCell += repItem.GridView_CustomDrawCell;

            return repItem;
        }

        private void GridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            UserString userString = e.CellValue as UserString;
            // Only dictionary-backed values in columns edited by a UserStringRepositoryItem are
            // drawn here; all other cells keep the default drawing.
            if (userString != null && userString.UseDictionary && e.Column.ColumnEdit is UserStringRepositoryItem)
            {
                string orgStr = e.Column.ColumnEdit.GetDisplayText(userString);
                Image img = Icons.Gui.All.Images.Dictionary(16);
                // A 3-pixel margin sits on each side of the icon, so an icon 16 pixels wide gives
                // 22.
                int imgWidth = 3 + img.Width + 3;

                //calculate amount of spaces needed to get image and string on the same line
                SizeF spaceWidth = e.Graphics.MeasureString(" ", e.Appearance.Font);
                // With a space 4 pixels wide: 22 / 4 truncates to 5, Math.Max keeps 5, and adding
                // 2 gives 7 spaces. At least 3 spaces are always used.
                int amountOfSpaces = 2 + Math.Max(1, (int)(imgWidth / spaceWidth.Width));

                //We pad the beginning of the string with spaces so the text won't draw beneath the image
                string spaceString = new string(' ', amountOfSpaces);
                // DefaultDraw renders this padded text, so the visible text starts to the right of
                // the icon area.
                e.DisplayText = spaceString + orgStr;

                //Do a default draw of the cell
                e.DefaultDraw();

                //Draw the image with our offset
                Rectangle imgBounds = new Rectangle(e.Bounds.Location, new Size(imgWidth, e.Bounds.Height));
                // The icon is drawn after the default draw so it lies on top of the cell
                // background. It is scaled into a rectangle imgWidth wide and as tall as the cell,
                // starting at the cell's top-left corner. Setting Handled afterwards keeps the
                // grid from drawing the cell again.
                e.Graphics.DrawImage(img, imgBounds);

                //Mark the cell as handled
                e.Handled = true;
            }
        }
    }
}
