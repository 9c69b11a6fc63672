using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    /// <summary>
    /// Edits a value of any type through its TypeConverter: typed text, or a pick from the
    /// converter's standard values in a drop-down list (with the type's UITypeEditor preview).
    /// </summary>
    public class GenericValueEditor : UserControl
    {
        private readonly TypeConverter converter;
        private readonly TextBox text;
        private readonly Button dropButton;
        private readonly ToolStripDropDown dropDown;
        private readonly StandardValuesListBox list;
        private object value;
        /// <summary>
        /// Tells whether the type's UITypeEditor can paint a preview of a value.
        /// </summary>
        internal readonly bool paintValueSupported;

        public GenericValueEditor(Type type)
        {
            EditedType = type;
            converter = TypeDescriptor.GetConverter(type);
            Editor = TypeDescriptor.GetEditor(type, typeof(UITypeEditor)) as UITypeEditor;
            paintValueSupported = Editor != null && Editor.GetPaintValueSupported();
            // Value types start at their default, for example 0 for int, and reference types at
            // null, so the box shows the converter's text for that value.
            value = type.IsValueType ? Activator.CreateInstance(type) : null;

            text = new TextBox { Dock = DockStyle.Fill };
            text.Validating += Text_Validating;
            Controls.Add(text);

            if (converter.GetStandardValuesSupported())
            {
                // With exclusive standard values the text is read-only, so only a pick from the
                // list can change the value.
                text.ReadOnly = converter.GetStandardValuesExclusive();
                dropButton = new Button { Dock = DockStyle.Right, Width = 20, Text = "▾" };
                dropButton.Click += (s, e) => ShowList();
                Controls.Add(dropButton);
                // The list and the drop-down exist only when the converter has standard values;
                // only the drop button calls ShowList.
                list = new StandardValuesListBox(this) { Size = new Size(200, 150) };
                foreach (object v in converter.GetStandardValues())
                    list.Items.Add(v);
                // A click that selects no item just closes the list.
                list.Click += (s, e) => { if (list.SelectedItem != null) Value = list.SelectedItem; dropDown.Close(); };
                dropDown = new ToolStripDropDown { Padding = Padding.Empty };
                dropDown.Items.Add(new ToolStripControlHost(list) { Margin = Padding.Empty, Padding = Padding.Empty });
            }
            Height = text.PreferredHeight;
            UpdateText();
        }

        public Type EditedType { get; }

        public UITypeEditor Editor { get; }

        /// <summary>Standard values show only the editor's preview, no text.</summary>
        public bool ShowPreviewOnly { get; set; }

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                UpdateText();
            }
        }

        public string GetValueAsText(object item)
        {
            return converter.ConvertToString(null, CultureInfo.CurrentCulture, item);
        }

        private void UpdateText()
        {
            text.Text = GetValueAsText(value);
        }

        private void ShowList()
        {
            list.SelectedItem = value;
            // The list is never narrower than the editor and never shrinks once widened.
            list.Width = Math.Max(Width, list.Width);
            dropDown.Show(this, new Point(0, Height));
        }

        private void Text_Validating(object sender, CancelEventArgs e)
        {
            try
            {
                // Validation never cancels: bad text keeps the previous value, and the box is
                // rewritten from that value below.
                value = converter.ConvertFromString(null, CultureInfo.CurrentCulture, text.Text);
            }
            catch (Exception)
            {
                // Text the type cannot take is dropped; the box shows the value again.
            }
            UpdateText();
        }
    }
}
