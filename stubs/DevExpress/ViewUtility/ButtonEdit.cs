// Stand-in for the DevExpress WinForms suite (not served by any registry here): what the
// view-utility library adds to the editors: the button editor (ButtonEdit's buttons, value and
// painting, RepositoryItemButtonEdit's text style and default button), the repository item
// members it calls (EditorTypeName, Assign, ReadOnly, AllowNullInput, GetDisplayText,
// CreateEditor, ParseEditValue), TextEditStyles, ConvertEditValueEventArgs, and the painters and
// view infos of text/button editors (TextEditPainter, ButtonEditPainter, TextEditViewInfo,
// ButtonEditViewInfo, EditorButtonObjectInfoArgs).
// A ButtonEdit is the text editor plus a column of buttons on its right. It keeps any object as
// EditValue and shows its display text; typed text is the value (a string) until the editor is
// left or Enter is pressed, when ParseEditorValue converts it. When the text style is not Standard, the text box is hidden
// and the painter registered for EditorTypeName draws the value into the content rectangle.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Controls
{
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public partial class EditorButtonCollection
    {
        public int Add(EditorButton button)
        {
            buttons.Add(button);
            return buttons.Count - 1;
        }

        public void Clear()
        {
            buttons.Clear();
        }
    }

    public class ConvertEditValueEventArgs : EventArgs
    {
        public ConvertEditValueEventArgs(object value) { Value = value; }

        public object Value { get; set; }

        public bool Handled { get; set; }
    }

    public delegate void ConvertEditValueEventHandler(object sender, ConvertEditValueEventArgs e);
}

namespace DevExpress.XtraEditors.Mask
{
    public partial class MaskProperties
    {
        /// <summary>Culture of the number and date formats the mask uses.</summary>
        public System.Globalization.CultureInfo Culture { get; set; } = System.Globalization.CultureInfo.CurrentCulture;
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItem
    {
        /// <summary>The registered editor name these settings belong to.</summary>
        public virtual string EditorTypeName => string.Empty;

        private bool readOnly;

        public bool ReadOnly
        {
            get => readOnly;
            set { readOnly = value; OnPropertiesChanged(); }
        }

        public DefaultBoolean AllowNullInput { get; set; } = DefaultBoolean.Default;

        /// <summary>Copies the settings of <paramref name="item"/> into this one.</summary>
        public virtual void Assign(RepositoryItem item)
        {
            ReadOnly = item.ReadOnly;
            AllowNullInput = item.AllowNullInput;
            DisplayFormat.FormatType = item.DisplayFormat.FormatType;
            DisplayFormat.FormatString = item.DisplayFormat.FormatString;
        }

        /// <summary>A new editor of the type registered for EditorTypeName, with a copy of these settings.</summary>
        public virtual BaseEdit CreateEditor()
        {
            EditorClassInfo info = EditorRegistrationInfo.Default.Editors[EditorTypeName];
            if (info == null)
                return null;
            var editor = (BaseEdit)Activator.CreateInstance(info.EditorType);
            editor.Properties.Assign(this);
            return editor;
        }

        public virtual string GetDisplayText(FormatInfo format, object editValue)
        {
            return (format ?? DisplayFormat).GetDisplayText(editValue);
        }

        public string GetDisplayText(object editValue) => GetDisplayText(DisplayFormat, editValue);
    }

    public partial class RepositoryItemButtonEdit
    {
        private TextEditStyles textEditStyle = TextEditStyles.Standard;

        private EditorButton defaultButton;

        public RepositoryItemButtonEdit()
        {
            CreateDefaultButton();
            if (Buttons.Count == 1)
                defaultButton = Buttons[0];
        }

        /// <summary>
        /// The buttons the editor shows: the default button gives way to buttons added after it
        /// (as designer code adds the buttons it wants).
        /// </summary>
        internal IEnumerable<EditorButton> EffectiveButtons
        {
            get
            {
                var all = Buttons.Cast<EditorButton>();
                return Buttons.Count > 1 && Buttons[0] == defaultButton ? all.Skip(1) : all;
            }
        }

        public override string EditorTypeName => "ButtonEdit";

        /// <summary>Raised when typed text is turned into the edit value; a handler that sets Handled supplies the value.</summary>
        public event ConvertEditValueEventHandler ParseEditValue;

        public virtual TextEditStyles TextEditStyle
        {
            get => textEditStyle;
            set
            {
                if (textEditStyle == value)
                    return;
                textEditStyle = value;
                OnPropertiesChanged();
            }
        }

        /// <summary>Adds the button a new editor starts with.</summary>
        public virtual void CreateDefaultButton()
        {
            Buttons.Add(new EditorButton(ButtonPredefines.Glyph));
        }

        internal void RaiseParseEditValue(ConvertEditValueEventArgs e) => ParseEditValue?.Invoke(this, e);

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemButtonEdit source)
            {
                TextEditStyle = source.TextEditStyle;
                ParseEditValue = source.ParseEditValue;
                Buttons.Clear();
                Buttons.AddRange(source.EffectiveButtons.Select(b => new EditorButton(b.Kind)).ToArray());
                OnPropertiesChanged();
            }
        }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>What a text editor painter draws: the value, its display text and where.</summary>
    public partial class TextEditViewInfo : BaseEditViewInfo
    {
        public TextEditViewInfo(BaseEdit owner) : base(owner) { }

        public string DisplayText { get; set; }

        public override void CalcViewInfo(Rectangle bounds)
        {
            base.CalcViewInfo(bounds);
            DisplayText = Item.GetDisplayText(EditValue);
        }
    }

    public partial class ButtonEditViewInfo : TextEditViewInfo
    {
        public ButtonEditViewInfo(BaseEdit owner) : base(owner) { }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>The button an editor raised its click for.</summary>
    public class EditorButtonObjectInfoArgs : ObjectInfoArgs
    {
        public EditorButtonObjectInfoArgs(EditorButton button) { Button = button; }

        public EditorButton Button { get; }
    }

    /// <summary>Draws the value of a text editor whose text box is hidden.</summary>
    public partial class TextEditPainter : BaseEditPainter
    {
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            DrawText(info);
        }

        /// <summary>Draws the display text into the content rectangle.</summary>
        protected virtual void DrawText(ControlGraphicsInfoArgs info)
        {
            if (info.ViewInfo is TextEditViewInfo vi)
                vi.PaintAppearance.DrawString(info.Cache, vi.DisplayText, vi.ContentRect);
        }
    }

    public partial class ButtonEditPainter : TextEditPainter
    {
    }
}

namespace DevExpress.XtraEditors
{
    public partial class BaseEdit
    {
        /// <summary>Whether the user may change the value (Properties.ReadOnly).</summary>
        public bool ReadOnly
        {
            get => Properties.ReadOnly;
            set => Properties.ReadOnly = value;
        }

        /// <summary>The name the editor is registered under (EditorRegistrationInfo).</summary>
        public virtual string EditorTypeName => "BaseEdit";

        /// <summary>The registration of this editor's EditorTypeName, or null.</summary>
        internal EditorClassInfo ClassInfo => EditorRegistrationInfo.Default.Editors[EditorTypeName];

        /// <summary>A new repository item of the type registered for EditorTypeName, or null.</summary>
        internal RepositoryItem CreateRegisteredItem()
        {
            Type type = ClassInfo?.RepositoryType;
            return type == null ? null : (RepositoryItem)Activator.CreateInstance(type);
        }

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            Type type = ClassInfo?.AccessibleType;
            return type != null ? (AccessibleObject)Activator.CreateInstance(type, this) : base.CreateAccessibilityInstance();
        }
    }

    public partial class TextEdit
    {
        public override string EditorTypeName => "TextEdit";

        public string SelectedText
        {
            get => (InnerEditor as TextBoxBase)?.SelectedText ?? string.Empty;
            set
            {
                if (InnerEditor is TextBoxBase box)
                    box.SelectedText = value;
            }
        }
    }

    public partial class SpinEdit
    {
        /// <summary>The spin box draws its own up/down buttons.</summary>
        internal override bool ShowButtons => false;
    }

    /// <summary>A text editor with buttons on the right. Clicking a button calls OnClickButton.</summary>
    public partial class ButtonEdit
    {
        private readonly List<Button> buttonControls = new List<Button>();
        private List<EditorButton> shownButtons = new List<EditorButton>();
        private object editValue;
        private bool settingText;
        private bool textTyped;

        public ButtonEdit()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            if (InnerEditor is TextBoxBase box)
            {
                box.Validating += (s, e) => CommitText();
                box.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) CommitText(); };
            }
            UpdateButtons();
            UpdateTextEditStyle();
        }

        public override string EditorTypeName => "ButtonEdit";

        internal virtual bool ShowButtons => true;

        /// <summary>The value; any object, shown through Properties.GetDisplayText.</summary>
        public override object EditValue
        {
            get => editValue;
            set
            {
                textTyped = false;
                if (Equals(editValue, value))
                    return;
                editValue = value;
                ShowDisplayText();
                OnEditValueChanged();
            }
        }

        /// <summary>Value before the user started typing.</summary>
        protected object OldEditValue { get; private set; }

        /// <summary>Turns typed text in EditValue into the value; by default through Properties.ParseEditValue.</summary>
        protected virtual void ParseEditorValue()
        {
            var e = new ConvertEditValueEventArgs(EditValue);
            Properties.RaiseParseEditValue(e);
            if (e.Handled)
                EditValue = e.Value;
        }

        /// <summary>Shows the display text of EditValue and repaints.</summary>
        protected virtual void UpdateDisplayText()
        {
            ShowDisplayText();
            Invalidate();
        }

        protected virtual void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
        {
        }

        private void ShowDisplayText()
        {
            string text = Properties.GetDisplayText(editValue);
            if (Text == text)
                return;
            settingText = true;
            Text = text;
            settingText = false;
        }

        /// <summary>Typed text is the value at once (as a string), until ParseEditorValue converts it.</summary>
        protected override void OnInnerTextChanged(object sender, EventArgs e)
        {
            if (!settingText)
            {
                if (!textTyped)
                    OldEditValue = editValue;
                textTyped = true;
                editValue = Text;
                OnEditValueChanged();
            }
            OnTextChanged(e);
        }

        /// <summary>Ends typing (the editor is left or Enter pressed): ParseEditorValue converts the typed text.</summary>
        internal void CommitText()
        {
            if (!textTyped)
                return;
            textTyped = false;
            ParseEditorValue();
        }

        protected internal override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            if (!Properties.EffectiveButtons.SequenceEqual(shownButtons))
                UpdateButtons();
            UpdateTextEditStyle();
            if (InnerEditor is TextBoxBase box)
                box.ReadOnly = Properties.ReadOnly;
        }

        /// <summary>Rectangle left of the buttons, where the value is shown.</summary>
        private Rectangle ContentRect
        {
            get
            {
                Rectangle rect = ClientRectangle;
                rect.Width -= buttonControls.Where(b => b.Visible).Sum(b => b.Width);
                rect.Inflate(-2, -2);
                return rect;
            }
        }

        private void UpdateButtons()
        {
            foreach (Button b in buttonControls)
            {
                Controls.Remove(b);
                b.Dispose();
            }
            buttonControls.Clear();
            shownButtons = Properties.EffectiveButtons.ToList();
            if (!ShowButtons)
                return;
            foreach (EditorButton editorButton in shownButtons)
            {
                var b = new Button
                {
                    Text = GlyphText(editorButton.Kind),
                    Dock = DockStyle.Right,
                    Width = 18,
                    TabStop = false,
                    FlatStyle = FlatStyle.Flat,
                };
                b.FlatAppearance.BorderSize = 0;
                b.Click += (s, e) => OnClickButton(new EditorButtonObjectInfoArgs(editorButton));
                buttonControls.Add(b);
                Controls.Add(b);
            }
            Invalidate();
        }

        private static string GlyphText(ButtonPredefines kind)
        {
            switch (kind)
            {
                case ButtonPredefines.Combo: return "\u25BE";
                case ButtonPredefines.Close: return "\u00D7";
                default: return "\u2026";
            }
        }

        private void UpdateTextEditStyle()
        {
            if (InnerEditor is TextBoxBase box)
                box.Visible = Properties.TextEditStyle == TextEditStyles.Standard;
            Invalidate();
        }

        /// <summary>Without a visible text box, the registered painter draws the value.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (InnerEditor.Visible)
                return;
            EditorClassInfo info = ClassInfo;
            var painter = info?.Painter ?? new ButtonEditPainter();
            var vi = (BaseControlViewInfo)Activator.CreateInstance(info?.ViewInfoType ?? typeof(ButtonEditViewInfo), this);
            vi.CalcViewInfo(ContentRect);
            using (var cache = new GraphicsCache(e.Graphics))
                painter.Draw(new ControlGraphicsInfoArgs(vi, cache, ClientRectangle));
        }
    }
}
