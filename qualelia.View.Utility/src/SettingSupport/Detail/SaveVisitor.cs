/*
 * Restores settings from a dictionary built by LoadVisitor: each Visit overload looks up its key
 * and, if found, writes the stored value into the caller's ref argument. Missing keys leave the
 * current value untouched, so a partial dictionary changes only the fields it holds. Stored values
 * are unboxed or cast to the exact declared type, so the dictionary has to come from the same
 * settings type. Nested settings and lists recurse with a new SaveVisitor for each nested
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using qualelia.View.Utility.UserStrings.UI;

namespace qualelia.View.Utility.SettingSupport.Detail
{
	public class SaveVisitor : Visitor
	{
		/// <summary>
		/// Shared with the caller, not copied; this visitor only reads it.
		/// </summary>
		private readonly Dictionary<string, object> settings;

		public SaveVisitor(Dictionary<string, object> settings) : base(true)
		{
			this.settings = settings;
		}

		public override void Visit(string key, ref bool value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (bool)valueObj;
		}

		public override void Visit(string key, ref string value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (string)valueObj;
		}

		public override void Visit(string key, ref int value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (int)valueObj;
		}

		public override void Visit(string key, ref long value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (long)valueObj;
		}

		public override void Visit(string key, ref float value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (float)valueObj;
		}

		public override void Visit(string key, ref double value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (double)valueObj;
		}

		public override void Visit(string key, ref double value, bool bValueIsDefault)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (double)valueObj;
		}

		public override void Visit(string key, ref Font value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (Font)valueObj;
		}

		public override void Visit(string key, ref Color value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (Color)valueObj;
		}

		public override void Visit(string key, ref ColorBlend value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (ColorBlend)valueObj;
		}

		public override void Visit(string key, ref Point value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (Point)valueObj;
		}

		public override void Visit(string key, ref PointF value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (PointF)valueObj;
		}

		public override void Visit(string key, ref Size value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (Size)valueObj;
		}

		public override void Visit(string key, ref SizeF value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (SizeF)valueObj;
		}

		public override void Visit(string key, ref Path value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (Path)valueObj;
		}

		public override void Visit(string key, ref DynValueSettings value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (DynValueSettings)valueObj;
		}

		public override void Visit(string key, ref UserString value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (UserString)valueObj;
		}

		public override void Visit(string key, ref Guid value)
		{
			if (settings.TryGetValue(key, out var valueObj))
				value = (Guid)valueObj;
		}

		public override void Visit(string key, ref NumberFormatter numberFormatter)
		{
			if (settings.TryGetValue(key, out var valueObj))
				numberFormatter = (NumberFormatter)valueObj;
		}

		public override void Visit(string key, ref ChannelId channelId)
		{
			if (settings.TryGetValue(key, out var valueObj))
				channelId = (ChannelId)valueObj;
		}

		public override Enum VisitEnum(string key, Enum value, Type type)
		{
			if (settings.TryGetValue(key, out var valueObj))
				return (Enum)valueObj;

			return value;
		}

		public override void VisitSubSettings(string key, Settings subSettings)
		{
			if (settings.TryGetValue(key, out var valueObj))
			{
				// The stored dictionary is written into subSettings, so subSettings stays the live
				// instance instead of being replaced.
				var saveSettings = new SaveVisitor((Dictionary<string, object>)valueObj);
				subSettings.VisitAll(saveSettings);
			}
		}

		public override List<Settings> ReadList(string key, string elementKey, IEnumerable<Settings> list, Type type)
		{
			if (settings.TryGetValue(key, out var valueObj))
			{
				// Matches the List<Dictionary<string, object>> that LoadVisitor.WriteList stores.
				var listSettings = (List<Dictionary<string, object>>)valueObj;
				return listSettings.Select(element =>
				{
					// Every item is rebuilt as a fresh instance of type, through its public
					// parameterless constructor, and filled from its own dictionary.
					var result = (Settings)Activator.CreateInstance(type);
					result.VisitAll(new SaveVisitor(element));
					return result;
				}).ToList();
			}

			// Without a stored entry the current items are returned in a new list, so the list
			// keeps its contents.
			return list.ToList();
		}
	}
}
