using System;
using System.IO;
using System.Text;
using qualelia.Logging;

namespace qualelia.evriZa
{
    /// <summary>
    /// Collects the messages of one run for GenerationReport.txt. The generated stream is a copy,
    /// so it can still be read after Close.
    /// </summary>
    internal class SupportLogger
    {
        private StringBuilder report;

        public bool IsOpen
        {
            get { return report != null; }
        }

        public void Open()
        {
            report = new StringBuilder();
            Log(Level.Info, "Support file generation started");
        }

        public void Close()
        {
            Log(Level.Info, "Support file generation finished");
            report = null;
        }

        public void Log(Level level, string message)
        {
            qualeliaLogger.Log(level, message);
            lock (this)
            {
                if (report != null)
                    report.AppendFormat("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}\r\n", DateTime.Now, level, message);
            }
        }

        public Stream GenerateStream()
        {
            lock (this)
            {
                return new MemoryStream(Encoding.UTF8.GetBytes(report == null ? string.Empty : report.ToString()));
            }
        }
    }
}
