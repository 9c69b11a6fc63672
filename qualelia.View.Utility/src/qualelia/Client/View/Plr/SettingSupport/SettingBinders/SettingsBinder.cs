using System;
using System.Collections.Generic;
namespace qualelia.Client.View.Plr.SettingSupport.SettingBinders
{
/// <summary>
/// Keeps one typed editor per setting name and moves values between those editors and a Settings
/// object through visitors.
/// </summary>
public class SettingsBinder
{

private readonly IViewHost3 viewHost3;
private readonly Dictionary<string, qualelia.View.Utility.SettingSupport.SettingBinders.ControlWrappers.ControlWrapper> boundControls = new Dictionary<string, qualelia.View.Utility.SettingSupport.SettingBinders.ControlWrappers.ControlWrapper>();

/// <summary>
/// Initializes a new instance of the <see cref="SettingsBinder"/> class.
/// </summary>
/// <param name="viewHost3">The view host.</param>
public SettingsBinder(IViewHost3 viewHost3)
{
this.viewHost3 = viewHost3;
}

/// <summary>
/// Binds and replace generic editor.
/// </summary>
/// <param name="control">The control.</param>
/// <param name="editType">Type of the edit.</param>
/// <param name="settingName">Name of the setting.</param>
/// <returns></returns>
public System.Windows.Forms.Control BindAndReplaceGenericEditor(System.Windows.Forms.Control control, Type editType, string settingName)
{
qualelia.View.Utility.SettingSupport.SettingBinders.ControlWrappers.ControlWrapper wrapper = this.ReplaceWithDefaultControl(control, editType);
// A second bind under the same setting name replaces the earlier wrapper, so only the last editor
// is loaded and saved.
this.boundControls[settingName] = wrapper;

return wrapper.Control;
}

/// <summary>
/// Loads the settings.
/// </summary>
/// <param name="settings">The settings.</param>
public void LoadSettings(qualelia.View.Utility.SettingSupport.Settings settings)
{
qualelia.View.Utility.SettingSupport.Detail.LoadVisitor visitor = new qualelia.View.Utility.SettingSupport.Detail.LoadVisitor();

settings.VisitAll(visitor);

foreach (string name in this.boundControls.Keys)
{
qualelia.View.Utility.SettingSupport.SettingBinders.ControlWrappers.ControlWrapper editor = this.boundControls[name];

object obj;
if (visitor.Settings.TryGetValue(name, out obj))
{
// Values are only assigned when their runtime type exactly matches the editor's type; a derived or
// boxed-different type, such as an int for a double editor, is skipped and the editor keeps its
// current value.
if (obj.GetType() == editor.EditedType)
{
editor.Value = obj;
}
}
}
}

/// <summary>
/// Saves the settings.
/// </summary>
/// <param name="settings">The settings.</param>
public void SaveSettings(qualelia.View.Utility.SettingSupport.Settings settings)
{
Dictionary<string, object> dict = new Dictionary<string, object>();

foreach (string name in this.boundControls.Keys)
{
// Every bound editor is written, whether or not the user changed it.
dict[name] = this.boundControls[name].Value;
}

settings.VisitAll(new qualelia.View.Utility.SettingSupport.Detail.SaveVisitor(dict));
}

/// <summary>
/// Replaces the with default control.
/// </summary>
/// <param name="ctrl">The control.</param>
/// <param name="editType">Type of the edit.</param>
/// <returns></returns>
private qualelia.View.Utility.SettingSupport.SettingBinders.ControlWrappers.ControlWrapper ReplaceWithDefaultControl(System.Windows.Forms.Control ctrl, System.Type editType)
{
qualelia.View.Utility.SettingSupport.SettingBinders.ControlWrappers.ControlWrapper nc =
qualelia.View.Utility.SettingSupport.SettingBinders.ControlRegistry.GetControlForType(this.viewHost3, editType);

// The new editor takes over the placeholder's layout and tab order so the dialog looks and tabs
// the same.
nc.Control.Location = ctrl.Location;
nc.Control.Size = ctrl.Size;
nc.Control.Anchor = ctrl.Anchor;
nc.Control.TabIndex = ctrl.TabIndex;

// replace inside
ctrl.Parent.Controls.Add(nc.Control);
ctrl.Parent = null;
// The placeholder is disposed here, so callers must use the returned control and not keep the one
// they passed in.
ctrl.Dispose();

return nc;
}
}

}
