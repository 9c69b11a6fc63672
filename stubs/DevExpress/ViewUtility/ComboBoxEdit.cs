// Stand-in for the DevExpress WinForms suite (not served by any registry here): the combo box
// editor (ComboBoxEdit, RepositoryItemComboBox, ComboBoxItemCollection, ComboBoxViewInfo,
// CustomItemDisplayTextEventArgs) and the pop-up container editor (PopupContainerEdit,
// RepositoryItemPopupContainerEdit, PopupContainerControl). The combo's drop-down lists its items
// (texts from CustomItemDisplayText); clicking one picks it. The container editor's drop-down
// shows the PopupContainerControl it was given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.ViewInfo
{
    public partial class ComboBoxViewInfo : PopupBaseEditViewInfo
    {
        public ComboBoxViewInfo(BaseEdit owner) : base(owner) { }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public class ComboBoxItemCollection : IEnumerable
    {
        private readonly List<object> items = new List<object>();

        public int Count => items.Count;

        public object this[int index] => items[index];

        public int Add(object item)
        {
            items.Add(item);
            return items.Count - 1;
        }

        public void AddRange(object[] range) => items.AddRange(range);

        public void Clear() => items.Clear();

        public int IndexOf(object item) => items.IndexOf(item);

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}

namespace DevExpress.XtraEditors
{
    public class CustomItemDisplayTextEventArgs : EventArgs
    {
        public CustomItemDisplayTextEventArgs(object item, string displayText)
        {
            Item = item;
            DisplayText = displayText;
        }

        public object Item { get; }

        public string DisplayText { get; set; }
    }

    public delegate void CustomItemDisplayTextEventHandler(object sender, CustomItemDisplayTextEventArgs e);

    /// <summary>Holds the control a <see cref="PopupContainerEdit"/> drops down.</summary>
    public partial class PopupContainerControl : Panel, ISupportInitialize
    {
        public PopupContainerControl()
        {
            Visible = false;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        public override string EditorTypeName => "ComboBoxEdit";

        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();

        /// <summary>When set, the item under the mouse in the drop-down is highlighted.</summary>
        public bool HotTrackItems { get; set; } = true;

        public DefaultBoolean AllowDropDownWhenReadOnly { get; set; } = DefaultBoolean.Default;

        /// <summary>When set, the mouse wheel steps through the items.</summary>
        public bool AllowMouseWheel { get; set; } = true;

        public event CustomItemDisplayTextEventHandler CustomItemDisplayText;

        /// <summary>Text the drop-down shows for <paramref name="item"/>.</summary>
        public string GetItemDisplayText(object item)
        {
            var e = new CustomItemDisplayTextEventArgs(item, GetDisplayText(item));
            CustomItemDisplayText?.Invoke(this, e);
            return e.DisplayText;
        }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemComboBox source)
            {
                Items.Clear();
                foreach (object o in source.Items)
                    Items.Add(o);
                HotTrackItems = source.HotTrackItems;
                AllowDropDownWhenReadOnly = source.AllowDropDownWhenReadOnly;
                AllowMouseWheel = source.AllowMouseWheel;
                CustomItemDisplayText = source.CustomItemDisplayText;
            }
        }
    }

    public partial class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        public override string EditorTypeName => "PopupContainerEdit";

        public PopupContainerControl PopupControl { get; set; }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemPopupContainerEdit source)
                PopupControl = source.PopupControl;
        }
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>A text editor with a drop-down list of Properties.Items.</summary>
    public partial class ComboBoxEdit : PopupBaseEdit
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;

        public override string EditorTypeName => "ComboBoxEdit";

        protected override RepositoryItem CreateRepositoryItem() => CreateRegisteredItem() ?? new RepositoryItemComboBox();

        internal override bool AllowDropDownWhenReadOnly => Properties.AllowDropDownWhenReadOnly != DefaultBoolean.False;

        protected override PopupBaseForm CreatePopupForm() => new PopupListBoxForm(this);

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!Properties.AllowMouseWheel || Properties.ReadOnly || Properties.Items.Count == 0 || IsPopupOpen)
                return;
            int index = Properties.Items.IndexOf(EditValue) + (e.Delta > 0 ? -1 : 1);
            if (index >= 0 && index < Properties.Items.Count)
                EditValue = Properties.Items[index];
        }

        /// <summary>The combo's drop-down: a list of the items.</summary>
        private class PopupListBoxForm : PopupBaseSizeableForm
        {
            private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, BorderStyle = BorderStyle.None };
            private readonly ComboBoxEdit combo;
            private object resultValue;

            public PopupListBoxForm(ComboBoxEdit combo) : base(combo)
            {
                this.combo = combo;
                resultValue = combo.EditValue;
                Padding = new Padding(1, 1, 1, 14);
                list.Format += (s, e) => e.Value = combo.Properties.GetItemDisplayText(e.ListItem);
                foreach (object item in combo.Properties.Items)
                    list.Items.Add(item);
                list.SelectedIndex = combo.Properties.Items.IndexOf(combo.EditValue);
                list.MouseMove += List_MouseMove;
                list.MouseClick += List_MouseClick;
                Controls.Add(list);
            }

            public override object ResultValue => resultValue;

            protected override Size CalcFormSizeCore()
            {
                // The list is always one to seven rows high here; DevExpress takes the row count
                // from Properties.DropDownRows, which defaults to seven.
                int rows = Math.Max(1, Math.Min(combo.Properties.Items.Count, 7));
                return CalcFormSize(new Size(combo.Width, rows * list.ItemHeight + Padding.Vertical));
            }

            private void List_MouseMove(object sender, MouseEventArgs e)
            {
                if (!combo.Properties.HotTrackItems)
                    return;
                int index = list.IndexFromPoint(e.Location);
                if (index >= 0 && index != list.SelectedIndex)
                    list.SelectedIndex = index;
            }

            private void List_MouseClick(object sender, MouseEventArgs e)
            {
                int index = list.IndexFromPoint(e.Location);
                if (index < 0)
                    return;
                resultValue = list.Items[index];
                ClosePopup(PopupCloseMode.Normal);
            }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter && list.SelectedIndex >= 0)
                    resultValue = list.Items[list.SelectedIndex];
                base.OnKeyDown(e);
            }
        }
    }

    /// <summary>An editor whose drop-down shows Properties.PopupControl.</summary>
    public partial class PopupContainerEdit : PopupBaseEdit
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemPopupContainerEdit Properties => (RepositoryItemPopupContainerEdit)base.Properties;

        public override string EditorTypeName => "PopupContainerEdit";

        protected override RepositoryItem CreateRepositoryItem() => CreateRegisteredItem() ?? new RepositoryItemPopupContainerEdit();

        protected override PopupBaseForm CreatePopupForm()
        {
            return Properties.PopupControl == null ? null : new PopupContainerForm(this);
        }

        protected override void OnPopupClosed(PopupCloseMode closeMode)
        {
            base.OnPopupClosed(closeMode);
            // the container control goes back to its parent-less, hidden state until the next drop-down
            PopupContainerControl control = Properties.PopupControl;
            if (control != null && PopupForm != null && control.Parent == PopupForm)
            {
                PopupForm.Controls.Remove(control);
                control.Visible = false;
            }
        }

        private class PopupContainerForm : PopupBaseSizeableForm
        {
            public PopupContainerForm(PopupContainerEdit edit) : base(edit)
            {
            }

            private Size contentSize;

            private PopupContainerControl Control => ((PopupContainerEdit)OwnerEdit).Properties.PopupControl;

            protected override void OnBeforeShowPopup()
            {
                PopupContainerControl control = Control;
                control.Parent?.Controls.Remove(control);
                contentSize = control.Size;
                Padding = new Padding(1, 1, 1, Properties.PopupSizeable ? 14 : 1);
                control.Dock = DockStyle.Fill;
                control.Visible = true;
                Controls.Add(control);
                base.OnBeforeShowPopup();
            }

            protected override Size CalcFormSizeCore()
            {
                return CalcFormSize(new Size(Math.Max(contentSize.Width, OwnerEdit.Width), contentSize.Height + Padding.Vertical));
            }
        }
    }
}
