using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using qualelia.CaptureCAM.Utility;
using qualelia.CaptureCAM.Utility.WinAPI;
using qualelia.Logging;
using qualelia.Logging.Loggers;
using Xunit;

// Mono's WinForms is not safe to drive from several test threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace qualelia.Tests
{
    public class CaptureCAMUtilityTests
    {
        [Fact]
        public void BitRateFormatsInTheFamilyAsked()
        {
            var rate = new BitRateEx(1250);
            Assert.Equal(10.00f.ToString("0.00") + " Kbps", rate.ToString(true));
            Assert.Equal(1.25f.ToString("0.00") + " KB/s", rate.ToString(false));
            Assert.Equal("?", new BitRateEx(float.NaN).ToString(2, "Mb"));
            BitRateEx none = null;
            Assert.True(none == null);
            Assert.True(rate != null);
            Assert.False(rate.Equals(none));
        }

        [Fact]
        public void RateMeterAveragesTheBytesOverItsWindow()
        {
            var meter = new BitrateCalculator(TimeSpan.FromMilliseconds(200));
            meter.Add(100);
            // One sample is spread over the whole window: 100 bytes in 0.2 s.
            Assert.Equal(500f, meter.BitrateEx.Bps);
            Thread.Sleep(300);
            Assert.Equal(0f, meter.BitrateEx.Bps);
        }

        [Fact]
        public void BufferPoolAllocatesFreesAndRefusesPastItsPages()
        {
            var pool = new CBufferPool(1024, 4096, 1);
            var a = pool.Allocate(3000);
            Assert.Equal(3072, a.Count);
            var b = pool.Allocate(1024);
            Assert.Same(a.Array, b.Array);
            // A full pool doubles its page limit twice (1, 2, 4 pages), then refuses.
            for (int i = 0; i < 3; i++)
                Assert.NotNull(pool.Allocate(4096).Array);
            Assert.Null(pool.Allocate(1024).Array);
            pool.Free(b);
            Assert.NotNull(pool.Allocate(1024).Array);
            Assert.Throws<Exception>(() => pool.Allocate(10 * 4096 + 1));
            pool.Close();
            Assert.Null(pool.Allocate(1).Array);
        }

        [Fact]
        public void StreamingPoolIsTheOneLastCreated()
        {
            CStreamingBuffers.Create(1024, 4096, 1, "cam");
            CStreamingBuffers first = CStreamingBuffers.Instance;
            Assert.Equal(4096, first.Allocate(4096).Count);
            CStreamingBuffers.Create(1024, 4096, 1, "cam");
            Assert.Equal(4096, CStreamingBuffers.Instance.Allocate(4096).Count);
            Assert.NotSame(first, CStreamingBuffers.Instance);
            first.Close();
            CStreamingBuffers.Instance.Close();
        }

        [Fact]
        public void TripleBufferSendsTheNewestFrameAndWritesBesideTheOneSent()
        {
            var frames = new TripleBuffer();
            frames.SetBufferSize(2);
            Action<byte> write = b =>
            {
                ArraySegment<byte> slot = frames.StartWrite();
                slot.Array[slot.Offset] = b;
                frames.FinishWrite(1);
            };
            write(1);
            ArraySegment<byte> sending = frames.StartSend();
            write(2);
            write(3);
            Assert.Equal(new byte[] { 1 }, sending.ToArray());
            frames.FinishSend();
            Assert.Equal(new byte[] { 3 }, frames.StartSend().ToArray());
            frames.FinishSend();
            Assert.Equal(0, frames.StartSend().Count);
        }

        [Fact]
        public void AxisTicksCoverTheRangeInRoundSteps()
        {
            List<ScaleTick> ticks;
            double percentage;
            int start;
            Assert.True(AxisCalculator.CalculateTicks(340, 0, "m", out ticks, out percentage, out start));
            Assert.Equal(new double[] { 0, 50, 100, 150, 200, 250, 300 }, ticks.Select(t => t.Value));
            Assert.Equal(50.0 / 340, percentage, 5);
            Assert.False(AxisCalculator.CalculateTicks(2, 2, "m", out ticks, out percentage, out start));
            Assert.Null(ticks);
        }

        [Fact]
        public void PathHelperResolvesAgainstTheRoot()
        {
            CPath.SetRootPath(@"C:\a\b");
            try
            {
                Assert.Equal(@"C:\a\b\log", CPath.GetAbsolutePath("log"));
                Assert.Equal(@"C:\a\x", CPath.GetAbsolutePath(@"..\x"));
                Assert.Equal(@"\\host\share", CPath.GetAbsolutePath(@"\\host\share"));
                Assert.Equal("log", CPath.GetRelativePath(@"C:\a\b\log"));
            }
            finally
            {
                CPath.SetRootPath(Path.GetDirectoryName(typeof(CPath).Assembly.Location));
            }
        }

        [Fact]
        public void HttpDigestMatchesTheRfc2617Example()
        {
            Assert.Equal("6629fae49393a05397450978507c4ef1", HTTPAuthorization.ComputeAuthDigestResponse(
                "Mufasa", "Circle Of Life", "testrealm@host.com", "GET", "/dir/index.html",
                "dcd98b7102dd2f0e8b11d0f600bfb0c093", "00000001", "0a4f113b", "auth"));
            Assert.Equal("QWxhZGRpbjpvcGVuIHNlc2FtZQ==", HTTPAuthorization.ComputeAuthBasicResponse("Aladdin", "open sesame"));
        }

        [Fact]
        public void ObjectSerializerRoundTrips()
        {
            var bytes = ObjectSerializer.ObjectToByteArray(new[] { true, false });
            Assert.Equal(new[] { true, false }, (bool[])ObjectSerializer.ByteArrayToObject(bytes));
        }

        [Fact]
        public void DelaysEndAndEndEarlyOnCancel()
        {
            Assert.True(Parallellism.Delay(50).Wait(5000));
            var cancel = new CancellationTokenSource();
            // The polling delay ends at the time asked: one 100 ms poll, then the 90 ms left.
            var watch = Stopwatch.StartNew();
            Assert.True(Parallellism.Delay(190, cancel.Token).Wait(5000));
            Assert.InRange(watch.ElapsedMilliseconds, 180, 1000);
            Task waiting = Parallellism.Delay(10000, cancel.Token);
            cancel.Cancel();
            Assert.True(waiting.Wait(2000));
            // A failing fire-and-forget call must not end the process.
            var failed = new ManualResetEventSlim();
            ((Action)(() => { failed.Set(); throw new InvalidOperationException(); })).FireAndForget();
            Assert.True(failed.Wait(2000));
            Thread.Sleep(200);
        }

        [Fact]
        public void SaveBmpWritesTheEncodedImage()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            byte[] png;
            using (var image = new Bitmap(2, 1))
            using (var stream = new MemoryStream())
            {
                image.SetPixel(1, 0, Color.Red);
                image.Save(stream, ImageFormat.Png);
                png = stream.ToArray();
            }
            Assert.True(png.SaveBmp(path));
            using (var saved = new Bitmap(path))
                Assert.Equal(Color.Red.ToArgb(), saved.GetPixel(1, 0).ToArgb());
            Assert.False(new byte[] { 1, 2, 3 }.SaveBmp(path + "2"));
        }

        [Fact]
        public void PickerScopesSplitTheStartingScopeFromTheOthers()
        {
            ADScope.DSOP_SCOPE_INIT_INFO[] scopes = ADScope.CreateScopeInfos(ADScope.Scope.Workgroup,
                ADScope.Scope.Workgroup | ADScope.Scope.GlobalCatalog, ADScope.ObjectType.Users);
            // Workgroup starts with the Users button; the global catalog follows without the starting bit.
            Assert.Equal(2, scopes.Length);
            Assert.Equal(new uint[] { 0x80, 0x41, 0x10, 0x40 }, new[] { scopes[0].flType, scopes[0].flScope, scopes[1].flType, scopes[1].flScope });
            // Users in both modes; downlevel, users with the built-in groups left out.
            Assert.Equal(new uint[] { 2, 0x80008001 }, new[] { scopes[1].FilterFlags.Uplevel.flBothModes, scopes[1].FilterFlags.flDownlevel });
        }

        [Fact]
        public void CopyDataBlockIsDecodedWhenItHasTheDataLayout()
        {
            var sent = new ServiceManagerDataTransmitter.Data { IsError = true, ErrorCode = 5, Message = "access denied" };
            int size = Marshal.SizeOf(sent);
            IntPtr data = Marshal.AllocHGlobal(size), block = Marshal.AllocHGlobal(3 * IntPtr.Size);
            try
            {
                // A sender's COPYDATASTRUCT: dwData, cbData, lpData.
                Marshal.StructureToPtr(sent, data, false);
                Marshal.WriteIntPtr(block, IntPtr.Zero);
                Marshal.WriteInt32(block, IntPtr.Size, size);
                Marshal.WriteIntPtr(block, 2 * IntPtr.Size, data);
                var message = System.Windows.Forms.Message.Create(IntPtr.Zero, qualeliaMessages.WM_COPYDATA, IntPtr.Zero, block);
                ServiceManagerDataTransmitter.Data got;
                Assert.True(ServiceManagerDataTransmitter.TryGetData(message, out got));
                Assert.Equal(new object[] { true, 5, false, "access denied" }, new object[] { got.IsError, got.ErrorCode, got.IsFinished, got.Message });
                Marshal.WriteInt32(block, IntPtr.Size, size - 4);
                Assert.False(ServiceManagerDataTransmitter.TryGetData(message, out got));
            }
            finally
            {
                Marshal.FreeHGlobal(data);
                Marshal.FreeHGlobal(block);
            }
        }

        [Fact]
        public void LanguageSwitchSetsTheUiCulture()
        {
            // The switches are tried on a thread of their own; its cultures are asserted here.
            var seen = new List<string>();
            var thread = new Thread(() =>
            {
                foreach (string arg in new[] { "/LANG:de", "/lang:en", "/lang:zz-not-a-culture" })
                {
                    LanguageHelper.SetupLanguage(new[] { "/show", arg });
                    seen.Add(Thread.CurrentThread.CurrentUICulture.Name.ToLowerInvariant());
                }
            });
            thread.Start();
            thread.Join();
            Assert.Equal(new[] { "de-de", "en-us", "en-us" }, seen);
        }

        [Fact]
        public void FileLoggerWritesFormattedLinesAboveItsLevel()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "test.txt");
            FileLogger logger = Logger.CreateFileLogger(path, "[{ln}] {msg}");
            logger.DailyString = "header\n";
            logger.Level = Level.Info;
            qualeliaLogger.Logger = logger;
            try
            {
                logger.Open();
                qualeliaLogger.Log("started");
                qualeliaLogger.DebugFormat("hidden {0}", 1);
                qualeliaLogger.LogFormat(Level.Warning, "port {0} taken", 9191);
                new InvalidOperationException("boom").HandleSilent("while {0}", "testing");
            }
            finally
            {
                qualeliaLogger.Logger = null;
                logger.Close();
            }
            var lines = File.ReadAllLines(path);
            Assert.Equal("header", lines[0]);
            Assert.Equal("[INFO] started", lines[1]);
            Assert.Equal("[WARNING] port 9191 taken", lines[2]);
            Assert.StartsWith("[EXCEPTION] while testing: System.InvalidOperationException: boom", lines[3]);
            Assert.Equal(4, lines.Length);
        }

        [Fact]
        public void LogFileSizeFromTheRegistryRollsTheFileOver()
        {
            const string key = "Software\\qualelia\\qualeliaCapture-CAM";
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            FileLogger logger = Logger.CreateFileLogger(path, "{msg}");
            Registry.LocalMachine.CreateSubKey(key).SetValue("MaxLogFileSize", 1, RegistryValueKind.DWord);
            try
            {
                logger.SetMaximumFileSize();
            }
            finally
            {
                Registry.LocalMachine.CreateSubKey(key).DeleteValue("MaxLogFileSize");
            }
            Assert.True(logger.UseMaximumFileSize);
            Assert.Equal(1024, logger.MaximumFileSize);
            logger.Open();
            for (int i = 0; i < 40; i++)
                logger.Submit(new Event(Level.Info, new string('x', 40)));
            logger.Close();
            Assert.True(File.Exists(path + ".1"));
            Assert.True(new FileInfo(path).Length < 1024);
        }

        [Fact]
        public void BufferedLoggerWritesOnlyWhenFlushed()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            FileLogger file = Logger.CreateFileLogger(path, "{msg}");
            file.IsBufferingEnabled = true;
            file.BufferSize = 10;
            Logger composite = Logger.CreateCompositeLogger(file);
            composite.Open();
            composite.Submit(new Event(Level.Info, "one"));
            Assert.Equal(0, new FileInfo(path).Length);
            composite.Close();
            Assert.Equal(new[] { "one" }, File.ReadAllLines(path));
        }
    }
}
