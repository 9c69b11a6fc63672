/*
 * Builds an XML diagnostic report about the machine and its installed software, and reads file and
 * directory paths out of configuration XML. GetSystemInformation drives the report. It writes one
 * SystemInformation element into the XmlWriter it is given and fills it, in a fixed order, from
 * environment values, the registry, WMI queries, a license query to a local diagnostics client,
 * the process list, environment variables and drives. Most probes swallow their own exceptions, so
 * a failing source leaves a partial section instead of aborting the report. The config readers and
 * registry accessors are separate entry points that need no call order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Management;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using DevExpress.XtraEditors;
using Microsoft.Win32;
using qualelia.CaptureCAM;
using qualelia.CaptureCAM.Utility;
using qualelia.Logging;


namespace qualelia.evriZa
{
    /// <summary>
    /// Has no fields of its own. Members work on their arguments and on the registry, WMI, files or
    /// the XmlWriter passed in. The one exception is GetRegistryKeys, which uses the shared
    /// ExportedRegKeys instance.
    /// </summary>
    public static class Helpers
    {
         #region Check which is OS

        /// <summary>
        /// Windows NT major version 6 and above covers Vista and every later release. The result
        /// gates the WMI inventory sections, which are written only on those systems.
        /// </summary>
        private static bool IsOSVistaOrLater()
        {
            OperatingSystem os = Environment.OSVersion;
            return (os.Platform == PlatformID.Win32NT && os.Version.Major >= 6);    //Version 6 is Vista!
        }
        #endregion

        
        #region Write system information

        /// <summary>
        /// Writes the whole report as one SystemInformation element at the writer's current
        /// position. Children appear in a fixed order: date, OS, runtime and framework versions,
        /// user, machine, license, products, CPUs, the WMI sections, processes, environment
        /// variables and drives. In most sections the start and end calls sit outside the try
        /// blocks, so a failure mid-section still closes the element and the XML stays well formed.
        /// </summary>
        internal static void GetSystemInformation(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("SystemInformation");

            // DateTime.Now is local time, and ToString formats it with the current culture, so the
            // date layout differs between locales.
            xmlWriter.WriteElementString("Date", DateTime.Now.ToString());

            WriteOSVersion(xmlWriter);
            xmlWriter.WriteElementString("CLRVersion", Environment.Version.ToString());
            xmlWriter.WriteElementString("NETVersion", GetInstalledDotNetVersion());
            xmlWriter.WriteElementString("CurrentUser", Environment.UserName);
            xmlWriter.WriteElementString("PCName", Environment.MachineName);

            AddLicenseInfo(xmlWriter);

            AddQualeliaProductsVersionInfo(xmlWriter);

            // The Count attribute is Environment.ProcessorCount, and the loop expects one registry
            // subkey per index, named "0", "1" and so on, each holding ProcessorNameString.
            xmlWriter.WriteStartElement("CPUs");
            xmlWriter.WriteAttributeString("Count", Environment.ProcessorCount.ToString());
            Microsoft.Win32.RegistryKey cpus = null;
            Microsoft.Win32.RegistryKey cpuKey = null;
            try
            {
                cpus = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Hardware\Description\System\CentralProcessor", false);
                for (int i = 0; i < Environment.ProcessorCount; i++)
                {
                    string cpuName = "?";

                    // If the CentralProcessor key is absent, cpus is null and this call throws.
                    // The empty catch absorbs it, leaving CPUs with only its Count attribute. A
                    // single missing index instead writes "?" for that CPU.
                    cpuKey = cpus.OpenSubKey(i.ToString());
                    if (cpuKey != null)
                    {
                        cpuName = cpuKey.GetValue("ProcessorNameString") as string;
                        if (!string.IsNullOrEmpty(cpuName))
                            cpuName = cpuName.Trim();
                        cpuKey.Close();
                    }
                    // A subkey without a string ProcessorNameString leaves cpuName null, which
                    // produces an empty CPU_i element.
                    xmlWriter.WriteElementString("CPU_" + i, cpuName);
                }
            }
            catch (Exception )
            {
            }
            // Covers an exception that escapes after a processor subkey was opened but before it
            // was closed. Closing a key that was already closed inside the loop is harmless.
            if (cpuKey != null) cpuKey.Close();
            if (cpus != null) cpus.Close();

            xmlWriter.WriteEndElement();

           

            // Each call below runs a separate WMI query; on older systems none of these elements
            // appear. The OperatingSystem entry passes an object path with bSingle, so it binds
            // that one instance instead of running a query.
            if (IsOSVistaOrLater())
            {
                DumpWMIInfo(xmlWriter, "Win32_BaseBoard", "Motherboard");
                DumpWMIInfo(xmlWriter, "Win32_BIOS", "BIOS");
                DumpWMIInfo(xmlWriter, "Win32_Processor", "Processor");
                DumpWMIInfo(xmlWriter, "Win32_PhysicalMemory", "PhysicalMemory");
                DumpWMIInfo(xmlWriter, "Win32_VideoController", "Graphics");
                DumpWMIInfo(xmlWriter, "Win32_OperatingSystem=@", "OperatingSystem", true);
                DumpWMIInfo(xmlWriter, "Win32_NetworkAdapter", "NetworkAdapter");
                DumpWMIInfo(xmlWriter, "Win32_NetworkAdapterConfiguration", "NetworkAdapterConfiguration");
                DumpWMIInfo(xmlWriter, "Win32_DiskDrive", "DiskDrive");
                DumpWMIInfo(xmlWriter, "Win32_DiskPartition", "DiskPartition");
                DumpWMIInfo(xmlWriter, "Win32_LogicalDisk", "LogicalDisk");
                DumpWMIInfo(xmlWriter, "Win32_CodecFile", "CodecFile");
            }

            // Each process gets its attributes before any child element, because XmlWriter rejects
            // attributes after an element's first child. Keep the attribute writes ahead of
            // StartTime.
            Process[] processes = Process.GetProcesses();
            if (processes != null)
            {
                xmlWriter.WriteStartElement("Processes");
                xmlWriter.WriteAttributeString("Count", processes.Length.ToString());
                foreach (Process p in processes)
                {
                    xmlWriter.WriteStartElement("Process");

                    // Reading details of another process can throw, for example access denied on
                    // system processes or a process that has exited. The outer catch drops the
                    // rest of that process's data, but its Process element is still closed after
                    // the try.
                    try
                    {
                        xmlWriter.WriteAttributeString("Responding", p.Responding.ToString());
                        xmlWriter.WriteAttributeString("Handles", p.HandleCount.ToString());
                        xmlWriter.WriteAttributeString("Threads", (p.Threads == null) ? "0" : p.Threads.Count.ToString());
                        xmlWriter.WriteAttributeString("Name", p.ProcessName);
                        xmlWriter.WriteAttributeString("Id", p.Id.ToString());

                        // StartTime has its own guard, so a process whose start time cannot be
                        // read still reports CPU times and memory.
                        try
                        {
                            xmlWriter.WriteElementString("StartTime", p.StartTime.ToString());
                        }
                        catch (Exception)
                        {
                        }

                        // A failure inside the CPU-time or memory block keeps the values already
                        // written and still closes the wrapper element, because each end call sits
                        // after its inner try.
                        xmlWriter.WriteStartElement("CPUTimes");
                        try
                        {
                            xmlWriter.WriteElementString("User", p.UserProcessorTime.ToString());
                            xmlWriter.WriteElementString("Privileged", p.PrivilegedProcessorTime.ToString());
                            xmlWriter.WriteElementString("Total", p.TotalProcessorTime.ToString());
                        }
                        catch (Exception)
                        {
                        }
                        xmlWriter.WriteEndElement();

                        xmlWriter.WriteStartElement("Memory");
                        try
                        {
                            xmlWriter.WriteElementString("Private", p.PrivateMemorySize64.ToString());
                            xmlWriter.WriteElementString("Virtual", p.VirtualMemorySize64.ToString());
                            xmlWriter.WriteElementString("PeakVirtual", p.PeakVirtualMemorySize64.ToString());
                            xmlWriter.WriteElementString("Paged", p.PagedMemorySize64.ToString());
                            xmlWriter.WriteElementString("PeakPaged", p.PeakPagedMemorySize64.ToString());
                            xmlWriter.WriteElementString("WorkingSet", p.WorkingSet64.ToString());
                            xmlWriter.WriteElementString("PeakWorkingSet", p.PeakWorkingSet64.ToString());
                            xmlWriter.WriteElementString("NonPagedSystem", p.NonpagedSystemMemorySize64.ToString());
                            xmlWriter.WriteElementString("PagedSystem", p.PagedSystemMemorySize64.ToString());
                        }
                        catch (Exception)
                        {
                        }
                        xmlWriter.WriteEndElement();
                    }
                    catch (Exception)
                    {
                    }

                    xmlWriter.WriteEndElement();
                }

                xmlWriter.WriteEndElement();
            }

            // GetEnvironmentVariables returns an unordered dictionary, so the order of Variable
            // elements is not sorted and can vary between runs.
            IDictionary environmentVariables = Environment.GetEnvironmentVariables();
            if (environmentVariables != null)
            {
                xmlWriter.WriteStartElement("EnvironmentVariables");
                foreach (DictionaryEntry e in environmentVariables)
                {
                    xmlWriter.WriteStartElement("Variable");
                    // Names and values go into attributes, so XmlWriter escapes quotes, ampersands
                    // and angle brackets in them.
                    xmlWriter.WriteAttributeString("Name", e.Key as string);
                    xmlWriter.WriteAttributeString("Value", e.Value as string);
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
            }

            // A drive that is not ready, such as an empty optical drive, throws on VolumeLabel.
            // The catch keeps the Name and Ready attributes already written, drops that drive's
            // remaining fields, and the Disk element is still closed.
            DriveInfo[] drives = DriveInfo.GetDrives();
            if (drives != null)
            {
                xmlWriter.WriteStartElement("DiskDrives");

                foreach (DriveInfo d in drives)
                {
                    xmlWriter.WriteStartElement("Disk");
                    try
                    {
                        xmlWriter.WriteAttributeString("Name", d.Name);
                        xmlWriter.WriteAttributeString("Ready", d.IsReady.ToString());

                        xmlWriter.WriteElementString("VolumeLabel", d.VolumeLabel);
                        xmlWriter.WriteElementString("DriveType", d.DriveType.ToString());
                        xmlWriter.WriteElementString("DriveFormat", d.DriveFormat);
                        xmlWriter.WriteElementString("RootDirectory", d.RootDirectory.ToString());

                        // Sizes are raw byte counts. AvailableFreeSpace honours per-user disk
                        // quotas, while TotalFreeSpace does not.
                        xmlWriter.WriteElementString("TotalSize", d.TotalSize.ToString());
                        xmlWriter.WriteElementString("TotalFreeSpace", d.TotalFreeSpace.ToString());
                        xmlWriter.WriteElementString("AvailableFreeSpace", d.AvailableFreeSpace.ToString());
                    }
                    catch (Exception )
                    {
                    }

                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();
            }
            // Closes SystemInformation. Every start call above must stay matched by an end call
            // for the output to parse.
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Puts the properties of every returned WMI object directly inside one element named
        /// friendlyName, with no per-instance wrapper. Two disks therefore produce one DiskDrive
        /// element holding both disks' properties in sequence. Nothing here catches WMI errors;
        /// they propagate out of GetSystemInformation.
        /// </summary>
        private static void DumpWMIInfo(XmlWriter xmlOut, string wmiPath, string friendlyName, bool bSingle = false)
        {
            xmlOut.WriteStartElement(friendlyName);
            // The single-object path binds one instance in the local cimv2 namespace. The "=@" key
            // form in WMI addresses the instance of a singleton class.
            if (bSingle)
            {
                System.Management.ObjectGetOptions opts = new System.Management.ObjectGetOptions();
                System.Management.ManagementScope scope = new System.Management.ManagementScope(@"\\.\root\cimv2");
                System.Management.ManagementPath path = new System.Management.ManagementPath(wmiPath);

                System.Management.ManagementObject mo = new System.Management.ManagementObject(scope, path, opts);
                DumpWMIObject(xmlOut, mo);
            }
            else
            {
                // SELECT * returns every instance with all its properties; DumpWMIObject then
                // drops the null ones.
                System.Management.ManagementObjectSearcher s = new System.Management.ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM " + wmiPath);
                foreach (System.Management.ManagementObject mo in s.Get())
                {
                    DumpWMIObject(xmlOut, mo);
                }
            }
            xmlOut.WriteEndElement();
        }

        /// <summary>
        /// Writes one element per non-null property, named after the property. Arrays get handling
        /// by type: BiosCharacteristics codes become text lines, string arrays repeat the element
        /// once per entry, and UInt16 arrays become one space-separated list. Arrays of any other
        /// type write nothing. Scalars are written through an as-cast to string.
        /// </summary>
        private static void DumpWMIObject(XmlWriter xmlOut, System.Management.ManagementObject mo)
        {
            if (mo == null)
                return;

            foreach (System.Management.PropertyData p in mo.Properties)
            {
                if (p.Value != null)
                {
                    if (p.IsArray)
                    {
                        // BiosCharacteristics is matched by name before the type tests, so its
                        // numeric codes become descriptive elements instead of a plain number
                        // list.
                        if (p.Name == "BiosCharacteristics")
                        {
                            ushort[] v = p.Value as ushort[];
                            if (v != null)
                            {
                                foreach (ushort feature in v)
                                {
                                    string s = BiosFeatureToString(feature);
                                    // Codes that BiosFeatureToString does not map return null and
                                    // are left out, so only described features appear.
                                    if (!string.IsNullOrEmpty(s))
                                        xmlOut.WriteElementString("BiosCharacteristic", s);
                                }
                            }
                        }
                        else if (p.Type == System.Management.CimType.String)
                        {
                            // Each string entry becomes its own element with the property's name.
                            // A three-entry array therefore yields three sibling elements of the
                            // same name.
                            string[] v = p.Value as string[];
                            foreach (string s in v)
                                xmlOut.WriteElementString(p.Name, s);
                        }
                        else if (p.Type == System.Management.CimType.UInt16)
                        {
                            // For example, a value of {3, 4, 9} becomes the text "3 4 9 ", with a
                            // trailing space.
                            ushort[] v = p.Value as ushort[];
                            StringBuilder s = new StringBuilder();
                            foreach (int n in v)
                                s.AppendFormat("{0} ", n);
                            xmlOut.WriteElementString(p.Name, s.ToString());
                        }
                    }
                    else
                    {
                        xmlOut.WriteElementString(p.Name, p.Value as string);
                    }
                }
            }
        }

        /// <summary>
        /// Reports the full 4.x framework install from its setup registry key: the Version value,
        /// the Release number and a minimum-version label. For example, Release 379893 fails the
        /// first test and matches the second, giving "Version (379893: 4.5.2 or later)". A Release
        /// below 378389 gets no label, only "(n)". A missing key yields "? (not found)", and any
        /// exception yields "?" followed by its message in parentheses.
        /// </summary>
        private static string GetInstalledDotNetVersion()
        {
            try
            {
                const string noValue = "? (not found)";
                string result = noValue;
                Microsoft.Win32.RegistryKey dotnetKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full");
                if (dotnetKey != null)
                {
                    // The default passed to GetValue keeps the not-found text when the key exists
                    // but has no Version value.
                    result = dotnetKey.GetValue("Version", noValue).ToString();
                    // GetValue falls back to 0 when Release is missing, which skips the whole
                    // parenthesised part.
                    uint release = Convert.ToUInt32(dotnetKey.GetValue("Release", 0));
                    if (release != 0)
                    {
                        result += " (" + release;
                        // Thresholds are tested from highest to lowest, so each release gets the
                        // newest label it reaches.
                        if (release >= 381029)
                            result += ": 4.6 preview or later";
                        else if (release >= 379893)
                            result += ": 4.5.2 or later";
                        else if (release >= 378675)
                            result += ": 4.5.1 or later";
                        else if (release >= 378389)
                            result += ": 4.5 or later";
                        result += ")";
                    }
                    dotnetKey.Close();
                }
                return result;
            }
            catch (Exception e)
            {
                return ("? (" + e.Message + ")");
            }
        }

        /// <summary>
        /// The first element combines the Environment version string with the OS bitness. WMI then
        /// supplies the caption and the language. The method shares one try block, so a WMI failure
        /// leaves OSVersion written but OSName and OSLanguage missing.
        /// </summary>
        private static void WriteOSVersion(XmlWriter xmlWriter)
        {
            try
            {
                xmlWriter.WriteElementString("OSVersion", string.Format("{0} ({1})", Environment.OSVersion.VersionString, Environment.Is64BitOperatingSystem ? "x64" : "x86"));

                var searcher = new System.Management.ManagementObjectSearcher(
                    "root\\CIMV2", "SELECT * FROM Win32_OperatingSystem");

                foreach (System.Management.ManagementObject os in searcher.Get())
                {
                    xmlWriter.WriteElementString("OSName", Convert.ToString(os.GetPropertyValue("Caption")));
                    // OSLanguage is a Windows locale identifier, which the CultureInfo constructor
                    // accepts directly; for instance, 1033 gives "English (United States)". An
                    // identifier CultureInfo does not know throws and ends the method through the
                    // catch, after OSName was already written.
                    var info = new CultureInfo((int)Convert.ToUInt32(os.GetPropertyValue("OSLanguage")));
                    xmlWriter.WriteElementString("OSLanguage", info.EnglishName);
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Asks the diagnostics client on the loopback address for license data and writes it as
        /// LicenseInfo. With a dongle present, it writes serial, hardware id, customer, an end
        /// date, the time-limit text, a server license label and a fixed set of option values.
        /// Without a dongle, it writes only "Not connected". Any exception in the try block is
        /// reported as the "No information available" dongle text. The channel is closed after the
        /// element has been ended.
        /// </summary>
        private static void AddLicenseInfo(XmlWriter writer)
        {
            writer.WriteStartElement("LicenseInfo");
            var diag = new CCDiagnosticsClient("127.0.0.1");
            try
            {
                diag.Open();
                LicenseInfo licenseInfo = diag.GetLicenseInfo();
                // DongleAvailable selects between the full report and the single "Not connected"
                // entry.
                if (licenseInfo.DongleAvailable)
                {
                    writer.WriteElementString("Dongle", "Connected");
                    writer.WriteElementString("SerialNumber", licenseInfo.SerialNr);
                    writer.WriteElementString("HWId", licenseInfo.HwID);
                    writer.WriteElementString("Customer", licenseInfo.Customer);
                    // EupCC counts days after a fixed base date. Zero or a negative count leaves
                    // the base date unchanged. The result uses the current culture's short date
                    // pattern.
                    var eup = new DateTime(2016, 1, 1); // base date
                    if (licenseInfo.EupCC > 0)
                        eup = eup.AddDays(licenseInfo.EupCC);
                    writer.WriteElementString("EUP", eup.ToShortDateString());
                    int timelimit = licenseInfo.TimeLimit;
                    string strTimelimit = "";
                    // A zero time limit means unlimited unless a demo option is active. If no demo
                    // option is nonzero, the text is "Unlimited" regardless of DemoTimeLimit. If
                    // one is nonzero, DemoTimeLimit 30 gives "30 calendar days for demo licenses",
                    // -1 gives the expired-demo text, and 0 gives "Unlimited". A nonzero TimeLimit
                    // skips the demo checks: negative gives "Expired", and a positive n gives "n
                    // calendar days".
                    if (timelimit == 0)
                    {
                        bool bDemoOnly = false;
                        // Item2 of each demo pair is the option's value. One nonzero value is
                        // enough to mark the license as demo-only, so the loop stops at the first.
                        foreach (var pair in licenseInfo.GetDemoOptions())
                        {
                            if (pair.Item2 != 0)
                            {
                                bDemoOnly = true;
                                break;
                            }
                        }
                        int demoTimeLimit = licenseInfo.DemoTimeLimit;
                        if (!bDemoOnly || demoTimeLimit == 0)
                            strTimelimit = "Unlimited";
                        else if (demoTimeLimit < 0)
                            strTimelimit = "Demo licenses are expired";
                        else
                            strTimelimit = string.Format("{0} calendar days for demo licenses", demoTimeLimit);
                    }
                    else if (timelimit < 0)
                        strTimelimit = "Expired";
                    else
                        strTimelimit = string.Format("{0} calendar days", timelimit);

                    var options = licenseInfo.GetOptions();
                    writer.WriteElementString("TimeLimit", strTimelimit);
                    var serverLicenses = new string[]{ "Capture 60", "Capture 180", "Capture 480", "Capture 960", "Capture 1440" };
                    // Maps option 91's value onto the five labels. An even value v from 2 to 10
                    // picks index v/2-1, so 2 gives "Capture 60", 6 gives "Capture 480" and 10
                    // gives "Capture 1440". Integer division sends 3 to index 0, and any value
                    // above 10 also falls back to index 0.
                    string option91Text = serverLicenses[LicenseInfo.GetOptionValue(options, 91) > 10
                            ? 0 : (LicenseInfo.GetOptionValue(options, 91) / 2 - 1)];
                    writer.WriteElementString("ServerLicense", option91Text);

                    writer.WriteStartElement("Options");
                    if (options != null)
                    {
                        // The demo marker needs both a nonzero DemoTimeLimit and a nonzero demo
                        // value for that option. This is separate from the bDemoOnly test used for
                        // the time-limit text.
                        bool bIsDemo = licenseInfo.DemoTimeLimit != 0;
                        // Each key is an option number with its display text; to report another
                        // option, add an entry here. Every entry is written as an Option element
                        // with Description and Licensed children.
                        var labels = new Dictionary<uint, string>();
                        labels.Add(88, "Recording cameras");
                        labels.Add(89, "GigE camera interface");
                        labels.Add(92, "Virtual cameras (qualeliaCapture-ScreenCam/qualeliaVision)");
						labels.Add(93, "Display-only cameras");
                        labels.Add(94, "Live stream clients");
                        labels.Add(37, "qualeliaPDA connections");
                        labels.Add(95, "RTSP server");

                        var demoOptions = licenseInfo.GetDemoOptions();
                        foreach (var kvp in labels)
                        {
                            writer.WriteStartElement("Option");
                            writer.WriteElementString("Description", kvp.Value);
                            string licensedText;
                            string demotext = bIsDemo && LicenseInfo.GetOptionValue(demoOptions, kvp.Key) != 0
                                            ? " (DEMO)" : ""; 
                            // Options 37 and 95 are on/off and are the only ones that carry the
                            // demo marker. Every other option is written as its raw numeric value,
                            // for example "4".
                            if (kvp.Key == 37 || kvp.Key == 95)
                            {
                                licensedText = LicenseInfo.GetOptionValue(options, kvp.Key) != 0
                                            ? string.Format("Licensed{0}", demotext) : 
                                              "Not licensed";
                            }
                            else
                            {
                                int value = LicenseInfo.GetOptionValue(options, kvp.Key);
                                licensedText = (value).ToString();
                            }
                            writer.WriteElementString("Licensed", licensedText);
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteElementString("Dongle", "Not connected");
                }
            }
            catch (Exception)
            {
                // The catch writes the dongle text inside whichever element is open at the time of
                // the exception.
                writer.WriteElementString("Dongle", "No information available - qualeliaCapture server not found on localhost");
            }
            writer.WriteEndElement();
            // SafeClose runs after the try/catch, so the channel is released whether or not the
            // query failed.
            diag.SafeClose();   // ensure proper closing of the channel
        }

        /// <summary>
        /// Collects installed product versions as Product elements, each with Name and Version
        /// attributes, inside one wrapper element. The sources differ: uninstall registry entries
        /// read through OpenRegistryKey, the file version of an executable found through an install
        /// Path value, a COM in-process server located by its class id, and a service executable
        /// found through its ImagePath. Each file-based probe has its own try block, so one failing
        /// source does not hide the others.
        /// </summary>
        private static void AddQualeliaProductsVersionInfo(XmlWriter writer)
        {
            writer.WriteStartElement("QualeliaProducts");

            // One uninstall entry covers several components. Its DisplayVersion is reported once
            // for each component value that exists (Player, Manager, Server, Encoder,
            // MachineVision), whatever that value holds. With Player and Server present and
            // version "x", two Product elements with version "x" are written. User hives are not
            // searched here.
            var key = OpenRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\qualeliaCapture-CAM", false);
            if (key != null)
            {
                var version = key.GetValue("DisplayVersion") as string;
                if (version != null)
                {
                    if (key.GetValue("Player") != null)
                    {
                        writer.WriteStartElement("Product");
                        writer.WriteAttributeString("Name", "qualeliaCapture Player");
                        writer.WriteAttributeString("Version", version);
                        writer.WriteEndElement();
                    }

                    if (key.GetValue("Manager") != null)
                    {
                        writer.WriteStartElement("Product");
                        writer.WriteAttributeString("Name", "qualeliaCapture Manager");
                        writer.WriteAttributeString("Version", version);
                        writer.WriteEndElement();
                    }

                    if (key.GetValue("Server") != null)
                    {
                        writer.WriteStartElement("Product");
                        writer.WriteAttributeString("Name", "qualeliaCapture Server");
                        writer.WriteAttributeString("Version", version);
                        writer.WriteEndElement();
                    }
                    if (key.GetValue("Encoder") != null)
                    {
                        writer.WriteStartElement("Product");
                        writer.WriteAttributeString("Name", "qualeliaCapture Encoder");
                        writer.WriteAttributeString("Version", version);
                        writer.WriteEndElement();
                    }
                    if (key.GetValue("MachineVision") != null)
                    {
                        writer.WriteStartElement("Product");
                        writer.WriteAttributeString("Name", "qualeliaCapture Machine Vision");
                        writer.WriteAttributeString("Version", version);
                        writer.WriteEndElement();
                    }
                }
                key.Close();
            }

            // The first argument becomes the reported Name and the second is the uninstall subkey.
            // Only this first call also searches the per-user hives under HKEY_USERS.
            LogQualeliaProductVersion(writer, "qualeliaAnalyzer", "qualeliaAnalyzer", true);
            LogQualeliaProductVersion(writer, "qualeliaPDA", "qualeliaPDA", false);
            LogQualeliaProductVersion(writer, "qualeliaCapture-ScreenCam", "qualeliaCapture", false);
            LogQualeliaProductVersion(writer, "qualeliaHD Server", "qualelia Historical Data", false);
            LogQualeliaProductVersion(writer, "qualeliaDatCoordinator", "qualeliaDatCoordinator", false);
            LogQualeliaProductVersion(writer, "qualeliaDatManager", "qualeliaDatManager", false);
            LogQualeliaProductVersion(writer, "qualeliaLicenseService V2", "qualeliaLicenseService-V2", false);
            //log version of license viewer
            LogQualeliaProductVersion(writer, "qualeliaDongleViewer", "qualeliaDongleViewer", false);
            // qualeliaLogic has special handling below
            LogQualeliaProductVersion(writer, "qualeliaLogic", "qualeliaLogicV5", false);

            // get qualeliaLogic from path
            try
            {
                // The Path value must name an existing directory. The executable inside it is then
                // version-read, and a missing file makes GetVersionInfo throw, which the catch
                // absorbs.
                var key_LogicInstance = OpenRegistryKey(@"Software\qualelia\qualeliaLogic", false);
                if (key_LogicInstance != null)
                {
                    string logicPath = key_LogicInstance.GetValue("Path") as string;
                    if (logicPath != null && Directory.Exists(logicPath))
                    {
                        logicPath = Path.Combine(logicPath, "qualeliaLogicServerUi.exe");
                        var fvi = FileVersionInfo.GetVersionInfo(logicPath);
                        if (fvi.FileVersion != null)
                        {
                            writer.WriteStartElement("Product");
                            writer.WriteAttributeString("Name", "qualeliaLogic");
                            writer.WriteAttributeString("Version", fvi.FileVersion);
                            writer.WriteEndElement();
                        }
                    }
                    key_LogicInstance.Close();
                }
            }
            catch (Exception)
            { }

            try
            {
                //log qualelia Files (Pro) version
                for (int i = 0; i < 2; ++i)
                {
                    // Pass 0 reads the default ClassesRoot view, labelled 32 bit. Pass 1 opens the
                    // 64-bit view explicitly and runs only on a 64-bit OS; on a 32-bit OS the loop
                    // breaks before it.
                    RegistryKey root = null;
                    if (i == 0)
                        root = Registry.ClassesRoot;
                    else if (Environment.Is64BitOperatingSystem)
                        root = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
                    else
                        break;

                    //key for qualelia files module
                    var qualelia_Key = root.OpenSubKey(@"CLSID\{98AE4E1A-BA50-4325-AF7F-B491CADD4F0A}\InprocServer32", false);
                    // The module path is the default value of InprocServer32, which is read with
                    // an empty value name.
                    if (qualelia_Key != null)
                    {
                        //get file
                        var qualeliaFiles = qualelia_Key.GetValue("") as string;
                        if (qualeliaFiles != null && File.Exists(qualeliaFiles))
                        {
                            var fvi = FileVersionInfo.GetVersionInfo(qualeliaFiles);
                            if (fvi.FileVersion != null)
                            {
                                writer.WriteStartElement("Product");
                                writer.WriteAttributeString("Name", "qualeliaFiles PRO " + (i == 0 ? "32 bit" : "64 bit"));
                                writer.WriteAttributeString("Version", fvi.FileVersion);
                                writer.WriteEndElement();
                            }
                        }
                        qualelia_Key.Close();
                    }
                    // Only the key opened with OpenBaseKey is closed here. Pass 0 uses the shared
                    // static Registry.ClassesRoot instance, which this method does not own.
                    if (i != 0)
                        root.Close();
                }
            }
            catch (Exception)
            { }
            try
            {
                //log qualelia License Service (Pro) version
                var srvKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\services\qualeliaLicenseService", false);
                if (srvKey != null)
                {
                    var exePath = srvKey.GetValue("ImagePath") as string;
                    if (exePath != null)
                    {
                        // ImagePath is often quoted when the path contains spaces. Removing every
                        // double quote turns a quoted value into a bare path that File.Exists can
                        // test.
                        exePath = exePath.Replace("\"", "");
                        if (File.Exists(exePath))
                        {
                            var fvi = FileVersionInfo.GetVersionInfo(exePath);
                            if (fvi.FileVersion != null)
                            {
                                writer.WriteStartElement("Product");
                                writer.WriteAttributeString("Name", "qualeliaLicenseService");
                                writer.WriteAttributeString("Version", fvi.FileVersion);
                                writer.WriteEndElement();
                            }
                        }
                    }
                    srvKey.Close();
                }
            }
            catch (Exception)
            { }
          
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one Product element when the uninstall subkey exists and holds a string
        /// DisplayVersion; otherwise it writes nothing. The key returned by OpenRegistryKey is
        /// owned and closed here.
        /// </summary>
        private static void LogQualeliaProductVersion(XmlWriter writer, string productName, string keyName, bool bSearchInUserKeys)
        {
            var key = OpenRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\" + keyName, bSearchInUserKeys);
            if (key != null)
            {
                var version = key.GetValue("DisplayVersion") as string;
                if (version != null)
                {
                    writer.WriteStartElement("Product");
                    writer.WriteAttributeString("Name", productName);
                    writer.WriteAttributeString("Version", version);
                    writer.WriteEndElement();
                }
                key.Close();
            }
        }

        /// <summary>
        /// Opens a key read-only, first under HKEY_LOCAL_MACHINE and then, if allowed, at the same
        /// relative path under each hive in HKEY_USERS, returning the first hit. The caller owns
        /// the returned key and must close it. Any exception, such as access denied on a user hive,
        /// ends the search with null, even if a later hive would have matched.
        /// </summary>
        private static Microsoft.Win32.RegistryKey OpenRegistryKey(string keyName, bool bSearchInUserKeys = true)
        {
            try
            {
                // seach in local machine
                var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName, false);
                if (key != null)
                    return key;

                if (bSearchInUserKeys)
                {
                    // alternative: search in user keys
                    string[] userKeys = Microsoft.Win32.Registry.Users.GetSubKeyNames();
                    foreach (string userKey in userKeys)
                    {
                        key = Microsoft.Win32.Registry.Users.OpenSubKey(userKey + @"\" + keyName, false);
                        if (key != null)
                            return key;
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Divides a byte count by 1024 up to four times, stopping at TB, and returns the unit
        /// through sizeName. For example, 1536 gives 1.5 "KB", and 5,000,000,000 gives about 4.66
        /// "GB". The tests are strictly greater-than, so exactly 1,048,576 bytes stays at 1024 "KB"
        /// instead of 1 "MB".
        /// </summary>
        private static double GetSizeInXBytes(long sizeInBytes, ref string sizeName)
        {
            var dResult = (double)(sizeInBytes);
            sizeName = "bytes";
            if (dResult > 1024)
            {
                dResult /= 1024;
                sizeName = "KB";
            }
            if (dResult > 1024)
            {
                dResult /= 1024;
                sizeName = "MB";
            }
            if (dResult > 1024)
            {
                dResult /= 1024;
                sizeName = "GB";
            }
            if (dResult > 1024)
            {
                dResult /= 1024;
                sizeName = "TB";
            }
            return dResult;
        }

        /// <summary>
        /// Turns a code from the WMI BiosCharacteristics array into a readable description. Every
        /// code from 4 through 39 has a text; any other code returns null, which DumpWMIObject uses
        /// to skip it.
        /// </summary>
        private static string BiosFeatureToString(ushort feature)
        {
            string s = null;
            switch (feature)
            {
                case 4:
                    s = "ISA is supported";

                    break;

                case 5:
                    s = "MCA is supported";

                    break;

                case 6:
                    s = "EISA is supported";

                    break;

                case 7:
                    s = "PCI is supported";

                    break;

                case 8:
                    s = "PC Card (PCMCIA) is supported";

                    break;

                case 9:
                    s = "Plug and Play is supported";

                    break;

                case 10:
                    s = "APM is supported";

                    break;

                case 11:
                    s = "BIOS is Upgradeable (Flash)";

                    break;

                case 12:
                    s = "BIOS shadowing is allowed";

                    break;

                case 13:
                    s = "VL-VESA is supported";

                    break;

                case 14:
                    s = "ESCD support is available";

                    break;

                case 15:
                    s = "Boot from CD is supported";

                    break;

                case 16:
                    s = "Selectable Boot is supported";

                    break;

                case 17:
                    s = "BIOS ROM is socketed";

                    break;

                case 18:
                    s = "Boot From PC Card (PCMCIA) is supported";

                    break;

                case 19:
                    s = "EDD (Enhanced Disk Drive) Specification is supported";

                    break;

                case 20:
                    s = "Int 13h - Japanese Floppy for NEC 9800 1.2mb (3.5, 1k Bytes/Sector, 360 RPM) is supported";

                    break;

                case 21:
                    s = "Int 13h - Japanese Floppy for Toshiba 1.2mb (3.5, 360 RPM) is supported";

                    break;

                case 22:
                    s = "Int 13h - 5.25 / 360 KB Floppy Services are supported";

                    break;

                case 23:
                    s = "Int 13h - 5.25 /1.2MB Floppy Services are supported";

                    break;

                case 24:
                    s = "Int 13h - 3.5 / 720 KB Floppy Services are supported";

                    break;

                case 25:
                    s = "Int 13h - 3.5 / 2.88 MB Floppy Services are supported";

                    break;

                case 26:
                    s = "Int 5h, Print Screen Service is supported";

                    break;

                case 27:
                    s = "Int 9h, 8042 Keyboard services are supported";

                    break;

                case 28:
                    s = "Int 14h, Serial Services are supported";

                    break;

                case 29:
                    s = "Int 17h, printer services are supported";

                    break;

                case 30:
                    s = "Int 10h, CGA/Mono Video Services are supported";

                    break;

                case 31:
                    s = "NEC PC-98";

                    break;

                case 32:
                    s = "ACPI is supported";

                    break;

                case 33:
                    s = "USB Legacy is supported";

                    break;

                case 34:
                    s = "AGP is supported";

                    break;

                case 35:
                    s = "I2O boot is supported";

                    break;

                case 36:
                    s = "LS-120 boot is supported";

                    break;

                case 37:
                    s = "ATAPI ZIP Drive boot is supported";

                    break;

                case 38:
                    s = "1394 boot is supported";

                    break;

                case 39:
                    s = "Smart Battery is supported";

                    break;
            }
            return s;
        }
#endregion

        /// <summary>
        /// Load fills the shared ExportedRegKeys instance and ToXml writes its content, so Load
        /// must run first.
        /// </summary>
        internal static void GetRegistryKeys(XmlWriter xmlWriter)
        {
            ExportedRegKeys.Instance.Load();
            ExportedRegKeys.Instance.ToXml(xmlWriter);
        }

        /// <summary>
        /// Reads the configuration XML, gathers address and control-port pairs from cameras whose
        /// Type is 10, and hands them to the factory, which returns file paths and error messages.
        /// Each error is logged at Exception level, and the collected paths are returned. Because
        /// paths are added only after the factory call completes, an exception such as a missing or
        /// malformed file returns an empty array.
        /// </summary>
        internal static string[] GetScreenCamFiles(string configFile, CollectorFactory factory, SupportLogger logger)
        {
            List<string> paths = new List<string>();
            try
            {
                XmlDocument doc = new XmlDocument();
                // A null XmlResolver stops Load from fetching external DTDs or entities referenced
                // by the file.
                doc.XmlResolver = null;
                doc.Load(configFile);

                XmlNodeList screencams = doc.SelectNodes("/Configuration/Cameras/Camera[@Type='10']");
                if (screencams != null)
                {
                    List<Tuple<string, int>> hmiList = new List<Tuple<string, int>>();
                    foreach (XmlNode screencam in screencams)
                    {
                        XmlNode sideNode = screencam["Source"];
                        if (sideNode != null)
                        {
                            string hmiIP = XmlHelper.LoadElementString(sideNode, "HMIAddress", string.Empty);
                            int hmiNr = XmlHelper.LoadElementInt(sideNode, "HMIControlPort", -1);
                            // An entry needs a non-blank address and a port of zero or more. A
                            // port equal to the -1 default passed to LoadElementInt is dropped,
                            // while port 0 is kept.
                            if (!String.IsNullOrWhiteSpace(hmiIP) && hmiNr >= 0)
                            {
                                hmiList.Add(Tuple.Create(hmiIP, hmiNr));    
                            }    
                        }
                    }

                    // The factory is called only when at least one camera qualifies; a config with
                    // none returns an empty array without calling it.
                    if (hmiList.Count > 0)
                    {
                        List<string> errors = null;
                        IEnumerable<string> collectedPaths = factory.CollectScreenCamFiles(hmiList, out errors);
                        // Errors are logged even when paths were also returned, so partial results
                        // and their failures both show up.
                        if (errors != null)
                        {
                            foreach (string error in errors)
                            {
                                logger.Log(Level.Exception, error);
                            }
                        }
                        if (collectedPaths != null)
                        {
                            foreach (string path in collectedPaths)
                            {
                                paths.Add(path);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }
            return paths.ToArray();
        }

        /// <summary>
        /// Collects the text of Dataformat elements for camera types 6, 12 and 13, each under its
        /// own Source subtree (MIL, CVB, eBUS). Results come in that type order, and in document
        /// order within each type. Duplicates and empty texts are kept as they are, and a load or
        /// parse exception returns what was gathered so far.
        /// </summary>
        internal static string[] GetGigEDCFPaths(string configFile)
        {
            List<string> paths = new List<string>();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(configFile);

                //GigE
                var gige = doc.SelectNodes("/Configuration/Cameras/Camera[@Type='6']/Source/MIL/Dataformat");
                if (gige != null)
                {
                    foreach (XmlNode node in gige)
                    {
                        paths.Add(node.InnerText);
                    }
                }

                //generic GigE
                var gigeCvb = doc.SelectNodes("/Configuration/Cameras/Camera[@Type='12']/Source/CVB/Dataformat");
                if (gigeCvb != null)
                {
                    foreach (XmlNode node in gigeCvb)
                    {
                        paths.Add(node.InnerText);
                    }
                }

                //eBus GigE
                var ebus = doc.SelectNodes("/Configuration/Cameras/Camera[@Type='13']/Source/eBUS/Dataformat");
                if (ebus != null)
                {
                    foreach (XmlNode node in ebus)
                    {
                        paths.Add(node.InnerText);
                    }
                }
            }
            catch (Exception)
            { }
            return paths.ToArray();
        }

        /// <summary>
        /// Returns the inner text of every element named Directory anywhere in the file, in
        /// document order and regardless of its parent. A load failure returns an empty array.
        /// </summary>
        internal static string[] GetIndexesPathsfromConfig(string configFileFullName)
        {
            List<string> paths = new List<string>();
            try
            {
                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(configFileFullName);

                var indexes = doc.GetElementsByTagName("Directory");
                if (indexes != null)
                {
                    foreach (XmlNode node in indexes)
                    {
                        paths.Add(node.InnerText);
                    }
                }
            }
            catch (Exception)
            { }
            return paths.ToArray();
        }

        /// <summary>
        /// Reads one value read-only from a subkey of the given root. It returns null for a null
        /// root, a missing subkey, a missing value or any exception. The subkey is closed before
        /// returning, and the root key stays open for the caller.
        /// </summary>
        internal static object GetRegValue(Microsoft.Win32.RegistryKey rootKey, string path, string name)
        {
            object result = null;
            Microsoft.Win32.RegistryKey key = null;

            if (rootKey == null)
                return null;
            try
            {
                key = rootKey.OpenSubKey(path, false);
                if (key == null)
                    return result;
                result = key.GetValue(name);
            }
            catch (Exception)
            {
            }
            if (key != null)
                key.Close();
            return result;
        }

        /// <summary>
        /// Writes a value under HKEY_CURRENT_USER, creating the subkey path if needed. Errors are
        /// swallowed, so callers get no signal of failure. The registry kind follows the value's
        /// .NET type: for example, an int is stored as a DWORD and a string as a string value.
        /// </summary>
        internal static void SetRegValue(string path, string name, object value)
        {
            Microsoft.Win32.RegistryKey key = null;

            try
            {
                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(path);
                if (key == null)
                    return;

                key.SetValue(name, value);
            }
            catch (Exception)
            {
            }
            // The key is closed on both the success and the exception path, because the close sits
            // after the try/catch.
            if (key != null)
                key.Close();
        }
    }
}
