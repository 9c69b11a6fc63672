// Stand-in for the DevExpress WinForms suite (not served by any registry here): editor settings shared by
// an editor and grid columns (DevExpress.XtraEditors.Repository, .Controls, .Mask).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The settings of an editor; a grid column uses one as its cell editor (ColumnEdit).</summary>
    public partial class RepositoryItem : Component, ISupportInitialize
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        private readonly FormatInfo displayFormat = new FormatInfo();
        private readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();

        public string Name { get; set; }

        /// <summary>The editor these settings belong to; null for a grid column's editor settings.</summary>
        public BaseEdit OwnerEdit { get; internal set; }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }

        public FormatInfo DisplayFormat
        {
            get { return displayFormat; }
        }

        public UserLookAndFeel LookAndFeel
        {
            get { return lookAndFeel; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            OnPropertiesChanged();
        }

        protected void OnPropertiesChanged()
        {
            if (OwnerEdit != null)
                OwnerEdit.OnPropertiesChanged();
        }
    }

    public partial class RepositoryItemTextEdit : RepositoryItem
    {
        private readonly MaskProperties mask = new MaskProperties();

        public MaskProperties Mask
        {
            get { return mask; }
        }
    }

    public partial class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public ScrollBars ScrollBars { get; set; }
    }

    public partial class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private readonly EditorButtonCollection buttons = new EditorButtonCollection();

        public EditorButtonCollection Buttons
        {
            get { return buttons; }
        }
    }

    public partial class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        private bool isFloatValue = true;
        private decimal minValue, maxValue;

        public bool IsFloatValue
        {
            get { return isFloatValue; }
            set { isFloatValue = value; OnPropertiesChanged(); }
        }

        public decimal MinValue
        {
            get { return minValue; }
            set { minValue = value; OnPropertiesChanged(); }
        }

        public decimal MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; OnPropertiesChanged(); }
        }

        /// <summary>The value kept within MinValue..MaxValue (no limits when they are equal).</summary>
        public decimal CheckValue(decimal value)
        {
            // Here, equal limits of any value turn clamping off. The library leaves the value
            // unrestricted only when both limits are zero.
            return MaxValue > MinValue ? Math.Min(MaxValue, Math.Max(MinValue, value)) : value;
        }
    }

    public partial class RepositoryItemCheckEdit : RepositoryItem
    {
        private string caption = string.Empty;

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? string.Empty; OnPropertiesChanged(); }
        }
    }

    public partial class RepositoryItemCollection : IEnumerable
    {
        private readonly List<RepositoryItem> items = new List<RepositoryItem>();

        public int Count
        {
            get { return items.Count; }
        }

        public RepositoryItem this[int index]
        {
            get { return items[index]; }
        }

        public int Add(RepositoryItem item)
        {
            items.Add(item);
            return items.Count - 1;
        }

        public void AddRange(RepositoryItem[] items)
        {
            this.items.AddRange(items);
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    [Serializable]
    public enum ButtonPredefines { Glyph, Close, Combo }

    public enum BorderStyles { Default, NoBorder }

    public partial class EditorButton
    {
        public EditorButton()
            : this(ButtonPredefines.Combo)
        {
        }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public ButtonPredefines Kind { get; set; }
    }

    public partial class EditorButtonCollection : IEnumerable
    {
        private readonly List<EditorButton> buttons = new List<EditorButton>();

        public int Count
        {
            get { return buttons.Count; }
        }

        public EditorButton this[int index]
        {
            get { return buttons[index]; }
        }

        public void AddRange(EditorButton[] buttons)
        {
            this.buttons.AddRange(buttons);
        }

        public IEnumerator GetEnumerator()
        {
            return buttons.GetEnumerator();
        }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public partial class MaskProperties
    {
        public string EditMask { get; set; }
    }
}
