namespace qualelia.Logging.Loggers
{
    /// <summary>
    /// Passes every event on to each of its loggers, which apply their own level and buffering.
    /// </summary>
    public class CompositeLogger : Logger
    {
        private readonly Logger[] loggers;

        public CompositeLogger(params Logger[] loggers)
        {
            this.loggers = loggers;
        }

        public override void Open()
        {
            foreach (Logger logger in loggers)
                logger.Open();
        }

        public override void Close()
        {
            base.Close();
            foreach (Logger logger in loggers)
                logger.Close();
        }

        protected override void Write(Event e)
        {
            foreach (Logger logger in loggers)
                logger.Submit(e);
        }
    }
}
