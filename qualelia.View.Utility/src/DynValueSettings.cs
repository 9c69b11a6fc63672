/*
 * Holds a value that is either a fixed number or a reference to a channel. An empty or null
 * ChannelId means static, using DefaultValue, and a static NaN means disabled. The class saves and
 * loads itself through an IProfiler section or a DynamicValue XML element, converts to and from
 * clipboard text, and orders instances for sorting, with Equals built on that ordering.
 */
using qualelia.Utility;
using qualelia.Utilities.Interfaces;
using System;
using System.Globalization;
using System.Xml;

namespace qualelia.View.Utility
{
    [Serializable]
    public class DynValueSettings: IComparable<DynValueSettings>, IComparable
    {
        public string ChannelId;
        public double DefaultValue;

        public DynValueSettings(double defaultValue)
        {
            ChannelId = "";
            DefaultValue = defaultValue;
        }
        public bool IsStatic()
        {
            return string.IsNullOrEmpty(ChannelId);
        }
        public virtual bool IsDisabled()
        {
            return IsStatic() && double.IsNaN(DefaultValue); 
        }

        public virtual void Disable()
        {
            SetStatic(double.NaN);
        }

        public virtual void SetStatic(double value)
        {
            ChannelId = "";
            DefaultValue = value;
        }

        /// <summary>
        /// Missing keys fall back to an empty ChannelId and to the current DefaultValue, so a
        /// section without Value keeps the constructor's number.
        /// </summary>
        public virtual void LoadFromRegistry(IProfiler p, string section)
        {
            ChannelId = p.ReadProfileString(section, "ChannelId", "");
            DefaultValue = p.ReadProfileDouble(section, "Value", DefaultValue);
        }

        public virtual void SaveToRegistry(IProfiler p, string section)
        {
            p.WriteProfileString(section, "ChannelId", ChannelId);
            p.WriteProfileDouble(section, "Value", DefaultValue);
        }

        /// <summary>
        /// Expects the parent of a DynamicValue element; if either the node or that element is
        /// missing, both fields stay as they were.
        /// </summary>
        public virtual void LoadFromXml(XmlNode node)
        {
            if (node == null) return;
            node = node["DynamicValue"];
            if (node == null) return;
            ChannelId = XmlHelper.LoadElementString(node, "ChannelId", "");
            DefaultValue = XmlHelper.LoadElementDouble(node, "DefaultValue", DefaultValue);
        }

        public virtual void SaveToXml(XmlWriter xmlOut)
        {
            xmlOut.WriteStartElement("DynamicValue");
            XmlHelper.AddElement(xmlOut, "ChannelId", ChannelId);
            XmlHelper.AddElement(xmlOut, "DefaultValue", DefaultValue);
            xmlOut.WriteEndElement();
        }

        public virtual DynValueSettings Clone()
        {
            return new DynValueSettings(DefaultValue){ChannelId = ChannelId};
        }

        public override string ToString()
        {
            // Display text uses the current culture, whereas ToStringForCopy uses the invariant
            // culture.
            return IsStatic() ? DefaultValue.ToString(CultureInfo.CurrentCulture.NumberFormat) : ChannelId;
        }
        public virtual bool EqualsNotOverride(object other)
        {
            DynValueSettings o = other as DynValueSettings;
            if (o == null) return false;
            return o.ChannelId == ChannelId && DefaultValue == o.DefaultValue;
        }
        /// <summary>
        /// A null argument sorts after this instance, and static values come before channel
        /// references. Static values compare by number, where double.CompareTo puts NaN, the
        /// disabled state, before every other number. Channel references compare by ChannelId
        /// alone, ignoring DefaultValue.
        /// </summary>
        public int CompareTo(DynValueSettings other)
        {
            if (other == null) return -1;
            if (other.IsStatic() == IsStatic()) {
                if (IsStatic()) return DefaultValue.CompareTo(other.DefaultValue);
                return ChannelId.CompareTo(other.ChannelId);
            } else {
                if (IsStatic()) return -1;
                return 1;
            }
        }
        public virtual int CompareTo(object obj)
        {
            return CompareTo(obj as DynValueSettings);
        }
        /// <summary>
        /// Equality follows CompareTo, so two channel references with the same ChannelId are equal
        /// whatever their DefaultValue; EqualsNotOverride compares both fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            return CompareTo(obj) == 0;
        }
        public override int GetHashCode()
        {
            return 7 * ChannelId.GetHashCode() + DefaultValue.GetHashCode();
        }
        
        /// <summary>
        /// Tries the invariant culture first so text from ToStringForCopy round-trips, then the
        /// current culture. Text that parses as neither becomes a channel reference with
        /// DefaultValue 0. For example, "1.5" gives a static 1.5 and "abc" gives ChannelId "abc".
        /// </summary>
        public static DynValueSettings TryParseForPaste(string text)
        {
            double val;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out val) ||
                double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out val))
            {
                return new DynValueSettings(val);
            }
            else
                return new DynValueSettings(0.0) { ChannelId = text };
        }

        public string ToStringForCopy()
        {
            return IsStatic() ? DefaultValue.ToString(CultureInfo.InvariantCulture) : ChannelId;
        }
    }
}
