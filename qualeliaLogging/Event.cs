using System;
using System.Threading;

namespace qualelia.Logging
{
    /// <summary>
    /// One log message with its level, time and the thread that logged it.
    /// </summary>
    public class Event
    {
        public Event(Level level, string message)
        {
            Level = level;
            Message = message;
            Timestamp = DateTime.Now;
            ThreadId = Thread.CurrentThread.ManagedThreadId;
            ThreadName = Thread.CurrentThread.Name;
        }

        public Level Level { get; private set; }

        public DateTime Timestamp { get; private set; }

        public string Message { get; private set; }

        public int ThreadId { get; private set; }

        public string ThreadName { get; private set; }
    }

    /// <summary>
    /// Turns an event into the text a logger writes.
    /// </summary>
    public abstract class EventFormatter
    {
        public abstract string Format(Event e, bool withContext);
    }
}
