using System;
using System.IO;
using System.Threading;

namespace qualelia.Logging.Loggers
{
    /// <summary>
    /// Appends formatted events to a file. DailyString is written when the file is opened and
    /// again at the first event of each new day; with buffering on, the file is flushed every
    /// AutoFlushInterval milliseconds. Past MaximumFileSize bytes (when UseMaximumFileSize) the
    /// file is moved to "name.1" and a new one started.
    /// </summary>
    public class FileLogger : Logger
    {
        private readonly string path;
        private StreamWriter writer;
        private Timer flushTimer;
        private DateTime day;

        public FileLogger(string path)
        {
            this.path = path;
        }

        public string DailyString { get; set; }

        public int AutoFlushInterval { get; set; }

        public bool UseMaximumFileSize { get; set; }

        public int MaximumFileSize { get; set; }

        public override void Open()
        {
            lock (sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                writer = new StreamWriter(path, true);
                day = DateTime.Today;
                WriteDailyString();
            }
            if (IsBufferingEnabled && AutoFlushInterval > 0)
                flushTimer = new Timer(delegate { Flush(); }, null, AutoFlushInterval, AutoFlushInterval);
        }

        public override void Close()
        {
            if (flushTimer != null)
                flushTimer.Dispose();
            flushTimer = null;
            base.Close();
            lock (sync)
            {
                if (writer != null)
                    writer.Dispose();
                writer = null;
            }
        }

        public override void Flush()
        {
            base.Flush();
            lock (sync)
            {
                if (writer != null)
                    writer.Flush();
            }
        }

        protected override void Write(Event e)
        {
            if (writer == null)
                return;
            if (e.Timestamp.Date != day)
            {
                day = e.Timestamp.Date;
                WriteDailyString();
            }
            writer.WriteLine(FormatEvent(e));
            if (!IsBufferingEnabled)
                writer.Flush();
            if (UseMaximumFileSize && writer.BaseStream.Length > MaximumFileSize)
            {
                writer.Dispose();
                File.Copy(path, path + ".1", true);
                writer = new StreamWriter(path, false);
                WriteDailyString();
            }
        }

        private void WriteDailyString()
        {
            if (!string.IsNullOrEmpty(DailyString))
                writer.Write(DailyString);
        }
    }
}
