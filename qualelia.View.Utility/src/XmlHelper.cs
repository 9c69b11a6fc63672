using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Globalization;
using System.Xml;

namespace qualelia.View.Utility
{
    #region Static class XmlHelper

    /// <summary>
    /// Writes and reads settings as element text. Numbers, colors, fonts, sizes and points go
    /// through invariant formats, so a file saved under one culture loads the same under another.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Invariant number format shared by the double writer and the double and hex readers. It
        /// keeps '.' as the decimal point whatever the thread culture is.
        /// </summary>
        public static readonly NumberFormatInfo NumberFormat;

        static XmlHelper()
        {
            NumberFormat = CultureInfo.InvariantCulture.NumberFormat;
        }

        /// <summary>
        /// Save element value in xml. Value is saved as element text.
        /// </summary>
        /// <param name="xmlOut">XmlWriter.</param>
        /// <param name="name">Element name.</param>
        /// <param name="val">Value.</param>
        public static void AddElement(XmlWriter xmlOut, string name, bool val)
        {
            // Bools are stored as "1" or "0". LoadElementBool reads only an integer 1 as true.
            xmlOut.WriteElementString(name, (val) ? "1" : "0");
        }

        /// <summary>
        /// Save element value in xml. Value is saved as element text.
        /// </summary>
        /// <param name="xmlOut">XmlWriter.</param>
        /// <param name="name">Element name.</param>
        /// <param name="val">Value.</param>
        public static void AddElement(XmlWriter xmlOut, string name, int val)
        {
            // Written with the current culture. The int readers parse with the current culture
            // too, so plain integers round-trip on one machine.
            xmlOut.WriteElementString(name, val.ToString());
        }

        /// <summary>
        /// Elements are joined with no escaping. An item that contains the separator splits into
        /// extra items when it is loaded.
        /// </summary>
        public static void AddElement(XmlWriter xmlOut, string name, List<int> val, char separator)
        {
            // An empty list writes an empty element, which LoadElementIntList reads back as an
            // empty list.
            xmlOut.WriteElementString(name, String.Join(separator.ToString(), val));
        }
        /// <summary>
        /// Save element value in xml. Value is saved as element text.
        /// </summary>
        /// <param name="xmlOut">XmlWriter.</param>
        /// <param name="name">Element name.</param>
        /// <param name="val">Value.</param>
        public static void AddElement(XmlWriter xmlOut, string name, List<int> val)
        {
            // ';' is the default separator and matches the default used by LoadElementIntList.
            AddElement(xmlOut, name, val, ';');
        }

        /// <summary>
        /// Save element value in xml. Value is saved as element text.
        /// </summary>
        /// <param name="xmlOut">XmlWriter.</param>
        /// <param name="name">Element name.</param>
        /// <param name="val">Value.</param>
        public static void AddElement(XmlWriter xmlOut, string name, double val)
        {
            // Invariant format, so 1.5 is always written as "1.5" and never as "1,5".
            // LoadElementDouble parses it with the same format.
            xmlOut.WriteElementString(name, val.ToString(NumberFormat));
        }
        /// <summary>
        /// Save element value in xml. Value is saved as element text.
        /// </summary>
        /// <param name="xmlOut">XmlWriter.</param>
        /// <param name="name">Element name.</param>
        /// <param name="val">Value.</param>
        public static void AddElement(XmlWriter xmlOut, string name, long val)
        {
            xmlOut.WriteElementString(name, val.ToString());
        }

        /// <summary>
        /// Save element value in xml. Value is saved as element text.
        /// </summary>
        /// <param name="xmlOut">XmlWriter.</param>
        /// <param name="name">Element name.</param>
        /// <param name="val">Value.</param>
        public static void AddElement(XmlWriter xmlOut, string name, Color val)
        {
            // ARGB is written as eight hex digits, with alpha first. For example, opaque red
            // 0xFFFF0000 becomes "FFFF0000". LoadElementColor parses this back with HexNumber.
            xmlOut.WriteElementString(name, val.ToArgb().ToString("X8"));
        }

        /// <summary>
        /// Save element value in xml. Value is saved as element text.
        /// </summary>
        /// <param name="xmlOut">XmlWriter.</param>
        /// <param name="name">Element name.</param>
        /// <param name="val">Value.</param>
        public static void AddElement(XmlWriter xmlOut, string name, string val)
        {
            xmlOut.WriteElementString(name, val);
        }

        /// <summary>
        /// Items are joined without escaping. An item containing the separator comes back as two
        /// items.
        /// </summary>
        public static void AddElement(XmlWriter xmlOut, string name, List<string> val, char separator)
        {
            xmlOut.WriteElementString(name, String.Join(separator.ToString(), val));
        }
        /// <summary>
        /// Save element value in xml. Value is saved as element text.
        /// </summary>
        /// <param name="xmlOut">XmlWriter.</param>
        /// <param name="name">Element name.</param>
        /// <param name="val">Value.</param>
        public static void AddElement(XmlWriter xmlOut, string name, List<string> val)
        {
            AddElement(xmlOut, name, val, ';');
        }

        /// <summary>
        /// Save element value in xml. Value is saved as element text.
        /// </summary>
        /// <param name="xmlOut">XmlWriter.</param>
        /// <param name="name">Element name.</param>
        /// <param name="val">Value.</param>
        public static void AddElement(XmlWriter xmlOut, string name, Font val)
        {
            // The invariant string keeps the font's size decimal independent of culture, so
            // LoadElementFont can convert it back.
            var drawingFontConverter = new FontConverter();
            xmlOut.WriteElementString(name, drawingFontConverter.ConvertToInvariantString(val));
        }

        /// <summary>
        /// Save element value in xml. Value is saved as element text.
        /// </summary>
        /// <param name="xmlOut">XmlWriter.</param>
        /// <param name="name">Element name.</param>
        /// <param name="val">Value.</param>
        public static void AddElement(XmlWriter xmlOut, string name, Size val)
        {
            var drawingSizeConverter = new SizeConverter();
            xmlOut.WriteElementString(name, drawingSizeConverter.ConvertToInvariantString(val));
        }
        /// <summary>
        /// Save element value in xml. Value is saved as element text.
        /// </summary>
        /// <param name="xmlOut">XmlWriter.</param>
        /// <param name="name">Element name.</param>
        /// <param name="val">Value.</param>
        public static void AddElement(XmlWriter xmlOut, string name, SizeF val)
        {
            var drawingSizeConverter = new SizeFConverter();
            xmlOut.WriteElementString(name, drawingSizeConverter.ConvertToInvariantString(val));
        }
        /// <summary>
        /// Save element value in xml. Value is saved as element text.
        /// </summary>
        /// <param name="xmlOut">XmlWriter.</param>
        /// <param name="name">Element name.</param>
        /// <param name="val">Value.</param>
        public static void AddElement(XmlWriter xmlOut, string name, Point val)
        {
            var drawingPointConverter = new PointConverter();
            xmlOut.WriteElementString(name, drawingPointConverter.ConvertToInvariantString(val));
        }

        /// <summary>
        /// Save element value in xml. Value is saved as element text.
        /// </summary>
        /// <param name="xmlOut">XmlWriter.</param>
        /// <param name="name">Element name.</param>
        /// <param name="val">Value.</param>
        public static void AddElement(XmlWriter xmlOut, string name, PointF val)
        {
            // PointF has no converter here, so it is stored as a SizeF string (Width = X, Height =
            // Y). LoadElementPointF reverses this through SizeFConverter. The two methods must
            // change together.
            var temp = new SizeF(val.X, val.Y);
            var drawingSizeConverter = new SizeFConverter();
            xmlOut.WriteElementString(name, drawingSizeConverter.ConvertToInvariantString(temp));
        }

        /// <summary>
        /// Save element value in xml. Value is saved as element text.
        /// </summary>
        /// <param name="xmlOut">XmlWriter.</param>
        /// <param name="name">Element name.</param>
        /// <param name="val">Value.</param>
        public static void AddElement(XmlWriter xmlOut, string name, Image val)
        {
            // A null image writes an empty element. LoadElementImage treats empty text as "use the
            // default".
            if (val == null)
            {
                xmlOut.WriteElementString(name, "");
                return;
            }
            MemoryStream ms = new MemoryStream();
            val.Save(ms, ImageFormat.Png);
            // GetBuffer can be longer than the written data, so only Length bytes are encoded.
            // Encoding the whole buffer would add trailing zero bytes to the PNG data.
            string data = Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
            ms.Close();
            xmlOut.WriteElementString(name, data);
        }

        /// <summary>
        /// Load boolean value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <returns>Element value.</returns>
        public static bool LoadElementBool(XmlNode pParent, string name)
        {
            return LoadElementBool(pParent, name, false);
        }

        /// <summary>
        /// Load boolean value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Element value.</returns>
        public static bool LoadElementBool(XmlNode pParent, string name, bool defaultValue)
        {
            bool result = defaultValue;

            // With an empty name the parent node itself is read. With a non-empty name, a null
            // parent throws NullReferenceException. A missing child keeps the default.
            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;

            int val;
            // Any integer other than 1 gives false. Text that is not an integer, or a missing
            // node, keeps the default.
            if ((xmlIn != null) && (Int32.TryParse(xmlIn.InnerText, out val)))
                result = (val == 1);

            return result;
        }

        /// <summary>
        /// Load integer value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <returns>Element value.</returns>
        public static int LoadElementInt(XmlNode pParent, string name)
        {
            return LoadElementInt(pParent, name, 0);
        }

        /// <summary>
        /// Load integer value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Element value.</returns>
        public static int LoadElementInt(XmlNode pParent, string name, int defaultValue)
        {
            int result = defaultValue;

            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;
            // TryParse sets result to 0 on failure, so the default has to be restored explicitly.
            if ((xmlIn != null) && (!Int32.TryParse(xmlIn.InnerText, out result)))
                result = defaultValue;

            return result;
        }

        public static List<int> LoadElementIntList(XmlNode pParent, string name)
        {
            return LoadElementIntList(pParent, name, ';');
        }
        /// <summary>
        /// Always reads a child element, so an empty name here does not mean "the parent itself".
        /// Missing or empty text gives an empty list.
        /// </summary>
        public static List<int> LoadElementIntList(XmlNode pParent, string name, char separator)
        {
            List<int> res = new List<int>();

            var xmlIn = pParent[name];
            if (xmlIn == null)
            {
                return res;
            }
            string temp = xmlIn.InnerText;
            if (string.IsNullOrEmpty(temp))
            {
                return res;
            }

            foreach (var t in temp.Split(separator))
            {
                if (Int32.TryParse(t, out var tempInt))
                {
                    res.Add(tempInt);
                }
                else
                {
                    // An item that is not a number becomes 0 rather than being dropped, which
                    // keeps the item positions. For example, "3;x;5" gives [3, 0, 5].
                    res.Add(0);
                }
            }
            return res;
        }
        /// <summary>
        /// Load unsigned 64-bit integer value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <returns>Element value.</returns>
        public static ulong LoadElementUInt64(XmlNode pParent, string name)
        {
            return LoadElementUInt64(pParent, name, 0);
        }

        /// <summary>
        /// Load unsigned 64-bit integer value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Element value.</returns>
        public static ulong LoadElementUInt64(XmlNode pParent, string name, ulong defaultValue)
        {
            ulong result = defaultValue;

            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;
            // On failure TryParse leaves 0 in result, so the default is put back.
            if ((xmlIn != null) && (!UInt64.TryParse(xmlIn.InnerText, out result)))
                result = defaultValue;

            return result;
        }

        /// <summary>
        /// Load 64-bit integer value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <returns>Element value.</returns>
        public static Int64 LoadElementInt64(XmlNode pParent, string name)
        {
            return LoadElementInt64(pParent, name, 0);
        }

        /// <summary>
        /// Load 64-bit integer value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Element value.</returns>
        public static Int64 LoadElementInt64(XmlNode pParent, string name, Int64 defaultValue)
        {
            Int64 result = defaultValue;

            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;
            // On failure TryParse leaves 0 in result, so the default is put back.
            if ((xmlIn != null) && (!Int64.TryParse(xmlIn.InnerText, out result)))
                result = defaultValue;

            return result;
        }

        public static int LoadElementHexInt(XmlNode pParent, string name)
        {
            return LoadElementHexInt(pParent, name, 0);
        }

        public static int LoadElementHexInt(XmlNode pParent, string name, int defaultValue)
        {
            int result = defaultValue;

            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;
            if (xmlIn != null)
            {
                var hex = xmlIn.InnerText;
                // An empty element gives the default instead of a parse failure.
                if (string.IsNullOrEmpty(hex)) return defaultValue;
                // HexNumber does not accept a "0x" prefix, so a lowercase "0x" is removed first.
                // An uppercase "0X" is not removed and fails to parse.
                if (hex.StartsWith("0x"))
                    hex = hex.Substring(2);
                // Values above 7FFFFFFF parse as negative ints. For example, "FFFFFFFF" gives -1.
                if (!Int32.TryParse(hex, NumberStyles.HexNumber, NumberFormat, out result))
                {
                    result = defaultValue;
                }
            }

            return result;
        }

        /// <summary>
		/// Load double  value from xml.
		/// </summary>
		/// <param name="pParent">Parent node or null.</param>
		/// <param name="name">Element name or empty string if parent node is used.</param>
		/// <returns>Element value.</returns>
		public static double LoadElementDouble(XmlNode pParent, string name)
        {
            return LoadElementDouble(pParent, name, 0.0);
        }

        /// <summary>
        /// Load double value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Element value.</returns>
        public static double LoadElementDouble(XmlNode pParent, string name, double defaultValue)
        {
            double result = defaultValue;

            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;
            // Uses the invariant format with thousands separators allowed. This means "1,000.5"
            // reads as 1000.5, and a comma-decimal "1,5" is read as 15, not 1.5.
            if ((xmlIn != null) && (!Double.TryParse(xmlIn.InnerText,
                NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint |
                NumberStyles.AllowThousands | NumberStyles.AllowExponent, NumberFormat, out result)))
                result = defaultValue;

            return result;
        }

        /// <summary>
        /// Load color value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <param name="defColor">Default value.</param>
        /// <returns>Element value.</returns>
        public static Color LoadElementColor(XmlNode pParent, string name, Color defColor)
        {
            Color res = defColor;

            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;
            if (xmlIn != null)
            {
                try
                {
                    // Any parse failure or overflow is caught, and the default color is kept.
                    res = Color.FromArgb(Int32.Parse(xmlIn.InnerText, System.Globalization.NumberStyles.HexNumber));
                }
                catch (Exception)
                {
                }
            }

            return res;
        }

        /// <summary>
        /// Load font value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Element value.</returns>
        public static Font LoadElementFont(XmlNode pParent, string name, Font defaultValue)
        {
            Font result = defaultValue;

            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;
            if (xmlIn != null)
            {
                try
                {
                    var converter = new FontConverter();
                    // Any conversion failure keeps the default font. The method returns the
                    // caller's default Font instance itself, not a copy.
                    result = (Font)converter.ConvertFromInvariantString(xmlIn.InnerText);
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Load size value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Element value.</returns>
        public static Size LoadElementSize(XmlNode pParent, string name, Size defaultValue)
        {
            Size result = defaultValue;

            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;
            if (xmlIn != null)
            {
                try
                {
                    var converter = new SizeConverter();
                    // Any conversion failure keeps the default.
                    result = (Size)converter.ConvertFromInvariantString(xmlIn.InnerText);
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        public static SizeF LoadElementSizeF(XmlNode pParent, string name, SizeF defaultValue)
        {
            SizeF result = defaultValue;

            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;
            if (xmlIn != null)
            {
                try
                {
                    var converter = new SizeFConverter();
                    // Any conversion failure keeps the default.
                    result = (SizeF)converter.ConvertFromInvariantString(xmlIn.InnerText);
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Load point value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Element value.</returns>
        public static Point LoadElementPoint(XmlNode pParent, string name, Point defaultValue)
        {
            Point result = defaultValue;

            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;
            if (xmlIn != null)
            {
                try
                {
                    var converter = new PointConverter();
                    // Any conversion failure keeps the default.
                    result = (Point)converter.ConvertFromInvariantString(xmlIn.InnerText);
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Load point value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Element value.</returns>
        public static PointF LoadElementPointF(XmlNode pParent, string name, PointF defaultValue)
        {
            PointF result = defaultValue;

            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;
            if (xmlIn != null)
            {
                try
                {
                    // Read as a SizeF to match AddElement(PointF), which stores X and Y as Width
                    // and Height.
                    var converter = new SizeFConverter();
                    var size = (SizeF)converter.ConvertFromInvariantString(xmlIn.InnerText);
                    result = new PointF(size.Width, size.Height);
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Load image value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Element value.</returns>
        public static Image LoadElementImage(XmlNode pParent, string name, Image defaultValue)
        {
            Image result = defaultValue;

            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;            
            // Empty text keeps the default, which matches the empty element written for a null
            // image.
            if ((xmlIn != null) && (!string.IsNullOrEmpty(xmlIn.InnerText)))            
            {
                try
                {
                    // The stream is left open because Bitmap needs its source stream for the
                    // bitmap's lifetime. Bad base64 or bad image data keeps the default.
                    result = new Bitmap(new MemoryStream(Convert.FromBase64String(xmlIn.InnerText)));
                }
                catch (Exception)
                {
                }
            }
           
            return result;
        }

        /// <summary>
        /// Load string value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <returns>Element value.</returns>
        public static string LoadElementString(XmlNode pParent, string name)
        {
            return LoadElementString(pParent, name, string.Empty);
        }

        /// <summary>
        /// Load string value from xml.
        /// </summary>
        /// <param name="pParent">Parent node or null.</param>
        /// <param name="name">Element name or empty string if parent node is used.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Element value.</returns>
        public static string LoadElementString(XmlNode pParent, string name, string defaultValue)
        {
            string result = defaultValue;

            XmlNode xmlIn = (name.Length > 0) ? pParent[name] : pParent;
            if (xmlIn != null)
            {
                // A node that is present but empty gives "", not the default.
                result = xmlIn.InnerText;
            }
            return result;
        }

        public static List<string> LoadElementStringList(XmlNode pParent, string name)
        {
            return LoadElementStringList(pParent, name, ';');
        }
        /// <summary>
        /// Missing or empty text gives an empty list. Otherwise items are kept as written,
        /// including empty ones. For example, "a;;b" gives ["a", "", "b"].
        /// </summary>
        public static List<string> LoadElementStringList(XmlNode pParent, string name, char separator)
        {
            List<string> result = new List<string>();

            var xmlIn = pParent[name];
            if (xmlIn == null)
            {
                return result;
            }

            string tempStr = xmlIn.InnerText;
            if (tempStr == null || tempStr == string.Empty)
            {
                return result;
            }
            result.AddRange(tempStr.Split(separator));

            return result;
        }

        public static T LoadElementEnum<T>(XmlNode pParent, string name, T defaultValue)
            where T : Enum
        {
            // For enums backed by int, GetHashCode returns the underlying value. The cast back
            // through object needs T's underlying type to be int.
            int e = defaultValue.GetHashCode();
            var xmlIn = pParent[name];
            // TryParse sets e to 0 on failure, so the default is put back.
            if (xmlIn != null && !Int32.TryParse(xmlIn.InnerText, out e))
            {
                e = defaultValue.GetHashCode();
            }
            return (T)(object)e;
        }

        public static void AddElementEnum<T>(XmlWriter xmlOut, string name, T val)
            where T : Enum
        {
            // Stored as the underlying integer, not the member name. Renumbering enum members
            // therefore changes how saved files load.
            int e = val.GetHashCode();
            AddElement(xmlOut, name, e.ToString());
        }

        #region obsolete

        /// <summary>
        /// Marked as an error so that any remaining caller fails to compile. The output format
        /// still matches the XmlWriter overload.
        /// </summary>
        [Obsolete("Use XmlWriter instead of XmlTextWriter. XmlTextWriter is obsolet", true)]
        public static void AddElement(XmlTextWriter xmlOut, string name, bool val)
        {
            xmlOut.WriteElementString(name, (val) ? "1" : "0");
        }

        [Obsolete("Use XmlWriter instead of XmlTextWriter. XmlTextWriter is obsolet", true)]
        public static void AddElement(XmlTextWriter xmlOut, string name, int val)
        {
            xmlOut.WriteElementString(name, val.ToString());
        }

        [Obsolete("Use XmlWriter instead of XmlTextWriter. XmlTextWriter is obsolet", true)]
        public static void AddElement(XmlTextWriter xmlOut, string name, double val)
        {
            xmlOut.WriteElementString(name, val.ToString(NumberFormat));
        }

        [Obsolete("Use XmlWriter instead of XmlTextWriter. XmlTextWriter is obsolet", true)]
        public static void AddElement(XmlTextWriter xmlOut, string name, long val)
        {
            xmlOut.WriteElementString(name, val.ToString());
        }

        [Obsolete("Use XmlWriter instead of XmlTextWriter. XmlTextWriter is obsolet", true)]
        public static void AddElement(XmlTextWriter xmlOut, string name, Color val)
        {
            xmlOut.WriteElementString(name, val.ToArgb().ToString("X8"));
        }

        [Obsolete("Use XmlWriter instead of XmlTextWriter. XmlTextWriter is obsolet", true)]
        public static void AddElement(XmlTextWriter xmlOut, string name, string val)
        {
            xmlOut.WriteElementString(name, val);
        }

        [Obsolete("Use XmlWriter instead of XmlTextWriter. XmlTextWriter is obsolet", true)]
        public static void AddElement(XmlTextWriter xmlOut, string name, Font val)
        {
            FontConverter drawingFontConverter = new FontConverter();
            xmlOut.WriteElementString(name, drawingFontConverter.ConvertToInvariantString(val));
        }

        [Obsolete("Use XmlWriter instead of XmlTextWriter. XmlTextWriter is obsolet", true)]
        public static void AddElement(XmlTextWriter xmlOut, string name, Size val)
        {
            SizeConverter drawingSizeConverter = new SizeConverter();
            xmlOut.WriteElementString(name, drawingSizeConverter.ConvertToInvariantString(val));
        }

        [Obsolete("Use XmlWriter instead of XmlTextWriter. XmlTextWriter is obsolet", true)]
        public static void AddElement(XmlTextWriter xmlOut, string name, Point val)
        {
            PointConverter drawingPointConverter = new PointConverter();
            xmlOut.WriteElementString(name, drawingPointConverter.ConvertToInvariantString(val));
        }

        [Obsolete("Use XmlWriter instead of XmlTextWriter. XmlTextWriter is obsolet", true)]
        public static void AddElement(XmlTextWriter xmlOut, string name, Image val)
        {
            if (val == null)
            {
                xmlOut.WriteElementString(name, "");
                return;
            }
            MemoryStream ms = new MemoryStream();
            val.Save(ms, ImageFormat.Png);
            string data = Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
            ms.Close();
            xmlOut.WriteElementString(name, data);
        }

        #endregion

        public static string LoadAttributeString(XmlNode pParent, string name, string defaultValue)
        {
            // Forwards to the shared helper in qualelia.Utilities.
            return qualelia.Utilities.XmlHelperWithoutSignalId.LoadAttributeString(pParent, name, defaultValue);
        }

        public static T LoadAttributeEnum<T>(XmlNode pParent, string name, T defaultValue) where T : Enum
        {
            int e = defaultValue.GetHashCode();
            // A node without an attribute collection, or without this attribute, gives the
            // default.
            if (pParent.Attributes != null)
            {
                var attr = pParent.Attributes[name];
                if (attr != null && !Int32.TryParse(attr.Value, out e))
                {
                    e = defaultValue.GetHashCode();
                }
            }
            return (T)(object)e;
        }

        public static void WriteAttribute(XmlWriter xmlOut, string name, string value)
        {
            xmlOut.WriteAttributeString(name, value);
        }

        public static void WriteAttributeEnum<T>(XmlWriter xmlOut, string name, T val)
            where T : System.Enum
        {
            // Stored as the underlying integer, so it matches LoadAttributeEnum.
            int e = val.GetHashCode();
            xmlOut.WriteAttributeString(name, e.ToString());
        }
    }

    #endregion
}
