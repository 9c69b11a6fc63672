using System.Text;

namespace qualelia.Logging.EventFormatters
{
    /// <summary>
    /// Formats an event by a pattern: {ts} timestamp, {ln} level name, {ti} thread id,
    /// {tn} thread name, {msg} message. The thread fields stay empty without context.
    /// </summary>
    public class PatternEventFormatter : EventFormatter
    {
        private readonly string pattern;

        public PatternEventFormatter(string pattern)
        {
            this.pattern = pattern;
        }

        public override string Format(Event e, bool withContext)
        {
            return new StringBuilder(pattern)
                .Replace("{ts}", e.Timestamp.ToString("yyyy-MM-dd HH:mm:ss.fff"))
                .Replace("{ln}", e.Level.Name)
                .Replace("{ti}", withContext ? e.ThreadId.ToString() : string.Empty)
                .Replace("{tn}", withContext ? e.ThreadName : string.Empty)
                .Replace("{msg}", e.Message)
                .ToString();
        }
    }
}
