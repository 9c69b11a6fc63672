/*
 * Returns a dictionary-backed UserStringCombobox bound to the host when bUseDictionary is set,
 * otherwise a plain UserStringTextBox.
 */
namespace qualelia.View.Utility
{
    public static class UserStringControlGenerator 
    {
        public static System.Windows.Forms.Control GenerateUserStringControl(
            qualelia.Client.View.IViewHost3 host, bool bUseDictionary)
        {
            if (bUseDictionary)
                return new UserStringCombobox(host);
            else
                return new UserStringTextBox();
        }
    }
}
