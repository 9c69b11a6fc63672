namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// State of the capture service as the service controller reports it.
    /// </summary>
    public enum CCServiceStatus
    {
        None,
        Running,
        Starting,
        Stopped,
        Stopping,
        Unavailable,
        AccessDenied
    }
}
