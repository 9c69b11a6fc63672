/*
 * Adapts a DynValueEditor to ControlWrapper through its DynamicValue property.
 */
using System;
using System.Windows.Forms;

namespace qualelia.View.Utility.SettingSupport.SettingBinders.ControlWrappers
{
	public class DynValueSettingsEditorWrapper : ControlWrapper
	{
		private readonly DynValueEditor control;

		public DynValueSettingsEditorWrapper(DynValueEditor control)
		{
			this.control = control;
		}

		public override Control Control => control;
		public override Type EditedType => typeof(DynValueSettings);

		public override object Value
		{
			// Returns the editor's own DynValueSettings object, not a copy.
			get => control.DynamicValue;
			set => control.DynamicValue = (DynValueSettings)value;
		}
	}
}
