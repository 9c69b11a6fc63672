/*
 * Keeps an older Profiler type name usable by passing every read, write and delete call, with the
 * same arguments, to one wrapped qualelia.Utilities.Profiler and returning its result unchanged.
 * No state is kept here besides that instance, so behaviour for missing entries, defaults and
 * storage comes entirely from the wrapped class.
 */
using System;
using System.Drawing;

namespace qualelia.View.Utility
{
	/// <summary>For temporary backwards compatibility only</summary>
	[Obsolete("Use qualelia.Utilities.Profiler instead. This class is only kept for backwards compatibility. Obsolete since qualeliaPDA v8.4.0.")]
	public class Profiler
	{
		/// <summary>
		/// Created once in the constructor and never replaced, so every call on this object reaches
		/// the same wrapped profiler.
		/// </summary>
		private readonly qualelia.Utilities.Profiler profiler;

		/// <summary>For temporary backwards compatibility only</summary>
		public Profiler(string baseKey)
		{
			// baseKey is passed on as given, together with a fixed false as the second constructor
			// argument.
			profiler = new qualelia.Utilities.Profiler(baseKey, false);
		}

		/// <summary>
		/// Overloads without a section pass only the entry, so the wrapped profiler's own overload
		/// decides which section is used.
		/// </summary>
		public void WriteProfileInt(string entry, int val)
		{
			profiler.WriteProfileInt(entry, val);
		}

		public void WriteProfileInt(string section, string entry, int val)
		{
			profiler.WriteProfileInt(section, entry, val);
		}

		public void WriteProfileUInt64(string section, string entry, UInt64 val)
		{
			profiler.WriteProfileUInt64(section, entry, val);
		}

		public void WriteProfileBool(string section, string entry, bool val)
		{
			profiler.WriteProfileBool(section, entry, val);
		}

		public void WriteProfileColor(string section, string entry, Color cl)
		{
			profiler.WriteProfileColor(section, entry, cl);
		}

		public void WriteProfileFont(string section, string entry, Font f)
		{
			profiler.WriteProfileFont(section, entry, f);
		}


		public void WriteProfileSize(string section, string entry, Size s)
		{
			profiler.WriteProfileSize(section, entry, s);
		}

		public void WriteProfileString(string section, string entry, string val)
		{
			profiler.WriteProfileString(section, entry, val);
		}

		///<summary>writes a multistring</summary>
		public void WriteProfileMultiString(string section, string entry, string[] val)
		{
			profiler.WriteProfileMultiString(section, entry, val);
		}


		public void WriteProfileDouble(string section, string entry, double val)
		{
			profiler.WriteProfileDouble(section, entry, val);
		}

		public void WriteProfileObject(string entry, object val)
		{
			profiler.WriteProfileObject(entry, val);
		}

		public void WriteProfileObject(string section, string entry, object val)
		{
			profiler.WriteProfileObject(section, entry, val);
		}

		/// <summary>
		/// defaultVal is passed through untouched; when it is returned is decided by the wrapped
		/// profiler.
		/// </summary>
		public int ReadProfileInt(string entry, int defaultVal)
		{
			return profiler.ReadProfileInt(entry, defaultVal);
		}

		public int ReadProfileInt(string section, string entry, int defaultVal)
		{
			return profiler.ReadProfileInt(section, entry, defaultVal);
		}

		public UInt64 ReadProfileUInt64(string entry, UInt64 defaultVal)
		{
			return profiler.ReadProfileUInt64(entry, defaultVal);
		}

		public UInt64 ReadProfileUInt64(string section, string entry, UInt64 defaultVal)
		{
			return profiler.ReadProfileUInt64(section, entry, defaultVal);
		}

		public bool ReadProfileBool(string section, string entry, bool defaultVal)
		{
			return profiler.ReadProfileBool(section, entry, defaultVal);
		}

		public Color ReadProfileColor(string section, string entry, Color defCl)
		{
			return profiler.ReadProfileColor(section, entry, defCl);
		}

		public Font ReadProfileFont(string section, string entry, Font defFont)
		{
			return profiler.ReadProfileFont(section, entry, defFont);
		}

		public Size ReadProfileSize(string section, string entry, Size defSize)
		{
			return profiler.ReadProfileSize(section, entry, defSize);
		}

		public string ReadProfileString(string section, string entry, string defaultVal)
		{
			return profiler.ReadProfileString(section, entry, defaultVal);
		}

		///<summary>reads a multistring</summary>
		public string[] ReadProfileMultiString(string section, string entry)
		{
			// Unlike the other read methods, this one takes no default value.
			return profiler.ReadProfileMultiString(section, entry);
		}

		public double ReadProfileDouble(string section, string entry, double defaultVal)
		{
			return profiler.ReadProfileDouble(section, entry, defaultVal);
		}

		/// <summary>
		/// Values travel as object in both directions, so the caller must cast the result.
		/// </summary>
		public object ReadProfileObject(string entry, object defaultVal)
		{
			return profiler.ReadProfileObject(entry, defaultVal);
		}

		public object ReadProfileObject(string section, string entry, object defaultVal)
		{
			return profiler.ReadProfileObject(section, entry, defaultVal);
		}

		///<summary>Get names of all values for the specified section.</summary>
		public string[] GetValueNames(string section)
		{
			// The returned array is the wrapped profiler's own result, with no filtering here.
			return profiler.GetValueNames(section);
		}

		/// <summary>deletes a section</summary>
		public void Delete(string section)
		{
			// Delete removes a whole section and DeleteValue removes a single entry, both through
			// the wrapped profiler.
			profiler.Delete(section);
		}

		/// <summary>deletes a entry</summary>
		public void DeleteValue(string section, string entry)
		{
			profiler.DeleteValue(section, entry);
		}
	}
}
