using System;

namespace qualelia.Logging
{
    /// <summary>
    /// Logs an exception without letting logging errors escape. Kept in the capture utility library,
    /// whose Logging it hands on to (the logging library qualeliaLogger does not reference it).
    /// </summary>
    public static class Logging
    {
        public static void HandleSilent(Exception ex, string message)
        {
            qualelia.CaptureCAM.Utility.Logging.HandleSilent(ex, message);
        }
    }
}
