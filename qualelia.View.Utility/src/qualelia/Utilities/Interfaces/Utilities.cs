using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using Microsoft.Win32;

namespace qualelia.Utilities.Interfaces
{
    /// <summary>A store of named values in sections (registry subkeys) below one base key.</summary>
    public interface IProfiler
    {
        void WriteProfileInt(string section, string entry, int val);
        void WriteProfileBool(string section, string entry, bool val);
        void WriteProfileColor(string section, string entry, Color cl);
        void WriteProfileString(string section, string entry, string val);
        void WriteProfileDouble(string section, string entry, double val);
        void WriteProfileMultiString(string section, string entry, string[] val);
        int ReadProfileInt(string section, string entry, int defaultVal);
        bool ReadProfileBool(string section, string entry, bool defaultVal);
        Color ReadProfileColor(string section, string entry, Color defCl);
        string ReadProfileString(string section, string entry, string defaultVal);
        double ReadProfileDouble(string section, string entry, double defaultVal);
        string[] ReadProfileMultiString(string section, string entry);
        string[] GetValueNames(string section);
        void Delete(string section);
        void DeleteValue(string section, string entry);
    }
}

namespace qualelia.Utilities
{
    using qualelia.Utilities.Interfaces;

    /// <summary>
    /// Values in the registry below baseKey (HKEY_CURRENT_USER, or HKEY_LOCAL_MACHINE when
    /// localMachine is set); a section is a subkey of it, an entry a value.
    /// </summary>
    public class Profiler : IProfiler
    {
        private readonly RegistryKey root;
        private readonly string baseKey;

        public Profiler(string baseKey, bool localMachine)
        {
            this.baseKey = baseKey;
            root = localMachine ? Registry.LocalMachine : Registry.CurrentUser;
        }

        private string KeyName(string section)
        {
            return string.IsNullOrEmpty(section) ? baseKey : baseKey + "\\" + section;
        }

        private void Write(string section, string entry, object val, RegistryValueKind kind)
        {
            using (var key = root.CreateSubKey(KeyName(section)))
                key.SetValue(entry, val, kind);
        }

        private object Read(string section, string entry)
        {
            using (var key = root.OpenSubKey(KeyName(section)))
                return key?.GetValue(entry);
        }

        private string ReadString(string section, string entry)
        {
            return Read(section, entry)?.ToString();
        }

        public void WriteProfileInt(string entry, int val) => WriteProfileInt(null, entry, val);
        public void WriteProfileInt(string section, string entry, int val) => Write(section, entry, val, RegistryValueKind.DWord);
        public void WriteProfileUInt64(string section, string entry, ulong val) => Write(section, entry, unchecked((long)val), RegistryValueKind.QWord);
        public void WriteProfileBool(string section, string entry, bool val) => WriteProfileInt(section, entry, val ? 1 : 0);
        public void WriteProfileColor(string section, string entry, Color cl) => WriteProfileInt(section, entry, cl.ToArgb());
        public void WriteProfileFont(string section, string entry, Font f) => WriteProfileString(section, entry, new FontConverter().ConvertToInvariantString(f));
        public void WriteProfileSize(string section, string entry, Size s) => WriteProfileString(section, entry, new SizeConverter().ConvertToInvariantString(s));
        public void WriteProfileString(string section, string entry, string val) => Write(section, entry, val ?? string.Empty, RegistryValueKind.String);
        public void WriteProfileMultiString(string section, string entry, string[] val) => Write(section, entry, val, RegistryValueKind.MultiString);
        public void WriteProfileDouble(string section, string entry, double val) => WriteProfileString(section, entry, val.ToString("R", CultureInfo.InvariantCulture));
        public void WriteProfileObject(string entry, object val) => WriteProfileObject(null, entry, val);

        public void WriteProfileObject(string section, string entry, object val)
        {
            using (var ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, val);
                Write(section, entry, ms.ToArray(), RegistryValueKind.Binary);
            }
        }

        public int ReadProfileInt(string entry, int defaultVal) => ReadProfileInt(null, entry, defaultVal);

        public int ReadProfileInt(string section, string entry, int defaultVal)
        {
            var o = Read(section, entry);
            return o is int i ? i : int.TryParse(o?.ToString(), out i) ? i : defaultVal;
        }

        public ulong ReadProfileUInt64(string entry, ulong defaultVal) => ReadProfileUInt64(null, entry, defaultVal);

        public ulong ReadProfileUInt64(string section, string entry, ulong defaultVal)
        {
            var o = Read(section, entry);
            return o is long l ? unchecked((ulong)l) : ulong.TryParse(o?.ToString(), out var u) ? u : defaultVal;
        }

        public bool ReadProfileBool(string section, string entry, bool defaultVal) => ReadProfileInt(section, entry, defaultVal ? 1 : 0) != 0;
        public Color ReadProfileColor(string section, string entry, Color defCl) => Read(section, entry) == null ? defCl : Color.FromArgb(ReadProfileInt(section, entry, defCl.ToArgb()));

        public Font ReadProfileFont(string section, string entry, Font defFont)
        {
            var s = ReadString(section, entry);
            return s == null ? defFont : (Font)new FontConverter().ConvertFromInvariantString(s);
        }

        public Size ReadProfileSize(string section, string entry, Size defSize)
        {
            var s = ReadString(section, entry);
            return s == null ? defSize : (Size)new SizeConverter().ConvertFromInvariantString(s);
        }

        public string ReadProfileString(string section, string entry, string defaultVal) => ReadString(section, entry) ?? defaultVal;
        public string[] ReadProfileMultiString(string section, string entry) => Read(section, entry) as string[] ?? new string[0];

        public double ReadProfileDouble(string section, string entry, double defaultVal)
        {
            return double.TryParse(ReadString(section, entry), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : defaultVal;
        }

        public object ReadProfileObject(string entry, object defaultVal) => ReadProfileObject(null, entry, defaultVal);

        public object ReadProfileObject(string section, string entry, object defaultVal)
        {
            if (!(Read(section, entry) is byte[] data))
                return defaultVal;
            using (var ms = new MemoryStream(data))
                return new BinaryFormatter().Deserialize(ms);
        }

        public string[] GetValueNames(string section)
        {
            using (var key = root.OpenSubKey(KeyName(section)))
                return key?.GetValueNames() ?? new string[0];
        }

        public void Delete(string section)
        {
            root.DeleteSubKeyTree(KeyName(section), false);
        }

        public void DeleteValue(string section, string entry)
        {
            using (var key = root.OpenSubKey(KeyName(section), true))
                key?.DeleteValue(entry, false);
        }
    }

    public static class XmlHelperWithoutSignalId
    {
        /// <summary>The attribute's text, or defaultValue when the node has no such attribute.</summary>
        public static string LoadAttributeString(XmlNode pParent, string name, string defaultValue)
        {
            return pParent?.Attributes?[name]?.Value ?? defaultValue;
        }
    }
}
