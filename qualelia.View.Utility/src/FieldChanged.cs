/*
 * Declares the handler signature for events that carry a sender and a FieldChangedEventArgs.
 */
namespace qualelia.View.Utility
{
    public delegate void FieldChangedEventHandler(object sender, FieldChangedEventArgs e);
}
