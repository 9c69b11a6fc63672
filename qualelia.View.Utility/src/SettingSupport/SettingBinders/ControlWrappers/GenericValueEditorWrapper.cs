/*
 * Adapts a GenericValueEditor to ControlWrapper, passing Value straight through without a cast.
 */
using System;
using System.Windows.Forms;

namespace qualelia.View.Utility.SettingSupport.SettingBinders.ControlWrappers
{
	class GenericValueEditorWrapper : ControlWrapper
	{
		private readonly GenericValueEditor control;

		public GenericValueEditorWrapper(GenericValueEditor control)
		{
			this.control = control;
		}

		public override Control Control => control;
		/// <summary>
		/// The edited type comes from the editor itself, not from a fixed type as in the other
		/// wrappers.
		/// </summary>
		public override Type EditedType => control.EditedType;
		public override object Value
		{
			get => control.Value;
			set => control.Value = value;
		}

	}
}
