using System;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    /// <summary>
    /// NumericUpDown with helpers that set the value limited
    /// to the Minimum and Maximum range.
    /// </summary>
    public class ExtendedNumericUpDown : NumericUpDown
    {
        /// <summary>
        /// Makes sure that a given value is within the max and min value limits
        /// </summary>
        /// <param name="newValue">The value to be inspected</param>
        /// <returns>The limited value</returns>
        public decimal LimitValue(decimal newValue)
        {
            // Minimum is checked first, so if Minimum were above Maximum the result would end up
            // as Maximum.
            if (newValue < Minimum)
                newValue = Minimum;
            if (newValue > Maximum)
                newValue = Maximum;
            return newValue;
        }

        /// <summary>
        /// Set the value of the NumericUpDown and limits it to max and min.
        /// </summary>
        /// <param name="newValue">The new value to be inserted</param>
        public void SetValue(decimal newValue)
        {
            // Clamping first avoids the ArgumentOutOfRangeException that NumericUpDown.Value
            // throws for values outside the range.
            Value = LimitValue(newValue);
        }

        /// <summary>
        /// Set the value of the NumericUpDown and limits it to max and min.
        /// </summary>
        /// <param name="newValue">The new value to be inserted</param>
        public void SetValue(int newValue)
        {
            decimal dValue = Convert.ToDecimal(newValue);
            Value = LimitValue(dValue);
        }

        /// <summary>
        /// Set the value of the NumericUpDown and limits it to max and min.
        /// </summary>
        /// <param name="newValue">The new value to be inserted</param>
        public void SetValue(double newValue)
        {
            // Convert.ToDecimal throws OverflowException for NaN, infinity or magnitudes beyond
            // decimal, before any clamping happens.
            decimal dValue = Convert.ToDecimal(newValue);
            Value = LimitValue(dValue);
        }
    }
}
