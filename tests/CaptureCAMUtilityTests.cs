using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using qualelia.CaptureCAM.Utility;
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
        }

        [Fact]
        public void BufferPoolAllocatesFreesAndRefusesPastItsPages()
        {
            var pool = new CBufferPool(1024, 4096, 1);
            var a = pool.Allocate(3000);
            Assert.Equal(3072, a.Count);
            var b = pool.Allocate(1024);
            Assert.Same(a.Array, b.Array);
            Assert.Null(pool.Allocate(1024).Array);
            pool.Free(b);
            Assert.NotNull(pool.Allocate(1024).Array);
            Assert.Throws<Exception>(() => pool.Allocate(10 * 4096 + 1));
            pool.Close();
            Assert.Null(pool.Allocate(1).Array);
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
