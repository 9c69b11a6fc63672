using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ionic.Zip;
using Microsoft.Win32;
using qualelia.evriZa;
using Xunit;

namespace qualelia.Tests
{
    /// <summary>
    /// The support-file creator: a fake install tree, manager config and app data in a temp folder,
    /// pointed at through the (Mono file) registry and XDG_DATA_HOME.
    /// </summary>
    public class EvriZaTests : IDisposable
    {
        /// <summary>
        /// The program reads InstallDir from this uninstall key, so pointing it at root makes the
        /// fake tree under root the capture install.
        /// </summary>
        const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\qualeliaCapture-CAM";
        /// <summary>
        /// A fresh folder per test instance, so files from one test never show up in another's zip;
        /// Dispose removes it.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "evriZaTest_" + Guid.NewGuid().ToString("N"));
        // xunit shadow-copies assemblies; the child and the stand-in run the program from the test folder
        static readonly string evriZaExe = new Uri(typeof(Form1).Assembly.CodeBase).LocalPath;
        /// <summary>
        /// Captured before the constructor changes them, so Dispose can put back the values the
        /// process started with.
        /// </summary>
        readonly string oldXdg = Environment.GetEnvironmentVariable("XDG_DATA_HOME"), oldPath = Environment.GetEnvironmentVariable("PATH");

        public EvriZaTests()
        {
            string server = Write(@"qualelia/Capture/Server/Log/server.log", "server log");
            Write(@"qualelia/Capture/Server/MEMDIAG/mem.txt", "mem");
            Write(@"qualelia/Capture/Server/Backup/old.xml", "<old/>");
            Write(@"qualelia/InstallHistory.txt", "installed");
            Write(@"idx/Index1/index.dat", "index");
            Write(@"cam.dcf", "dcf");
            // The camera's Dataformat and the index Directory point into root; the run is expected
            // to pick them up as Encoder/cam.dcf and Server/Index1/index.dat.
            Write(@"qualelia/Capture/Server/currentconfig.xml", "<Configuration><Cameras><Camera Type='6'><Source><MIL><Dataformat>" + root + "/cam.dcf</Dataformat></MIL></Source></Camera></Cameras><Indexes><Directory>" + root + "/idx/Index1</Directory></Indexes></Configuration>");
            // Two of these three names refer to this machine; the configurator test expects them
            // to collapse into one entry named Environment.MachineName, followed by srvA.
            Write(@"appdata/qualelia/qualeliaCapture/Manager/ManagerConfig.xml", @"<Config><Servers><Server Name='qualelia\localhost'/><Server Name='srvA'/><Server Name='127.0.0.1'/></Servers></Config>");
            Write(@"appdata/qualelia/qualeliaCapture/Manager/Log/mgr.log", "manager log");
            Write(@"appdata/qualelia/qualeliaCapture-ScreenCam/Log/hmi.log", "hmi log");
            Write(@"bin/xdg-open", "#!/bin/sh\necho \"$@\" > " + root + "/opened\n");
            // The script must be executable before any test runs it; WaitForExit keeps the chmod
            // from racing the first launch.
            Process.Start("chmod", "+x " + root + "/bin/xdg-open").WaitForExit();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UninstallKey))
                key.SetValue("InstallDir", root + "/qualelia/Capture");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", root + "/appdata");
            Environment.SetEnvironmentVariable("PATH", root + "/bin" + Path.PathSeparator + oldPath);
        }

        public void Dispose()
        {
            // false: no error when a test never created the key.
            Registry.LocalMachine.DeleteSubKeyTree(UninstallKey, false);
            // Removes LastPath, EnableMultiVolume and MaxSegmentSize written by the tests, so the
            // next test starts from the defaults.
            Registry.CurrentUser.DeleteSubKeyTree(Form1.evriZaRegistryPath, false);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldXdg);
            Environment.SetEnvironmentVariable("PATH", oldPath);
            // Done last, after the registry and environment no longer point into root.
            Directory.Delete(root, true);
        }

        string Write(string relPath, string text)
        {
            string path = Path.Combine(root, relPath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// target may be a Type, for static methods, and is then invoked with a null instance.
        /// Reaches private handlers; the method name must not be overloaded, or GetMethod throws.
        /// </summary>
        static object Call(object target, string method, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            return type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Invoke(target is Type ? null : target, args);
        }

        /// <summary>
        /// Only instance fields declared on the runtime type itself; private fields of a base class
        /// are not found this way.
        /// </summary>
        static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Pumps the message loop, so work the run marshals to the UI thread can go on; fails after
        /// two minutes instead of hanging.
        /// </summary>
        static void PumpUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Application.DoEvents();
                Thread.Sleep(10);
                Assert.True(watch.Elapsed < TimeSpan.FromMinutes(2), "timed out");
            }
        }

        /// <summary>Runs step from inside the message loop of the modal dialogs until it returns true.</summary>
        static void WhileModal(Func<bool> step)
        {
            // ShowDialog blocks the test in its own nested loop; a Forms timer still ticks there,
            // so step can act on the dialog. Disposing the timer stops further ticks.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) => { if (step()) timer.Dispose(); };
            timer.Start();
        }

        static void Answer<T>(Action<T> answer) where T : Form
        {
            WhileModal(() =>
            {
                // Form1 is excluded, because OfType<Form> would otherwise match the main form
                // before the dialog opens.
                T dlg = Application.OpenForms.OfType<T>().FirstOrDefault(f => !(f is Form1));
                if (dlg != null)
                    answer(dlg);
                return dlg != null;
            });
        }

        static Form1 NewForm()
        {
            Form1 form = new Form1();
            // Reading Handle creates the window handle without showing the form, so calls
            // marshalled to it from worker threads can be delivered.
            IntPtr handle = form.Handle;
            return form;
        }

        static string[] Entries(string zipFile)
        {
            using (ZipFile zip = ZipFile.Read(zipFile))
                return zip.EntryFileNames.ToArray();
        }

        static string RunChild(string args)
        {
            var psi = new ProcessStartInfo(evriZaExe, args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process child = Process.Start(psi))
            {
                // Reads all output before WaitForExit; waiting first could block for good once the
                // pipe buffer fills.
                string reply = child.StandardOutput.ReadToEnd();
                child.WaitForExit();
                Assert.Equal(0, child.ExitCode);
                return reply;
            }
        }

        [Fact]
        public void StartFillsTheDefaultNameAndCancellingTheServerPickerLeavesItIdle()
        {
            // LastPath keeps its trailing backslash; the expected name below is LastPath followed
            // directly by evriZa_.
            Registry.CurrentUser.CreateSubKey(Form1.evriZaRegistryPath).SetValue("LastPath", root + "\\");
            bool pickerShown = false, idle = false;
            string name = null;
            WhileModal(() =>
            {
                var picker = Application.OpenForms.OfType<SupportConfigurationForm>().FirstOrDefault();
                if (picker != null)
                {
                    pickerShown = true;
                    picker.DialogResult = DialogResult.Cancel;
                    // Returning false keeps the timer running, so the same step later catches the
                    // main form once the picker is gone.
                    return false;
                }
                var form = Application.OpenForms.OfType<Form1>().FirstOrDefault();
                if (!pickerShown || form == null)
                    return false;
                name = Get<Control>(form, "tbSupportFile").Text;
                idle = Get<Control>(form, "btnCreateSupportFile").Enabled && !Get<Control>(form, "btnAbort").Enabled;
                form.Close();
                return true;
            });
            // Blocks until form.Close above ends the message loop.
            CCSupportFileCreator.Create();
            Assert.True(idle);
            Assert.Matches("^" + root + @"\\evriZa_\d{8}_\d{6}\.zip$", name);
        }

        [Fact]
        public void CreateSupportFileZipsAllPhasesInSegmentsAndShowsThemInTheFolder()
        {
            // 200000 random bytes barely compress, so with a 65536 byte segment size the zip must
            // spill into at least support.z01.
            var big = new byte[200000];
            new Random(1).NextBytes(big);
            File.WriteAllBytes(root + "/qualelia/Capture/Server/Log/big.bin", big);
            RegistryKey settings = Registry.CurrentUser.CreateSubKey(Form1.evriZaRegistryPath);
            settings.SetValue("EnableMultiVolume", "True");
            settings.SetValue("MaxSegmentSize", "65536");
            string zipFile = root + "/out/support.zip";
            Directory.CreateDirectory(root + "/out");

            using (Form1 form = NewForm())
            {
                Get<Control>(form, "tbSupportFile").Text = zipFile;
                Call(form, "btnCreateSupportFile_Click", form, EventArgs.Empty);
                // The Create button is enabled again only once the run has finished.
                PumpUntil(() => Get<Control>(form, "btnCreateSupportFile").Enabled);

                Assert.Contains(string.Format("Support file {0} is generated.", zipFile), Get<Control>(form, "rtbFeedback").Text);
                Assert.True(File.Exists(root + "/out/support.z01"));
                string[] entries = Entries(zipFile);
                foreach (string entry in new[] { "SystemInformation.xml", "RegistryKeys.xml", "InstallHistory.txt", "history_x64.txt", "Server/Log/server.log",
                    "Server/Log/big.bin", "Server/MEMDIAG/mem.txt", "Server/currentconfig.xml", "Server/Backup/old.xml", "Server/Index1/index.dat",
                    "Manager/Log/mgr.log", "Manager/ManagerConfig.xml", "Encoder/cam.dcf", "EventViewer/Application.xml", "EventViewer/System.xml", "GenerationReport.txt" })
                    Assert.Contains(entry, entries);

                // the finished run shows the folder; so does Open folder
                PumpUntil(() => File.Exists(root + "/opened"));
                // Cleared, so the next wait only sees the write caused by Open folder.
                File.Delete(root + "/opened");
                Call(form, "btnOpenFolder_Click", form, EventArgs.Empty);
                PumpUntil(() => File.Exists(root + "/opened"));
                // xdg-open gets the folder of the zip, not the zip itself.
                Assert.Equal(root + "/out", File.ReadAllText(root + "/opened").Trim());
            }
        }

        [Fact]
        public void SaveAsStoresTheChosenFolderForTheNextDefaultName()
        {
            Directory.CreateDirectory(root + "/saved");
            using (Form1 form = NewForm())
            {
                Control name = Get<Control>(form, "tbSupportFile");
                name.Text = root + "/saved/mine.zip";
                // Set up first, because SetCustomPath blocks in the file dialog until Save is
                // pressed.
                Answer<Form>(dlg => PressSave(dlg));
                Assert.True((bool)Call(form, "SetCustomPath"));
                Assert.Equal(root + "/saved/mine.zip", name.Text);
                // The folder is stored without a trailing separator; SetLastPath then joins it
                // with a backslash, as the next assertion shows.
                Assert.Equal(root + "/saved", Registry.CurrentUser.OpenSubKey(Form1.evriZaRegistryPath).GetValue("LastPath"));
                Call(form, "SetLastPath");
                Assert.StartsWith(root + "/saved\\evriZa_", name.Text);
            }
        }

        /// <summary>Mono's file dialog is a form with a Save button.</summary>
        static bool PressSave(Control dialog)
        {
            // Depth-first over nested controls; true as soon as a Save button has been clicked
            // anywhere below.
            foreach (Control c in dialog.Controls)
            {
                if (c is Button && c.Text == "Save")
                    ((Button)c).PerformClick();
                else if (!PressSave(c))
                    continue;
                return true;
            }
            return false;
        }

        [Fact]
        public void AbortStopsTheRunAndReturnsTheButtonsToIdle()
        {
            string zipFile = root + "/aborted.zip";
            using (Form1 form = NewForm())
            {
                Get<Control>(form, "tbSupportFile").Text = zipFile;
                Call(form, "btnCreateSupportFile_Click", form, EventArgs.Empty);
                // Abort is already enabled on return, so the run continues in the background.
                Assert.True(Get<Control>(form, "btnAbort").Enabled);
                Call(form, "btnAbort_Click", form, EventArgs.Empty);
                PumpUntil(() => Get<Control>(form, "btnCreateSupportFile").Enabled);

                Assert.False(Get<Control>(form, "btnAbort").Enabled);
                // After an abort there may be no zip or a partial one, but never one that contains
                // GenerationReport.txt.
                Assert.False(File.Exists(zipFile) && Entries(zipFile).Contains("GenerationReport.txt"));
            }
        }

        [Fact]
        public void ClosingDuringARunAsksFirst()
        {
            // With the install history gone, that step finds nothing; the run must still reach the
            // manager files.
            File.Delete(root + "/qualelia/InstallHistory.txt");
            using (Form1 form = NewForm())
            {
                Get<Control>(form, "tbSupportFile").Text = root + "/closing.zip";
                Call(form, "btnCreateSupportFile_Click", form, EventArgs.Empty);
                bool asked = false;
                // Set up before the click, since the confirmation is modal; Cancel must leave the
                // form open.
                Answer<Form>(dlg => { asked = true; dlg.DialogResult = DialogResult.Cancel; });
                Call(form, "btnClose_Click", form, EventArgs.Empty);
                Assert.True(asked);
                Assert.False(form.IsDisposed);
                PumpUntil(() => Get<Control>(form, "btnCreateSupportFile").Enabled);
                // the run went on past the missing install history
                Assert.Contains("Manager/ManagerConfig.xml", Entries(root + "/closing.zip"));

                // OK closes the form while a remote server holds the run up; the run then ends without reporting to the closed form
                var listener = new TcpListener(IPAddress.Loopback, 9190);
                listener.Start();
                // Selecting localhost adds a remote server phase whose collector connects to port
                // 9190; nothing accepts until after the form is closed, so the run stays held up.
                Get<Dictionary<string, bool>>(form, "selectedServers")["localhost"] = true;
                Call(form, "btnCreateSupportFile_Click", form, EventArgs.Empty);
                var ci = Get<CollectInformation>(form, "ci");
                // Once a connection is pending the run is known to be inside the remote phase when
                // Close is asked.
                PumpUntil(() => listener.Pending());
                Answer<Form>(dlg => dlg.DialogResult = DialogResult.OK);
                Call(form, "btnClose_Click", form, EventArgs.Empty);
                Assert.True(form.IsDisposed);
                // Accepting and dropping the connection releases the collector, so the run can
                // end.
                listener.AcceptTcpClient().Close();
                listener.Stop();
                PumpUntil(() => Get<bool>(ci, "closed"));
            }
        }

        [Fact]
        public void ConfigureListsTheManagersServersMappedToThisMachineAndCancelKeepsTheChoice()
        {
            using (Form1 form = NewForm())
            {
                List<string> listed = null;
                Answer<SupportConfigurationForm>(dlg =>
                {
                    // Read before anything is unchecked: this is the initial selection built from
                    // the manager config.
                    listed = dlg.SelectedServers.Where(s => s.Value).Select(s => s.Key).ToList();
                    var list = dlg.Controls.OfType<CheckedListBox>().Single();
                    list.SetItemChecked(list.Items.IndexOf("srvA"), false);
                    dlg.DialogResult = DialogResult.OK;
                });
                // OK returns true and commits srvA as unchecked.
                Assert.True((bool)Call(form, "ShowConfigurator"));
                Assert.Equal(new[] { Environment.MachineName, "srvA" }, listed);

                Answer<SupportConfigurationForm>(dlg => dlg.DialogResult = DialogResult.Cancel);
                Assert.False((bool)Call(form, "ShowConfigurator"));
                var selected = Get<Dictionary<string, bool>>(form, "selectedServers");
                // Cancel returns false and keeps the choice made with OK, including srvA off.
                Assert.True(selected[Environment.MachineName]);
                Assert.False(selected["srvA"]);
            }
        }

        [Fact]
        public void RemoteServerFilesComeFromTheServersOwnCollector()
        {
            // the capture server stand-in on this machine; the collector's endpoint defaults to the server name and port 9190
            var listener = new TcpListener(IPAddress.Loopback, 9190);
            listener.Start();
            var serve = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                    qualelia.CaptureServerStandIn.Program.Serve(client.GetStream(), evriZaExe);
            });
            serve.Start();
            try
            {
                using (var factory = new CollectorFactory())
                {
                    List<string> errors;
                    // One zip path per reachable server; failures go to errors instead.
                    List<string> files = factory.CollectServerFiles(new List<string> { "localhost" }, out errors);
                    Assert.Empty(errors);
                    Assert.Contains("Server/Log/server.log", Entries(files.Single()));
                    Assert.Contains("Server/Index1/index.dat", Entries(files.Single()));
                }
            }
            finally
            {
                serve.Join(60000);
                listener.Stop();
            }
        }

        [Fact]
        public void ScreenCamSwitchWritesItsZipAndTheServerSwitchWinsOverIt()
        {
            // The child prints FILE: followed by the zip path; Substring(5) drops those five
            // characters.
            string reply = RunChild("/SCREENCAMWRITE:1");
            Assert.StartsWith("FILE:", reply);
            Assert.Contains("ScreenCam/Log/hmi.log", Entries(reply.Substring(5)));
            File.Delete(reply.Substring(5));

            // With both switches set, the server switch decides and a server support zip is
            // written.
            reply = RunChild("/SCREENCAMWRITE:1 /SERVERWRITE:1");
            Assert.Contains("qualeliaCCServerSupport_", reply);
            File.Delete(reply.Substring(5));
        }

        [Fact]
        public void SwitchParsingTakesTheLastValueAndTreatsBlankAsAbsent()
        {
            var program = typeof(Form1).Assembly.GetType("qualelia.evriZa.Program");
            // args[1] receives the out value. The last matching switch wins regardless of case:
            // /SERVERWRITE:1 then /serverwrite:7 gives "7"; "x" is ignored.
            var args = new object[] { new[] { "/SERVERWRITE:1", "x", "/serverwrite:7" }, null };
            Assert.True((bool)Call(program, "IsRemoteServerCall", args));
            Assert.Equal("7", args[1]);
            // A blank last value counts as absent even though an earlier one was set.
            Assert.False((bool)Call(program, "IsRemoteServerCall", new object[] { new[] { "/SERVERWRITE:5", "/SERVERWRITE: " }, null }));
            Assert.False((bool)Call(program, "IsRemoteScreenCamCall", new object[] { new[] { "/SERVERWRITE:5" }, null }));
        }

        [Fact]
        public void PhasesSkipMissingPathsKeepSameNamedFoldersApartAndCloseOnce()
        {
            var ci = new CollectInformation(root + "/phases.zip", false, 0);
            int done = 0;
            ci.OnCollectDone += (s, e) => done++;
            // Phase 0 with an empty folder puts its entries at the zip root.
            ci.CreatePhase(0, "System", string.Empty);
            ci.CreatePhase(3, "Player", "Player");
            var stream = new MemoryStream(new byte[] { 1, 2, 3 });
            // The stream is left at its end; the entry still holds all 3 bytes, so the caller's
            // position does not matter.
            stream.Seek(0, SeekOrigin.End);
            ci.AddStream(0, "data.bin", stream);
            // Missing directories and files are skipped without failing the phase.
            ci.AddDirectory(3, root + "/missing");
            ci.AddFile(3, null, root + "/missing.txt");
            ci.AddDirectory(3, root + "/qualelia/Capture/Server/Log");
            // A second folder also named Log must not merge with the first; it becomes Log_2.
            ci.AddDirectory(3, root + "/appdata/qualelia/qualeliaCapture/Manager/Log");
            ci.Save();
            ci.Close(false);
            // A second Close must not raise OnCollectDone again.
            ci.Close(true);

            Assert.Equal(1, done);
            // Entries ending in / are directory entries and are left out of the comparison.
            Assert.Equal(new[] { "data.bin", "Player/Log/server.log", "Player/Log_2/mgr.log" }, Entries(root + "/phases.zip").Where(e => !e.EndsWith("/")).OrderBy(e => e));
            using (ZipFile zip = ZipFile.Read(root + "/phases.zip"))
                Assert.Equal(3, zip["data.bin"].UncompressedSize);
        }
    }
}
