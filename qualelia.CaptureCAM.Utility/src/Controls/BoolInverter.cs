using System;
using System.ComponentModel;
using System.Globalization;

namespace qualelia.CaptureCAM.Utility.Controls
{
    /// <summary>
    /// Class to invert <see cref="bool"/>s
    /// </summary>
    public class BoolInverter : TypeConverter
    {
        /// <summary>
        /// Can the <see cref="Boolean"/> be converted from the specified destination type?
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="sourceType">The source type.</param>
        /// <returns>
        /// <c>True</c> if the conversion can be done, else <c>false</c>
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only bool is accepted as a source, so binding or designer code will not offer other
            // types.
            return sourceType == typeof (bool);
        }

        /// <summary>
        /// Can the <see cref="Boolean"/> be converted to the specified destination type?
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="destinationType">The destination type.</param>
        /// <returns>
        /// <c>True</c> if the conversion can be done, else <c>false</c>
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof (bool);
        }

        /// <summary>
        /// Converts the specified value from the specified destination <see cref="Boolean"/> into an inverse <see cref="Boolean"/>
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The converted value
        /// </returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // ConvertFrom falls back to true and ConvertTo to false when the input is null or
            // unparsable, so the two directions disagree on bad input.
            return Invert(value, true);
        }

        /// <summary>
        /// Converts the <see cref="T:System.Object"/> to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value.</param>
        /// <param name="destinationType">Destination Type.</param>
        /// <returns>
        /// The converted value
        /// </returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The destination type is not checked here; the result is always a bool whatever type
            // was asked for.
            return Invert(value, false);
        }

        /// <summary>
        /// Inverts the specified value from a <see cref="bool"/> to an inverse <see cref="bool"/>
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="defaultValue">if set to <c>true</c> [default value].</param>
        /// <returns>
        /// The inverted value
        /// </returns>
        private bool Invert(object value, bool defaultValue)
        {
            // A null value yields the caller's default without inversion.
            if (value == null)
                return defaultValue;

            bool b;
            // Parsing the string form accepts both a boxed bool and text such as "True" or
            // "false", case-insensitive; "1" or "yes" fail and yield the default.
            if (!bool.TryParse(value.ToString(), out b))
                return defaultValue;
            // Example: true gives false, "False" gives true.
            return !b;
        }
    }
}
