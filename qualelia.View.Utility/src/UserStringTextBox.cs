/*
 * Text box that exposes its text as a UserString. Reading builds a new non-dictionary UserString
 * from the current Text. Setting shows the value's Content, or empty text for null.
 */
using System;
using System.Windows.Forms;
using qualelia.View.Utility.UserStrings.UI;

namespace qualelia.View.Utility
{
    /// <summary>Implements a textbox that can show the user string.
    public class UserStringTextBox : TextBox, IUserStringControl
    {
        public UserStringTextBox()
            : base()
        {
        }

        public UserString UserString
        {
            get
            {
                return new UserString(this.Text, false);
            }
            set
            {
                if (value != null)
                    this.Text = value.Content;
                else
                    this.Text = String.Empty;
            }
        }
    }    
}
