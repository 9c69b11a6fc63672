using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using qualelia.Client.Data;
using qualelia.Client.View;

namespace qualelia.Examples
{
    /// <summary>
    /// The host's part, and no more: hands the library its services. The user strings live in
    /// memory; there are no channels, so the host has no channel tree and no data provider.
    /// </summary>
    public class ExampleHost : IViewHost3
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public ExampleHost()
        {
            var dictionary = new UserStringDictionary();
            dictionary.AddCulture("en", null);
            dictionary.UpdateString("en", "Title", "Title");
            dictionary.UpdateString("en", "Speed", "Speed");
            dictionary.AddCulture("de", "en");
            dictionary.UpdateString("de", "Title", "Titel");
            dictionary.UpdateString("de", "Speed", "Geschwindigkeit");
            services[typeof(IUserStringDictionary)] = dictionary;
            services[typeof(ILanguageManager)] = new LanguageManager();
        }

        public object GetService(Type serviceType) => services.TryGetValue(serviceType, out var s) ? s : null;

        public IDataProvider DataProvider => null;

        public IChannelTree CreateChannelTree() => throw new NotSupportedException("The example host has no channels.");

        public string GetChannelIdFromClipboard(IDataObject dataObject) => null;
    }

    /// <summary>Translations of user strings, per culture code.</summary>
    public class UserStringDictionary : IUserStringDictionary
    {
        private readonly Dictionary<string, Dictionary<string, string>> cultures = new Dictionary<string, Dictionary<string, string>>();

        public ISet<string> GetKeys() => new SortedSet<string>(cultures.Values.SelectMany(c => c.Keys));

        public List<string> GetCultureCodes() => cultures.Keys.ToList();

        public string GetString(string key)
        {
            return GetString(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, key) ?? GetString("en", key) ?? key;
        }

        public string GetString(string cultureCode, string key)
        {
            return cultures.TryGetValue(cultureCode, out var c) && c.TryGetValue(key, out var text) ? text : null;
        }

        public string FindKeyForString(string text) => GetKeys().Contains(text) ? text : null;

        public void UpdateString(string cultureCode, string key, string text) => cultures[cultureCode][key] = text;

        public void RemoveString(string cultureCode, string key) => cultures[cultureCode].Remove(key);

        public void AddCulture(string cultureCode, string fallbackCultureCode) => cultures[cultureCode] = new Dictionary<string, string>();

        public void RemoveCulture(string cultureCode) => cultures.Remove(cultureCode);
    }

    public class LanguageManager : ILanguageManager
    {
        public IEnumerable<CultureInfo> GetMostCommonCultures()
        {
            return new[] { "en", "de", "fr", "es", "it", "zh", "ja" }.Select(CultureInfo.GetCultureInfoByIetfLanguageTag);
        }
    }
}
