using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using qualelia.CaptureCAM.Utility;
using qualelia.CaptureCAM.Utility.Controls;
using qualelia.CaptureCAM.Utility.Domain;
using qualelia.CaptureCAM.Utility.Forms;
using qualelia.View.Utility;

namespace qualelia.Examples
{
    /// <summary>One button per screen of the capture utility library.</summary>
    public class CaptureCAMUtilityPage : Form
    {
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
        private readonly Label result = new Label { Width = 250, Height = 40 };

        public CaptureCAMUtilityPage()
        {
            Text = "Capture utility";
            ClientSize = new Size(280, 230);
            Controls.Add(buttons);
            AddButton("Error dialog...", ShowError);
            AddButton("Yes/No question...", () => result.Text = "Answer: " + DialogForm.ShowYesNo(this, "Keep the recording?", false));
            AddButton("Server folder browser...", ShowServerBrowser);
            AddButton("Colour map...", ShowColorMap);
            AddButton("Local folder picker...", ShowFolderPicker);
            buttons.Controls.Add(result);
        }

        private void AddButton(string text, Action click)
        {
            var b = new Button { Text = text, Width = 250, Height = 26 };
            b.Click += (s, e) => click();
            buttons.Controls.Add(b);
        }

        private void ShowError()
        {
            try
            {
                File.ReadAllText(Path.Combine(Path.GetTempPath(), "no-such-file.txt"));
            }
            catch (Exception ex)
            {
                DialogForm.ShowException(this, "The settings file could not be read.", ex, "Reading settings");
            }
        }

        private void ShowInForm(string title, Control c, Size size)
        {
            using (var f = new Form { Text = title, ClientSize = size, AutoValidate = AutoValidate.EnableAllowFocusChange })
            {
                c.Dock = DockStyle.Fill;
                f.Controls.Add(c);
                // A path the browser refuses keeps the focus but not the window open (as .NET does with
                // EnableAllowFocusChange; Mono cancels the close).
                f.FormClosing += (s, e) => e.Cancel = false;
                f.ShowDialog(this);
                result.Text = title + ": " + (c is ServerFolderBrowserControl ? ((ServerFolderBrowserControl)c).SelectedDirectory : string.Empty);
            }
        }

        private void ShowServerBrowser()
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            ShowInForm("Server folder", new ServerFolderBrowserControl(new LocalFolderBrowser(home)), new Size(625, 60));
        }

        private void ShowColorMap()
        {
            var colors = new ColorList(qualelia.View.Utility.Enums.CLDefaultType.Heat);
            string colorText, positions;
            colors.SaveToStrings(out colorText, out positions);
            ShowInForm("Colour map", new ColorMapControl(colorText, positions, 0, 100), new Size(549, 477));
        }

        private void ShowFolderPicker()
        {
            using (var f = new Form { Text = "Folder", ClientSize = new Size(400, 40) })
            {
                var picker = new FolderBrowserControl(f, new Profiler(@"Software\qualelia\Examples"), "Select the output folder")
                    { Location = new Point(10, 8), Width = 380 };
                f.Controls.Add(picker);
                f.ShowDialog(this);
                result.Text = "Folder: " + picker.SelectedPath;
            }
        }
    }

    /// <summary>
    /// The caller's part of the server folder browser: shows one local folder as drive L:, its
    /// subfolders below it, loading the drive list on a worker thread.
    /// </summary>
    public class LocalFolderBrowser : IServerBrowser
    {
        private readonly string folder;
        private readonly string drive = Path.GetDirectoryName(@"L:\x");

        public LocalFolderBrowser(string folder)
        {
            this.folder = folder;
        }

        public void LoadRootsAsync(LoadRootsCallback callback)
        {
            ThreadPool.QueueUserWorkItem(_ => callback(new ServerRoots
            {
                Succeeded = Directory.Exists(folder),
                Roots = new List<ServerBrowseItem> { new ServerBrowseItem(ServerBrowseItemType.Drive, "L:", drive) }
            }));
        }

        public List<ServerBrowseItem> LoadSubFolders(string path)
        {
            string local = Path.Combine(folder, path.Substring(drive.Length).TrimStart('\\', '/').Replace('\\', Path.DirectorySeparatorChar));
            return Directory.GetDirectories(local).OrderBy(d => d)
                .Select(d => new ServerBrowseItem(ServerBrowseItemType.Folder, Path.GetFileName(d), Path.Combine(path, Path.GetFileName(d))))
                .ToList();
        }

        public void GetFilesInFolderAsync(string path, string filter, LoadFilesCallback callback)
        {
            ThreadPool.QueueUserWorkItem(_ => callback(filter, new List<ServerFileInfo>()));
        }
    }
}
