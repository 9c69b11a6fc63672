/*
 * Takes an in-memory snapshot of a settings object: each Visit overload stores the visited value
 * in Settings under its key instead of touching XML. Value types are boxed, while mutable objects
 * are copied so later edits do not reach the snapshot. Nested settings and list items become
 * nested dictionaries. SaveVisitor reads this dictionary back, so the stored types must match the
 * casts it makes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using qualelia.View.Utility.UserStrings.UI;

namespace qualelia.View.Utility.SettingSupport.Detail
{
	public class LoadVisitor : Visitor
	{
		/// <summary>
		/// Keys map to boxed values, copies, nested dictionaries, or a
		/// List&lt;Dictionary&lt;string, object&gt;&gt; for lists; a repeated key overwrites the
		/// earlier entry.
		/// </summary>
		public Dictionary<string, object> Settings { get; } = new Dictionary<string, object>();

		public LoadVisitor() : base(false)
		{
		}

		public override void Visit(string key, ref bool value)
		{
			Settings[key] = value;
		}

		public override void Visit(string key, ref string value)
		{
			Settings[key] = value;
		}

		public override void Visit(string key, ref int value)
		{
			Settings[key] = value;
		}

		public override void Visit(string key, ref long value)
		{
			Settings[key] = value;
		}

		public override void Visit(string key, ref float value)
		{
			Settings[key] = value;
		}

		public override void Visit(string key, ref double value)
		{
			Settings[key] = value;
		}

		public override void Visit(string key, ref double value, bool bValueIsDefault)
		{
			// The default flag plays no part in a snapshot.
			Settings[key] = value;
		}

		public override void Visit(string key, ref Font value)
		{
			// Fonts and strings are stored as the same reference, not copied.
			Settings[key] = value;
		}

		public override void Visit(string key, ref Color value)
		{
			Settings[key] = value;
		}

		public override void Visit(string key, ref ColorBlend value)
		{
			// The array copies are complete because Color and float are value types, so the
			// snapshot shares no array with value.
			ColorBlend clone = new ColorBlend();
			clone.Colors = value.Colors.Clone() as Color[];
			clone.Positions = value.Positions.Clone() as float[];
			Settings[key] = clone;
		}

		public override void Visit(string key, ref Point value)
		{
			Settings[key] = value;
		}

		public override void Visit(string key, ref PointF value)
		{
			Settings[key] = value;
		}

		public override void Visit(string key, ref Size value)
		{
			Settings[key] = value;
		}

		public override void Visit(string key, ref SizeF value)
		{
			Settings[key] = value;
		}

		public override void Visit(string key, ref Path value)
		{
			Settings[key] = new Path(value.Value);
		}

		public override void Visit(string key, ref DynValueSettings value)
		{
			Settings[key] = value.Clone();
		}

		public override void Visit(string key, ref UserString userString)
		{
			Settings[key] = new UserString(userString);
		}

		public override void Visit(string key, ref Guid id)
		{
			Settings[key] = id;
		}

		public override void Visit(string key, ref NumberFormatter numberFormatter)
		{
			Settings[key] = numberFormatter.Clone();
		}

		public override void Visit(string key, ref ChannelId channelId)
		{
			Settings[key] = channelId.Clone();
		}

		public override Enum VisitEnum(string key, Enum value, Type type)
		{
			Settings[key] = value;
			return value;
		}

		public override void VisitSubSettings(string key, Settings subSettings)
		{
			// Stored as its own nested dictionary, like a list element, so later edits to the live
			// nested settings do not change the snapshot; SaveVisitor writes it back field by field.
			var visitor = new LoadVisitor();
			subSettings.VisitAll(visitor);
			Settings[key] = visitor.Settings;
		}

		public override void WriteList(string listKey, string elementKey, IEnumerable<Settings> list)
		{
			// ToList produces exactly a List<Dictionary<string, object>>, the type
			// SaveVisitor.ReadList casts to, with one dictionary per element in list order.
			Settings[listKey] = list.Select(element =>
			{
				var visitor = new LoadVisitor();
				element.VisitAll(visitor);
				return visitor.Settings;
			}).ToList();
		}
	}
}
