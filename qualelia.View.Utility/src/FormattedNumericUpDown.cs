using System;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

namespace qualelia.View.Utility
{
    /// <summary>
    /// New implementation of NumericUpDown from System.Windows.Forms.
    /// Value can be presented in scientific, decimal or mixed notation.
    /// </summary>
    public class FormattedNumericUpDown: ExtendedNumericUpDown
    {
        /// <summary>
        /// Notation standards for presentation of number
        /// </summary>
        public enum NotationType
        {
            Decimal,
            Scientific,
            Best
        }

        private NotationType notation;

        /// <summary>
        /// Captured once for the whole type from the thread that first touches the class, so later
        /// culture changes on other threads are not seen.
        /// </summary>
        private static NumberFormatInfo nfi = Thread.CurrentThread.CurrentCulture.NumberFormat;

        /// <summary>
        /// Number presentation notation
        /// </summary>
        public NotationType Notation
        {
            get { return notation; }
            set
            {
                notation = value;

                UpdateEditText();
            }
        }

        /// <summary>
        /// FormattedNumericUpDown class constructor that
        /// initializes notation type
        /// </summary>
        public FormattedNumericUpDown()
        {
            notation = NotationType.Best;
        }

        /// <summary>
        /// Sets or retrieves the text for the spinner control to display
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Every assignment is ignored and the text is rebuilt from Value, unless
                // Hexadecimal is set, in which case the given text is kept.
                base.Text = (Hexadecimal) ?
                    value :
                    Format(Value, notation);
            }
        }
        
        /// <summary>
        /// Converting value to decimal format presentation
        /// </summary>
        /// <param name="value">Current NumericUpDown value</param>
        /// <returns>decimal format string</returns>
        public static string FormatToDecimalNotation(decimal value)
        {
            // Converting value to number with the culture's decimal separator
            string str = value.ToString();

            // Removing unnecessary zeros
            if (str.Contains(nfi.NumberDecimalSeparator))
            {
                // Only runs when a separator is present, so integer zeros such as those in 1200
                // are never trimmed; 12.500 becomes 12.5.
                str = str.TrimEnd(new char[] { '0' });

                // Remove decimal separator if all zeros are removed
                if (str.EndsWith(nfi.NumberDecimalSeparator))
                    str = str.Remove(str.Length - 1);
            }

            return str;
        }

        /// <summary>
        /// Converting value to scientific format presentation
        /// </summary>
        /// <param name="value">Current NumericUpDown value</param>
        /// <returns>scientific format string</returns>
        public static string FormatToScientificNotation(decimal value)
        {
            // Converting value to number with the culture's decimal separator
            // and e as exponent separator. Format "e27" indicates presentation
            // with 27 digits after the decimal point.
            string str = value.ToString("e27");

            // Mantisse string
            string mantisse = str.Substring(0, str.IndexOf('e'));
            // Removing unnecessary zeros from mantisse
            mantisse = mantisse.TrimEnd(new char[] { '0' });
            // Remove decimal separator if all zeros are removed
            if (mantisse.EndsWith(nfi.NumberDecimalSeparator))
                mantisse = mantisse.Remove(mantisse.Length - 1);

            // Exponent part
            string exponent = str.Substring(str.IndexOf('e') + 1);
            // Removing second character from exponent if it is 0
            exponent = (exponent[1] == '0') ? exponent.Remove(1, 1) : exponent;

            // Combining mantise and exponent
            return mantisse + "e" + exponent;
        }

        /// <summary>
        /// Converting value to best presentation based on application
        /// requests (scientific or decimal notation)
        /// </summary>
        /// <param name="value">Current NumericUpDown value</param>
        /// <returns>scientific or decimal format string</returns>
        public static string FormatToBestNotation(decimal value)
        {
            decimal dAbs = Math.Abs(value);

            // Values of one million or more, or nonzero values below 0.00001, use scientific form;
            // 1234567 gives 1.234567e+6, 0.5 stays 0.5, and zero stays decimal.
            if ((dAbs < 0.00001m && dAbs != 0) || (dAbs >= 1000000))
                return FormatToScientificNotation(value);
            else
                return FormatToDecimalNotation(value);
        }

        /// <summary>
        /// Numeric value conversion into string based on given notation
        /// style.
        /// </summary>
        /// <param name="value">Inserted decimal number</param>
        /// <param name="notation">Numeric notation style</param>
        /// <returns>String value of inserted decimal number</returns>
        public static string Format(decimal value, NotationType notation)
        {
            if (notation == NotationType.Decimal)
                return FormatToDecimalNotation(value);

            if (notation == NotationType.Scientific)
                return FormatToScientificNotation(value);

            return FormatToBestNotation(value);
        }
   
        /// <summary>
        /// Returns false instead of throwing, so bad text leaves the current Value untouched.
        /// </summary>
        private static bool Parse(string s, out decimal newValue)
        {
            newValue = 0;
            bool valid = true;
            try
            {
                // NumberStyles.Any accepts exponents, thousands separators and currency symbols,
                // so the scientific text this control shows can be read back.
                newValue = Decimal.Parse(s, NumberStyles.Any, nfi);                
            }
            catch
            {
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Parse contents of edit control and limit it to Maximum and Minimum range
        /// </summary>
        private void TryParse()
        {
            // The out value is read only when parsing succeeds, and then it is clamped, so text
            // outside the range snaps to the nearest limit instead of being rejected.
            decimal newValue = 0; // It is important to init to a valid value!
            if (Parse(this.Text, out newValue))
            {
                if (newValue < this.Minimum)
                    this.Value = this.Minimum;
                else if (newValue > this.Maximum)
                    this.Value = this.Maximum;
                else
                    this.Value = newValue;
            }
        }

        /// <inheritdoc />
        protected override void OnTextBoxKeyDown(object source, KeyEventArgs e)
        {
            // Parses before the base handler sees Return, so the value is committed and clamped
            // from the typed text.
            if (e.KeyCode == Keys.Return && this.UserEdit)
                TryParse();

            base.OnTextBoxKeyDown(source, e);
        }

        /// <inheritdoc />
        protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
        {
            // Let the exponent character through unfiltered unless decimal notation is used
            if (notation == NotationType.Decimal || e.KeyChar != 'e')
            {
                // Skipping the base handler for 'e' stops NumericUpDown from rejecting the
                // exponent character as non-numeric.
                base.OnTextBoxKeyPress(source, e);
            }
        }

        /// <inheritdoc />
        protected override void OnLostFocus(EventArgs e)
        {
            TryParse();
            base.OnLostFocus(e);
        }

        /// <inheritdoc />
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            // While typing, only text that parses and falls within the range is applied, so
            // partial input such as "-" leaves Value alone.
            if (this.UserEdit)
            {
                decimal value;
                // Uses the current culture without exponent support, so scientific text is applied
                // only by TryParse on Return or focus loss.
                if (decimal.TryParse(Text, out value))
                {
                    if (value >= Minimum && value <= Maximum)
                    {
                        // The flag stops the Value setter from reformatting the text and moving
                        // the caret while the user is still typing.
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
            if (bTyping) return;
            base.UpdateEditText();
        }

        /// <inheritdoc />
        protected override void OnValidated(EventArgs e)
        {
            // Reformats once after validation, since updates made during typing left the text as
            // it was typed.
            UpdateEditText();
            base.OnValidated(e);
        }
    }
}
