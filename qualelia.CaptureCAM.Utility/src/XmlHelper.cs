using System;
using System.Xml;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// Reads values (through the view utility's XmlHelper) from and adds nodes to an XmlDocument.
    /// A missing node or attribute gives the default value.
    /// </summary>
    public static class XmlHelper
    {
        public static string LoadAttributeString(XmlNode pParent, string name, string defaultValue)
        {
            return View.Utility.XmlHelper.LoadAttributeString(pParent, name, defaultValue);
        }

        public static string LoadElementString(XmlNode pParent, string name, string defaultValue)
        {
            return View.Utility.XmlHelper.LoadElementString(pParent, name, defaultValue);
        }

        public static int LoadElementInt(XmlNode pParent, string name, int defaultValue)
        {
            return View.Utility.XmlHelper.LoadElementInt(pParent, name, defaultValue);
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
