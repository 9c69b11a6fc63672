/*
 * Extends the dynamic value with a static text. When not bound to a channel it shows DefaultText,
 * and a null DefaultText, rather than NaN, marks it disabled. XML output nests the base
 * DynamicValue element inside a DynamicText element, while the profiler section stores only
 * ChannelId and Text.
 */
using qualelia.Utilities.Interfaces;
using System;
using System.Xml;

namespace qualelia.View.Utility
{

    [Serializable]
    public class DynValueTextSettings: DynValueSettings, IComparable<DynValueTextSettings>
    {
        public string DefaultText;
        
        public DynValueTextSettings(double defaultValue, string defaultText)
            : base(defaultValue)
        {
            DefaultText = defaultText;
        }

        /// <summary>
        /// With only a text given, the inherited number is NaN.
        /// </summary>
        public DynValueTextSettings(string defaultText) : this(double.NaN, defaultText) { }

        public override bool IsDisabled()
        {
            return IsStatic() && DefaultText == null; 
        }

        public override void Disable()
        {
            SetStatic(null);
        }

        public virtual void SetStatic(string value)
        {
            ChannelId = "";
            DefaultText = value;
        }

        /// <summary>
        /// Expects the parent of DynamicText and hands that DynamicText element to the base, which
        /// then finds the nested DynamicValue written by SaveToXml.
        /// </summary>
        public override void LoadFromXml(XmlNode node)
        {
            node = node["DynamicText"];
            if (node == null) return;
            DefaultText = XmlHelper.LoadElementString(node, "DefaultText", DefaultText);
            base.LoadFromXml(node);
        }

        public override void SaveToXml(XmlWriter xmlOut)
        {
            xmlOut.WriteStartElement("DynamicText");
            XmlHelper.AddElement(xmlOut, "DefaultText", DefaultText);
            base.SaveToXml(xmlOut);
            xmlOut.WriteEndElement();
        }

        /// <summary>
        /// DefaultValue is neither written nor read here, so after a load it keeps whatever value
        /// the instance already held.
        /// </summary>
        public override void SaveToRegistry(IProfiler p, string section)
        {
            p.WriteProfileString(section, "ChannelId", ChannelId);
            p.WriteProfileString(section, "Text", DefaultText);
        }

        public override void LoadFromRegistry(IProfiler p, string section)
        {
            ChannelId = p.ReadProfileString(section, "ChannelId", String.Empty);
            DefaultText = p.ReadProfileString(section, "Text", DefaultText);
        }
        
        /// <summary>
        /// Overridden so that a clone keeps the derived type and its text.
        /// </summary>
        public override DynValueSettings Clone()
        {
            return new DynValueTextSettings(DefaultValue, DefaultText){ChannelId = ChannelId};
        }
        
        public override string ToString()
        {
            return IsStatic() ? DefaultText : ChannelId;
        }

        public override bool EqualsNotOverride(object other)
        {
            DynValueTextSettings o = other as DynValueTextSettings;
            if (o == null) return false;
            return base.EqualsNotOverride(other) && DefaultText == o.DefaultText;
        }
        /// <summary>
        /// Uses the same ordering as the base, except that two static instances with equal numbers
        /// are then ordered by string.Compare on their texts. Because CompareTo(object) is
        /// overridden, the inherited Equals uses this version, so a plain DynValueSettings passed
        /// to this type's Equals is never equal.
        /// </summary>
        public int CompareTo(DynValueTextSettings other)
        {
            if (other == null) return -1;
            if (other.IsStatic() == IsStatic())
            {
                if (IsStatic())
                {
                    int res = DefaultValue.CompareTo(other.DefaultValue);
                    return res != 0 ? res : string.Compare(DefaultText, other.DefaultText);
                }
                return ChannelId.CompareTo(other.ChannelId);
            }
            if (IsStatic()) return -1;
            return 1;
        }
        public override int CompareTo(object obj)
        {
            return CompareTo(obj as DynValueTextSettings);
        }
    }
}
