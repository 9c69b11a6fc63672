using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using qualelia.CaptureCAM.HMI;
using qualelia.CaptureCAM.HMI.PDA;
using qualelia.CaptureCAM.Utility;
using qualelia.CaptureCAM.Utility.Controls;
using ScreenCamDevices;
using Xunit;
using HmiResources = qualelia.CaptureCAM.HMI.Properties.Resources;
using HmiProgram = qualelia.CaptureCAM.HMI.Program;
using RegistryHelper = qualelia.CaptureCAM.HMI.RegistryHelper;

namespace qualelia.Tests
{
    /// <summary>
    /// The HMI's manager, PDA link and logger are process-wide, so these tests run alone.
    /// </summary>
    [CollectionDefinition("HMI", DisableParallelization = true)]
    public class HmiCollection
    {
    }

    /// <summary>
    /// Shares the HMI collection, so these tests never run in parallel with each other.
    /// </summary>
    [Collection("HMI")]
    public class HmiTests : IDisposable
    {
        const string AppKey = @"Software\qualelia\garreNix-HMI";
        const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// One process-wide manager; every test starts from the state Dispose leaves.
        /// </summary>
        static readonly CHMICamManager manager = CHMICamManager.Instance;
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

        public HmiTests()
        {
            // Clears whatever an earlier test or run left in the shared manager, PDA link and
            // registry.
            Dispose();
            // A fresh control port per test, so a port still in use from an earlier test cannot
            // make the start fail.
            RegistryHelper.SetPortNr(FreePort());
        }

        public void Dispose()
        {
            manager.Deinitialize(true);
            manager.Cameras.Clear();
            PdaComm.Instance.Stop();
            Registry.CurrentUser.DeleteSubKeyTree(AppKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(AppKey, false);
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            // Port 0 lets the system pick an unused port; it is released right away for the code
            // under test to bind.
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Returns the final check result instead of throwing, so the caller decides what to
        /// assert.
        /// </summary>
        static bool Pump(Func<bool> until, int ms = 8000)
        {
            var sw = Stopwatch.StartNew();
            while (!until() && sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return until();
        }

        static T Get<T>(object o, string name)
        {
            // o may be a Type, for static fields such as the tray icons.
            return (T)(o as Type ?? o.GetType()).GetField(name, Any).GetValue(o is Type ? null : o);
        }

        static void Call(object o, string name)
        {
            // Invokes an event handler with a null sender; the method must take (object,
            // EventArgs).
            o.GetType().GetMethod(name, Any).Invoke(o, new object[] { null, EventArgs.Empty });
        }

        static void Close(StatusContext ctx)
        {
            // ExitThread before Dispose, so the tray icon and form are torn down through the
            // context's own exit path.
            ctx.ExitThread();
            ctx.Dispose();
        }

        // Tray menu Start/Stop/Status; icon and tooltip follow the status.
        [Fact]
        public void TrayMenuStartsStopsShowsAndIconFollows()
        {
            var ctx = new StatusContext(false, false);
            try
            {
                var icon = Get<NotifyIcon>(ctx, "notifyIcon");
                var items = icon.ContextMenuStrip.Items;
                // Waiting uses the running icon; only Stopped switches to the stopped one.
                Assert.True(Pump(() => icon.Text == HmiResources.Waiting));
                Assert.Same(Get<System.Drawing.Icon>(typeof(StatusContext), "RunningNotifyIcon"), icon.Icon);
                // Menu positions: 0 shows the status window, 2 starts, 3 stops, 5 exits;
                // reordering the menu breaks these indexes.
                items[3].PerformClick();
                Assert.True(Pump(() => icon.Text == HmiResources.Stopped));
                Assert.Same(Get<System.Drawing.Icon>(typeof(StatusContext), "StoppedNotifyIcon"), icon.Icon);
                Assert.True(items[2].Enabled);
                items[2].PerformClick();
                Assert.True(Pump(() => icon.Text == HmiResources.Waiting));
                items[0].PerformClick();
                Assert.True(Get<StatusForm>(ctx, "statusForm").Visible);
            }
            finally { Close(ctx); }
        }

        // Start: a second start shows the running instance.
        [Fact]
        public void SecondStartShowsTheRunningInstance()
        {
            var ctx = new StatusContext(false, false);
            // Where the running copy is not found, Main runs a second copy: this ends its loop.
            var stop = new System.Windows.Forms.Timer { Interval = 10000 };
            stop.Tick += (s, e) => { stop.Stop(); Application.ExitThread(); };
            try
            {
                var form = Get<StatusForm>(ctx, "statusForm");
                Assert.False(form.Visible);
                stop.Start();
                // Runs the real Main; with a copy already running it only brings that window up.
                typeof(HmiProgram).GetMethod("Main", Any).Invoke(null, new object[] { new string[0] });
                Assert.True(Pump(() => form.Visible));
            }
            finally { stop.Dispose(); Close(ctx); }
        }

        // A taken port gives Error (label follows), Stop ends it.
        [Fact]
        public void StartOnATakenPortFailsAndStopEndsIt()
        {
            var ctx = new StatusContext(true, false);
            var taken = new TcpListener(IPAddress.Loopback, FreePort());
            taken.Start();
            try
            {
                var label = Get<DevExpress.XtraEditors.LabelControl>(Get<StatusForm>(ctx, "statusForm"), "lbServiceStatus");
                Assert.True(Pump(() => label.Text == HmiResources.Waiting));
                // The service is stopped first so it can come back on another port.
                ctx.StopManagers(true, false);
                Assert.True(Pump(() => label.Text == HmiResources.Stopped));
                // The listener holds this port, so the next start cannot bind it.
                RegistryHelper.SetPortNr(((IPEndPoint)taken.LocalEndpoint).Port);
                Assert.False(ctx.StartManagers());
                Assert.True(Pump(() => label.Text == HmiResources.Error));
                ctx.StopManagers(true, false);
                Assert.Equal(ManagerStatus.Stopped, manager.Status);
            }
            finally { taken.Stop(); Close(ctx); }
        }

        // Free-port choice; first run adds one camera; Add, edit, Apply saves; Remove saves;
        // the next start reloads.
        [Fact]
        public void CamerasAddApplyRemoveAndReload()
        {
            // FirstRun makes the first start create one camera, ScreenCam1 on 9700, already
            // applied.
            Registry.LocalMachine.CreateSubKey(AppKey).SetValue("FirstRun", 1);
            var ctx = new StatusContext(false, false);
            try
            {
                Assert.Equal("ScreenCam1", manager.Cameras.Single().CameraName);
                Assert.Equal(9700, manager.Cameras[0].DataPort);
                Assert.True(manager.Cameras[0].IsApplied);
                manager.AddCamera("x", 9702);
                // 9700 and 9702 are taken, so the lowest free port, 9701, is chosen; the third
                // camera is named ScreenCam3 even though no ScreenCam2 exists.
                int index = ctx.AddCamera();
                Assert.Equal(9701, manager.Cameras[index].DataPort);
                Assert.Equal("ScreenCam3", manager.Cameras[index].CameraName);
                Assert.False(manager.Cameras[index].IsApplied);
                manager.Cameras[index].CameraName = "Alpha";
                // Saves every camera, including x, which was added to the manager directly.
                ctx.ApplyCameras();
                List<HMICameraInfo> saved;
                RegistryHelper.LoadFromRegistry(out saved);
                Assert.Equal(new[] { "ScreenCam1", "x", "Alpha" }, saved.Select(c => c.CameraName));
                // Remove saves at once, without a separate Apply.
                ctx.RemoveCamId(manager.Cameras[0].CameraIndex);
                RegistryHelper.LoadFromRegistry(out saved);
                Assert.Equal(new[] { "x", "Alpha" }, saved.Select(c => c.CameraName));
            }
            finally { Close(ctx); }
            // Emptied, so the cameras seen next can only come from the registry.
            manager.Cameras.Clear();
            ctx = new StatusContext(false, false);
            try
            {
                Assert.True(Pump(() => manager.Cameras.Count == 2));
                // Reload follows the saved order, x then Alpha.
                Assert.Equal(new[] { 9702, 9701 }, manager.Cameras.Select(c => c.DataPort));
            }
            finally { Close(ctx); }
        }

        // Rule: Apply refuses duplicate ports and leaves the cameras unapplied.
        [Fact]
        public void ApplyRefusesDuplicatePorts()
        {
            var ctx = new StatusContext(true, false);
            var closer = new System.Windows.Forms.Timer { Interval = 300 };
            // Closes the refusal message box, which would otherwise block OnApplyClick.
            closer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) f.Close(); };
            try
            {
                manager.AddCamera("a", 9710);
                manager.AddCamera("b", 9710);
                closer.Start();
                Call(Get<StatusForm>(ctx, "statusForm"), "OnApplyClick");
                Assert.All(manager.Cameras, c => Assert.False(c.IsApplied));
                List<HMICameraInfo> saved;
                RegistryHelper.LoadFromRegistry(out saved);
                Assert.Empty(saved);
            }
            finally { closer.Dispose(); Close(ctx); }
        }

        // The control port changes and the service starts on it.
        [Fact]
        public void ControlServiceMovesToTheStoredPort()
        {
            var ctx = new StatusContext(false, false);
            try
            {
                int old = RegistryHelper.GetPortNr(), port = FreePort();
                ctx.StopManagers(true, false);
                RegistryHelper.SetPortNr(port);
                Assert.True(ctx.StartManagers());
                new TcpClient("127.0.0.1", port).Close();
                // Nothing listens on the old port after the move, so the connect is refused.
                Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", old));
            }
            finally { Close(ctx); }
        }

        // The Autostart checkbox sets and clears the Run value.
        [Fact]
        public void AutostartCheckboxSetsAndClearsRunValue()
        {
            // Removed, so the checkbox alone must create the garreNix-HMI value.
            Registry.LocalMachine.DeleteSubKeyTree(RunKey, false);
            var ctx = new StatusContext(true, false);
            try
            {
                var check = Get<CheckEditEx>(Get<StatusForm>(ctx, "statusForm"), "ckAutoStart");
                check.Checked = true;
                Assert.NotNull(Registry.LocalMachine.OpenSubKey(RunKey).GetValue("garreNix-HMI"));
                check.Checked = false;
                Assert.Null(Registry.LocalMachine.OpenSubKey(RunKey).GetValue("garreNix-HMI"));
            }
            finally { Close(ctx); }
        }

        // PDA stats on connect/disconnect; Apply saves and starts the link; the grid lists
        // live connections with counters.
        [Fact]
        public void PdaApplyStartsLinkAndGridShowsConnections()
        {
            var ctx = new StatusContext(true, false);
            try
            {
                var form = Get<StatusForm>(ctx, "statusForm");
                int port = FreePort();
                Get<DevExpress.XtraEditors.CheckEdit>(form, "ckEnablePda").Checked = true;
                Get<DevExpress.XtraEditors.SpinEdit>(form, "numPdaPort").Value = port;
                Call(form, "btnPdaApply_Click");
                Assert.True(RegistryHelper.GetEnablePda());
                Assert.Equal(port, RegistryHelper.GetPdaPortNr());
                var rows = Get<BindingList<PdaConnStats>>(form, "blPdaConns");
                using (var pda = new PdaDevice("127.0.0.1", port, 50))
                {
                    Assert.StartsWith("Waiting", pda.ReadStatus());
                    // The row appears on connect; more than one packet shows the counters are
                    // updated.
                    Assert.True(Pump(() => rows.Count == 1 && rows[0].SentPackets > 1));
                    // Matches the sample period the device was created with.
                    Assert.Equal(50, rows[0].SamplePeriod);
                    Assert.Equal("127.0.0.1", rows[0].Address);
                }
                // The row goes away once the device disconnects.
                Assert.True(Pump(() => rows.Count == 0));
            }
            finally { Close(ctx); }
        }

        // The log grid holds the program's entries; the file is written and backed up.
        [Fact]
        public void LogIsShownWrittenAndBackedUp()
        {
            string dir = qualelia.Utility.ClientPath.GetAbsolutePath("Log");
            string file = Path.Combine(dir, HmiResources.AppName + ".txt");
            var ctx = new StatusContext(false, false);
            try
            {
                Assert.Contains(ctx.LogData, e => e.Message == HmiResources.LogStarted);
            }
            finally { Close(ctx); }
            Assert.Contains(HmiResources.LogStarted, File.ReadAllText(file));
            int backups = Directory.GetFiles(dir, HmiResources.AppName + "_*").Length;
            // More than a second between starts, so the second start has to add a backup file of
            // its own.
            Thread.Sleep(1100);
            Close(new StatusContext(false, false));
            // The backup count may be capped: with 3 backups already there must be at least 4,
            // with 12 more than 9 is enough.
            Assert.True(Directory.GetFiles(dir, HmiResources.AppName + "_*").Length > Math.Min(backups, 9));
        }

        // Closing the window keeps it for the tray; Exit ends the context (Mono's DestroyHandle handled).
        [Fact]
        public void CloseHidesAndExitEndsContext()
        {
            var ctx = new StatusContext(true, false);
            bool exited = false;
            ctx.ThreadExit += (s, e) => exited = true;
            var form = Get<StatusForm>(ctx, "statusForm");
            // Closing minimizes instead; the hide follows once a window manager has minimized it.
            form.Close();
            // Lets the close request be handled before checking that the form survived it.
            Application.DoEvents();
            Assert.False(form.IsDisposed);
            Get<NotifyIcon>(ctx, "notifyIcon").ContextMenuStrip.Items[5].PerformClick();
            Assert.True(exited);
            Assert.True(form.IsDisposed);
            // Disposing after Exit must leave the shared manager stopped.
            ctx.Dispose();
            Assert.Equal(ManagerStatus.Stopped, manager.Status);
        }

        // The uninstaller's isBusy = 1 makes the program exit.
        [Fact]
        public void UninstallBusyFlagExits()
        {
            var ctx = new StatusContext(false, false);
            bool exited = false;
            ctx.ThreadExit += (s, e) => exited = true;
            try
            {
                // Set while running; the program notices it without any call from the test.
                Registry.LocalMachine.CreateSubKey(AppKey + @"\Uninstall").SetValue("isBusy", 1);
                Assert.True(Pump(() => exited));
            }
            finally { ctx.Dispose(); }
        }

        // The control service answers the support tool's own ScreenCam collector.
        [Fact]
        public void ControlServiceAnswersTheSupportTool()
        {
            int port = FreePort();
            Assert.True(manager.Initialize(port));
            bool ok;
            string error;
            // The same collector the support tool uses against a ScreenCam control service.
            string file = new qualelia.evriZa.ScreenCamCollector("127.0.0.1", port).CollectFile(out ok, out error);
            Assert.True(ok, error);
            using (var zip = Ionic.Zip.ZipFile.Read(file))
                Assert.Contains("GenerationReport.txt", zip.EntryFileNames);
            using (var client = new CCHMIFileClient("127.0.0.1", port))
                Assert.Null(client.GetFile("/etc/passwd"));
        }

        // An applied camera streams to a capture server; the manager goes to Recording.
        [Fact]
        public void AppliedCameraStreamsAndManagerRecords()
        {
            Assert.True(manager.Initialize(FreePort()));
            int port = FreePort();
            var cam = manager.Cameras[manager.AddCamera("cam", port)];
            manager.ApplyCameras();
            using (var server = new CaptureServer("127.0.0.1", port, 10))
            {
                Assert.True(server.ReadFrame().Length > 0);
                Assert.Equal(ManagerStatus.Recording, manager.Status);
                Assert.True(cam.Active);
                Assert.Equal("127.0.0.1", cam.DestinationHost);
            }
            // Once the capture server disconnects, the manager drops back to Waiting and the
            // camera goes inactive.
            Assert.True(Pump(() => manager.Status == ManagerStatus.Waiting));
            Assert.False(cam.Active);
        }

        // Rule: a second start or stop changes nothing; an apply while stopped still refreshes the grid.
        [Fact]
        public void ManagerStatusTransitions()
        {
            var seen = new List<string>();
            // A plus sign marks changes that also refresh the camera grid.
            EventHandler<NotifyChangeEventArgs> handler = (s, e) => seen.Add(e.Status + (e.UpdateCameraInfoes ? "+" : ""));
            manager.NotifyChange += handler;
            try
            {
                int port = FreePort();
                Assert.True(manager.Initialize(port));
                Assert.True(manager.Initialize(port));
                manager.Deinitialize(true);
                manager.Deinitialize(true);
                manager.AddCamera("a", FreePort());
                manager.ApplyCameras();
                // Each second Initialize and Deinitialize adds nothing; Apply while stopped still
                // sends Stopped+.
                Assert.Equal(new[] { "Waiting+", "Stopping", "Stopped+", "Stopped+" }, seen);
            }
            finally { manager.NotifyChange -= handler; }
        }

        [Fact]
        public void SwitchesAreParsed()
        {
            bool show, toggle;
            HmiProgram.ParseArgs(new[] { "/SHOW", "/lang:de-DE" }, out show, out toggle);
            Assert.Equal(new[] { true, false }, new[] { show, toggle });
            Assert.Equal("de-DE", HmiProgram.SelectedLanguage);
            HmiProgram.ParseArgs(new[] { "/toggle_auto" }, out show, out toggle);
            Assert.Equal(new[] { false, true }, new[] { show, toggle });
            // SelectedLanguage is static, so it is reset for the tests that follow.
            HmiProgram.SelectedLanguage = "";
        }
    }
}
