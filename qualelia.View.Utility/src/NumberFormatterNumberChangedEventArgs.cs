/*
 * Event arguments that carry a single settable integer value for a number-changed event.
 */
using System;

namespace qualelia.View.Utility
{
    public class NumberFormatterNumberChangedEventArgs : EventArgs
    {
        public int Value { get; set; }

        public NumberFormatterNumberChangedEventArgs(int value)
        {
            this.Value = value;
        }
    }
}
