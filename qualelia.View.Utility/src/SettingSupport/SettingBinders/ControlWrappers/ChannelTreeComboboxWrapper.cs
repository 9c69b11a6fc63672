/*
 * Adapts a ChannelTreeCombobox to ControlWrapper, converting between ChannelId objects and the
 * control's raw ChannelId value.
 */
using System;
using System.Windows.Forms;

namespace qualelia.View.Utility.SettingSupport.SettingBinders.ControlWrappers
{
	public class ChannelTreeComboboxWrapper : ControlWrapper
	{
		private readonly ChannelTreeCombobox control;

		public override Control Control => control;
		public override Type EditedType => typeof(ChannelId);

		public override object Value
		{
			// Each read wraps the control's current value in a new ChannelId.
			get => new ChannelId(control.ChannelId);

			set
			{
				var channelId = (ChannelId)value;
				control.ChannelId = channelId.Value;
			}
		}

		public ChannelTreeComboboxWrapper(ChannelTreeCombobox control)
		{
			this.control = control;
		}
	}
}
