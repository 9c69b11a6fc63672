using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace qualelia.CaptureCAM.Utility.Domain
{
    /// <summary>
    /// A message shown under an input; an error message is shown in red.
    /// </summary>
    [TypeConverter(typeof(FeedbackConverter))]
    public class FeedbackMessage
    {
        public string Message { get; private set; }
        public bool IsError { get; private set; }

        public FeedbackMessage(string message, bool isError)
        {
            Message = message;
            IsError = isError;
        }

        public override string ToString()
        {
            return Message;
        }
    }

    /// <summary>
    /// Lets a FeedbackMessage be bound to a label's Text and ForeColor.
    /// </summary>
    public class FeedbackConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(Color);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var feedback = value as FeedbackMessage;
            if (destinationType == typeof(Color))
                return feedback != null && feedback.IsError ? Color.Red : SystemColors.ControlText;
            return feedback != null ? feedback.Message : string.Empty;
        }
    }
}
