using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using qualelia.Client.Data;
using qualelia.Client.View;
using qualelia.Client.View.Plr.SettingSupport.SettingBinders;
using qualelia.View.Utility;
using qualelia.View.Utility.SettingSupport;
using qualelia.View.Utility.UserStrings.UI;
using qualelia.View.Utility.UserStrings.UI.GridEdit;
using Xunit;

namespace qualelia.Tests.ViewUtility
{
    /// <summary>The host's side as the library sees it: services by type, no channels.</summary>
    internal class TestHost : IViewHost3
    {
        public readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();
        public object GetService(Type serviceType) => Services.TryGetValue(serviceType, out var s) ? s : null;
        public IDataProvider DataProvider => null;
        public IChannelTree CreateChannelTree() => null;
        public string GetChannelIdFromClipboard(IDataObject dataObject) => null;
    }

    internal class MemoryDictionary : IUserStringDictionary, ILanguageManager
    {
        public readonly Dictionary<string, Dictionary<string, string>> Cultures = new Dictionary<string, Dictionary<string, string>>();
        public ISet<string> GetKeys() => new SortedSet<string>(Cultures.Values.SelectMany(c => c.Keys));
        public List<string> GetCultureCodes() => Cultures.Keys.ToList();
        public string GetString(string key) => GetString("en", key) ?? key;
        public string GetString(string cultureCode, string key) => Cultures.TryGetValue(cultureCode, out var c) && c.TryGetValue(key, out var t) ? t : null;
        public string FindKeyForString(string text) => GetKeys().Contains(text) ? text : null;
        public void UpdateString(string cultureCode, string key, string text) => Cultures[cultureCode][key] = text;
        public void RemoveString(string cultureCode, string key) => Cultures[cultureCode].Remove(key);
        public void AddCulture(string cultureCode, string fallback) => Cultures[cultureCode] = new Dictionary<string, string>();
        public void RemoveCulture(string cultureCode) => Cultures.Remove(cultureCode);
        public IEnumerable<CultureInfo> GetMostCommonCultures() => new[] { CultureInfo.GetCultureInfo("en"), CultureInfo.GetCultureInfo("fr") };
    }

    internal static class Keyboard
    {
        /// <summary>Presses a key in the focused control as the message loop hands it on.</summary>
        public static void Press(Control focused, Keys key)
        {
            Message m = Message.Create(focused.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            if (!focused.PreProcessMessage(ref m))
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(focused, new object[] { m });
            Application.DoEvents();
        }
    }

    public class ViewUtilityScreenTests
    {
        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        public class BoundSettings : Settings
        {
            public int Count = 4;
            public Path Folder = new Path("a");

            public override void VisitAll(Visitor visitor)
            {
                visitor.Visit("Count", ref Count);
                visitor.Visit("Folder", ref Folder);
            }
        }

        [Fact]
        public void SettingsBinderMovesValuesBetweenSettingsAndEditors()
        {
            using (var form = new Form())
            {
                var count = new TextBox();
                var folder = new TextBox();
                form.Controls.Add(count);
                form.Controls.Add(folder);
                var binder = new SettingsBinder(new TestHost());
                var countEditor = (GenericValueEditor)binder.BindAndReplaceGenericEditor(count, typeof(int), "Count");
                Assert.IsType<qualelia.View.Utility.SettingSupport.SettingBinders.PathControl>(binder.BindAndReplaceGenericEditor(folder, typeof(Path), "Folder"));
                Assert.True(count.IsDisposed);
                Assert.Same(form, countEditor.Parent);

                var settings = new BoundSettings { Count = 12, Folder = new Path("b") };
                binder.LoadSettings(settings);
                Assert.Equal(12, countEditor.Value);

                countEditor.Value = 13;
                binder.SaveSettings(settings);
                Assert.Equal(13, settings.Count);
                Assert.Equal("b", settings.Folder.Value);
            }
        }

        [Fact]
        public void DictionaryEditorWritesAddedLanguageOnOk()
        {
            var dict = new MemoryDictionary();
            dict.AddCulture("en", null);
            dict.UpdateString("en", "Title", "Title");
            var host = new TestHost();
            host.Services[typeof(IUserStringDictionary)] = dict;
            host.Services[typeof(ILanguageManager)] = dict;

            using (var editor = new UserStringDictionaryEditor { ViewHost3 = host })
            {
                editor.Show();
                var add = Field<ToolStripDropDownButton>(editor, "addLanguage");
                add.DropDownItems.OfType<ToolStripMenuItem>().First(i => (i.Tag as CultureInfo)?.IetfLanguageTag == "fr").PerformClick();
                // Only the language changed; that counts as a change to keep or drop.
                Assert.True((bool)typeof(UserStringDictionaryEditor).GetMethod("CheckChanges", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, null));
                Field<Button>(editor, "btOK").PerformClick();
            }

            Assert.Equal(new[] { "en", "fr" }, dict.GetCultureCodes());
            Assert.Equal("Title", dict.GetString("en", "Title"));
        }

        [Fact]
        public void ViewPropertiesDialogSavesItsPagesOnOk()
        {
            var profiler = new qualelia.Utilities.Profiler(@"Software\qualelia\Tests\ViewProperties", false);
            try
            {
                var settings = new UserInteractionSettings(profiler);
                var props = new GenericViewProperties();
                var saved = 0;
                props.Save += (s, e) => saved++;
                var node = props.AddUserInteractionNode(settings, null);
                using (var form = new ViewPropertiesForm(props, new TestHost()))
                {
                    form.Show();
                    Assert.Same(node.PreferencesControl, Field<Panel>(form, "rightPanel").Controls[0]);
                    node.PreferencesControl.Controls.OfType<CheckBox>().Single().Checked = true;
                    Field<Button>(form, "btOk").PerformClick();
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
                Assert.Equal(1, saved);
                Assert.True(settings.AllowChangeSignals);
            }
            finally
            {
                profiler.Delete(null);
            }
        }

        [Fact]
        public void PasswordEditHidesThePasswordAndTakesTypedOnes()
        {
            using (var edit = new PasswordEdit { Password = "secret" })
            {
                int changed = 0;
                edit.PasswordChanged += (s, e) => changed++;
                Assert.NotEqual("secret", edit.MainControl.Text);
                Assert.True(edit.MainControl.UseSystemPasswordChar);

                edit.MainControl.Text = "typed";
                Assert.Equal("typed", edit.Password);
                Assert.Equal(1, changed);
            }
        }

        [Fact]
        public void GridLayoutIsSavedLoadedAndReset()
        {
            var view = new GridView();
            view.Columns.Add(new GridColumn { FieldName = "A", Caption = "A", Visible = true, Width = 50 });
            view.Columns.Add(new GridColumn { FieldName = "B", Caption = "B", Visible = true, Width = 60 });
            var serializer = new GridLayoutSerializer(view, 1);

            view.Columns["A"].Width = 120;
            var xml = ViewUtilitySettingsTests.Save(serializer.SaveLayout);
            serializer.Reset();
            Assert.Equal(50, view.Columns["A"].Width);

            serializer.LoadLayout(xml);
            Assert.Equal(120, view.Columns["A"].Width);
            Assert.Equal(60, view.Columns["B"].Width);

            // A layout of another version is ignored.
            serializer.Reset();
            new GridLayoutSerializer(view, 2).LoadLayout(xml);
            Assert.Equal(50, view.Columns["A"].Width);
        }

        public class Caption
        {
            public UserString Text { get; set; } = new UserString("plain", false);
        }

        [Fact]
        public void GridCellPicksADictionaryStringInItsColumnsEditor()
        {
            var dict = new MemoryDictionary();
            dict.AddCulture("en", null);
            dict.UpdateString("en", "Title", "The title");
            var host = new TestHost();
            host.Services[typeof(IUserStringDictionary)] = dict;
            var rows = new List<Caption> { new Caption() };
            using (var form = new Form())
            {
                var view = new GridView();
                var column = new GridColumn { FieldName = "Text" };
                view.Columns.Add(column);
                var grid = new DevExpress.XtraGrid.GridControl { MainView = view, DataSource = rows, Dock = DockStyle.Fill };
                UserStringRepositoryItem.AttachRepositoryItem(view, column, host, true);
                form.Controls.Add(grid);
                form.Show();

                view.FocusedRowHandle = 0;
                view.ShowEditor();
                var edit = grid.Controls.OfType<UserStringGridEdit>().Single();
                Assert.Equal(rows[0].Text, edit.EditValue);
                edit.ShowPopup();
                var list = edit.PopupWindow.Controls.OfType<ListBox>().Single();
                list.SelectedItem = new UserString("Title", true);
                Keyboard.Press(list, Keys.Enter);
                Keyboard.Press(edit, Keys.Enter);
                Assert.Equal(new UserString("Title", true), rows[0].Text);
                Assert.Empty(grid.Controls.OfType<UserStringGridEdit>());
            }
        }
    }
}
