/*
 * Reads settings back from an XML node: each Visit overload looks up the child element named by
 * key under xmlIn and writes the parsed value into the caller's ref argument. It is the
 * counterpart of SaveToXmlVisitor, whose element layout it expects, such as ColorBlendStep
 * children, enums as integers and lists as one child per item. Value types read with a fallback
 * overload keep the current value when the element is missing. Objects with their own LoadFromXml
 * are either filled in place or rebuilt. The Backward flag only changes how list items are loaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using qualelia.View.Utility.UserStrings.UI;

namespace qualelia.View.Utility.SettingSupport.Detail
{
	public class LoadFromXmlVisitor : Visitor
	{
		public LoadFromXmlVisitor(XmlNode xmlIn) : base(true)
		{
			this.xmlIn = xmlIn;
		}

		protected readonly XmlNode xmlIn;
		/// <summary>
		/// When true, ReadList loads each list item through LoadFromXmlBackward instead of
		/// LoadFromXml; no other member here reads it.
		/// </summary>
		public bool Backward = false;

		public override void Visit(string key, ref bool value)
		{
			value = XmlHelper.LoadElementBool(xmlIn, key);
		}

		public override void Visit(string key, ref string value)
		{
			value = XmlHelper.LoadElementString(xmlIn, key);
		}

		public override void Visit(string key, ref int value)
		{
			value = XmlHelper.LoadElementInt(xmlIn, key);
		}

		public override void Visit(string key, ref long value)
		{
			value = XmlHelper.LoadElementInt64(xmlIn, key);
		}

		public override void Visit(string key, ref float value)
		{
			value = (float)XmlHelper.LoadElementDouble(xmlIn, key);
		}

		public override void Visit(string key, ref double value)
		{
			value = XmlHelper.LoadElementDouble(xmlIn, key);
		}

		public override void Visit(string key, ref double value, bool bValueIsDefault)
		{
			// The current value is passed as the fallback for a missing element only when the
			// caller marks it as a default.
			if (bValueIsDefault)
				value = XmlHelper.LoadElementDouble(xmlIn, key, value);
			else
				value = XmlHelper.LoadElementDouble(xmlIn, key);
		}

		public override void Visit(string key, ref Font value)
		{
			value = XmlHelper.LoadElementFont(xmlIn, key, Control.DefaultFont);
		}

		public override void Visit(string key, ref Color value)
		{
			value = XmlHelper.LoadElementColor(xmlIn, key, Color.White);
		}

		public override void Visit(string key, ref UserString value)
		{
			XmlElement element = xmlIn[key];
			value.LoadFromXml(element);
		}

		public override void Visit(string key, ref Guid value)
		{
			// A missing element yields an empty string, which does not parse, so the result is
			// Guid.Empty; TryParse accepts the Guid.ToString text that SaveToXmlVisitor writes.
			if (!Guid.TryParse(XmlHelper.LoadElementString(xmlIn, key, string.Empty), out value))
				value = Guid.Empty;
		}

		public override void Visit(string key, ref ColorBlend value)
		{
			XmlNode colorBlend = xmlIn[key];
			// If the element is missing, the ref value is left as it was.
			if (colorBlend != null)
			{
				List<Color> colors = new List<Color>();
				List<float> positions = new List<float>();
				// Every child node becomes one step in document order, whatever its name, so
				// Colors and Positions always end up the same length; two ColorBlendStep children
				// give two colors and two positions.
				foreach (XmlNode xmlNode in colorBlend.ChildNodes)
				{
					Color color = XmlHelper.LoadElementColor(xmlNode, "Color", Color.White);
					colors.Add(color);
					float position = (float)XmlHelper.LoadElementDouble(xmlNode, "Position");
					positions.Add(position);
				}
				value = new ColorBlend() { Colors = colors.ToArray(), Positions = positions.ToArray() };
			}
		}

		public override void Visit(string key, ref Point value)
		{
			// The current value is passed as the fallback, so a missing element keeps it; the same
			// holds for PointF, Size and SizeF below.
			value = XmlHelper.LoadElementPoint(xmlIn, key, value);
		}

		public override void Visit(string key, ref PointF value)
		{
			value = XmlHelper.LoadElementPointF(xmlIn, key, value);
		}

		public override void Visit(string key, ref Size value)
		{
			value = XmlHelper.LoadElementSize(xmlIn, key, value);
		}

		public override void Visit(string key, ref SizeF value)
		{
			value = XmlHelper.LoadElementSizeF(xmlIn, key, value);
		}

		public override void Visit(string key, ref Path value)
		{
			// The current path string is the fallback, and a new Path is built either way.
			string stringValue = XmlHelper.LoadElementString(xmlIn, key, value.Value);
			value = new Path(stringValue);
		}

		public override void Visit(string key, ref DynValueSettings dynValueSettings)
		{
			XmlNode element = xmlIn[key];
			if (element != null)
			{
				// A fresh instance of the same kind is built on the old defaults, so loading does not
				// change the object the caller held before.
				dynValueSettings = dynValueSettings is DynValueTextSettings textSettings
					? new DynValueTextSettings(textSettings.DefaultValue, textSettings.DefaultText)
					: new DynValueSettings(dynValueSettings.DefaultValue);
				dynValueSettings.LoadFromXml(element);
			}
		}

		public override void Visit(string key, ref NumberFormatter numberFormatter)
		{
			XmlElement element = xmlIn[key];
			// Unlike DynValueSettings, the formatter is always replaced; with no element the
			// caller gets a fresh, default-built one.
			numberFormatter = new NumberFormatter();
			if (element != null)
				numberFormatter.LoadFromXml(element);
		}

		public override void Visit(string key, ref ChannelId channelId)
		{
			XmlElement element = xmlIn[key];
			// The caller's instance is loaded in place and left untouched when the element is
			// missing.
			if (element != null)
				channelId.LoadFromXml(element);
		}

		public override Enum VisitEnum(string key, Enum value, Type type)
		{
			// Enums are stored as their integer value, and the current value converted to int is
			// the fallback; an element holding 2 becomes the member of type whose value is 2.
			int intValue = XmlHelper.LoadElementInt(xmlIn, key, Convert.ToInt32(value));
			return (Enum)Enum.ToObject(type, intValue);
		}

		public override void VisitSubSettings(string key, Settings subSettings)
		{
			XmlElement element = xmlIn[key];
			if (element != null)
				subSettings.LoadFromXml(element);
		}

		public override List<Settings> ReadList(string key, string elementKey, IEnumerable<Settings> list, Type type)
		{
			// The incoming list is not read, so the result holds only what the XML contains; an
			// absent list element gives an empty list.
			List<Settings> result = new List<Settings>();
			XmlElement listElement = xmlIn[key];

			if (listElement != null)
			{
				var elements = listElement.ChildNodes;
				foreach (XmlNode element in elements)
				{
					// Each item is a fresh instance of type, created through its public
					// parameterless constructor; elementKey is not checked against the child
					// names.
					var settings = (Settings)Activator.CreateInstance(type);
					if (Backward)
						settings.LoadFromXmlBackward(element);
					else
						settings.LoadFromXml(element);
					result.Add(settings);
				}
			}

			return result;
		}
	}
}
