/*
 * A password box that keeps the real password in a field and, when the password is set from code,
 * shows only a run of spaces in the inner text box. A guard flag stops that placeholder write from
 * counting as user input. User typing raises FilterPassword, then replaces the stored password and
 * raises PasswordChanged if the text differs. Text forwards to Password.
 */
using System;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    public partial class PasswordEdit : UserControl
    {
        string password;

        /// <summary>
        /// True only while the Password setter writes the placeholder, so tbPass_TextChanged
        /// ignores that change.
        /// </summary>
        bool bIgnoreTextChanged;

        public PasswordEdit()
        {
            InitializeComponent();
            Password = string.Empty;
            ShowPassword = false;
        }
        public static PasswordEdit ReplaceControl(Control ctrl)
        {
            return ReplaceUtil.ReplaceControl(ctrl, new PasswordEdit());
        }

        public override string Text
        {
            get { return Password; }
            set { Password = value; }
        }

        public string Password
        {
            get { return password; }
            set
            {
                password = value ?? string.Empty;
                bIgnoreTextChanged = true;
                // Any non-empty password shows the same six spaces whatever its length; an empty
                // password leaves the box empty.
                tbPass.Text = password.Length > 0 ? "      " : string.Empty;
                bIgnoreTextChanged = false;
            }
        }

        public bool ReadOnly
        {
            get { return !tbPass.Enabled; }
            set { tbPass.Enabled = !value; }
        }

        public string Tooltip { get; set; }

        public TextBox MainControl
        {
            get { return tbPass; }
        }

        public bool ShowPassword
        {
            get { return !tbPass.UseSystemPasswordChar; }
            set { tbPass.UseSystemPasswordChar = !value; }
        }

        public event EventHandler FilterPassword;
        public event EventHandler PasswordChanged;

        private void tbPass_TextChanged(object sender, EventArgs e)
        {
            if (bIgnoreTextChanged) return;

            // Raised with the inner text box as sender before the comparison, so handlers can
            // change its text first.
            FilterPassword?.Invoke(tbPass, EventArgs.Empty);

            if (password == tbPass.Text) return;

            this.password = tbPass.Text;

            PasswordChanged?.Invoke(this, EventArgs.Empty);
        }

        private void tbPass_MouseEnter(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Tooltip))
            {
                // Appears one pixel below the text box's bottom edge and stays for 10000
                // milliseconds.
                this.toolTip1.Show(Tooltip, tbPass, 0, tbPass.Height + 1, 10000);
            }
        }

        private void tbPass_MouseLeave(object sender, EventArgs e)
        {
            this.toolTip1.Hide(tbPass);
        }
    }
}
