/*
 * Writes settings to an XmlWriter as one element per key, in the layout LoadFromXmlVisitor reads.
 * Simple values go through XmlHelper.AddElement, while objects with their own SaveToXml are
 * wrapped in a start and end element named by key. Each method writes at the writer's current
 * position, so the caller must have the enclosing element open, and the visit order decides the
 * element order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using qualelia.View.Utility.UserStrings.UI;

namespace qualelia.View.Utility.SettingSupport.Detail
{
	public class SaveToXmlVisitor : Visitor
	{
		public SaveToXmlVisitor(XmlWriter xmlOut) : base(false)
		{
			this.xmlOut = xmlOut;
		}

		private readonly XmlWriter xmlOut;

		public override void Visit(string key, ref bool value)
		{
			XmlHelper.AddElement(xmlOut, key, value);
		}

		public override void Visit(string key, ref string value)
		{
			XmlHelper.AddElement(xmlOut, key, value);
		}

		public override void Visit(string key, ref int value)
		{
			XmlHelper.AddElement(xmlOut, key, value);
		}

		public override void Visit(string key, ref long value)
		{
			XmlHelper.AddElement(xmlOut, key, value);
		}

		public override void Visit(string key, ref float value)
		{
			XmlHelper.AddElement(xmlOut, key, value);
		}

		public override void Visit(string key, ref double value)
		{
			XmlHelper.AddElement(xmlOut, key, value);
		}

		public override void Visit(string key, ref double value, bool bValueIsDefault)
		{
			// The default flag matters only on load; the value is written as-is.
			XmlHelper.AddElement(xmlOut, key, value);
		}

		public override void Visit(string key, ref Font value)
		{
			XmlHelper.AddElement(xmlOut, key, value);
		}

		public override void Visit(string key, ref Color value)
		{
			XmlHelper.AddElement(xmlOut, key, value);
		}

		public override void Visit(string key, ref UserString userString)
		{
			// UserString writes its own element under key, so no wrapper element is opened here.
			userString.SaveToXml(xmlOut, key);
		}

		public override void Visit(string key, ref Guid id)
		{
			// Written as Guid.ToString text, which Guid.TryParse reads back on load.
			XmlHelper.AddElement(xmlOut, key, id.ToString());
		}

		public override void Visit(string key, ref ColorBlend value)
		{
			xmlOut.WriteStartElement(key);
			// Only as many steps as the shorter array holds are written; with three colors and two
			// positions, two ColorBlendStep elements come out and the third color is dropped.
			for (int i = 0; i < Math.Min(value.Positions.Length, value.Colors.Length); i++)
			{
				xmlOut.WriteStartElement("ColorBlendStep");
				XmlHelper.AddElement(xmlOut, "Color", value.Colors[i]);
				XmlHelper.AddElement(xmlOut, "Position", value.Positions[i]);
				xmlOut.WriteEndElement();
			}
			xmlOut.WriteEndElement();
		}

		public override void Visit(string key, ref Point value)
		{
			XmlHelper.AddElement(xmlOut, key, value);
		}

		public override void Visit(string key, ref PointF value)
		{
			XmlHelper.AddElement(xmlOut, key, value);
		}

		public override void Visit(string key, ref Size value)
		{
			XmlHelper.AddElement(xmlOut, key, value);
		}

		public override void Visit(string key, ref SizeF value)
		{
			XmlHelper.AddElement(xmlOut, key, value);
		}

		public override void Visit(string key, ref Path value)
		{
			XmlHelper.AddElement(xmlOut, key, value.Value);
		}

		public override void Visit(string key, ref DynValueSettings dynValueSettings)
		{
			xmlOut.WriteStartElement(key);
			dynValueSettings.SaveToXml(xmlOut);
			xmlOut.WriteEndElement();
		}

		public override void Visit(string key, ref NumberFormatter numberFormatter)
		{
			xmlOut.WriteStartElement(key);
			numberFormatter.SaveToXml(xmlOut);
			xmlOut.WriteEndElement();
		}

		public override void Visit(string key, ref ChannelId channelId)
		{
			xmlOut.WriteStartElement(key);
			channelId.SaveToXml(xmlOut);
			xmlOut.WriteEndElement();
		}

		public override Enum VisitEnum(string key, Enum value, Type type)
		{
			// Stored as the integer value, not the member name, so renaming enum members keeps
			// saved files readable while renumbering them does not.
			XmlHelper.AddElement(xmlOut, key, Convert.ToInt32(value));
			return value;
		}

		public override void VisitSubSettings(string key, Settings subSettings)
		{
			xmlOut.WriteStartElement(key);
			subSettings.SaveToXml(xmlOut);
			xmlOut.WriteEndElement();
		}

		public override void WriteList(string listKey, string elementKey, System.Collections.Generic.IEnumerable<Settings> list)
		{
			// Each item goes into its own elementKey element inside listKey; on load, ReadList
			// takes every child of listKey as one item.
			xmlOut.WriteStartElement(listKey);
			foreach (var element in list)
			{
				xmlOut.WriteStartElement(elementKey);
				element.SaveToXml(xmlOut);
				xmlOut.WriteEndElement();
			}

			xmlOut.WriteEndElement();
		}
	}
}
