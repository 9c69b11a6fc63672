/*
 * Holds user text plus a flag saying whether that text is a dictionary key, and stores it in XML
 * or profiler sections. When the flag is set, the host's IUserStringDictionary service translates
 * the key. UserStringWrapper pairs a UserString with a host so a list control can show it through
 * ToString, labelling keyed entries with their key and plain entries with the custom label.
 * QPanelDictionaryUserString always shows the edit label there, and ExtractNormalUserString turns
 * it back into a plain UserString.
 */
using qualelia.Client.View;
using System.Xml;
using qualelia.Client;
using qualelia.Client.View;
using qualelia.Utilities.Interfaces;

namespace qualelia.View.Utility.UserStrings.UI
{
    #region UserString

    public class UserString
    {
        public UserString(UserString userString)
            : this(userString.Content, userString.UseDictionary)
        {
        }

        public UserString(string content, bool useDictionary)
        {
            Content = content;
            UseDictionary = useDictionary;
        }

        public static UserString FromString(string content)
        {
            return new UserString(content, false);
        }

        public string Content { get; set; }

        public bool UseDictionary { get; set; }

        public void LoadFromXml(XmlNode xmlIn)
        {
            // The flag is cleared first, so a node without the attribute, or with any value but
            // "1", loads as plain text. A null node, or one with no attributes, returns here and
            // leaves Content as it was.
            UseDictionary = false;

            if (xmlIn?.Attributes == null)
                return;

            foreach (XmlAttribute attribute in xmlIn.Attributes)
            {
                if (attribute.Name == "UseDictionary")
                    UseDictionary = attribute.Value == "1";
            }
            Content = xmlIn.InnerText;
        }

        public void SaveToXml(XmlWriter xmlTextWriter, string name)
        {
            xmlTextWriter.WriteStartElement(name);
            xmlTextWriter.WriteAttributeString("UseDictionary", UseDictionary ? "1" : "0");
            xmlTextWriter.WriteString(Content);
            xmlTextWriter.WriteEndElement();
        }

        public void SaveToRegistry(IProfiler profiler, string registrySection)
        {
            profiler.WriteProfileBool(registrySection, "UseDictionary", UseDictionary);
            profiler.WriteProfileString(registrySection, "Content", Content);
        }

        public void LoadFromRegistry(IProfiler profiler, string registrySection)
        {
            // The current values are passed as defaults, so a section lacking an entry leaves that
            // property unchanged.
            UseDictionary = profiler.ReadProfileBool(registrySection, "UseDictionary", UseDictionary);
            Content = profiler.ReadProfileString(registrySection, "Content", Content);
        }

        public string Resolve(IViewHost3 viewHost3)
        {
            if (!UseDictionary)
                return Content;

            // Only keyed strings reach this lookup, and Content is used as the key.
            var translationSource = viewHost3.GetService<IUserStringDictionary>();
            return translationSource.GetString(Content);
        }

        public override bool Equals(object obj)
        {
            var other = obj as UserString;
            return other != null && UseDictionary == other.UseDictionary && Content == other.Content;
        }

        public override int GetHashCode()
        {
            return Content.GetHashCode();
        }

        public override string ToString()
        {
            if (!UseDictionary)
                return Content;

            // Keys are marked with double brackets; for example, key Title with the flag set gives
            // [[Title]].
            return "[[" + Content + "]]";
        }

        public string GetDisplayString(IViewHost3 host)
        {
            var displayString = string.Empty;
            // Plain text is returned as is. A keyed string is translated only when a host is
            // given; otherwise the result stays empty rather than showing the key.
            if (!UseDictionary)
            {
                displayString = Content;
            }
            else if (host != null)
            {
                displayString = Resolve(host);
            }
            return displayString;
        }

        public UserString Clone()
        {
            return new UserString(Content, UseDictionary);
        }
    }
    #endregion

    #region UserStringWrapper

    public class UserStringWrapper
    {
        protected IViewHost3 host;

        /// <summary>
        /// Read from resources when the type is initialised and shared by every wrapper.
        /// </summary>
        public static string CustomResourcesString = Properties.Resources.UserStringWrapper_Custom;
        public static string EditResourcesString = Properties.Resources.UserStringWrapper_EditString;
        public UserString UserString;

        public UserStringWrapper(UserString userString, IViewHost3 host)
        {
            UserString = userString;
            this.host = host;
        }

        public override string ToString()
        {
            return ToStringForDropdown(UserString, host);
        }

        public static string ToStringForDropdown(UserString userString, IViewHost3 host)
        {
            // The type test is false for null, so null needs its own check; both cases show the
            // edit label.
            if (userString is QPanelDictionaryUserString || userString == null)
                return EditResourcesString;

            if (userString.UseDictionary)
            {
                var key = userString.Content;
                var translationSource = host.GetService<IUserStringDictionary>();
                // Without a dictionary service, only the key is shown.
                if (translationSource == null)
                    return key;
                var translation = translationSource.GetString(userString.Content);

                // For example, key Speed with translation Velocity gives "Speed: Velocity"; an
                // empty translation is replaced by the placeholder from ValidateCustomString.
                return key + ": " + ValidateCustomString(translation);
            }

            return CustomResourcesString + ": " + ValidateCustomString(userString.Content);
        }

        public static string ValidateCustomString(string str)
        {
            // Null or empty text becomes the Empty resource in angle brackets, so the entry is
            // never blank.
            if (string.IsNullOrEmpty(str))
                return "<" + Properties.Resources.Empty + ">";

            return str;
        }
    }
    #endregion

    public class QPanelDictionaryUserString : UserString
    {
        public QPanelDictionaryUserString(string content, bool useDictionary)
            : base(content, useDictionary)
        {
        }

        public override string ToString()
        {
            return UserStringWrapper.EditResourcesString;
        }

        /// <summary>
        /// The copy is a base UserString, so it no longer takes the edit-label path in
        /// ToStringForDropdown.
        /// </summary>
        public UserString ExtractNormalUserString()
        {
            return new UserString(Content, UseDictionary);
        }
    }
}
