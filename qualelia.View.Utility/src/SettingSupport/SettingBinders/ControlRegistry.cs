/*
 * Picks the editor control for a setting's type: a handful of types get dedicated editors, built
 * with the view host where they need it, and every other type falls back to a GenericValueEditor.
 * Matching is by exact type, so a subclass such as DynValueTextSettings goes to the generic
 * editor.
 */
using System;
using System.Drawing;
using qualelia.Client.View;
using qualelia.View.Utility.SettingSupport.SettingBinders.ControlWrappers;
using qualelia.View.Utility.UserStrings.UI;

namespace qualelia.View.Utility.SettingSupport.SettingBinders
{
	public static class ControlRegistry
	{
		public static ControlWrapper GetControlForType(IViewHost3 viewHost3, Type type)
		{
			if (type == typeof(DynValueSettings))
				return new DynValueSettingsEditorWrapper(
					new DynValueEditor(viewHost3)
					{
						DynamicValue = new DynValueSettings(0)
					});
			if (type == typeof(Color))
				return new ButtonColorEditWrapper(new ButtonColorEdit());
			if (type == typeof(UserString))
				return new UserStringComboboxWrapper(new UserStringCombobox(viewHost3));
			if (type == typeof(ChannelId))
				return new ChannelTreeComboboxWrapper(new ChannelTreeCombobox(viewHost3));
			if (type == typeof(Path))
				return new PathControlWrapper(new PathControl());

			return CreateGenericValueEditorWrapper(type);
		}

		private static ControlWrapper CreateGenericValueEditorWrapper(Type type)
		{
			return new GenericValueEditorWrapper(new GenericValueEditor(type));
		}
	}
}
