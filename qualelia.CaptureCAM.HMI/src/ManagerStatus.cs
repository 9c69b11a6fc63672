namespace qualelia.CaptureCAM.HMI
{
    /// <summary>
    /// Status of the CHMICamManager; the value travels in 8 bits of a posted window message.
    /// </summary>
    public enum ManagerStatus
    {
        Stopped = 0,
        Waiting,
        Recording,
        Stopping,
        Error,
    }
}
