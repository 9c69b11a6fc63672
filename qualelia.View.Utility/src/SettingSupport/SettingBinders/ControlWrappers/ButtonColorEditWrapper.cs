/*
 * Adapts a ButtonColorEdit to ControlWrapper, exposing its SelectedColor as Value.
 */
using System;
using System.Windows.Forms;

namespace qualelia.View.Utility.SettingSupport.SettingBinders.ControlWrappers
{
	public class ButtonColorEditWrapper : ControlWrapper
	{
		private readonly ButtonColorEdit control;

		public ButtonColorEditWrapper(ButtonColorEdit control)
		{
			this.control = control;
		}

		public override Control Control => control;
		public override Type EditedType => typeof(System.Drawing.Color);

		public override object Value
		{
			get => control.SelectedColor;
			// Unboxing needs a Color: any other object throws InvalidCastException, and null
			// throws NullReferenceException.
			set => control.SelectedColor = (System.Drawing.Color)value;
		}
	}
}
