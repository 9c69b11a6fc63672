namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// The DialogResult values, plus the answers given with "don't show again" ticked.
    /// </summary>
    public enum ExtendedDialogResult
    {
        None,
        OK,
        Cancel,
        Abort,
        Ignore,
        Retry,
        Yes,
        No,
        YesPersist,
        OkPersist
    }
}
