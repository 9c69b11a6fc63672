using System;
using System.Xml;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// Reads values from and adds nodes to an XmlDocument. A missing node or attribute gives the
    /// default value.
    /// </summary>
    public static class XmlHelper
    {
        public static string LoadAttributeString(XmlNode pParent, string name, string defaultValue)
        {
            XmlAttribute attr = (pParent.Attributes != null) ? pParent.Attributes[name] : null;
            return (attr != null) ? attr.Value : defaultValue;
        }

        /// <summary>
        /// An empty name reads the parent node itself.
        /// </summary>
        public static string LoadElementString(XmlNode pParent, string name, string defaultValue)
        {
            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;
            return (xmlIn != null) ? xmlIn.InnerText : defaultValue;
        }

        public static int LoadElementInt(XmlNode pParent, string name, int defaultValue)
        {
            int result;
            string text = LoadElementString(pParent, name, null);
            return (text != null && Int32.TryParse(text, out result)) ? result : defaultValue;
        }

        public static XmlNode AddElement(XmlNode pParent, string name)
        {
            XmlDocument doc = pParent as XmlDocument ?? pParent.OwnerDocument;
            return pParent.AppendChild(doc.CreateElement(name));
        }

        public static XmlNode AddElement(XmlNode pParent, string name, string value)
        {
            XmlNode node = AddElement(pParent, name);
            node.InnerText = value;
            return node;
        }

        public static void AddAttribute(XmlNode node, string name, string value)
        {
            XmlAttribute attr = node.OwnerDocument.CreateAttribute(name);
            attr.Value = value;
            node.Attributes.Append(attr);
        }
    }
}
