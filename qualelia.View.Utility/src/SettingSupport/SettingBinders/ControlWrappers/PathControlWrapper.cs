/*
 * Adapts a PathControl to ControlWrapper, so Path settings are edited as text with a browse
 * button.
 */
using System;
using System.Windows.Forms;

namespace qualelia.View.Utility.SettingSupport.SettingBinders.ControlWrappers
{
	class PathControlWrapper : ControlWrapper
	{
		private readonly PathControl control;

		public override Control Control => control;
		public override Type EditedType => typeof(Path);

		public override object Value
		{
			// PathControl builds a new Path from its text on each read.
			get => control.Path;
			set => control.Path = (Path)value;
		}

		public PathControlWrapper(PathControl control)
		{
			this.control = control;
		}

	}
}
