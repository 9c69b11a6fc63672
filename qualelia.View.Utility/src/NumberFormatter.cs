/*
 * Holds a fixed-point display layout (digits before the point, digits after it, and a prefix for
 * positive values) and turns numbers into text with it. The non-default constructors, the
 * digit-count setters and Parse rebuild a .NET custom numeric format string of zeros through
 * CalcFormat. The Format overloads round to the decimal count and apply that string. ToString and
 * Parse convert the settings to and from a sample string. The settings can also be stored in a
 * profile section or in XML elements.
 */
using qualelia.Utilities.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace qualelia.View.Utility
{
	public class NumberFormatter
	{
		private int nrBeforePoint;
		private int nrAfterPoint;
		private string positiveSign;
		/// <summary>
		/// Custom numeric format such as "000.00" for 3 and 2 digits; the default constructor
		/// leaves it empty.
		/// </summary>
		private string format;
		private const string negativeSign = "-";

		public NumberFormatter()
		{
			this.nrBeforePoint = 1;
			this.nrAfterPoint = 0;
			this.positiveSign = " ";
			this.format = string.Empty;
		}

		/// <summary>
		/// Out-of-range arguments are clamped, not rejected: fewer than one digit before the point
		/// becomes 1, negative decimals become 0, and a null prefix becomes empty.
		/// </summary>
		public NumberFormatter(int nrBeforePoint, int nrAfterPoint, string positiveSign)
		{
			if (nrBeforePoint < 1)
				nrBeforePoint = 1;
			if (nrAfterPoint < 0)
				nrAfterPoint = 0;
			if (positiveSign == null)
				positiveSign = "";

			this.nrBeforePoint = nrBeforePoint;
			this.nrAfterPoint = nrAfterPoint;
			this.positiveSign = positiveSign;
			CalcFormat();
		}

		public NumberFormatter(NumberFormatter formatter)
		{
			this.nrBeforePoint = formatter.nrBeforePoint;
			this.nrAfterPoint = formatter.nrAfterPoint;
			this.positiveSign = formatter.positiveSign;
			CalcFormat();
		}

		/// <summary>
		/// Copies the fields directly, including the already built format string, so no rebuild is
		/// needed.
		/// </summary>
		public NumberFormatter Clone()
		{
			return new NumberFormatter()
			{
				nrBeforePoint = this.nrBeforePoint,
				nrAfterPoint = this.nrAfterPoint,
				positiveSign = this.positiveSign,
				format = this.format
			};
		}

		public string Placeholder
		{
			get
			{
				return this.format;
			}
		}
		public int NrBeforePoint
		{
			get
			{
				return this.nrBeforePoint;
			}
			set
			{
				this.nrBeforePoint = (value > 0) ? value : 1;
				CalcFormat();
			}
		}
		public int NrAfterPoint
		{
			get
			{
				return this.nrAfterPoint;
			}
			set
			{
				this.nrAfterPoint = (value >= 0) ? value : 0;
				CalcFormat();
			}
		}
		public string PositiveSign
		{
			get
			{
				return this.positiveSign;
			}
			// The prefix is only added at format time, so the format string needs no rebuild here.
			set
			{
				this.positiveSign = (value != null) ? value : "";
			}
		}

		/// <summary>
		/// Each 0 placeholder forces a digit, so 2 digits before and 1 after turn 5.2 into "05.2".
		/// </summary>
		private void CalcFormat()
		{
			this.format = "";
			for (int i = 0; i < this.nrBeforePoint; i++)
			{
				this.format += "0";
			}
			this.format += ".";
			for (int i = 0; i < this.nrAfterPoint; i++)
			{
				this.format += "0";
			}
		}

		public string Format(float f)
		{
			if (float.IsNaN(f)) return string.Empty;
			// Rounds through decimal to the shown decimals, with the count clamped to 0..15.
			f = (float)Math.Round((decimal)f, Math.Max(0, Math.Min(15, this.nrAfterPoint)));
			// Positives get the configured prefix, negatives an explicit minus before the
			// formatted absolute value, and zero (including a value rounded to zero) gets no
			// prefix; with "+", 3 and 2, 1.5f gives "+001.50" and -1.5f gives "-001.50".
			if (f > 0)
				return this.positiveSign + f.ToString(this.format);
			else if (f < 0)
				return NumberFormatter.negativeSign + Math.Abs(f).ToString(this.format);
			else
				return f.ToString(this.format);
		}

		public string Format(double d)
		{
			if (double.IsNaN(d)) return string.Empty;
			// Math.Round on double accepts at most 15 digits, hence the clamp.
			d = Math.Round(d, Math.Max(0, Math.Min(15, this.nrAfterPoint)));
			// Negatives keep the minus that ToString itself writes; only values above zero get the
			// prefix.
			return (d > 0.0 ? this.positiveSign : string.Empty) + d.ToString(this.format);
		}

		public string Format(int i)
		{
			// The same zero-padded format applies to integers, so with 3 and 2 digits 7 shows as
			// "007.00".
			return ((i > 0) ? this.positiveSign : "") + i.ToString(this.format);
		}

		/// <summary>
		/// Assigns through the properties so stored values are clamped and the format is rebuilt;
		/// the current settings are passed as the fallbacks.
		/// </summary>
		public void LoadFromRegistry(IProfiler profiler, string section)
		{
			NrBeforePoint = profiler.ReadProfileInt(section, "nrBeforePoint", NrBeforePoint);
			NrAfterPoint = profiler.ReadProfileInt(section, "nrAfterPoint", NrAfterPoint);
			PositiveSign = profiler.ReadProfileString(section, "positiveSign", PositiveSign);
		}

		public void SaveToRegistry(IProfiler profiler, string section)
		{
			profiler.WriteProfileInt(section, "nrBeforePoint", this.NrBeforePoint);
			profiler.WriteProfileInt(section, "nrAfterPoint", this.NrAfterPoint);
			profiler.WriteProfileString(section, "positiveSign", this.PositiveSign);
		}

		/// <summary>
		/// Also assigns through the properties, so clamping and the format rebuild apply.
		/// </summary>
		public void LoadFromXml(System.Xml.XmlNode xmlIn)
		{
			this.NrBeforePoint = XmlHelper.LoadElementInt(xmlIn, "nrBeforePoint", this.NrBeforePoint);
			this.NrAfterPoint = XmlHelper.LoadElementInt(xmlIn, "nrAfterPoint", this.NrAfterPoint);
			this.PositiveSign = XmlHelper.LoadElementString(xmlIn, "positiveSign", this.PositiveSign);
		}

		public void SaveToXml(System.Xml.XmlWriter xmlOut)
		{
			XmlHelper.AddElement(xmlOut, "nrBeforePoint", this.NrBeforePoint);
			XmlHelper.AddElement(xmlOut, "nrAfterPoint", this.NrAfterPoint);
			XmlHelper.AddElement(xmlOut, "positiveSign", this.PositiveSign);
		}

		/// <summary>
		/// Builds a sample of the layout: the prefix, a 1 padded with zeros to the integer width,
		/// then the decimals; " ", 3 and 2 give " 100.00", which Parse reads back.
		/// </summary>
		public override string ToString()
		{
			var examplebuilder = new StringBuilder();
			examplebuilder.Append(this.positiveSign);
			examplebuilder.Append('1');
			if (this.nrBeforePoint > 1)
			{
				examplebuilder.Append(new string('0', nrBeforePoint - 1));
			}
			if (this.nrAfterPoint > 0)
			{
				examplebuilder.Append('.');
				examplebuilder.Append(new string('0', nrAfterPoint));
			}
			return examplebuilder.ToString();
		}

		/// <summary>
		/// Trailing spaces are trimmed first; a leading space or plus sets the prefix, and any
		/// other first character means no prefix. The counts are the characters on each side of the
		/// first point, with at least one before it: "+12.345" gives "+", 2 and 3, and ".5" gives 1
		/// and 1. The fields are written directly, so the format is rebuilt at the end.
		/// </summary>
		public void Parse(string formatString)
		{
            if (string.IsNullOrEmpty(formatString))
                return;
            formatString = formatString.TrimEnd(); //remove trailing spaces.
			switch (formatString[0])
			{
				case ' ':
					positiveSign = " ";
					formatString=formatString.Remove(0, 1);
					break;
				case '+':
					positiveSign = "+";
					formatString = formatString.Remove(0, 1);
					break;
				default:
					positiveSign = "";
					break;
			}
			var pointindex = formatString.IndexOf('.');
			if (pointindex < 0)
			{
				nrBeforePoint = Math.Max(1,  formatString.Length);
				nrAfterPoint = 0;
			}
			else
			{
				nrBeforePoint = Math.Max(1, pointindex);
				nrAfterPoint = Math.Max(0, formatString.Length - pointindex - 1);
			}
			CalcFormat();
		}

		/// <summary>
		/// Compares the three settings, not the cached format string.
		/// </summary>
		public override bool Equals(Object obj)
		{
			//Check for null and type.
			NumberFormatter nf = obj as NumberFormatter;
			if (nf == null)
				return false;
			else
				return (positiveSign == nf.positiveSign &&
							nrBeforePoint == nf.nrBeforePoint &&
							nrAfterPoint == nf.nrAfterPoint);
		}

		public override int GetHashCode()
		{
			return positiveSign.GetHashCode() * (1337 + nrBeforePoint) * (1337 + nrAfterPoint);
		}

	}
}
