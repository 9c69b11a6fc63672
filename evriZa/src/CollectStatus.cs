namespace qualelia.evriZa
{
    /// <summary>
    /// Status passed with the CollectInformation events. OpenFile tells the form whether to show
    /// the finished file.
    /// </summary>
    public class CollectStatus
    {
        public string StatusString { get; set; }

        public bool OpenFile { get; set; }
    }

    /// <summary>
    /// Raised once before the first phase starts.
    /// </summary>
    public class CollectOverview
    {
    }
}
