/*
 * Shows the members of a registered enum type as localized text in a drop-down-only combo box, and
 * maps the chosen text back to its enum value. A static table, shared by every instance, maps each
 * enum type to its value-to-text entries; the static constructor fills it and AddSupportedEnum can
 * extend it. Each constructor copies one type's entries, minus any excluded values, into both
 * Items and its own enumValues map. SelectedItem then uses that map in both directions. A type
 * must be registered before a combobox for it is created.
 */
namespace qualelia.View.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using qualelia.View.Utility.Enums;
    using Properties;

    public class LocalizableCombobox : ComboBox
    {
        /// <summary>
        /// Maps each shown enum value to the exact object placed in Items; the SelectedItem getter
        /// relies on that object identity.
        /// </summary>
        private readonly Dictionary<Enum, object> enumValues;
        /// <summary>
        /// Maps an enum type to its value-to-text table; values are resource strings for built-in
        /// types or Func&lt;string&gt; delegates for types added through AddSupportedEnum.
        /// </summary>
        private static Dictionary<Type, Dictionary<Enum, object>> supportedEnums;
        static LocalizableCombobox()
        {
            InitSupportedEnums();
        }

        public LocalizableCombobox(Type enumType) : this(enumType, null)
        {
        }

        public LocalizableCombobox(Type enumType, ICollection<Enum> excludedEnumValues)
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            FormattingEnabled = true;
            this.enumValues = new Dictionary<Enum, object>();
            Dictionary<Enum, object> enumDic;
            // An unregistered type is not an error: the combobox is simply left with no items.
            if (supportedEnums.TryGetValue(enumType, out enumDic))
                foreach (KeyValuePair<Enum, object> kvp in enumDic)
                {
                    if (excludedEnumValues == null || !excludedEnumValues.Contains(kvp.Key))
                    {
                        object text = kvp.Value;
                        // Delegates from AddSupportedEnum are called here, once per combobox, so
                        // the text is whatever they return when the combobox is constructed.
                        if (text is Func<string> func)
                            text = func();
                        Items.Add(text);
                        this.enumValues.Add(kvp.Key, text);
                    }
                }
        }
        private static void InitSupportedEnums()
        {
            supportedEnums = new Dictionary<Type, Dictionary<Enum, object>>();
            supportedEnums.Add(typeof(HorizontalAlignment), new Dictionary<Enum, object> {{HorizontalAlignment.Left, Resources.Left},
                {HorizontalAlignment.Right, Resources.Right},
                {HorizontalAlignment.Center, Resources.Center}});
            supportedEnums.Add(typeof(Orientation), new Dictionary<Enum, object> {{Orientation.Horizontal, Resources.Horizontal},
                {Orientation.Vertical, Resources.Vertical}});
            supportedEnums.Add(typeof(TextImageRelation), new Dictionary<Enum, object> {{TextImageRelation.Overlay, Resources.Overlay},
                {TextImageRelation.ImageAboveText, Resources.ImageAboveText},
                {TextImageRelation.TextAboveImage, Resources.TextAboveImage},
                {TextImageRelation.ImageBeforeText, Resources.ImageBeforeText},
                {TextImageRelation.TextBeforeImage, Resources.TextBeforeImage}});
            supportedEnums.Add(typeof(ImageLayout), new Dictionary<Enum, object> {{ImageLayout.None, Resources.None},
                {ImageLayout.Tile, Resources.Tile},
                {ImageLayout.Center, Resources.Center},
                {ImageLayout.Stretch, Resources.Stretch},
                {ImageLayout.Zoom, Resources.Zoom}});
            supportedEnums.Add(typeof(DisplayStyle), new Dictionary<Enum, object> {{DisplayStyle.None, Resources.None},
                {DisplayStyle.Normal, Resources.Normal},
                {DisplayStyle.FullClient, Resources.FullClient},
                {DisplayStyle.FullScreen, Resources.FullScreen},
                {DisplayStyle.FullClientTop, Resources.FullClientTop},
                {DisplayStyle.FullScreenAll, Resources.FullScreenAll},
                {DisplayStyle.FixedSize, Resources.FixedSize}});
            supportedEnums.Add(typeof(FormWindowState), new Dictionary<Enum, object> {{FormWindowState.Normal, Resources.Normal},
                {FormWindowState.Minimized, Resources.Minimized},
				{FormWindowState.Maximized, Resources.Maximized}});
            supportedEnums.Add(typeof(FileSortMode), new Dictionary<Enum, object> {{FileSortMode.AlphabeticAscending, Resources.AlphabeticAscending},
                {FileSortMode.AlphabeticDescending, Resources.AlphabeticDescending},
                {FileSortMode.TimeModifiedAscending, Resources.TimeModifiedAscending},
                {FileSortMode.TimeModifiedDescending, Resources.TimeModifiedDescending},
                {FileSortMode.TimeCreatedAscending, Resources.TimeCreatedAscending},
                {FileSortMode.TimeCreatedDescending, Resources.TimeCreatedDescending}});
            supportedEnums.Add(typeof(ButtonSize), new Dictionary<Enum, object> {{ButtonSize.Small, Resources.Small},
                {ButtonSize.Medium, Resources.Medium},
                {ButtonSize.Large, Resources.Large}});
            supportedEnums.Add(typeof(Enums.GridSelectedRowDisplayStyle), new Dictionary<Enum, object> {{Enums.GridSelectedRowDisplayStyle.Highlight, Resources.Highlight},
                {Enums.GridSelectedRowDisplayStyle.Indicator, Resources.Indicator},
                {Enums.GridSelectedRowDisplayStyle.HighlightAndIndicator, Resources.HighlightAndIndicator}});
            supportedEnums.Add(typeof(Enums.PathMode), new Dictionary<Enum, object> {{Enums.PathMode.Static, Resources.Static},
                {Enums.PathMode.Dynamic, Resources.Dynamic},
                {Enums.PathMode.MonitorFolder, Resources.MonitorFolder}});
        }
        public Enum SelectedItem
        {
            get
            {
                // Compares by reference, not string content, so it matches the object the
                // constructor added to Items; with nothing selected, or with an item added some
                // other way, it returns null.
                object value = base.SelectedItem;
                foreach (KeyValuePair<Enum, object> kvp in enumValues)
                {
                    if (value == kvp.Value)
                        return kvp.Key;   
                }
                return null;
            }
            set
            {
                // The value must be non-null because Dictionary.TryGetValue throws on a null key;
                // an excluded or unregistered value leaves the current selection unchanged.
                if (enumValues.TryGetValue(value, out object displayedName))
                    base.SelectedItem = displayedName;
            }
        }
        public static LocalizableCombobox ReplaceControlWithLocalizableCombobox(Control control, Type enumType)
        {
            return ReplaceControlWithLocalizableCombobox(control, enumType, null);
        }
		/// <summary>
		/// Swaps a placeholder control for a combobox with the same location, size, anchor and tab
		/// index; the placeholder must have a parent, and it is detached and disposed, so callers
		/// must not use it afterwards.
		/// </summary>
		public static LocalizableCombobox ReplaceControlWithLocalizableCombobox(Control control, Type enumType, List<Enum> excludedEnumValues)
		{
			LocalizableCombobox lcb = new LocalizableCombobox(enumType, excludedEnumValues);
			lcb.Location = control.Location;
            lcb.Size = control.Size;
			lcb.Anchor = control.Anchor;
            lcb.TabIndex = control.TabIndex;

            // The combobox is added before the old control is detached, because control.Parent is
            // set to null on the next line.
            control.Parent.Controls.Add(lcb);
			control.Parent = null;
			control.Dispose();

			return lcb;
		}
        public static void AddSupportedEnum(Type type, Dictionary<Enum, Func<string>> translatedValues)
        {
            // The first registration for a type wins; later calls, including ones for the built-in
            // types, are ignored.
            if (supportedEnums.ContainsKey(type))
                return;

            // Values are stored as the delegates themselves, not their results, so each new
            // combobox calls them again.
            Dictionary <Enum, object > newTranslatedValues = new Dictionary<Enum, object>();
            foreach (KeyValuePair<Enum, Func<string>> kvp in translatedValues)
                newTranslatedValues[kvp.Key] = kvp.Value;
            
            supportedEnums[type] = newTranslatedValues;
        }
    }
}
