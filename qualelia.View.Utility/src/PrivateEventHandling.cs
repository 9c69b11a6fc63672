/*
 * Declares a callback signature taking a sender and FieldChangedEventArgs.
 */
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    public delegate void FieldChangedHandler(object sender, FieldChangedEventArgs e);
}
