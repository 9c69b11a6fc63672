using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using qualelia.CaptureCAM.Utility;
using qualelia.CaptureCAM.Utility.Controls;
using qualelia.CaptureCAM.Utility.Domain;
using qualelia.CaptureCAM.Utility.Forms;
using qualelia.View.Utility;
using Xunit;

namespace qualelia.Tests
{
    /// <summary>Mono's WinForms is used from one thread at a time: these tests run alone.</summary>
    [CollectionDefinition("CaptureCAMUtility UI", DisableParallelization = true)]
    public class CaptureCAMUtilityUiCollection
    {
    }

    /// <summary>The UI half of the capture utility library, driven through its own controls.</summary>
    [Collection("CaptureCAMUtility UI")]
    public class CaptureCAMUtilityUiTests : IDisposable
    {
        private readonly Form owner = new Form();

        public void Dispose()
        {
            owner.Dispose();
        }

        private static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }

        /// <summary>Calls show; when its DialogForm is up, answer gets it (and must close it).</summary>
        private static T Answer<T>(Func<T> show, Action<Form> answer)
        {
            var earlier = Application.OpenForms.OfType<DialogForm>().ToList();
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.OfType<DialogForm>().FirstOrDefault(d => d.Visible && !earlier.Contains(d));
                    if (dialog == null)
                        return;
                    timer.Stop();
                    answer(dialog);
                };
                timer.Start();
                return show();
            }
        }

        private static void Press(Form dialog, string button, bool tickPersist = false)
        {
            if (tickPersist)
                Find<DevExpress.XtraEditors.CheckEdit>(dialog, "ckPersistMessage").Checked = true;
            Find<Button>(dialog, button).PerformClick();
        }

        private static void Pump(Func<bool> done)
        {
            for (int i = 0; i < 500; i++)
            {
                Application.DoEvents();
                if (done())
                    return;
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void YesNoDialogAnswersYesOnlyThroughOk()
        {
            Assert.Equal(ExtendedDialogResult.Yes, Answer(() => DialogForm.ShowYesNo(owner, "Keep?", false), d => Press(d, "btnOK")));
            Assert.Equal(ExtendedDialogResult.No, Answer(() => DialogForm.ShowYesNo(owner, "Keep?", true), d => Press(d, "btnCancel")));
        }

        [Fact]
        public void TickedDontShowAgainGivesThePersistAnswers()
        {
            Assert.Equal(ExtendedDialogResult.YesPersist, Answer(() => DialogForm.ShowYesNo(owner, "Keep?", false, true), d => Press(d, "btnOK", true)));
            Assert.Equal(ExtendedDialogResult.OkPersist, Answer(() => DialogForm.ShowMessage(owner, "Done", false, true), d => Press(d, "btnOK", true)));
            // Without persistence asked for, the box is not counted.
            Assert.Equal(ExtendedDialogResult.OK, Answer(() => DialogForm.ShowMessage(owner, "Done", false, false), d => Press(d, "btnOK", true)));
            Assert.Equal(ExtendedDialogResult.Cancel, Answer(() => DialogForm.ShowMessage(owner, "Done", true), d => d.Close()));
        }

        [Fact]
        public void ErrorDialogShowsTheLogTextAboveTheException()
        {
            string details = null, title = null;
            var error = new InvalidOperationException("disk full");
            Answer(() => DialogForm.ShowException(owner, "Saving failed", error, "Saving settings", false), d =>
            {
                title = d.Text;
                details = Find<DevExpress.XtraEditors.LabelControl>(d, "lblDetails").Text;
                Press(d, "btnOK");
            });
            Assert.Equal("Error", title);
            string[] lines = details.Replace("\r\n", "\n").Split('\n');
            Assert.Equal("Saving settings", lines[0]);
            Assert.Equal(new string('*', 49) + " ", lines[1]);
            Assert.Equal("disk full", lines[2]);
        }

        [Fact]
        public void AcceptedMessageIsStoredAndNotShownAgain()
        {
            var message = new PersistedMessage("UiTest" + Guid.NewGuid().ToString("N"));
            Answer(() => { DialogForm.ShowException(owner, "Camera offline", message); return 0; }, d => Press(d, "btnOK", true));
            Assert.True(message.IsAccepted);
            List<PersistedMessage> stored;
            Assert.True(RegistryHelper.GetPersistedMessages(out stored));
            Assert.Contains(stored, m => m.Code == message.Code && m.IsAccepted);
            int before = DialogForm.RefCount;
            DialogForm.ShowException(owner, "Camera offline", message);
            Assert.Equal(before, DialogForm.RefCount);
        }

        /// <summary>A server with drive L: holding folders a and b, each holding folders a and b.</summary>
        private class TwoLevelServer : IServerBrowser
        {
            public static readonly string Drive = Path.GetDirectoryName(@"L:\x");
            public int SubFolderLoads;

            public void LoadRootsAsync(LoadRootsCallback callback)
            {
                ThreadPool.QueueUserWorkItem(_ => callback(new ServerRoots
                {
                    Succeeded = true,
                    Roots = new List<ServerBrowseItem> { new ServerBrowseItem(ServerBrowseItemType.Drive, "L:", Drive) }
                }));
            }

            public List<ServerBrowseItem> LoadSubFolders(string path)
            {
                SubFolderLoads++;
                return new[] { "a", "b" }.Select(n => new ServerBrowseItem(ServerBrowseItemType.Folder, n, Path.Combine(path, n))).ToList();
            }

            public void GetFilesInFolderAsync(string path, string filter, LoadFilesCallback callback)
            {
            }
        }

        private ServerFolderBrowserControl ShowServerBrowser(IServerBrowser server)
        {
            var browser = new ServerFolderBrowserControl(server) { Dock = DockStyle.Fill };
            owner.Controls.Add(browser);
            owner.Show();
            Pump(() => browser.Feedback == null);
            return browser;
        }

        [Fact]
        public void TypedPathIsLookedUpInTheServerTree()
        {
            ServerFolderBrowserControl browser = ShowServerBrowser(new TwoLevelServer());
            var input = Find<DevExpress.XtraEditors.PopupContainerEdit>(browser, "folderLookup");

            input.EditValue = @"l:\A\b";
            Assert.True(owner.ValidateChildren());
            Assert.Equal(@"l:\A\b", browser.SelectedDirectory);
            Assert.Null(browser.Feedback);

            // A cleared field is accepted.
            input.EditValue = "";
            Assert.True(owner.ValidateChildren());

            // A path on a drive the server does not have is refused and clears the selection.
            input.EditValue = @"Q:\a";
            Assert.False(owner.ValidateChildren());
            Assert.True(browser.Feedback.IsError);
            Assert.Equal(string.Empty, browser.SelectedDirectory);
            var message = Find<DevExpress.XtraEditors.LabelControl>(browser, "lblErrorMsg");
            Assert.Equal(browser.Feedback.Message, message.Text);
            Assert.Equal(Color.Red, message.ForeColor);
        }

        [Fact]
        public void FoldersLoadOnceWhenANodeFirstExpands()
        {
            var server = new TwoLevelServer();
            ServerFolderBrowserControl browser = ShowServerBrowser(server);
            var tree = (DevExpress.XtraTreeList.TreeList)Find<DevExpress.XtraEditors.PopupContainerEdit>(browser, "folderLookup")
                .Properties.PopupControl.Controls[0];

            tree.Nodes[0].Expanded = true;
            tree.Nodes[0].Expanded = false;
            tree.Nodes[0].Expanded = true;
            Assert.Equal(1, server.SubFolderLoads);
            Assert.Equal(new[] { "a", "b" }, tree.Nodes[0].Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>()
                .Select(n => ((ServerBrowseItem)n.Tag).Name));
        }

        /// <summary>Clicks a button of the control as the user does: a disabled button does nothing.</summary>
        private static void Click(Control root, string name)
        {
            Find<Button>(root, name).PerformClick();
        }

        private ColorMapControl ShowColorMap()
        {
            // Blue at 0, red at 100.
            var map = new ColorMapControl("FF0000FF;FFFF0000", "0;100", 0, 100) { Dock = DockStyle.Fill };
            owner.Controls.Add(map);
            owner.Show();
            Application.DoEvents();
            return map;
        }

        [Fact]
        public void ColourMapAddsTheMeanStopDeletesItAndUndoes()
        {
            ColorMapControl map = ShowColorMap();
            Assert.False(map.CanRemove);

            Click(map, "btAdd");
            Assert.Equal(3, map.ColorList.Colors.Count);
            Assert.Equal(50f, map.ColorList.Positions[1]);
            Assert.Equal(Color.FromArgb(127, 0, 127).ToArgb(), map.ColorList.Colors[1]);
            Assert.True(map.CanRemove && map.CanUndo);

            Click(map, "btDelete");
            Assert.Equal(2, map.ColorList.Colors.Count);

            Click(map, "btAdd");
            Click(map, "btUndo");
            Assert.Equal(2, map.ColorList.Colors.Count);
            Assert.False(map.CanUndo);
        }

        [Fact]
        public void ReadOnlyColourMapAllowsNoChanges()
        {
            ColorMapControl map = ShowColorMap();
            Click(map, "btAdd");
            map.ReadOnly = true;
            Assert.False(map.CanAdd || map.CanRemove || map.CanUndo || map.CanMoveDown);
        }

        /// <summary>The focused temperature cell of the map's grid, in edit when the grid lets it.</summary>
        private static DataGridView EditTemperature(ColorMapControl map)
        {
            DataGridView cells = Find<DevExpress.XtraGrid.GridControl>(map, "grid").Controls.OfType<DataGridView>().Single();
            cells.Focus();
            cells.CurrentCell = cells["colCode", 0];
            cells.BeginEdit(true);
            return cells;
        }

        [Fact]
        public void UnchangedTemperatureCellIsLeftWithEnter()
        {
            DataGridView cells = EditTemperature(ShowColorMap());
            Assert.Equal("100", cells.EditingControl.Text);
            ViewUtility.Keyboard.Press(cells.EditingControl, Keys.Enter);
            Assert.False(cells.IsCurrentCellInEditMode);
        }

        [Fact]
        public void ReadOnlyColourMapCellsTakeNoEdits()
        {
            ColorMapControl map = ShowColorMap();
            map.ReadOnly = true;
            Assert.False(EditTemperature(map).IsCurrentCellInEditMode);
        }

        [Fact]
        public void FolderHistoryComesFromTheProfilerAndIsSavedOnClose()
        {
            var profiler = new Profiler(@"Software\qualelia\Tests\Folders" + Guid.NewGuid().ToString("N"));
            profiler.WriteProfileString(string.Empty, "ChosenFolder1", "/tmp/old");
            owner.Show();
            var picker = new FolderBrowserControl(owner, profiler, "Pick", "/tmp/first");
            ComboBox combo = picker.Controls.OfType<ComboBox>().First();
            // Saving waits until the history has been loaded (the control's loading state). The
            // control is added only then: a load ending while its window is being made fills the
            // combo from two threads at once.
            var state = typeof(FolderBrowserControl).GetField("bLoadingHistory", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Pump(() => (int)state.GetValue(picker) == 2);
            owner.Controls.Add(picker);
            Assert.Equal(new[] { "/tmp/first", "/tmp/old" }, combo.Items.Cast<string>());

            combo.Text = "/tmp/new";
            Assert.True(picker.HasValidPath);
            Assert.Equal("/tmp/new", picker.SelectedPath);
            owner.Close();
            Assert.Equal("/tmp/new", profiler.ReadProfileString(string.Empty, "ChosenFolder1", null));
            Assert.Equal("/tmp/first", profiler.ReadProfileString(string.Empty, "ChosenFolder2", null));
            Assert.Equal("/tmp/old", profiler.ReadProfileString(string.Empty, "ChosenFolder3", null));
        }

        [Fact]
        public void SelectedFolderConvertsToItsFilesWithTheAllowedExtensions()
        {
            string dir = Path.Combine(Path.GetTempPath(), "qualelia-ui-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "a.txt"), "");
            File.WriteAllText(Path.Combine(dir, "b.log"), "");
            TypeConverter converter = TypeDescriptor.GetProperties(typeof(FolderBrowserControl))["SelectedPath"].Converter;
            using (new FolderBrowserControl(owner, null, "Pick", dir, "txt"))
            {
                Assert.Equal(new[] { "a.txt" }, (IEnumerable<string>)converter.ConvertTo(dir, typeof(string[])));
                Assert.Null(converter.ConvertTo(Path.Combine(dir, "missing"), typeof(string[])));
                Assert.Equal(dir, converter.ConvertTo(dir, typeof(string)));
            }
            // Disposing the control clears the extension list: every file is listed.
            Assert.Equal(new[] { "a.txt", "b.log" }, ((IEnumerable<string>)converter.ConvertTo(dir, typeof(string[]))).OrderBy(n => n));
        }

        private class FullScreenHost : IFullScreen
        {
            public RibbonPage[] Pages { get; } = { new RibbonPage { Text = "Live" }, new RibbonPage { Text = "Replay" } };
            public RibbonPageCategory[] Categories { get; } = { new RibbonPageCategory() };
            public BarButtonItem MoveButton { get; } = new BarButtonItem { Caption = "Move" };
            public readonly List<string> Calls = new List<string>();

            public void StartMove()
            {
                Calls.Add("move");
            }
        }

        [Fact]
        public void FullScreenRibbonTakesTheHostsPagesAndItsMoveButtonStartsTheMoveFirst()
        {
            var host = new FullScreenHost();
            var group = new RibbonPageGroup();
            group.ItemLinks.Add(host.MoveButton);
            host.Pages[0].AddGroup(group);
            using (var ribbon = new RibbonControlEx())
            {
                ribbon.AttachFullScreenHandler(host);
                Assert.Equal(host.Pages, ribbon.Pages.Cast<RibbonPage>());
                Assert.Equal(host.Categories, ribbon.PageCategories.Cast<RibbonPageCategory>());
                Assert.Same(host.Pages[0], ribbon.SelectedPage);
                Assert.False(group.ShowCaptionButton);

                // A press on the page tabs, then one on the move button (the first item under them).
                ribbon.MouseDown += (s, e) => host.Calls.Add("down");
                var press = typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                press.Invoke(ribbon, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                press.Invoke(ribbon, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 30, 0) });
                Assert.Equal(new[] { "down", "move", "down" }, host.Calls);
            }
        }

        [Fact]
        public void CheckBoxCaptionIsDrawnRightOfItsImageTheSameOnEveryPaint()
        {
            var image = new Bitmap(10, 10);
            using (Graphics g = Graphics.FromImage(image))
                g.Clear(Color.Red);
            var check = new CheckEditEx { Image = image, ForeColor = Color.Blue, BackColor = Color.White, Size = new Size(150, 20) };
            check.Properties.Caption = "Autostart";
            owner.Controls.Add(check);
            owner.Show();
            Func<Bitmap> paint = () =>
            {
                var shot = new Bitmap(check.Width, check.Height);
                check.DrawToBitmap(shot, new Rectangle(Point.Empty, check.Size));
                return shot;
            };
            Bitmap first = paint(), second = paint();
            var red = new List<int>();
            var blue = new List<int>();
            for (int x = 0; x < first.Width; x++)
                for (int y = 0; y < first.Height; y++)
                {
                    Color c = first.GetPixel(x, y);
                    Assert.Equal(c, second.GetPixel(x, y));
                    if (c.R > 200 && c.G < 60 && c.B < 60)
                        red.Add(x);
                    else if (c.B > c.R + 60 && c.B > c.G + 60)
                        blue.Add(x);
                }
            Assert.Equal(10, red.Max() - red.Min() + 1);
            Assert.NotEmpty(blue);
            Assert.True(blue.Min() > red.Max(), "caption starts at " + blue.Min() + ", image ends at " + red.Max());
        }

        [Fact]
        public void QualeliaColoursReachTheSkinElements()
        {
            // The track bar thumb's art: a grey frame around white.
            var thumb = new Bitmap(8, 8);
            using (Graphics g = Graphics.FromImage(thumb))
            {
                g.Clear(Color.White);
                g.DrawRectangle(Pens.Gray, 0, 0, 7, 7);
            }
            Skin editors = EditorsSkins.GetSkin(UserLookAndFeel.Default);
            editors[EditorsSkins.SkinTrackBarThumb].SetActualImage(thumb, true);

            FormSkinManager.ApplyQualeliaColors();

            var appButton = (Bitmap)RibbonSkins.GetSkin(UserLookAndFeel.Default)[RibbonSkins.SkinApplicationButton2010].GetActualImage();
            Assert.Equal(FormSkinManager.QualeliaColors.Orange.ToArgb(), appButton.GetPixel(3, 3).ToArgb());
            Assert.Equal(FormSkinManager.QualeliaColors.Green.ToArgb(), ((Bitmap)editors[EditorsSkins.SkinProgressChunk].GetActualImage()).GetPixel(3, 3).ToArgb());
            var newThumb = (Bitmap)editors[EditorsSkins.SkinTrackBarThumb].GetActualImage();
            Assert.Equal(FormSkinManager.QualeliaColors.Green.ToArgb(), newThumb.GetPixel(0, 3).ToArgb());
            Assert.Equal(Color.White.ToArgb(), newThumb.GetPixel(3, 3).ToArgb());
        }
    }

    [Collection("CaptureCAMUtility UI")]
    public class CaptureCAMUtilityServiceTests
    {
        [Fact]
        public void ControllerReportsUnavailableWhenTheServiceCannotBeReached()
        {
            CCServiceController controller = CCServiceController.CreateServiceController(" UiTestHost ");
            Assert.Same(controller, CCServiceController.CreateServiceController("uitesthost"));
            var changed = new ManualResetEvent(false);
            controller.StatusChanged += (s, e) => changed.Set();
            controller.StartStatusMonitor();
            Assert.True(changed.WaitOne(10000));
            Assert.Equal(CCServiceStatus.Unavailable, controller.State);
            Assert.False(controller.AccessDenied);
            controller.Dispose();
            Assert.NotSame(controller, CCServiceController.CreateServiceController("uitesthost"));
        }

        [Fact]
        public void BoolInverterInvertsAndFallsBackOnUnreadableValues()
        {
            var inverter = new BoolInverter();
            Assert.Equal(false, inverter.ConvertFrom(null, null, true));
            Assert.Equal(true, inverter.ConvertFrom(null, null, "False"));
            Assert.Equal(true, inverter.ConvertFrom(null, null, "yes"));
            Assert.Equal(false, inverter.ConvertTo(null, null, null, typeof(bool)));
        }
    }
}
