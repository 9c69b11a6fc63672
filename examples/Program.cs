using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using qualelia.Client.View;
using qualelia.Utility;
using qualelia.View.Utility;
using qualelia.View.Utility.Enums;
using qualelia.View.Utility.SettingSupport;
using qualelia.View.Utility.UserStrings.UI;

namespace qualelia.Examples
{
    /// <summary>One button per screen of the view-utility library.</summary>
    public class MainForm : Form
    {
        private readonly ExampleHost host = new ExampleHost();
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
        private readonly ExampleSettings settings = new ExampleSettings();

        public MainForm()
        {
            Text = "qualelia examples";
            ClientSize = new Size(280, 290);
            Controls.Add(buttons);
            AddButton("View properties...", ShowViewProperties);
            AddButton("User string dictionary...", () => ShowDialog(new UserStringDictionaryEditor { ViewHost3 = host }));
            AddButton("Colour list and gradient...", ShowColors);
            AddButton("Number formatter...", () => ShowInForm("Number formatter", new NumberFormatterControl(new NumberFormatter(3, 2, " "))));
            AddButton("Password...", () => ShowInForm("Password", new PasswordEdit { Password = "secret" }));
            AddButton("Save settings as XML...", SaveSettings);
            AddButton("Load settings from XML...", LoadSettings);
            AddButton("Capture utility...", () => ShowDialog(new CaptureCAMUtilityPage()));
        }

        private void AddButton(string text, Action click)
        {
            var b = new Button { Text = text, Width = 250, Height = 26 };
            b.Click += (s, e) => click();
            buttons.Controls.Add(b);
        }

        private void ShowDialog(Form f)
        {
            using (f)
                f.ShowDialog(this);
        }

        private void ShowInForm(string title, Control c)
        {
            var f = new Form { Text = title, ClientSize = new Size(Math.Max(300, c.Width + 20), c.Height + 20) };
            c.Location = new Point(10, 10);
            f.Controls.Add(c);
            ShowDialog(f);
        }

        private void ShowViewProperties()
        {
            var props = new GenericViewProperties();
            var general = props.AddNode("General", null, null, () => new NumberFormatterControl(new NumberFormatter(2, 3, "+")));
            props.AddUserInteractionNode(new UserInteractionSettings(AppProfiler.CreateProfiler("Examples")), general);
            props.AddNode("Colours", null, null, () => new ColorListCtrl(new ColorList(CLDefaultType.Jet)));
            props.Nodes.Add(new PrintPropertiesNode(new ExamplePrintColors()));
            ShowDialog(new ViewPropertiesForm(props, host));
        }

        private void ShowColors()
        {
            var f = new Form { Text = "Colour list and gradient", ClientSize = new Size(300, 300) };
            var list = new ColorListCtrl(new ColorList(CLDefaultType.Heat)) { Dock = DockStyle.Fill };
            var gradient = new GradientEditControl { Dock = DockStyle.Bottom, Height = 60 };
            f.Controls.Add(list);
            f.Controls.Add(gradient);
            ShowDialog(f);
        }

        private void SaveSettings()
        {
            using (var dlg = new SaveFileDialog { Filter = "XML|*.xml", FileName = "settings.xml" })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                using (var w = XmlWriter.Create(dlg.FileName, new XmlWriterSettings { Indent = true }))
                {
                    w.WriteStartElement("Settings");
                    settings.SaveToXml(w);
                    w.WriteEndElement();
                }
            }
        }

        private void LoadSettings()
        {
            using (var dlg = new OpenFileDialog { Filter = "XML|*.xml" })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                var doc = new XmlDocument();
                doc.Load(dlg.FileName);
                settings.LoadFromXml(doc.DocumentElement);
                MessageBox.Show(this, $"Title: {settings.Title}\nSpeed: {settings.Speed}\nColour: {settings.Color}", "Loaded settings");
            }
        }

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }

    /// <summary>A host's settings object: saved and loaded as XML by the library's visitors.</summary>
    public class ExampleSettings : Settings
    {
        public string Title = "Example";
        public double Speed = 12.5;
        public Color Color = Color.SteelBlue;

        public override void VisitAll(Visitor visitor)
        {
            visitor.Visit("Title", ref Title);
            visitor.Visit("Speed", ref Speed);
            visitor.Visit("Color", ref Color);
        }
    }

    public class ExamplePrintColors : PrintColorSettings
    {
        public ExamplePrintColors()
        {
            printColors = new List<PrintColor> { new PrintColor("Background", "Back", Color.White), new PrintColor("Text", "Fore", Color.Black) };
        }

        public override void SaveToRegistry()
        {
        }
    }
}
