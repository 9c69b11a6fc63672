using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraGrid;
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
    /// <summary>The host's side as the library sees it: services by type, its data provider, a tree of its channels.</summary>
    internal class TestHost : IViewHost3
    {
        public readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();
        public object GetService(Type serviceType) => Services.TryGetValue(serviceType, out var s) ? s : null;
        public IDataProvider DataProvider { get; set; }
        public IChannelTree CreateChannelTree() => new TestChannelTree("a1", "a2", "d1");
        public string GetChannelIdFromClipboard(IDataObject dataObject) => null;
    }

    /// <summary>The host's channel names and kinds: a… analog, d… digital, t… text.</summary>
    internal class TestChannels : IChannelIdParser
    {
        public string GetDisplayName(string id) => "Channel " + id;
        public Image GetImage(string id) => null;
        public ChannelType GetChannelType(string id) =>
            id.StartsWith("a") ? ChannelType.Analog : id.StartsWith("d") ? ChannelType.Digital : id.StartsWith("t") ? ChannelType.Text : ChannelType.None;
    }

    /// <summary>The host's channel tree: a TreeView with a node per channel id; selecting a node picks it.</summary>
    internal class TestChannelTree : IChannelTree
    {
        private readonly TreeView view = new TreeView();

        public TestChannelTree(params string[] ids)
        {
            foreach (var id in ids)
                view.Nodes.Add(id, id);
            view.AfterSelect += (s, e) => AfterSelect?.Invoke(this, e.Node.Name);
        }

        public Control Control => view;
        public ChannelTreeFilter Filter { get; set; }
        public bool MultiSelect { get; set; }
        public string SelectedChannel { get => view.SelectedNode?.Name; set => view.SelectedNode = value == null ? null : view.Nodes[value]; }
        public string AddSpecialNode(string displayText, Image image) => view.Nodes.Add("special" + view.Nodes.Count, displayText).Name;
        public event ChannelTreeEventHandler AfterSelect;
        public event ChannelTreeEventHandler DoubleClick;
    }

    /// <summary>A host's view: a fixed-size panel that keeps the channels added to it.</summary>
    internal class TestView : IView
    {
        public readonly List<string> Channels = new List<string>();
        public TestView(string name) { ViewName = name; }
        public Control MainControl { get; } = new Panel { Size = new Size(100, 40) };
        public string ViewType => "Trend";
        public string ViewName { get; }
        public void SaveToXml(XmlTextWriter xmlOut) { }
        public void SaveToXml(XmlWriter xmlOut) { }
        public void LoadFromXml(XmlNode xmlIn) { }
        public void AddChannel(string id) => Channels.Add(id);
    }

    /// <summary>The host's views, the tree it lists them in (a checkable node per view) and its external-view manager.</summary>
    internal class TestViews : IViewContainer, IViewTreeRetriever, IViewTree2, IExternalViewManager
    {
        private readonly TreeView view = new TreeView { CheckBoxes = true };
        public readonly List<ContainedView> All = new List<ContainedView>();

        public TestViews(params string[] names)
        {
            foreach (var name in names)
                view.Nodes.Add(AddView(name).Id, name);
            view.AfterCheck += (s, e) => CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        private ContainedView AddView(string name)
        {
            var cv = new ContainedView("v" + All.Count, new TestView(name));
            All.Add(cv);
            return cv;
        }

        public IEnumerable<ContainedView> Views => All;
        public IViewTree CreateViewTree(IViewContainer container) => this;
        public Control Control => view;
        public bool IndependentCheckboxes { get; set; }
        public string[] ViewTypeFilterHide { get; set; }
        public bool ShowCheckboxes { get; set; }
        public bool MultiSelect { get; set; }
        public IEnumerable<string> CheckedViewIds
        {
            get => view.Nodes.Cast<TreeNode>().Where(n => n.Checked).Select(n => n.Name).ToList();
            set { foreach (TreeNode n in view.Nodes) n.Checked = value.Contains(n.Name); }
        }
        public event EventHandler CheckedChanged;

        public IView AddExternalView(string viewType) => AddView(viewType).View;
        public void RemoveExternalViews(IView[] views) => All.RemoveAll(cv => views.Contains(cv.View));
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
                Assert.Equal("The title", column.ColumnEdit.GetDisplayText(rows[0].Text));
                Assert.Empty(grid.Controls.OfType<UserStringGridEdit>());
            }
        }

        public class Row
        {
            public string Name { get; set; }
        }

        /// <summary>A host's grid of the rows with the buttons beside it, shown, the third row focused and the second and third selected.</summary>
        private static (GridView view, ButtonsForGridViewControl buttons) ShowGrid(Form form, BindingList<Row> rows)
        {
            var view = new GridView();
            view.OptionsSelection.MultiSelect = true;
            var grid = new GridControl { MainView = view, Dock = DockStyle.Fill };
            view.Columns.Add(new GridColumn { FieldName = "Name", VisibleIndex = 0 });
            grid.DataSource = rows;
            form.Controls.Add(grid);
            var buttons = ButtonsForGridViewControl.AddButtonsRightOfGrid(view);
            form.Show();
            view.FocusedRowHandle = 2;
            view.ClearSelection();
            view.SelectRow(1);
            view.SelectRow(2);
            return (view, buttons);
        }

        private static BindingList<Row> Rows(string names) => new BindingList<Row>(names.Select(c => new Row { Name = c.ToString() }).ToList());

        [Fact]
        public void GridButtonsMoveAndDeleteTheSelectedRows()
        {
            var rows = Rows("ABCD");
            using (var form = new Form())
            {
                var buttons = ShowGrid(form, rows).buttons;
                Field<Button>(buttons, "btnUp").PerformClick();
                Assert.Equal("BCAD", string.Concat(rows.Select(r => r.Name)));
                Field<Button>(buttons, "btnDown").PerformClick();
                Field<Button>(buttons, "btnDown").PerformClick();
                Assert.Equal("ADBC", string.Concat(rows.Select(r => r.Name)));
                Field<Button>(buttons, "btnDelete").PerformClick();
                Assert.Equal("AD", string.Concat(rows.Select(r => r.Name)));
            }
        }

        [Fact]
        public void GridButtonsPasteLinesDownToTheLastRow()
        {
            var rows = Rows("ABCD");
            using (var form = new Form())
            {
                var buttons = ShowGrid(form, rows).buttons;
                Clipboard.SetDataObject(new DataObject("x\r\ny\r\nz\r\n"), true);
                Field<Button>(buttons, "btnPaste").PerformClick();
                Assert.Equal("ABxy", string.Concat(rows.Select(r => r.Name)));
            }
        }

        [Fact]
        public void GridButtonsTakeTheGridsPlaceAndComeBackAfterReadOnly()
        {
            using (var form = new Form())
            {
                var view = new GridView();
                var grid = new GridControl { MainView = view, Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                form.Controls.Add(new Panel { Dock = DockStyle.Top, Height = 40 });
                form.Show();
                Rectangle bounds = grid.Bounds;
                var buttons = ButtonsForGridViewControl.AddButtonsRightOfGrid(view);
                Assert.Equal(bounds, grid.Parent.Bounds);

                buttons.ReadOnly = true;
                Assert.False(Field<Button>(buttons, "btnPaste").Enabled);
                buttons.ReadOnly = false;
                Assert.True(Field<Button>(buttons, "btnPaste").Enabled);
            }
        }

        [Fact]
        public void AnEditOnSeveralSelectedRowsReachesEach()
        {
            var rows = Rows("ABCD");
            using (var form = new Form())
            {
                var view = ShowGrid(form, rows).view;
                GridMultiSelectionEditHelper.RegisterGrid(view);
                view.ShowEditor();
                var grid = (DataGridView)view.GridControl.Controls[0];
                grid.EditingControl.Text = "x";
                view.CloseEditor();
                Assert.Equal("AxxD", string.Concat(rows.Select(r => r.Name)));
            }
        }

        [Fact]
        public void ChannelComboTakesThePickedTreeItem()
        {
            var host = new TestHost();
            host.Services[typeof(IChannelIdParser)] = new TestChannels();
            using (var form = new Form())
            {
                var placeholder = new TextBox();
                form.Controls.Add(placeholder);
                var combo = ChannelTreeCombobox.ReplaceControl(placeholder, ChannelTreeFilter.AnalogChannels, "none", host);
                form.Show();
                var tree = (TreeView)combo.Tree.Control;

                combo.DroppedDown = true;
                tree.SelectedNode = tree.Nodes["a2"];
                Assert.Equal("a2", combo.ChannelId);
                Assert.Equal("Channel a2", combo.Value);
                Assert.False(combo.DroppedDown);

                // The unassigned entry gives its own value, not the tree's id for it.
                combo.DroppedDown = true;
                tree.SelectedNode = tree.Nodes[tree.Nodes.Count - 1];
                Assert.Equal("none", combo.ChannelId);
            }
        }

        [Fact]
        public void DynValueEditorStoresTypedNumberAndPickedChannel()
        {
            var host = new TestHost();
            host.Services[typeof(IChannelIdParser)] = new TestChannels();
            using (var form = new Form())
            using (var editor = new DynValueEditor(host) { DynamicValue = new DynValueSettings(1) })
            {
                form.Controls.Add(editor);
                form.Show();
                int changed = 0;
                editor.ValueChanged += (s, e) => changed++;

                Field<TextBox>(editor, "m_editbox").Text = 2.5.ToString();
                Assert.Equal(2.5, editor.DynamicValue.DefaultValue);
                Assert.True(editor.DynamicValue.IsStatic());
                Assert.Equal(1, changed);

                var tree = (TreeView)editor.Tree.Control;
                editor.DroppedDown = true;
                tree.SelectedNode = tree.Nodes["a1"];
                Assert.Equal("a1", editor.DynamicValue.ChannelId);
                Assert.Equal(2.5, editor.DynamicValue.DefaultValue);
                Assert.Equal("Channel a1", editor.Value);
            }
        }

        [Fact]
        public void DynValueEditFromAnItemClampsToItsRange()
        {
            using (var item = new RepositoryItemDynValueEdit { MinValue = 0, MaxValue = 100 })
            using (var edit = item.CreateEditor())
            {
                edit.EditValue = new DynValueSettings(150);
                Assert.Equal(100, ((DynValueSettings)edit.EditValue).DefaultValue);
            }
        }

        [Fact]
        public void ViewComboListsTheTickedViews()
        {
            var views = new TestViews("Trend", "Table", "Gauge");
            var host = new TestHost();
            host.Services[typeof(IViewContainer)] = views;
            host.Services[typeof(IViewTreeRetriever)] = views;
            using (var combo = new ViewTreeCombobox(host))
            {
                int changed = 0;
                combo.CheckChanged += (s, e) => changed++;
                var tree = (TreeView)combo.Tree.Control;
                tree.Nodes[0].Checked = true;
                tree.Nodes[2].Checked = true;
                Assert.Equal(new[] { "v0", "v2" }, combo.CheckedViewIds);
                Assert.Equal("Trend, Gauge", combo.Value);
                Assert.Equal(2, changed);
            }
        }

        [Fact]
        public void FloatPanelAddsAViewPerChannelInWrappingRows()
        {
            var views = new TestViews();
            using (var panel = new FloatPanel(views) { Size = new Size(230, 200) })
            {
                panel.AddViews("Trend", new[] { "a1", "a2", "d1" });
                Assert.Equal(new[] { "a1", "a2", "d1" }, views.All.Select(v => ((TestView)v.View).Channels.Single()));
                Assert.Equal(views.All.Select(v => v.View.MainControl), panel.Controls.Cast<Control>());
                Assert.Equal(new[] { new Point(4, 3), new Point(108, 3), new Point(4, 46) }, panel.Controls.Cast<Control>().Select(c => c.Location));
            }
        }

        [Fact]
        public void PickedColourIsStoredInTheColourPreferences()
        {
            var profiler = (qualelia.Utilities.Profiler)ColorProvider.profiler;
            profiler.Delete(null);
            try
            {
                using (var form = new Form())
                using (var prefs = new ColorProviderPreferences())
                using (var timer = new Timer { Interval = 50 })
                {
                    prefs.LoadPreferences();
                    var control = (ColorProviderControl)prefs.Nodes[0];
                    var edit = Field<Panel>(control, "pnlColors").Controls.OfType<ButtonColorEdit>().ElementAt(1);
                    form.Controls.Add(control);
                    form.Show();
                    int changed = 0;
                    edit.ColorChanged += (s, e) => changed++;
                    // The user sets the colour in the dialog the button opens and presses OK.
                    var picked = Color.FromArgb(10, 200, 30);
                    timer.Tick += (s, e) =>
                    {
                        var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal);
                        if (dialog == null) return;
                        timer.Stop();
                        edit.ColorDialog.Color = picked;
                        Func<Control, IEnumerable<Control>> all = null;
                        all = c => c.Controls.Cast<Control>().SelectMany(k => all(k).Prepend(k));
                        all(dialog).OfType<Button>().First(b => b.Text == "OK").PerformClick();
                    };
                    timer.Start();
                    edit.PerformClick();
                    Assert.Equal(1, changed);
                    prefs.SavePreferences();
                }
                Assert.Equal(Color.FromArgb(10, 200, 30).ToArgb(), new ColorProvider().GetColor(1).ToArgb());
            }
            finally
            {
                profiler.Delete(null);
            }
        }

        [Fact]
        public void PrintHelperDrawsAControlAtItsScaledPlace()
        {
            using (var page = new Panel { Size = new Size(200, 100) })
            using (var bitmap = new Bitmap(420, 220))
            using (var g = Graphics.FromImage(bitmap))
            {
                var part = new Panel { Bounds = new Rectangle(100, 0, 100, 50), BackColor = Color.Red };
                page.Controls.Add(part);
                g.Clear(Color.White);
                // The page, 200 x 100 px on screen, is printed as 400 x 200 units from (10, 10).
                var layout = new ProportionalPrintLayout(new Rectangle(Point.Empty, page.Size), new Rectangle(10, 10, 400, 200));
                PrintHelper.Print(g, layout.GetRectangle(part.Bounds), part);
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(215, 15).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(405, 105).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(205, 60).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(300, 115).ToArgb());
            }
        }
    }
}
