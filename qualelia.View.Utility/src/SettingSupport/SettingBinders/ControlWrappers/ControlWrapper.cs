/*
 * Common shape of the setting editors: the WinForms control to show, the type it edits, and its
 * value as an untyped object.
 */
using System;
using System.Windows.Forms;

namespace qualelia.View.Utility.SettingSupport.SettingBinders.ControlWrappers
{
	public abstract class ControlWrapper
	{
		public abstract Control Control { get; }
		public abstract Type EditedType { get; }
		public abstract object Value { get; set; }
	}
}
