/*
 * Builds a support file from local diagnostics, and optionally from remote servers, while showing
 * live progress. When the form is first shown, Form1_Shown proposes a timestamped target from the
 * last used folder, lets the user pick servers, confirms the target in a save dialog and then
 * starts a run as if the create button had been clicked. btnCreateSupportFile_Click creates a
 * CollectInformation object and queues RunCollectingInfo on the thread pool. That worker adds
 * streams, files and directories to numbered phases and polls an AutoResetEvent for abort between
 * steps. Status and completion handlers marshal back to the UI thread with Invoke. The worker, the
 * buttons and the close logic share ci, areAbort, bFormClosed and selectedServers, and
 * selectedServers is guarded by serversLock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Win32;
using qualelia.IO;
using qualelia.Logging;
using DevExpress.Utils;
using qualelia.CaptureCAM.Utility;

namespace qualelia.evriZa
{
    public partial class Form1 : BaseQualeliaDxForm
    {
        /// <summary>
        /// Produces helper files for the run: the WinDbg file, exported event logs and files
        /// fetched from remote servers. It is disposed in Dispose.
        /// </summary>
        CollectorFactory collectorFactory;

        /// <summary>
        /// Created fresh by each run on the worker thread. Its messages end up in
        /// GenerationReport.txt, and it is set to null when the run ends.
        /// </summary>
        SupportLogger logger;
        /// <summary>
        /// Stripped from server names read from the manager config before they are used as keys, so
        /// "qualelia\SRV01" becomes "SRV01".
        /// </summary>
        const string qualeliaServerPrefix = @"qualelia\";

        /// <summary>
        /// Maps each server name to whether it is checked for remote collection. The configurator
        /// replaces the whole map under serversLock, and the worker reads it when it reaches the
        /// remote phase.
        /// </summary>
        Dictionary<string, bool> selectedServers;
        Object serversLock;

        /// <summary>
        /// HKCU key holding LastPath, EnableMultiVolume and MaxSegmentSize for this tool.
        /// </summary>
        internal const string evriZaRegistryPath = @"Software\qualelia\qualeliaCapture\Support";
        /// <summary>
        /// Signalled by Abort or by a confirmed close, and polled by the worker with WaitOne(0). A
        /// new event is created for every run, so this field always refers to the current run.
        /// </summary>
        private AutoResetEvent areAbort;
        /// <summary>
        /// The current or last collection. It is kept after the run so that
        /// OpenExplorerWithSupportFileSelected can read SegmentCount.
        /// </summary>
        private CollectInformation ci;
        /// <summary>
        /// Set while the form is closing. It makes ci_OnCollectDone skip UI work and makes the
        /// worker pass false to ci.Close.
        /// </summary>
        private bool bFormClosed;

        public Form1()
        {
            InitializeComponent();

            collectorFactory = new CollectorFactory();

            // set application titel with version number
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            Text = String.Format(Properties.Resources.ProductTitle, String.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build));

            selectedServers = new Dictionary<string, bool>();
            serversLock = new Object();

            // The progress panel stays hidden until a run starts.
            layoutItemPanelProgress.ContentVisible = false;
        }

        /// <summary>
        /// Runs the start sequence in order. If the user cancels the server configurator or the
        /// save dialog, no run starts, and the buttons remain available for a later attempt.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            // The return value is ignored here; the call only pre-fills the text box before the
            // save dialog opens.
            SetLastPath();

            if (!ShowConfigurator())
                return;

            if (!SetCustomPath())
                return;

            // Starts the collection directly, as if the create button had been clicked.
            btnCreateSupportFile_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Proposes LastPath\evriZa_&lt;timestamp&gt;.zip when a last path is stored. It returns
        /// whether the text box is now non-empty, which can also be true because of text that was
        /// already there.
        /// </summary>
        internal bool SetLastPath()
        {
            // get last saved path from registry
            string LastPath = (string)Helpers.GetRegValue(Registry.CurrentUser, evriZaRegistryPath, "LastPath");

            if (!String.IsNullOrEmpty(LastPath))
            {
                DateTime t = DateTime.Now;
                // Builds a name of the form LastPath\evriZa_yyyyMMdd_HHmmss.zip, using the
                // current local time with zero-padded fields.
                tbSupportFile.Text = LastPath + "\\" + String.Format("evriZa_{0}{1:D2}{2:D2}_{3:D2}{4:D2}{5:D2}", t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second) + ".zip";
                // Collapses doubled backslashes but keeps a UNC prefix. "C:\Temp\" gives
                // "C:\Temp\\evriZa_..." and then "C:\Temp\evriZa_...". "\\srv\share" collapses to
                // "\srv\share\..." and gets its leading "\" back, giving "\\srv\share\...".
                tbSupportFile.Text = (tbSupportFile.Text.StartsWith("\\\\") ? "\\" : "") + tbSupportFile.Text.Replace("\\\\", "\\");
            }

            return !String.IsNullOrEmpty(tbSupportFile.Text);
        }

        /// <summary>
        /// Shows the save dialog, seeded with the last folder and either the current text or a new
        /// timestamped name. It returns true only on OK; on cancel the text box is left unchanged.
        /// </summary>
        internal bool SetCustomPath()
        {
            DateTime t = DateTime.Now;

            // get last saved path from registry
            string LastPath = (string)Helpers.GetRegValue(Registry.CurrentUser, evriZaRegistryPath, "LastPath");

            if (!String.IsNullOrEmpty(LastPath))
            {
                saveSupportFileDialog.InitialDirectory = LastPath;
            }

            // Without a current path the dialog gets a bare name; the dialog's DefaultExt is set
            // to zip in the designer.
            if (String.IsNullOrEmpty(tbSupportFile.Text))
            {
                saveSupportFileDialog.FileName = String.Format("evriZa_{0}{1:D2}{2:D2}_{3:D2}{4:D2}{5:D2}", t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second);
            }
            else
            {
                saveSupportFileDialog.FileName = tbSupportFile.Text;
            }

            // Show the File SaveDialog
            if (saveSupportFileDialog.ShowDialog() == DialogResult.OK)
            {
                tbSupportFile.Text = saveSupportFileDialog.FileName;

                // Save last path to registry
                FileInfo fiFile = new FileInfo(saveSupportFileDialog.FileName);
                // Only the folder is stored, so the next start proposes a new timestamped name in
                // that same folder.
                Helpers.SetRegValue(evriZaRegistryPath, "LastPath", fiFile.DirectoryName);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the servers listed in the manager config and offers them in the configurator
        /// dialog. New servers default to checked, and previously known servers keep their earlier
        /// state. It returns true only when the dialog closes with OK, after taking over the
        /// dialog's selection.
        /// </summary>
        private bool ShowConfigurator()
        {
            // Records whether the dialog was created. If an exception happens before that point,
            // the finally block clears the selection so that no remote servers are collected. A
            // cancelled dialog keeps the previous selection.
            bool bformMade = false;
            try
            {
                // select qualeliaCapture servers
                Dictionary<string, bool> tmpSelectedServers = new Dictionary<string, bool>();

                // If the config file is missing, the dialog opens with an empty server list.
                if (File.Exists(Paths.CCamMgrConfig))
                {
                    XmlDocument tmpDoc = new XmlDocument();
                    tmpDoc.Load(Paths.CCamMgrConfig);
                    XmlNode nodeServers = tmpDoc.SelectSingleNode("/Config/Servers");
                    if (nodeServers != null)
                    {
                        if (nodeServers.HasChildNodes)
                        {
                            foreach (XmlNode node in nodeServers.ChildNodes)
                            {
                                string name = CaptureCAM.Utility.XmlHelper.LoadAttributeString(node, "Name", null);
                                if(name != null)
                                {
                                    if (name.StartsWith(qualeliaServerPrefix))
                                    {
                                        name = name.Substring(qualeliaServerPrefix.Length);
                                    }

                                    //PDO server name may point to localhost
                                    //transform this into the actual machine name
                                    if (IsLocalHost(name))
                                        name = Environment.MachineName;
                                    // After normalisation several entries can collapse into one,
                                    // for example "localhost" and the machine name, and the first
                                    // one wins. Its flag is true when the server was unknown
                                    // before, otherwise its earlier value, so a server the user
                                    // unchecked stays unchecked.
                                    if (!tmpSelectedServers.ContainsKey(name))
                                        tmpSelectedServers[name] = (!selectedServers.ContainsKey(name)) || selectedServers[name];
                                }
                                
                            }
                        }
                    }
                }

                using (SupportConfigurationForm dlg = new SupportConfigurationForm(tmpSelectedServers))
                {
                    bformMade = true;
                    if (dlg.ShowDialog() != DialogResult.OK)
                        return false;

                    // The map is replaced under the lock because the worker thread may be reading
                    // it.
                    lock (serversLock)
                    {
                        selectedServers = dlg.SelectedServers;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Errors are only logged. Returning false stops Form1_Shown before the save
                // dialog.
                qualeliaLogger.LogFormat(Level.Exception, "Support file creation (ShowConfigurator) exception occurred: {0}", ex.Message);
                return false;
            }
            finally
            {
                if (!bformMade)
                {
                    lock (serversLock)
                    {
                        selectedServers.Clear();
                    }
                }
            } 

        }

        /// <summary>
        /// Treats empty or whitespace names, "localhost" and the machine name (case-insensitive) as
        /// local. IP literals count as local when they are loopback or equal one of this host's
        /// addresses. Other host names are not resolved, and any exception during the lookup gives
        /// false.
        /// </summary>
        private bool IsLocalHost(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return true;

            if (string.Compare(name, "localhost", StringComparison.OrdinalIgnoreCase) == 0 ||
                string.Compare(name, Environment.MachineName, StringComparison.OrdinalIgnoreCase) == 0
               )
                return true;

            // name could be a numeric IP address
            try
            {
                IPAddress address;
                if (IPAddress.TryParse(name, out address))
                {
                    // check loopback
                    if (IPAddress.IsLoopback(address))
                        return true;

                    // check for matching local IP address
                    IPAddress[] localAddresses = Dns.GetHostAddresses("");

                    for (int i = 0; i < localAddresses.Length; ++i)
                    {
                        if(address.Equals(localAddresses[i]))
                            return true;
                    }
                }
            }
            catch(Exception) { }

            return false;
        }

        /// <summary>
        /// The result is ignored; cancelling keeps the current selection.
        /// </summary>
        private void btnConfigure_Click(object sender, EventArgs e)
        {
            ShowConfigurator();
        }
 
        /// <summary>
        /// Besides the designer components, releases collectorFactory and sets it to null so it is
        /// disposed only once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                components = null;

                if (collectorFactory != null)
                {
                    collectorFactory.Dispose();
                    collectorFactory = null;
                }
            }

            base.Dispose(disposing);
        }

        private void btnSaveSupportFileAs_Click(object sender, EventArgs e)
        {
            SetCustomPath();
        }

        private void btnOpenFolder_Click(object sender, EventArgs e)
        {
            OpenExplorerWithSupportFileSelected();
        }

        /// <summary>
        /// Opens Explorer on the support file. For a multi-segment archive it selects the main file
        /// together with every segment file that exists. If the file is missing, it opens the
        /// stored last folder, or Explorer's default view when none is stored. Every exception here
        /// is swallowed.
        /// </summary>
        private void OpenExplorerWithSupportFileSelected()
        {
            try
            {
                if (File.Exists(tbSupportFile.Text))
                {
                    if (ci != null && ci.SegmentCount > 1)
                    {
                        List<string> fileList = new List<string>();
                        fileList.Add(tbSupportFile.Text);
                        // cut file extensions/segment indicator
                        string cutFileName = tbSupportFile.Text.Substring(0, tbSupportFile.Text.Length - 2);
                        for (int i = 1; i < ci.SegmentCount; i++)
                        {
                            string segmentFileName = String.Format("{0}{1:D2}", cutFileName, i);
                            if (File.Exists(segmentFileName))
                                fileList.Add(segmentFileName);
                        }
                        NativeMethods.OpenFolderAndSelectFiles(Path.GetDirectoryName(tbSupportFile.Text), fileList.ToArray());
                    }
                    else
                        System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + tbSupportFile.Text + "\"");
                }
                else
                {
                    // if no file exist
                    // get last saved path from registry
                    string LastPath = (string)Helpers.GetRegValue(Registry.CurrentUser, evriZaRegistryPath, "LastPath");

                    if (String.IsNullOrEmpty(LastPath))
                        System.Diagnostics.Process.Start("explorer.exe", "");
                    else
                        System.Diagnostics.Process.Start("explorer.exe", "\"" + LastPath + "\"");
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Makes sure a target exists, closes any earlier collection and puts the UI into its busy
        /// state. It then checks the folder, reads the splitting settings, creates ci and queues
        /// the worker. The idle state comes back in ci_OnCollectDone, or right here when a check
        /// fails.
        /// </summary>
        private void btnCreateSupportFile_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(tbSupportFile.Text))
            {
                // no support file defined, exit
                if (!SetCustomPath())
                    return;
            }

            try
            {
                // close unclosed CollectInformation object
                if (ci != null)
                {
                    // Closes an earlier collection before ci is replaced by the new one.
                    ci.Close(false);
                }

                // Busy state: create is disabled, progress is shown and Abort is enabled.
                // CheckOperationBeforeClose uses btnAbort.Enabled to detect a running collection.
                btnCreateSupportFile.Enabled = false;
                layoutItemPanelProgress.ContentVisible = true;
                btnAbort.Enabled = true;

                if (!String.IsNullOrEmpty(tbSupportFile.Text))
                {
                    // If the folder is missing and the user declines, or creating it fails, the UI
                    // goes back to idle and nothing starts.
                    if (!CheckPath(tbSupportFile.Text))
                    {
                        btnCreateSupportFile.Enabled = true;
                        layoutItemPanelProgress.ContentVisible = false;
                        btnAbort.Enabled = false;
                        return;
                    }

                    // get splitting type from registry
                    bool bEnableMultiVolume = "True".Equals(Helpers.GetRegValue(Registry.CurrentUser, evriZaRegistryPath, "EnableMultiVolume") as string);

                    int temp;
                    // TryParse leaves 0 when the value is missing or not numeric, and that 0 is
                    // passed on unchanged.
                    int.TryParse(Helpers.GetRegValue(Registry.CurrentUser, evriZaRegistryPath, "MaxSegmentSize") as string, out temp);
                    int iMaxSegmentSize = temp;

                    ci = new CollectInformation(tbSupportFile.Text, bEnableMultiVolume, iMaxSegmentSize);
                    // The handlers are attached before the worker is queued, so events raised by
                    // the worker reach the form.
                    ci.OnCollectStatusUpdate += ci_OnCollectStatusUpdate;
                    ci.OnCollectDone += ci_OnCollectDone;
                    ci.OnOverview += ci_OnOverview;

                    // Passed as the worker's state and also kept in areAbort, so Abort signals
                    // exactly this run's event.
                    areAbort = new AutoResetEvent(false);
                    ThreadPool.QueueUserWorkItem(new WaitCallback(RunCollectingInfo), areAbort);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Error_FileNotSelected_Message,
                        Properties.Resources.Error_FileNotSelected_Title,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);

                    btnCreateSupportFile.Enabled = true;
                    layoutItemPanelProgress.ContentVisible = false;
                    btnAbort.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format(Properties.Resources.CreateSupportFileError, ex.Message), Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns true if the target folder exists, or if the user agrees to create it and
        /// creation succeeds. Declining, a failed creation (an error message is shown) or any
        /// exception such as an invalid path gives false.
        /// </summary>
        private bool CheckPath(string pathFileName)
        {
            bool bFinal = false;

            try
            {
                FileInfo fiFile = new FileInfo(pathFileName);

                if (fiFile.Directory.Exists)
                    bFinal = true;
                else
                {
                    // path does nit exist
                    if (MessageBox.Show(String.Format(Properties.Resources.FolderNotExistCreateQuestion, fiFile.Directory.FullName), Text,
                        MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        // create directory

                        try
                        {
                            fiFile.Directory.Create();
                            bFinal = true;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(String.Format(Properties.Resources.CreateFolderError, fiFile.Directory.FullName, ex.Message), Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            catch (Exception) { }

            return bFinal;
        }

        /// <summary>
        /// Invoke blocks the calling thread until the UI thread has run the handler. On the UI
        /// thread it clears the feedback box.
        /// </summary>
        private void ci_OnOverview(object sender, CollectOverview e)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<object, CollectOverview>(ci_OnOverview), new object[] { sender, e });
                return;
            }

            rtbFeedback.Clear();
        }

        /// <summary>
        /// bFormClosed is checked before Invoke, so no marshalling is attempted once the form is
        /// closing. The handler then restores the idle UI, reports the file as ready and opens
        /// Explorer when the status asks for it.
        /// </summary>
        private void ci_OnCollectDone(object sender, CollectStatus e)
        {
            if (bFormClosed)
                return;

            if (InvokeRequired)
            {
                Invoke(new Action<object, CollectStatus>(ci_OnCollectDone), new object[] { sender, e });
                return;
            }

            layoutItemPanelProgress.ContentVisible = false;
            btnAbort.Enabled = false;

            btnCreateSupportFile.Enabled = true;
            rtbFeedback.AppendText(String.Format("\r\n\r\n{0}\r\n", Properties.Resources.CollectingSupportInfoDone));
            rtbFeedback.AppendText(String.Format("\r\n{0}\r\n", String.Format(Properties.Resources.SupportFileReady, tbSupportFile.Text)));

            rtbFeedback.ScrollToCaret();

            if(e.OpenFile)
                OpenExplorerWithSupportFileSelected();
        }

        /// <summary>
        /// Called both by ci events and directly by RunCollectingInfo from the worker. Invoke makes
        /// the worker wait until the text is appended and the progress description is set.
        /// </summary>
        private void ci_OnCollectStatusUpdate(object sender, CollectStatus e)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<object, CollectStatus>(ci_OnCollectStatusUpdate), new object[] { sender, e });
                return;
            }

            rtbFeedback.AppendText("\r\n" + e.StatusString);
            rtbFeedback.ScrollToCaret();

            pnlProgress.Description = e.StatusString;
        }

        /// <summary>
        /// Signals the worker, which returns at its next WaitOne(0) poll and goes through its
        /// finally block, and closes ci with false.
        /// </summary>
        private void btnAbort_Click(object sender, EventArgs e)
        {
            if (areAbort != null)
            {
                areAbort.Set();
            }

            if(ci != null)
            {
                ci.Close(false);
            }
        }

        /// <summary>
        /// Runs on a thread pool thread. It creates phases 0 to 6, then adds items in order: system
        /// and registry XML, the WinDbg file, server, manager, player and encoder data, event logs,
        /// GigE files, remote server files and the generation report. Each return on abort still
        /// passes through finally, which saves and closes ci and releases the streams.
        /// </summary>
        private void RunCollectingInfo(Object stateInfo)
        {
            logger = new SupportLogger();

            Stream logGenerationReportStream = null;

            // The event queued by btnCreateSupportFile_Click, which is the same object as areAbort
            // for this run.
            AutoResetEvent are = stateInfo as AutoResetEvent;
            Stream sReg = null, sSys = null;
            FileStream fs = null;

            try
            {
                // create status log
                logger.Open();

                //=========================
                // Create phases
                //=========================
                ci.CreatePhase(0, Properties.Resources.Phase_Title_CollectingSysInfo, String.Empty); // always collect with default priority
                ci.CreatePhase(1, Properties.Resources.Phase_Title_CollectingServerInfo, "Server");
                ci.CreatePhase(2, Properties.Resources.Phase_Title_CollectingManagerInfo, "Manager");
                ci.CreatePhase(3, Properties.Resources.Phase_Title_CollectingPlayerInfo, "Player");
                ci.CreatePhase(4, Properties.Resources.Phase_Title_CollectingEncoderInfo, "Encoder");
                ci.CreatePhase(5, Properties.Resources.Phase_Title_CollectingEventViewer, "EventViewer");
                ci.CreatePhase(6, Properties.Resources.Phase_Title_CollectingRemoteServers, String.Empty); // always collect with default priority

                // set status string
                CollectStatus status = new CollectStatus();           
                // One status object is reused. Each step changes StatusString and calls the
                // handler directly, which marshals to the UI.
                status.StatusString = Properties.Resources.Phase_Title_CollectingSysInfo + " ...";
                ci_OnCollectStatusUpdate(this, status);

                // =======================================
                // Generate System Information
                // ======================================= 
                XmlWriterSettings writerSettings = new XmlWriterSettings();
                writerSettings.Indent = true;
                writerSettings.IndentChars = "    ";
                // CloseOutput false keeps each MemoryStream open after writer.Close, so it can
                // still be handed to ci. The same settings serve both writers.
                writerSettings.CloseOutput = false;

                sSys = new MemoryStream();
                using (XmlWriter writer = XmlWriter.Create(sSys, writerSettings))
                {
                    Helpers.GetSystemInformation(writer);
                    writer.Flush();
                    writer.Close();
                }
                sSys.Flush();
                ci.AddStream(0, "SystemInformation.xml", sSys);

                sReg = new MemoryStream();
                using (XmlWriter writer = XmlWriter.Create(sReg, writerSettings))
                {
                    Helpers.GetRegistryKeys(writer);
                    writer.Flush();
                    writer.Close();
                }
                sReg.Flush();
                ci.AddStream(0, "RegistryKeys.xml", sReg);

                bool bSuccess = false;
                string sMessage = string.Empty;
                // A failure is only recorded in the generation report, and collection continues.
                string tmpBugFile = collectorFactory.CollectWinDbgFile(out bSuccess, out sMessage);
                if (bSuccess)
                {
                    ci.AddFile(0, null, tmpBugFile);
                }
                else
                {
                    logger.Log(Level.Exception, sMessage);
                }

                // check for abort
                if (are.WaitOne(0))
                    return;

                // =======================================
                // qualelia SERVER
                // =======================================
                status.StatusString = Properties.Resources.Phase_Title_CollectingServerInfo + " ...";
                ci_OnCollectStatusUpdate(this, status);

                InstallDirData installDir = Paths.CCamInstallDir;
                string pathToHistoryInstall = null;
                // The true variant is added as a file. The false variant is opened as a stream
                // named history_x64.txt, and that FileStream is closed in finally.
                if (installDir.TryGetInstallHistory(true, out pathToHistoryInstall))
                    ci.AddFile(0, null, pathToHistoryInstall);
                if (installDir.TryGetInstallHistory(false, out pathToHistoryInstall) && File.Exists(pathToHistoryInstall))
                {
                    fs = File.OpenRead(pathToHistoryInstall);
                    ci.AddStream(0, "history_x64.txt", fs);
                }


                // Server data goes into phase 1: logs, memory diagnostics, the current config and
                // backups.
                ci.AddDirectory(1, installDir.GetServerPath("Log"));

                // check for abort
                if (are.WaitOne(0))
                    return;

                ci.AddDirectory(1, installDir.GetServerPath("MEMDIAG"));

                // check for abort
                if (are.WaitOne(0))
                    return;

                ci.AddFile(1, null, installDir.GetServerPath("currentconfig.xml"));

                ci.AddDirectory(1, installDir.GetServerPath("Backup"));

                // check for abort
                if (are.WaitOne(0))
                    return;

                // Abort is checked before each file, and an error on one file skips only that
                // file.
                foreach (string sFilepath in Helpers.GetScreenCamFiles(installDir.GetServerPath("currentconfig.xml"), collectorFactory, logger))
                {
                    // check for abort
                    if (are.WaitOne(0))
                        return;

                    try
                    {
                        if (File.Exists(sFilepath))
                            ci.AddFile(1, null, sFilepath);
                    }
                    catch (Exception) { }
                }

                // check for abort
                if (are.WaitOne(0))
                    return;

                // add index files
                foreach (string sFilepath in Helpers.GetIndexesPathsfromConfig(installDir.GetServerPath("currentconfig.xml")))
                {
                    try
                    {
                        DirectoryInfo di = new DirectoryInfo(sFilepath);

                        if (di.Exists)
                        {
                            // check for abort
                            if (are.WaitOne(0))
                                return;

                            // Each existing index folder contributes its index.dat. The folder
                            // name is passed as the second argument, where the other AddFile calls
                            // pass null.
                            ci.AddFile(1, di.Name, sFilepath + "\\index.dat");
                        }
                    }
                    catch (Exception) { }
                }

                // check for abort
                if (are.WaitOne(0))
                    return;

                // The server status log folder is also added to phase 1.
                ci.AddDirectory(1, Paths.CCamServerStatusLogDir);

                // =======================================
                // qualelia MANAGER
                // =======================================
                status.StatusString = Properties.Resources.Phase_Title_CollectingManagerInfo + " ...";
                ci_OnCollectStatusUpdate(this, status);

                // check for abort
                if (are.WaitOne(0))
                    return;

                // Manager data goes into phase 2, with an abort check between items.
                ci.AddDirectory(2, Paths.CCamMgrLogDir);

                // check for abort
                if (are.WaitOne(0))
                    return;

                ci.AddDirectory(2, Paths.CCamMgrMemDiagDir);

                // check for abort
                if (are.WaitOne(0))
                    return;

                ci.AddFile(2, null, Paths.CCamMgrLiveConfig);

                // check for abort
                if (are.WaitOne(0))
                    return;

                ci.AddFile(2, null, Paths.CCamMgrConfig);

                // check for abort
                if (are.WaitOne(0))
                    return;

                ci.AddFile(2, null, Paths.CCamMgrCurrentLayout);

                // check for abort
                if (are.WaitOne(0))
                    return;

                // =======================================
                // qualelia PLAYER
                // =======================================
                status.StatusString = Properties.Resources.Phase_Title_CollectingPlayerInfo + " ...";
                ci_OnCollectStatusUpdate(this, status);

                // Player data goes into phase 3 from both player log folders.
                ci.AddDirectory(3, Paths.CCamPlayerLogDir);

                // check for abort
                if (are.WaitOne(0))
                    return;

                ci.AddDirectory(3, Paths.CCam32BitSystemPlayerLogDir);

                // check for abort
                if (are.WaitOne(0))
                    return;

                // =======================================
                // qualelia ENCODER
                // =======================================
                status.StatusString = Properties.Resources.Phase_Title_CollectingEncoderInfo + " ...";
                ci_OnCollectStatusUpdate(this, status);

                // Encoder logs go into phase 4.
                ci.AddDirectory(4, Paths.CCamEncoderLogDir);

                // check for abort
                if (are.WaitOne(0))
                    return;

                // =======================================
                // EventViewer
                // =======================================
                status.StatusString = Properties.Resources.Phase_Title_CollectingEventViewer + "...";
                ci_OnCollectStatusUpdate(this, status);

                // The Application log is exported first and the System log below it; each failure
                // is logged and does not stop the run.
                string sPathEventViewer = collectorFactory.CollectEventViewerFile("Application", out bSuccess, out sMessage);
                if (bSuccess)
                {
                    ci.AddFile(5, null, sPathEventViewer);
                }
                else
                {
                    logger.Log(Level.Exception, sMessage);
                }

                // check for abort
                if (are.WaitOne(0))
                    return;

                sPathEventViewer = collectorFactory.CollectEventViewerFile("System", out bSuccess, out sMessage);
                if (bSuccess)
                {
                    ci.AddFile(5, null, sPathEventViewer);
                }
                else
                {
                    logger.Log(Level.Exception, sMessage);
                }

                // check for abort
                if (are.WaitOne(0))
                    return;

                // ========================================================
                // GigE Vision device configuration files
                // the device configuration can defines which driver to use
                // ========================================================
                foreach (string sFilepath in Helpers.GetGigEDCFPaths(installDir.GetServerPath("currentconfig.xml")))
                {
                    // check for abort
                    if (are.WaitOne(0))
                        return;

                    try
                    {
                        if (File.Exists(sFilepath))
                            ci.AddFile(4, null, sFilepath);
                    }
                    catch (Exception) { }
                }

                // check for abort
                if (are.WaitOne(0))
                    return;

                // ======================
                // qualelia remote computer
                // ======================
                if (are.WaitOne(0))
                    return;

                // selectedServers.Count is read before the lock is taken.
                List<string> tmpSelectedServers = null;
                if (selectedServers.Count > 0)
                {
                    lock(serversLock)
                    {
                        // do not copy servers not being selected
                        tmpSelectedServers = 
                            selectedServers.Keys.Where((key) => { return selectedServers[key] == true; }).ToList();

                    }

                    if(tmpSelectedServers != null)
                        tmpSelectedServers.Remove(Environment.MachineName);
                }

                if (tmpSelectedServers != null && tmpSelectedServers.Count > 0)
                {
                    status.StatusString = Properties.Resources.Phase_Title_CollectingRemoteServers + "...";
                    ci_OnCollectStatusUpdate(this, status);

                    List<string> returnError = null;
                    // Each reported error goes to the generation report. Each collected file is
                    // added to phase 6, with an abort check after each one.
                    List<string> collectedFiles = collectorFactory.CollectServerFiles(tmpSelectedServers, out returnError);
                    if (returnError != null)
                    {
                        foreach (string err in returnError)
                        {
                            logger.Log(Level.Exception, err);
                        }
                    }

                    if (collectedFiles != null)
                    {
                        foreach (string collectedFile in collectedFiles)
                        {
                            ci.AddFile(6, null, collectedFile);

                            if (are.WaitOne(0))
                                return;
                        }
                    }
                }

                // ======================
                // generation log
                // ======================
                logGenerationReportStream = logger.GenerateStream();
                ci.AddStream(0, "GenerationReport.txt", logGenerationReportStream);
            }
            catch (Exception ex)
            {
                // Unless the form is closing, the error is also shown in the feedback box through
                // the status handler; finally still runs afterwards.
                qualeliaLogger.LogFormat(Level.Exception, "Support file creation (RunCollectingInfo) exception occurred: {0}", ex.Message);
                if (!bFormClosed)
                {
                    CollectStatus errorStatus = new CollectStatus();
                    errorStatus.StatusString = String.Format(Properties.Resources.CreateSupportFileError, ex.Message);
                    ci_OnCollectStatusUpdate(this, errorStatus);
                }
                return;
            }
            finally
            {
                // finish
                if(ci != null)
                {
                    // force flush of in-memory changes to disk, in case of abort
                    ci.Save();

                    // close file if not already done
                    ci.Close(!bFormClosed);
                }

                // The streams handed to AddStream are closed only after ci.Save and ci.Close, so
                // they stay open as long as ci may still read them.
                if (sSys != null)
                    sSys.Close();

                if (sReg != null)
                    sReg.Close();

                if (fs != null)
                    fs.Close();

                if (logger.IsOpen)
                    try { logger.Close(); }
                    catch (Exception) { }

                // Reset so the next run creates a new logger.
                logger = null;

                if (logGenerationReportStream != null)
                    logGenerationReportStream.Close();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, but bFormClosed is already set by then, so the user is not
            // asked a second time.
            if (CheckOperationBeforeClose())
                Close();
        }

        /// <summary>
        /// Sets bFormClosed first so that pending worker callbacks skip UI work. If a run is busy
        /// (Abort enabled), it asks the user. OK signals abort, closes ci and returns true; Cancel
        /// resets the flag and returns false. When no run is busy it returns true at once.
        /// </summary>
        private bool CheckOperationBeforeClose()
        {
            // mark form closed so pending operations
            // will skip certain actions
            bFormClosed = true;

            if (btnAbort.Enabled)
            {
                // files are collected, ask user to stop write operation and then close
                if (MessageBox.Show(Properties.Resources.OperationInProgressCloseQuestion, Text,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    if (areAbort != null)
                    {
                        areAbort.Set();
                    }

                    if (ci != null)
                    {
                        // file is currently open, close it so it doesn't interfere with deleting it
                        ci.Close(false);
                    }
                }
                else
                {
                    // mark form not closed
                    bFormClosed = false;
                    return false;
                }
            }

            return true;
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only user-initiated closes that have not already been confirmed through
            // btnClose_Click are checked; cancelling keeps the form open.
            if (e.CloseReason == CloseReason.UserClosing && !bFormClosed)
            {
                if (!CheckOperationBeforeClose())
                    e.Cancel = true;
            }
        }
    }
}
