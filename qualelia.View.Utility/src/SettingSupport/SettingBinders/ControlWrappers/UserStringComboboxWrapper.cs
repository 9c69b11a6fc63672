/*
 * Adapts a UserStringCombobox to ControlWrapper, exposing its UserString as Value.
 */
using System;
using System.Windows.Forms;
using qualelia.View.Utility.UserStrings.UI;

namespace qualelia.View.Utility.SettingSupport.SettingBinders.ControlWrappers
{
	class UserStringComboboxWrapper : ControlWrapper
	{
		private readonly UserStringCombobox control;

		public UserStringComboboxWrapper(UserStringCombobox control)
		{
			this.control = control;
		}

		public override Control Control => control;
		public override Type EditedType => typeof(UserString);

		public override object Value
		{
			get => control.UserString;
			// Any object other than a UserString or null throws InvalidCastException here.
			set => control.UserString = (UserString)value;
		}

	}
}
