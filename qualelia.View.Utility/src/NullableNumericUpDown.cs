/*
 * Lets the spin box hold no value. Value is a nullable double kept in _value beside the base
 * decimal, and null is shown as empty text. Clearing the box sets Value to null, and typing a
 * number within Minimum..Maximum sets it, with bTyping keeping the typed text from being
 * rewritten. OnValueChanged copies the base value back, so spinning refreshes _value.
 */
using System;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    public class NullableNumericUpDown : NumericUpDown
    {
        private double? _value;
        public new double? Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                if (value.HasValue)
                {
                    base.Value = (decimal)value.Value;
                    if (!bTyping)
                        Text = Value.ToString();
                }
                else
                    Text = "";
            }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            _value = (double)base.Value;
            base.OnValueChanged(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            if (UserEdit)
            {
                string text = Text;
                if (string.IsNullOrEmpty(text))
                {
                    bTyping = true;
                    Value = null;
                    bTyping = false;
                }
                else
                {
                    double value;
                    if (double.TryParse(text, out value) && value >= (double)Minimum && value <= (double)Maximum)
                    {
                        bTyping = true;
                        Value = value;
                        bTyping = false;
                    }
                }
            }
        }

        private bool bTyping = false;
        /// <inheritdoc />
        protected override void UpdateEditText()
        {
            // While empty, base reformatting is skipped because it would write the retained base
            // decimal back into the blank box.
            if (bTyping || !_value.HasValue) return;
            base.UpdateEditText();
        }

        /// <inheritdoc />
        protected override void OnValidated(EventArgs e)
        {
            UpdateEditText();
            base.OnValidated(e);
        }
    }

}
