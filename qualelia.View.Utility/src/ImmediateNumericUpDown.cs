/*
 * Commits typed text to Value on each change instead of waiting for focus loss, but only when the
 * text parses as a decimal within Minimum..Maximum. The bTyping flag stops UpdateEditText from
 * rewriting the box while that assignment runs, leaving the typed text as entered until
 * OnValidated reformats it.
 */
using System;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    public class ImmediateNumericUpDown : ExtendedNumericUpDown
    {
        private bool bTyping = false;
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            if (this.UserEdit)
            {
                decimal value;
                if (decimal.TryParse(Text, out value))
                {
                    if (value >= Minimum && value <= Maximum)
                    {
                        bTyping = true;
                        Value = value;
                        bTyping = false;
                    }
                }
            }
        }

        protected override void UpdateEditText()
        {
            if (bTyping) return;
            base.UpdateEditText();
        }

        protected override void OnValidated(EventArgs e)
        {
            UpdateEditText();
            base.OnValidated(e);
        }
    }
}
