/*
 * A dialog for editing a user string against a dictionary of keyed, per-culture texts. Setting
 * ViewHost3 fetches the dictionary service, and setting UserString then fills the key combo box.
 * It either selects the matching key or generates a new one, seeding every culture with the raw
 * text. Changing the selected key reloads the translation grid from the dictionary. OK writes the
 * grid back under the combo box text and yields a dictionary-backed UserString. The static-text
 * button yields a plain string, so ViewHost3 must be set before UserString because UpdateKeys
 * reads the dictionary.
 */
using qualelia.Client.View;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace qualelia.View.Utility.UserStrings.UI
{
    public partial class UserStringEditorDetail : Form
    {
        #region Constructor(s)
        public UserStringEditorDetail()
        {
            InitializeComponent();
        }
        #endregion

        #region Public properties
        public IViewHost3 ViewHost3
        {
            get { return this.viewHost3; }
            // A null host leaves the dictionary null through the null-conditional call.
            set
            {
                this.viewHost3 = value;
                this.userStringDictionary = viewHost3?.GetService<IUserStringDictionary>();
            }
        }

        public UserString UserString
        {
            get { return this.userString; }
            // The setter rebuilds the keys and translations at once, so the dictionary must
            // already be available.
            set
            {
                this.userString = value;
                UpdateKeys();
            }
        }
        #endregion

        #region Private fields
        private IViewHost3 viewHost3;
        private IUserStringDictionary userStringDictionary;
        /// <summary>
        /// Until the dialog closes with OK, this holds the caller's value. Afterwards it holds the
        /// result built by btOK_Click or btUseStaticText_Click.
        /// </summary>
        private UserString userString = new UserString(string.Empty, false);
        /// <summary>
        /// Each action replaces this list rather than editing it, and btOK_Click writes back
        /// whichever list is bound to the grid at that moment.
        /// </summary>
        private BindingList<Translation> translations = new BindingList<Translation>();
        private BindingList<string> keys;
        #endregion

        #region Private methods
        /// <summary>
        /// There are three cases. With UseDictionary set, Content already is a key. Otherwise an
        /// existing key whose text equals Content is reused. If neither applies, a fresh key is
        /// generated.
        /// </summary>
        private void UpdateKeys()
        {
            this.keys = new BindingList<string>(this.userStringDictionary.GetKeys().ToList());
            this.cbKeys.DataSource = this.keys;
            if (this.UserString.UseDictionary)
            {
                this.cbKeys.SelectedItem = this.UserString.Content;
                return;
            }

            string key = this.userStringDictionary.FindKeyForString(this.UserString.Content);
            if (!string.IsNullOrWhiteSpace(key))
            {
                this.cbKeys.Text = key;
                return;
            }
            
            CreateNewUserString();
        }

        private void cbKeys_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Builds one row for each culture code that the dictionary reports, each filled with
            // that culture's text for the selected key.
            string key = (string)this.cbKeys.SelectedItem;
            this.translations = new BindingList<Translation> ();
            foreach (string cultureCode in this.userStringDictionary.GetCultureCodes())
            {
                this.translations.Add(new Translation
                {
                    CultureCode = cultureCode,
                    CultureDisplayName = GetCultureDisplayName(cultureCode),
                    Text = this.userStringDictionary.GetString(cultureCode, key),
                });
            }
            this.gridTranslations.DataSource = this.translations;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // The key comes from the combo box text, so a generated key that is not yet in the
            // dictionary gets created here for every culture.
            string userStringKey = this.cbKeys.Text;
            foreach(var translation in this.translations)
            {
                this.userStringDictionary.UpdateString(translation.CultureCode, userStringKey, translation.Text);
            }
            this.userString = new UserString(this.cbKeys.Text, true);
            this.DialogResult = DialogResult.OK;
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btUseStaticText_Click(object sender, EventArgs e)
        {
            // Uses the culture-less GetString overload and stores its returned text, not the key,
            // with UseDictionary false.
            string key = this.cbKeys.Text;
            string localizedString = this.userStringDictionary.GetString(key);
            this.userString = new UserString(localizedString, false);
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Keeps only letters, upper-cased, and joins words with underscores. For example, "Hello,
        /// world 2x!" gives "HELLO_WORLD_X". The result is cut to 20 characters before any suffix
        /// is added, so a suffixed key can exceed 20.
        /// </summary>
        private string GenerateKey(string text)
        {
            IEnumerable<string> textParts = text
                .Split(' ')
                .Select(part => FilterAlpha(part))
                .Where(part => !string.IsNullOrWhiteSpace(part));
            string key = string.Join("_", textParts);
            ISet<string> keys = this.userStringDictionary.GetKeys();
            const int MAX_KEY_SIZE = 20;
            if (key.Length > MAX_KEY_SIZE)
                key = key.Substring(0, MAX_KEY_SIZE);
            string returnedKey = key;
            // The pre-increment makes the first retry end in "_2", then "_3", and so on.
            int suffix = 1;
            while (keys.Contains(returnedKey))
            {
                returnedKey = key + "_" + (++suffix);
            }
            return returnedKey;
        }

        /// <summary>
        /// Only the ASCII letters a–z and A–Z survive, upper-cased invariantly; digits, punctuation
        /// and accented letters such as é are dropped.
        /// </summary>
        private string FilterAlpha(string part)
        {
            StringBuilder filtered = new StringBuilder();
            foreach(char c in  part)
            {
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
                {
                    filtered.Append(char.ToUpperInvariant(c));
                }
            }
            return filtered.ToString();
        }

        private void CreateNewUserString()
        {
            string generatedKey = GenerateKey(this.UserString.Content);
            // The key is added only to the bound combo box list. The dictionary gets it only when
            // OK is pressed.
            this.keys.Add(generatedKey);
            this.cbKeys.Text = generatedKey;
            this.translations = new BindingList<Translation>();
            // Every culture starts with the untranslated Content as its text.
            foreach (string cultureCode in this.userStringDictionary.GetCultureCodes())
            {
                this.translations.Add(new Translation
                {
                    CultureCode = cultureCode,
                    CultureDisplayName = GetCultureDisplayName(cultureCode),
                    Text = this.UserString.Content,
                });
            }
            this.gridTranslations.DataSource = this.translations;
        }

        /// <summary>
        /// Culture codes that .NET cannot resolve are shown as the raw code instead of failing.
        /// </summary>
        private static string GetCultureDisplayName(string cultureCode)
        {
            string result;
            try
            {
                result = CultureInfo.GetCultureInfo(cultureCode).DisplayName;
            }
            catch (CultureNotFoundException)
            {
                result = cultureCode;
            }
            return result;
        }

        /// <summary>
        /// One grid row: CultureDisplayName feeds the read-only language column, Text feeds the
        /// editable column, and CultureCode is kept for writing back.
        /// </summary>
        private class Translation
        {
            public string CultureCode { get; set; }
            public string CultureDisplayName { get; set; }
            public string Text { get; set; }
        }
        #endregion
    }
}
