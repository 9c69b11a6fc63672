/*
 * Keeps a bounded in-memory list of non-debug log events for display, raising ItemAdded after each
 * stored event. When the list grows past its maximum size, the oldest entries are trimmed.
 * LogEntry is an immutable record of the level ID, timestamp and message taken from each event.
 */
using System;
using System.Collections.Generic;

namespace qualelia.CaptureCAM.HMI
{
    public class LogEntry
    {
        private int type;
        private DateTime stamp;
        private string message;

        public LogEntry(int type, DateTime stamp, string message)
        {
            this.type = type;
            this.stamp = stamp;
            this.message = message;
        }

        public int Type
        {
            get { return type; }
        }

        public DateTime Stamp
        {
            get { return stamp; }
        }

        public string Message
        {
            get { return message; }
        }
    }

    public class GridLogger : Logging.Logger
    {
        private List<LogEntry> logList;
        private int maxSize;

        public event EventHandler ItemAdded;

        public GridLogger(int maxSize)
        {
            logList = new List<LogEntry>();
            this.maxSize = maxSize;
        }

        /// <summary>
        /// Returns the live list itself, so callers see later additions and trims, and any change
        /// they make alters the logger's own list.
        /// </summary>
        public List<LogEntry> Entries
        {
            get { return logList; }
        }

        protected override void Write(Logging.Event e)
        {
            // Debug events are dropped here: they are neither stored nor announced through
            // ItemAdded.
            if (e.Level == Logging.Level.Debug)
                return;
            logList.Add(new LogEntry(e.Level.ID, e.Timestamp, e.Message));
            // Example: with maxSize 100 and 101 entries, overflow is 1 and index 0, the oldest, is
            // removed. With maxSize 0, every entry is removed, including the one just added, yet
            // ItemAdded still fires.
            int overflow = logList.Count - maxSize;
            if (overflow > 0)
                logList.RemoveRange(0, overflow);
            // The sender is always null, so handlers must read Entries rather than rely on the
            // sender.
            if (ItemAdded != null)
                ItemAdded(null, EventArgs.Empty);
        }
    }
}
