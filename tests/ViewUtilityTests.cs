using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using qualelia.Client.Data;
using qualelia.Client.View;
using qualelia.View.Utility;
using qualelia.View.Utility.Enums;
using qualelia.View.Utility.SettingSupport;
using qualelia.View.Utility.Timers;
using qualelia.View.Utility.UserStrings;
using Xunit;
using Path = qualelia.View.Utility.SettingSupport.Path;

namespace qualelia.Tests.ViewUtility
{
    /// <summary>A settings object as a host writes one: fields of several kinds and a nested one.</summary>
    public class SampleSettings : Settings
    {
        public string Title = "t";
        public double Speed = 1.5;
        public int Count = 3;
        public Color Color = Color.Red;
        public Path Folder = new Path(@"C:\data");
        public NumberFormatter Formatter = new NumberFormatter(2, 1, "+");
        public DynValueSettings Limit = new DynValueTextSettings(4, "four");

        public override void VisitAll(Visitor visitor)
        {
            visitor.Visit("Title", ref Title);
            visitor.Visit("Speed", ref Speed);
            visitor.Visit("Count", ref Count);
            visitor.Visit("Color", ref Color);
            visitor.Visit("Folder", ref Folder);
            visitor.Visit("Formatter", ref Formatter);
            visitor.Visit("Limit", ref Limit);
        }
    }

    public class ViewUtilitySettingsTests
    {
        internal static XmlElement Save(Action<XmlWriter> write)
        {
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb))
            {
                w.WriteStartElement("Root");
                write(w);
                w.WriteEndElement();
            }
            var doc = new XmlDocument();
            doc.LoadXml(sb.ToString());
            return doc.DocumentElement;
        }

        [Fact]
        public void SettingsSurviveXmlRoundTripAndCompareEqual()
        {
            var a = new SampleSettings { Title = "Line 1", Speed = 0.25, Count = 7, Color = Color.FromArgb(255, 1, 2, 3), Folder = new Path(@"D:\x") };
            a.Formatter.NrAfterPoint = 4;
            ((DynValueTextSettings)a.Limit).DefaultText = "text";
            var xml = Save(a.SaveToXml);

            var b = new SampleSettings();
            b.LoadFromXml(xml);

            Assert.Equal("Line 1", b.Title);
            Assert.Equal(0.25, b.Speed);
            Assert.Equal(7, b.Count);
            Assert.Equal(a.Color.ToArgb(), b.Color.ToArgb());
            Assert.Equal(@"D:\x", b.Folder.Value);
            Assert.Equal(4, b.Formatter.NrAfterPoint);
            // The text subtype survives loading (it used to come back as a plain DynValueSettings).
            Assert.Equal("text", Assert.IsType<DynValueTextSettings>(b.Limit).DefaultText);
            Assert.True(a.HasEqualSettings(b));

            b.Count = 8;
            Assert.False(a.HasEqualSettings(b));
        }

        [Fact]
        public void CopyToMakesEqualSettingsWithoutSharingPaths()
        {
            var a = new SampleSettings { Title = "copied", Folder = new Path("p") };
            var b = new SampleSettings();
            a.CopyTo(b);
            Assert.Equal("copied", b.Title);
            Assert.True(b.HasEqualSettings(a));
            Assert.False(new SampleSettings { Folder = new Path("q") }.HasEqualSettings(a));
            Assert.False(new OneField { Name = "A" }.HasEqualSettings(new OneField { Name = "B" }));
        }

        private class OneField : Settings
        {
            public string Name;
            public int Value;
            public override void VisitAll(Visitor visitor) => visitor.Visit(Name, ref Value);
        }

        [Fact]
        public void CopyToAndCompareKeepADynValueText()
        {
            var a = new SampleSettings { Limit = new DynValueTextSettings(0, "copied") };
            var b = new SampleSettings();
            a.CopyTo(b);
            Assert.Equal("copied", Assert.IsType<DynValueTextSettings>(b.Limit).DefaultText);
            Assert.False(new SampleSettings { Limit = new DynValueTextSettings(0, "other") }.HasEqualSettings(a));
            // A clone through the base type keeps the text and its kind.
            Assert.Equal("copied", Assert.IsType<DynValueTextSettings>(a.Limit.Clone()).DefaultText);
        }

        private class Outer : Settings
        {
            public SampleSettings Inner = new SampleSettings();
            public override void VisitAll(Visitor visitor) => visitor.VisitSubSettings("Inner", Inner);
        }

        [Fact]
        public void NestedSettingsAreSnapshottedCopiedAndCompared()
        {
            var live = new Outer();
            var snapshot = new qualelia.View.Utility.SettingSupport.Detail.LoadVisitor();
            live.VisitAll(snapshot);
            live.Inner.Title = "edited";
            live.VisitAll(new qualelia.View.Utility.SettingSupport.Detail.SaveVisitor(snapshot.Settings));
            Assert.Equal("t", live.Inner.Title);

            var copy = new Outer();
            live.Inner.Count = 9;
            live.CopyTo(copy);
            Assert.Equal(9, copy.Inner.Count);
            Assert.NotSame(live.Inner, copy.Inner);
            Assert.True(copy.HasEqualSettings(live));
            copy.Inner.Count = 1;
            Assert.False(copy.HasEqualSettings(live));
        }
    }

    public class ViewUtilityXmlHelperTests
    {
        [Fact]
        public void ElementsRoundTripAndDefaultsFillGaps()
        {
            var xml = ViewUtilitySettingsTests.Save(w =>
            {
                XmlHelper.WriteAttributeEnum(w, "a", PathMode.Dynamic);
                XmlHelper.AddElement(w, "b", true);
                XmlHelper.AddElement(w, "d", 1.25);
                XmlHelper.AddElement(w, "c", Color.FromArgb(10, 20, 30, 40));
                XmlHelper.AddElement(w, "s", new Size(3, 4));
                XmlHelper.AddElement(w, "l", new List<int> { 1, 2, 3 });
                XmlHelper.AddElementEnum(w, "e", ButtonSize.Large);
            });

            Assert.True(XmlHelper.LoadElementBool(xml, "b", false));
            Assert.Equal(1.25, XmlHelper.LoadElementDouble(xml, "d", 0));
            Assert.Equal(Color.FromArgb(10, 20, 30, 40).ToArgb(), XmlHelper.LoadElementColor(xml, "c", Color.Empty).ToArgb());
            Assert.Equal(new Size(3, 4), XmlHelper.LoadElementSize(xml, "s", Size.Empty));
            Assert.Equal(new List<int> { 1, 2, 3 }, XmlHelper.LoadElementIntList(xml, "l"));
            Assert.Equal(ButtonSize.Large, XmlHelper.LoadElementEnum(xml, "e", ButtonSize.Small));
            Assert.Equal(PathMode.Dynamic, XmlHelper.LoadAttributeEnum(xml, "a", PathMode.Static));
            Assert.Equal("dflt", XmlHelper.LoadAttributeString(xml, "missing", "dflt"));
            Assert.Equal(5, XmlHelper.LoadElementInt(xml, "missing", 5));
        }
    }

    public class ViewUtilityProfilerTests : IDisposable
    {
        private const string Key = @"Software\qualelia\Tests\ViewUtilityProfiler";

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
        }

        [Fact]
        public void ValuesWrittenAreReadBackAndDefaultsOtherwise()
        {
            var p = new qualelia.Utilities.Profiler(Key, false);
            p.WriteProfileInt("S", "i", 42);
            p.WriteProfileBool("S", "b", true);
            p.WriteProfileColor("S", "c", Color.FromArgb(1, 2, 3, 4));
            p.WriteProfileDouble("S", "d", 0.125);
            p.WriteProfileString("S", "t", "text");
            p.WriteProfileMultiString("S", "m", new[] { "a", "b" });
            p.WriteProfileUInt64("S", "u", ulong.MaxValue);

            // A second profiler on the same key sees what the first wrote.
            var q = new qualelia.View.Utility.Profiler(Key);
            Assert.Equal(42, q.ReadProfileInt("S", "i", 0));
            Assert.True(q.ReadProfileBool("S", "b", false));
            Assert.Equal(Color.FromArgb(1, 2, 3, 4).ToArgb(), q.ReadProfileColor("S", "c", Color.Empty).ToArgb());
            Assert.Equal(0.125, q.ReadProfileDouble("S", "d", 0));
            Assert.Equal("text", q.ReadProfileString("S", "t", null));
            Assert.Equal(new[] { "a", "b" }, q.ReadProfileMultiString("S", "m"));
            Assert.Equal(ulong.MaxValue, q.ReadProfileUInt64("S", "u", 0));
            Assert.Equal(7, q.ReadProfileInt("S", "none", 7));
            Assert.Equal(7, q.ReadProfileInt("NoSection", "i", 7));

            q.DeleteValue("S", "i");
            Assert.Equal(-1, q.ReadProfileInt("S", "i", -1));
            q.Delete("S");
            Assert.Empty(q.GetValueNames("S"));
        }

        [Fact]
        public void NumberFormatterSavesToProfile()
        {
            var p = new qualelia.Utilities.Profiler(Key, false);
            new NumberFormatter(4, 2, "+").SaveToRegistry(p, "nf");
            var f = new NumberFormatter();
            f.LoadFromRegistry(p, "nf");
            Assert.Equal(new NumberFormatter(4, 2, "+"), f);
        }
    }

    public class ViewUtilityUserStringTests
    {
        private class Channel : IChannel
        {
            public string Name => "Speed";
            public string Unit => "m/s";
            public string Comment1 => "first";
            public string Comment2 => null;
        }

        private class Info : IChannelInfo
        {
            public string Id => "1";
            public IChannel Channel { get; set; } = new Channel();
        }

        [Fact]
        public void PlaceholdersAreFilledFromTheChannel()
        {
            Assert.Equal("Speed [m/s] first/", UserStringParser.ParseCustomTitle("%n [%u] %c1/%c2", new Info()));
            Assert.Equal("m/s", UserStringParser.ParseCustomUnit("%u", new Info()));
        }

        [Fact]
        public void UnknownPlaceholdersAndBadInputStayAsWritten()
        {
            Assert.Equal("100%x %c3 %", UserStringParser.ParseCustomTitle("100%x %c3 %", new Info()));
            Assert.Equal("%n {", UserStringParser.ParseCustomTitle("%n {", new Info()));
            Assert.Equal("%n", UserStringParser.ParseCustomTitle("%n", null));
            Assert.Equal("%n", UserStringParser.ParseCustomTitle("%n", new Info { Channel = null }));
        }
    }

    public class ViewUtilityValueTests
    {
        [Fact]
        public void NumberFormatterFormatsAndParses()
        {
            var f = new NumberFormatter(3, 2, "+");
            Assert.Equal("+012.35", f.Format(12.346).Replace(',', '.'));
            Assert.Equal("-012.35", f.Format(-12.346f).Replace(',', '.'));
            Assert.Equal(string.Empty, f.Format(double.NaN));
            Assert.Equal("+100.00", f.ToString());

            var g = new NumberFormatter();
            g.Parse(" 00.000");
            Assert.Equal(new NumberFormatter(2, 3, " "), g);
            g.Parse("0000");
            Assert.Equal(new NumberFormatter(4, 0, ""), g);
        }

        [Fact]
        public void ColorListInterpolatesBetweenColors()
        {
            var l = new ColorList { Colors = new List<int> { Color.Black.ToArgb(), Color.White.ToArgb() }, Positions = new List<float> { 0, 100 }, UseIntermediateColors = true };
            Assert.Equal(Color.FromArgb(127, 127, 127).ToArgb(), l.GetColor(0.5));
            Assert.Equal(Color.White.ToArgb(), l.GetColor(2));
            l.UsePositions = true;
            Assert.Equal(Color.FromArgb(63, 63, 63).ToArgb(), l.GetColor(25));
            Assert.Equal(Color.Black.ToArgb(), l.GetColor(-5));
            l.UseIntermediateColors = false;
            Assert.Equal(Color.Black.ToArgb(), l.GetColor(75));
        }

        [Fact]
        public void ColorListDefaultsAndStringsRoundTrip()
        {
            var l = new ColorList(CLDefaultType.Jet);
            l.SaveToStrings(out string colors, out string positions);
            var m = new ColorList();
            m.LoadFromStrings(colors, positions, l.Min, l.Max);
            Assert.True(ColorList.Equals(l, m));
            Assert.Equal("Jet", ColorList.GetName(CLDefaultType.Jet));
        }

        [Fact]
        public void HsbConvertsBackToTheSameColor()
        {
            foreach (var c in new[] { Color.FromArgb(200, 30, 90), Color.FromArgb(10, 250, 128), Color.Gray })
            {
                var back = HsbColor.FromHsb(c.GetHue(), c.GetSaturation(), c.GetBrightness());
                Assert.InRange(Math.Abs(back.R - c.R) + Math.Abs(back.G - c.G) + Math.Abs(back.B - c.B), 0, 3);
            }
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), HsbColor.FromHsb(0, 1, 0.5f).ToArgb());
            Assert.Equal(77, HsbColor.FromHsb(77, 120, 1, 0.5f).A);
        }

        [Fact]
        public void EnumNamesComeFromTheResourceString()
        {
            var r = new EnumNameRetriever<ButtonSize>("Small;Medium;Large");
            Assert.Equal("Medium", r.GetName(ButtonSize.Medium));
            Assert.Equal(string.Empty, r.GetName((ButtonSize)9));
            var all = r.GetEnumWithNames();
            Assert.Equal("Large", all[2].ToString());
            Assert.Equal(2, all[2].ToInt());
            Assert.Equal("Small", all[2].CloneWithOtherEnum(0).ToString());
            // A count mismatch gives empty names rather than shifted ones.
            Assert.Equal(string.Empty, new EnumNameRetriever<ButtonSize>("A;B").GetName(ButtonSize.Small));
        }

        [Fact]
        public void EllipsisShortensToTheLabelWidth()
        {
            using (var label = new LabelEllipsis { Width = 60, Ellipsis = EllipsisFormat.End })
            {
                label.Text = "A rather long text that does not fit";
                Assert.True(label.IsEllipsisVisible);
                Assert.EndsWith("...", label.EllipsisText);
                Assert.True(TextRenderer.MeasureText(label.EllipsisText, label.Font).Width <= 60);
                label.Ellipsis = EllipsisFormat.None;
                Assert.False(label.IsEllipsisVisible);
            }
        }
    }

    public class ViewUtilityTimerTests
    {
        private static void Pump(Func<bool> done)
        {
            var until = DateTime.Now.AddSeconds(3);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }

        [Fact]
        public void OneShotRunsEachHandlerOnceAndCyclicRepeats()
        {
            int once = 0, cyclic = 0;
            using (var shot = new OneShotTimer(10))
            using (var cycle = new CyclicTimer(10))
            {
                EventHandler h = (s, e) => once++;
                shot.AddHandler(h);
                shot.AddHandler(h);
                EventHandler c = (s, e) => cyclic++;
                cycle.AddHandler(c);
                int selfRemoved = 0;
                EventHandler self = null;
                self = (s, e) => { selfRemoved++; cycle.RemoveHandler(self); };
                cycle.AddHandler(self);
                Pump(() => once >= 1 && cyclic >= 3);
                Assert.Equal(1, selfRemoved);
                Assert.Equal(1, once);
                Assert.True(cyclic >= 3);
                cycle.RemoveHandler(c);
                int stopped = cyclic;
                Pump(() => cyclic > stopped + 1);
                Assert.InRange(cyclic, stopped, stopped + 1);
            }
        }
    }

    public class ViewUtilityDropTests
    {
        [Fact]
        public void DropsAboveTheQuestionableLimitAreQuestioned()
        {
            Assert.Equal(DropMemoryTesterAnalyzer.DropAcceptibility.OK, DropMemoryTesterAnalyzer.CheckDrop(0 - 100000));
            long workingSetMb = System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / 1024 / 1024;
            long betweenTheLimits = (DropMemoryTesterAnalyzer.QuestionableLimitMb + DropMemoryTesterAnalyzer.ForbiddenLimitMb) / 2 - workingSetMb;
            Assert.Equal(DropMemoryTesterAnalyzer.DropAcceptibility.QUESTIONABLE, DropMemoryTesterAnalyzer.CheckDrop(betweenTheLimits));
            Assert.Equal(DropMemoryTesterAnalyzer.DropAcceptibility.FORBIDDEN, DropMemoryTesterAnalyzer.CheckDrop(100000));
            Assert.False(DropMemoryTesterAnalyzer.TestDrop(1000, 100));
        }

        [Fact]
        public void DraggedChannelsAreFoundAndFilteredByType()
        {
            var host = new TestHost();
            host.Services[typeof(IChannelIdParser)] = new TestChannels();
            var data = new DataObject(new ChannelDragObject(new[] { "a1", "d1", "a2" }));
            Assert.Equal(new[] { "a1", "a2" }, DragDropHelper.GetIds(data, host, ChannelType.Analog));
            Assert.True(DragDropHelper.IsDragObjectSupported(data, host, ChannelType.Text, ChannelType.Digital));
            Assert.False(DragDropHelper.IsDragObjectSupported(data, host, ChannelType.Text));
        }
    }

    public class ViewUtilityDynValueTests
    {
        /// <summary>The host's data: channel a1 holds time / 10 over 0..100; references are counted per id.</summary>
        private class Provider : IDataProvider2, IChannelInfo2, IChannelData
        {
            public readonly List<string> Referenced = new List<string>();
            public string Id => "a1";
            public IChannel Channel => null;
            public int ProviderId => 0;
            public IChannelData Data => this;
            public TimeRange AvailableTimeRange => new TimeRange { Start = 0, End = 100 };
            public double GetDouble(long time) => time / 10.0;
            public bool IsDigital(string id) => false;
            public IChannelInfo[] AddReferences(string[] ids) => throw new NotSupportedException();
            public void BeginRemoveReferences() { }
            public void RemoveReferences(string[] ids) => Array.ForEach(ids, id => Referenced.Remove(id));
            public void EndRemoveReferences() { }

            public void AddReferencesEx(string[] ids, out IChannelInfo2[] infos)
            {
                Referenced.AddRange(ids);
                infos = ids.Select(id => id == Id ? this : null).ToArray();
            }
        }

        [Fact]
        public void DynValueReadsItsChannelThroughTheHostOrKeepsItsStaticValue()
        {
            var provider = new Provider();
            var host = new TestHost { DataProvider = provider };
            host.Services[typeof(IDataProvider2)] = provider;
            var delay = new DelayProvider(host);
            var value = new DynValue();

            value.ApplyConfiguration(new DynValueSettings(5) { ChannelId = "a1" }, delay, new[] { new AdvanceInfo(30) });
            Assert.Equal(3, value.CurrentValue);
            Assert.Equal(new[] { "a1" }, provider.Referenced);
            // Without an advance time the newest sample is read.
            value.UpdateValue(new[] { new AdvanceInfo(0) });
            Assert.Equal(10, value.CurrentValue);

            value.ApplyConfiguration(new DynValueSettings(5), delay, new[] { new AdvanceInfo(30) });
            Assert.Equal(5, value.CurrentValue);
            Assert.Empty(provider.Referenced);
        }
    }
}
