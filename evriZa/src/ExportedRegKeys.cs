/*
 * Keeps a single list of registry keys and values to capture, reads their current values from the
 * registry, and writes them out as XML. The private constructor fills the list, tagging each entry
 * with a hive, a 32- or 64-bit registry view and a category. Instance hands out that one object.
 * Load walks every view and hive pair and opens each matching key, storing the values on the entry
 * itself. ToXml writes only values already stored that way, so Load must run first. ToXml groups
 * the entries by view and then by category under one root element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using qualelia.CaptureCAM.Utility;
using Microsoft.Win32;

namespace qualelia.evriZa
{
    public class ExportedRegKeys
    {
        /// <summary>
        /// Entries in the order they are added; that order also sets the order of Key elements
        /// within each category of the XML.
        /// </summary>
        private List<RegKey> keys;

        /// <summary>
        /// Set once both views have been read. Later Load calls then return at once, so stored
        /// values are not refreshed for the rest of the object's life.
        /// </summary>
        private bool bLoaded = false;

        private static ExportedRegKeys instance;

        /// <summary>
        /// Fills the fixed list. Each entry gives a base hive, a path under it, a registry view, a
        /// category and, optionally, the value names to read. With no name list, LoadKey reads
        /// every value the key holds. The same path may appear several times with a different view,
        /// hive or category, and each entry is read and exported on its own.
        /// </summary>
        private ExportedRegKeys ()
        {
            keys = new List<RegKey>();

            //--------COMMON--------

            keys.Add (new RegKey(BaseType.HKLM, @"Software\Microsoft\Windows\CurrentVersion\Uninstall\qualeliaCapture-CAM", Bitness.x86, Category.Common));
            keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\qualelia\qualeliaCapture-CAM", Bitness.x86, Category.Common));

            keys.Add (new RegKey(BaseType.HKCR, @".ccl", Bitness.x64, Category.Common));
            keys.Add (new RegKey(BaseType.HKCR, @"qualeliaCC.Layout", Bitness.x64, Category.Common));
            keys.Add (new RegKey(BaseType.HKCR, @"qualeliaCC.Layout\DefaultIcon", Bitness.x64, Category.Common));
            keys.Add (new RegKey(BaseType.HKCR, @"qualeliaCC.Layout\shell", Bitness.x64, Category.Common));
            keys.Add (new RegKey(BaseType.HKCR, @"qualeliaCC.Layout\shell\open\command", Bitness.x64, Category.Common));

            keys.Add (new RegKey(BaseType.HKCR, @".ccu", Bitness.x64, Category.Common));
            keys.Add (new RegKey(BaseType.HKCR, @"qualeliaCC.UserManagement", Bitness.x64, Category.Common));
            keys.Add (new RegKey(BaseType.HKCR, @"qualeliaCC.UserManagement\DefaultIcon", Bitness.x64, Category.Common));

            // Only the two listed values of this key are read and exported, not the whole key.
            keys.Add (new RegKey(BaseType.HKLM, @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters", Bitness.x64, Category.Common, new List<string> { "TCPTimedWaitDelay", "MaxUserPort" }));

            //--------PLAYER--------

            if ((System.Environment.OSVersion.Version.Major == 5 && System.Environment.OSVersion.Version.Minor > 0) ||
                 (System.Environment.OSVersion.Version.Major == 6 && System.Environment.OSVersion.Version.Minor == 0))
                keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\Microsoft\Multimedia\WMPlayer\Extensions\.mp4", Bitness.x64, Category.Player, new List<string> { "Runtime", "Permissions" }));

            // The .mp4 entry above is added only when the OS version is 5.x with a minor number
            // above 0, or exactly 6.0. For version 6.1 or 10.0 it is left out of the list.
            keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\qualelia\qualeliaCapture-CAM\Player\Renderer", Bitness.x64, Category.Player, new List<string> { "DisableVertexForAdapters", "NullRectangleStretchForAdapters" }));

            keys.Add (new RegKey(BaseType.HKLM, @"Software\Microsoft\Windows\CurrentVersion\Uninstall\qualeliaCapture-CAM Player", Bitness.x86, Category.Player));

            keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\GNU\ffdshow", Bitness.x86, Category.Player, new List<string> { "isWhitelist", "trayIcon", "dx50", "h264" }));
            keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\GNU\ffdshow\default", Bitness.x86, Category.Player, new List<string> { "threadsnum", "needOutcspsFix", "workaroundBugs2", "isResize", "resizeMode", "resizeMulfOf", "resizeMethod", "resizeAscpect", "bordersDivX", "bordersDivY", "qsEnableTimeStampCorrection" }));
            keys.Add (new RegKey(BaseType.HKCU, @"SOFTWARE\GNU\ffdshow", Bitness.x86, Category.Player, new List<string> { "isWhitelist", "trayIcon", "dx50", "h264" }));
            keys.Add (new RegKey(BaseType.HKCU, @"SOFTWARE\GNU\ffdshow\default", Bitness.x86, Category.Player, new List<string> { "threadsnum", "needOutcspsFix", "workaroundBugs2", "isResize", "resizeMode", "resizeMulfOf", "resizeMethod", "resizeAscpect", "bordersDivX", "bordersDivY", "qsEnableTimeStampCorrection" }));
            keys.Add (new RegKey(BaseType.HKCR, @"CLSID\{B80D6ED7-7340-4da5-AEA9-93610B81239E}\Parameters", Bitness.x86, Category.Player, new List<string> { "SyncBlt" }));

            keys.Add (new RegKey(BaseType.HKCU, @"Software\GNU\Xvid", Bitness.x86, Category.Player, new List<string> { "Supported_4CC" }));

            keys.Add (new RegKey(BaseType.HKLM, @"Software\Cossilys21\ICareSvi\Parameters", Bitness.x86, Category.Player, new List<string> { "LogPath" }));
            keys.Add (new RegKey(BaseType.HKCU, @"Software\Cossilys21\ICareSvi\Parameters", Bitness.x86, Category.Player, new List<string> { "LogPath" }));
            // A list holding only an empty name reads just the key's default value. Count is 1, so
            // LoadKey does not fall back to all value names, and GetValue with an empty name
            // returns the unnamed default value.
            keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\Cossilys21\IcareSvi\Parameters\Filters", Bitness.x86, Category.Player, new List<string> { "" }));
            // The empty name in this list likewise adds the key's default value to the named ones.
            keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\Cossilys21\IcareSvi\Parameters\Filters\{FC86AD6C-894A-44E9-A283-4B5A9DD6CA65}", Bitness.x86, Category.Player, new List<string> { "Settings Version", "Post processing", "Deblock strength ()", "Brightness", "Contrast", "Display OSD", "Deinterlace", "IDCT precision", "Decoded frames", "Skipped frames", "Reset statistics", "", "Stream order", "Whole frame per sample", "Skip mode", "Error recelience mode" }));
            keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\Cossilys21\IcareSvi\Parameters\Filters\{96B9D0ED-8D13-4171-A983-B84D88D627BE}", Bitness.x86, Category.Player, new List<string> { "Settings Version", "Hardware acceleration", "Quality", "Error resilience", "Error concealment", "Deblocking", "Chroma upsampling", "Deinterlacing", "Double rate", "Fields reordering", "Condition of fields reordering", "SMP", "Number of threads", "Synchronization", "Media time mode", "Rate interpretation", "Fixed frame rate", "OSD", "Format type", "Low-latency", "Stream order", "MediaTimeStart", "MediaTimeStop", "Number of decoded frames", "Number of skipped frames", "Reallocation of output buffer", "Motion vectors precision", "Max layer", "Show base layers", "SVC content", "Output queue" }));


            //--------MANAGER--------

            keys.Add (new RegKey(BaseType.HKLM, @"Software\Microsoft\Windows\CurrentVersion\Uninstall\qualeliaCapture-CAM Manager", Bitness.x64, Category.Manager));


            //--------SERVER----------

            keys.Add (new RegKey(BaseType.HKLM, @"Software\Microsoft\Windows\CurrentVersion\Uninstall\qualeliaCapture-CAM Server", Bitness.x64, Category.Server));

            // For these service keys only the named values are taken, so the rest of each
            // service's data stays out of the export.
            keys.Add (new RegKey(BaseType.HKLM, @"SYSTEM\CurrentControlSet\Services\MtxGigEService", Bitness.x64, Category.Server, new List<string> { "Start" }));
            keys.Add (new RegKey(BaseType.HKLM, @"SYSTEM\CurrentControlSet\Services\qualeliaCCService", Bitness.x64, Category.Server, new List<string> { "Description" }));
            keys.Add (new RegKey(BaseType.HKLM, @"SYSTEM\CurrentControlSet\Control", Bitness.x64, Category.Server, new List<string> { "ServicesPipeTimeout" }));

            // The same Run path is listed again under Encoder with a different value name. Each
            // entry exports only its own value, under its own category.
            keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", Bitness.x64, Category.Server, new List<string> { "qualeliaCapture server status" }));

            keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\qualelia\qualeliaCapture-CAM\Uninstall", Bitness.x64, Category.Server));


            //--------ENCODER--------

            keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", Bitness.x64, Category.Encoder, new List<string> { "qualeliaCapEncoder" }));
            keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\qualelia\qualeliaCapture-CAM", Bitness.x64, Category.Encoder));

            // On a 64-bit OS this block adds 64-bit-view entries for several paths listed above
            // with the 32-bit view. Such a key can then be exported twice, once per View.
            if (System.Environment.Is64BitOperatingSystem)
            {
                //--------COMMON--------
                keys.Add (new RegKey(BaseType.HKLM, @"Software\Microsoft\Windows\CurrentVersion\Uninstall\qualeliaCapture-CAM", Bitness.x64, Category.Common));
                keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\qualelia\qualeliaCapture-CAM", Bitness.x64, Category.Common));
                //--------PLAYER--------
                if ((System.Environment.OSVersion.Version.Major == 5 && System.Environment.OSVersion.Version.Minor > 0) ||
                     (System.Environment.OSVersion.Version.Major == 6 && System.Environment.OSVersion.Version.Minor == 0))
                    keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\Microsoft\Multimedia\WMPlayer\Extensions\.mp4", Bitness.x64, Category.Player, new List<string> { "Runtime", "Permissions" }));

                keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\qualelia\qualeliaCapture-CAM\Player\Renderer", Bitness.x64, Category.Player, new List<string> { "DisableVertexForAdapters", "NullRectangleStretchForAdapters" }));
                
                keys.Add (new RegKey(BaseType.HKLM, @"Software\Microsoft\Windows\CurrentVersion\Uninstall\qualeliaCapture-CAM Player", Bitness.x64, Category.Player));

                // In the 64-bit view these settings are read from sibling paths with a 64 suffix,
                // not from the paths used by the 32-bit entries.
                keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\GNU\ffdshow64", Bitness.x64, Category.Player, new List<string> { "isWhitelist", "trayIcon", "dx50", "h264" }));
                keys.Add (new RegKey(BaseType.HKLM, @"SOFTWARE\GNU\ffdshow64\default", Bitness.x64, Category.Player, new List<string> { "threadsnum", "needOutcspsFix", "workaroundBugs2", "isResize", "resizeMode", "resizeMulfOf", "resizeMethod", "resizeAscpect", "bordersDivX", "bordersDivY", "qsEnableTimeStampCorrection" }));
                keys.Add (new RegKey(BaseType.HKCU, @"SOFTWARE\GNU\ffdshow64", Bitness.x64, Category.Player, new List<string> { "isWhitelist", "trayIcon", "dx50", "h264" }));
                keys.Add (new RegKey(BaseType.HKCU, @"SOFTWARE\GNU\ffdshow64\default", Bitness.x64, Category.Player, new List<string> { "threadsnum", "needOutcspsFix", "workaroundBugs2", "isResize", "resizeMode", "resizeMulfOf", "resizeMethod", "resizeAscpect", "bordersDivX", "bordersDivY", "qsEnableTimeStampCorrection" }));
            }
        }

        /// <summary>
        /// Returns the one shared object and creates it on first use. Because the list is built
        /// only then, the OS checks in the constructor run once.
        /// </summary>
        public static ExportedRegKeys Instance
        {
            get
            {
                if (instance == null)
                    instance = new ExportedRegKeys();

                return instance;
            }
        }
        
        /// <summary>
        /// Reads the 64-bit view first, then the 32-bit view, so each entry is visited in the pass
        /// that matches its view. Must come before ToXml, or there are no values to write.
        /// </summary>
        public void Load()
        {
            if (bLoaded)
                return;

            Load(Bitness.x64);

            Load(Bitness.x86);

            bLoaded = true;
        }

        private void Load(Bitness bitness)
        {
            LoadHive(BaseType.HKCR, bitness);
            LoadHive(BaseType.HKCU, bitness);
            LoadHive(BaseType.HKLM, bitness);
            LoadHive(BaseType.HKU, bitness);
            LoadHive(BaseType.HKCC, bitness);
        }

        /// <summary>
        /// Opens one base hive in the given view and reads each entry whose hive and view both
        /// match. Every entry is therefore handled by exactly one pass of Load.
        /// </summary>
        private void LoadHive(BaseType baseType, Bitness bitness)
        {
            RegistryView view = (bitness == Bitness.x64)? RegistryView.Registry64 : RegistryView.Registry32;

            // LocalMachine is the default, and the switch leaves it in place for HKLM and for any
            // value it does not list.
            RegistryHive hive = RegistryHive.LocalMachine;
            switch (baseType)
            {
                case BaseType.HKCC:
                    hive = RegistryHive.CurrentConfig;
                    break;
                case BaseType.HKCR:
                    hive = RegistryHive.ClassesRoot;
                    break;
                case BaseType.HKCU:
                    hive = RegistryHive.CurrentUser;
                    break;
                case BaseType.HKU:
                    hive = RegistryHive.Users;
                    break;
            }

            RegistryKey baseKey = null;
            // Any exception, such as a failure to open the base key, ends this hive's pass
            // silently. Entries not yet reached keep no values and are later skipped by WriteKey.
            try
            {
                // On a 32-bit OS a request for the 64-bit view yields the 32-bit view, so there
                // both passes of Load read the same data.
                baseKey = RegistryKey.OpenBaseKey(hive, view);
                if (baseKey != null)
                {
                    foreach (RegKey key in keys)
                    {
                        if (key.BaseKeyType == baseType && key.Bitness == bitness)
                            LoadKey(key, baseKey);
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                // Runs after success and failure alike, so the base key handle is released either
                // way.
                if (baseKey != null)
                {
                    baseKey.Close();
                    baseKey.Dispose();
                    baseKey = null;
                }
            }
        }

        /// <summary>
        /// Copies the wanted values of one entry from the open base key into the entry's Values
        /// dictionary, stored as strings. A missing key or value leaves nothing behind, and errors
        /// are ignored.
        /// </summary>
        private void LoadKey(RegKey key, RegistryKey parentKey)
        {
            if (parentKey == null)
                return;

            RegistryKey regKey = null;
            try
            {
                // Opened read-only. Null means the path does not exist in this hive and view, and
                // the entry stays empty.
                regKey = parentKey.OpenSubKey(key.Key, false);
                if (regKey == null)
                    return;

                List<string> subkeys = key.Subkeys;
                // An empty or absent name list means every value name in the key; for example, a
                // key holding A and B gives the list A, B.
                if (subkeys == null || subkeys.Count <= 0)
                    subkeys = regKey.GetValueNames().ToList();

                if (subkeys == null)
                    return;

                foreach (string subkey in subkeys)
                {
                    // GetValue yields null for names that are not present, so only existing values
                    // are stored. A name seen again overwrites the earlier string.
                    object value = regKey.GetValue(subkey);
                    if (value != null)
                        key.Values[subkey] = value.ToString();
                }
            }
            catch (Exception) { }
            finally
            {
                if (regKey != null)
                {
                    regKey.Close();
                    regKey.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds a complete document with an XML declaration and one root element, then saves it
        /// to the caller's writer. Closing that writer is left to the caller.
        /// </summary>
        public void ToXml(XmlWriter writer)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlDeclaration xmldecl;
            xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            XmlElement root = xmlDoc.DocumentElement;
            // DocumentElement is still null here, and InsertBefore with a null reference node
            // appends, so the declaration becomes the first child.
            xmlDoc.InsertBefore(xmldecl, root);
            XmlElement elemRoot = xmlDoc.CreateElement("qualeliaCCRegistry");

            // On a 32-bit OS both flags are passed together, giving one pass over all entries
            // whatever their view. On a 64-bit OS the 32-bit view is written first, then the
            // 64-bit view.
            if (!System.Environment.Is64BitOperatingSystem)
            {
                ToXml(elemRoot, Bitness.x64 | Bitness.x86);
            }
            else
            {
                ToXml(elemRoot, Bitness.x86);
                ToXml(elemRoot, Bitness.x64);
            }

            xmlDoc.AppendChild(elemRoot);
            xmlDoc.Save(writer);
        }

        /// <summary>
        /// Writes one view pass as groups in the fixed order Common, Player, Manager, Server,
        /// Encoder, keeping list order inside each group.
        /// </summary>
        private void ToXml(XmlNode node, Bitness bitness)
        {
            WriteCategory(node, Category.Common, bitness);
            WriteCategory(node, Category.Player, bitness);
            WriteCategory(node, Category.Manager, bitness);
            WriteCategory(node, Category.Server, bitness);
            WriteCategory(node, Category.Encoder, bitness);
        }

        private void WriteCategory(XmlNode node, Category cat, Bitness bitness)
        {
            foreach (RegKey key in keys)
            {
                // The AND test matches an entry that shares any flag with the requested bitness.
                // For example, on a 32-bit OS bitness is x64 | x86, so an x64 entry matches and
                // WriteKey is told to override its view.
                if (key.Category == cat && (key.Bitness & bitness) > 0)
                    WriteKey(node, key, bitness == (Bitness.x64 | Bitness.x86));
            }
        }

        /// <summary>
        /// Appends one Key element with Name, Category, View and Base attributes, plus one Value
        /// child for each stored value.
        /// </summary>
        private void WriteKey(XmlNode node, RegKey key, bool bOverwriteBitness)
        {
            // Entries that Load did not fill, or whose key or values were absent, produce no
            // element.
            if (key.Values == null || key.Values.Count <= 0)
                return;

            XmlNode elemNode = qualelia.CaptureCAM.Utility.XmlHelper.AddElement (node, "Key");
            qualelia.CaptureCAM.Utility.XmlHelper.AddAttribute (elemNode, "Name", key.Key);

            switch (key.Category)
            {
                case Category.Common:
                    qualelia.CaptureCAM.Utility.XmlHelper.AddAttribute (elemNode, "Category", "Common");
                    break;
                case Category.Encoder:
                    qualelia.CaptureCAM.Utility.XmlHelper.AddAttribute (elemNode, "Category", "Encoder");
                    break;
                case Category.Manager:
                    qualelia.CaptureCAM.Utility.XmlHelper.AddAttribute (elemNode, "Category", "Manager");
                    break;
                case Category.Player:
                    qualelia.CaptureCAM.Utility.XmlHelper.AddAttribute (elemNode, "Category", "Player");
                    break;
                case Category.Server:
                    qualelia.CaptureCAM.Utility.XmlHelper.AddAttribute (elemNode, "Category", "Server");
                    break;
            }

            // View is x64 only for an x64 entry written without the override. For example, an x64
            // entry written in the combined pass on a 32-bit OS is labelled x86, which matches the
            // view actually read there.
            qualelia.CaptureCAM.Utility.XmlHelper.AddAttribute (elemNode, "View", (!bOverwriteBitness && key.Bitness == Bitness.x64) ? "x64" : "x86");

            switch (key.BaseKeyType)
            {
                case BaseType.HKCC:
                    qualelia.CaptureCAM.Utility.XmlHelper.AddAttribute (elemNode, "Base", "HKCC");
                    break;
                case BaseType.HKCR:
                    qualelia.CaptureCAM.Utility.XmlHelper.AddAttribute (elemNode, "Base", "HKCR");
                    break;
                case BaseType.HKLM:
                    qualelia.CaptureCAM.Utility.XmlHelper.AddAttribute (elemNode, "Base", "HKLM");
                    break;
                case BaseType.HKCU:
                    qualelia.CaptureCAM.Utility.XmlHelper.AddAttribute (elemNode, "Base", "HKCU");
                    break;
                case BaseType.HKU:
                    qualelia.CaptureCAM.Utility.XmlHelper.AddAttribute (elemNode, "Base", "HKU");
                    break;
            }

            foreach (KeyValuePair<string, string> pair in key.Values)
            {
                // Each value becomes a Value element built from the stored string, with its
                // registry value name in a Name attribute.
                qualelia.CaptureCAM.Utility.XmlHelper.AddAttribute (qualelia.CaptureCAM.Utility.XmlHelper.AddElement (elemNode, "Value", pair.Value), "Name", pair.Key);
            }
        }
    }
}
