using System.Collections.Generic;
using qualelia.Logging.EventFormatters;
using qualelia.Logging.Loggers;

namespace qualelia.Logging
{
    /// <summary>
    /// Base of all loggers: filters by level and, while buffering is on, holds events until
    /// BufferSize of them are waiting or the logger is flushed or closed.
    /// </summary>
    public abstract class Logger
    {
        private readonly List<Event> buffer = new List<Event>();
        protected readonly object sync = new object();

        protected Logger()
        {
            Level = Level.All;
            BufferSize = 100;
        }

        public EventFormatter EventFormatter { get; set; }

        public bool IsBufferingEnabled { get; set; }

        public bool IsContextEnabled { get; set; }

        public Level Level { get; set; }

        public int BufferSize { get; set; }

        public static FileLogger CreateFileLogger(string path, string pattern)
        {
            return new FileLogger(path) { EventFormatter = new PatternEventFormatter(pattern) };
        }

        public static Logger CreateCompositeLogger(params Logger[] loggers)
        {
            return new CompositeLogger(loggers);
        }

        public virtual void Open()
        {
        }

        public virtual void Close()
        {
            Flush();
        }

        public virtual void Flush()
        {
            lock (sync)
            {
                foreach (Event e in buffer)
                    Write(e);
                buffer.Clear();
            }
        }

        /// <summary>
        /// Hands an event to this logger: dropped below its level, else buffered or written.
        /// </summary>
        public void Submit(Event e)
        {
            if (e.Level.ID < Level.ID)
                return;
            bool full;
            lock (sync)
            {
                if (!IsBufferingEnabled)
                {
                    Write(e);
                    return;
                }
                buffer.Add(e);
                full = buffer.Count >= BufferSize;
            }
            if (full)
                Flush();
        }

        protected string FormatEvent(Event e)
        {
            return EventFormatter != null ? EventFormatter.Format(e, IsContextEnabled) : e.Message;
        }

        protected abstract void Write(Event e);
    }
}
