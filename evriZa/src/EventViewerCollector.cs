using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using qualelia.evriZa.Properties;

namespace qualelia.evriZa
{
    /// <summary>
    /// Copies the entries of one event log into "&lt;log&gt;.xml" in the support temp folder.
    /// </summary>
    internal class EventViewerCollector : BaseCollector
    {
        private string logName;

        public static string CreateID(string logName)
        {
            return "EV:" + logName;
        }

        public EventViewerCollector(string logName)
            : base(CreateID(logName))
        {
            this.logName = logName;
        }

        public override string CollectFile(out bool bSuccess, out string errorMessage)
        {
            bSuccess = false;
            errorMessage = string.Empty;

            EventLogEntry[] entries;
            try
            {
                using (EventLog log = new EventLog(logName))
                {
                    entries = new EventLogEntry[log.Entries.Count];
                    log.Entries.CopyTo(entries, 0);
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Resources.EventViewer_Err_OpenSource, logName, ex.Message);
                return string.Empty;
            }

            string file = Path.Combine(SupportPath.GetTempPath(), logName + ".xml");
            try
            {
                if (!Directory.Exists(SupportPath.GetTempPath()))
                    Directory.CreateDirectory(SupportPath.GetTempPath());

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                using (XmlWriter writer = XmlWriter.Create(file, settings))
                {
                    writer.WriteStartElement("EventLog");
                    writer.WriteAttributeString("Name", logName);
                    foreach (EventLogEntry entry in entries)
                    {
                        writer.WriteStartElement("Event");
                        writer.WriteAttributeString("Time", entry.TimeGenerated.ToString("o"));
                        writer.WriteAttributeString("Type", entry.EntryType.ToString());
                        writer.WriteAttributeString("Source", entry.Source);
                        writer.WriteAttributeString("Id", entry.InstanceId.ToString());
                        writer.WriteString(entry.Message);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Resources.EventViewer_Err_BackupSource, logName, ex.Message);
                return string.Empty;
            }

            generatedFiles.Add(file);
            latestFile = file;
            dtLatestFile = DateTime.Now;
            bSuccess = true;
            return file;
        }
    }
}
