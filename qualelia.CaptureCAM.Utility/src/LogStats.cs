using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using qualelia.Logging;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// One reference-counted logger per camera name, shared by every pool that uses that name, so
    /// their counters are combined.
    /// </summary>
    class LogStats
    {
        private static Object oLogLock = new Object();
        private static Dictionary<string, LogStats> _loggers = new Dictionary<string, LogStats>();

        /// <summary>
        /// Retrieves a logger for a particular camera. If no logger exists for that camera, a new one is created.
        /// All loggers should be removed (<see cref="RemoveLogger"/>) before <see cref="CStreamingBuffers"/> is closed for the last time.
        /// </summary>
        /// <param name="maxPageAllowed">Maximum allowed amount of buffer pages in the pool.</param>
        /// <param name="camname">Name of the camera (must not be null)</param>
        /// <returns></returns>
        public static LogStats GetLogger(int maxPageAllowed, string camname)
        {
            lock (oLogLock)
            {
                // Guards against a null registry; the dictionary is assigned only in its
                // initializer in the code here.
                if (null == _loggers)
                    return null;
                LogStats logger = null;
                // A second pool with the same camera name reuses the existing logger and keeps
                // that logger's first maxPageAllowed.
                if (!_loggers.TryGetValue(camname, out logger))
                {
                    logger = new LogStats(maxPageAllowed, camname);
                    _loggers.Add(camname, logger);
                }
                // Each GetLogger must be paired with one RemoveLogger; the logger is dropped from
                // the registry only when the count reaches zero.
                ++logger.referenceCounter;
                return logger;
            }
        }
        
        private int maxPageExceeded;
        private int pageRemoved;
        private int pageCreated;
        private int maxPages;
        private int referenceCounter;
        private string cam = string.Empty;
        private DateTime dtPrevLogTime = DateTime.Now;
        private object oLock = new Object();
        System.Timers.Timer tmrLogger;

        private LogStats(int maxPageAllowed, string camname)
        {
            maxPages = maxPageAllowed;
            cam = camname;
            tmrLogger = new System.Timers.Timer();
            // The timer is never stopped here, so a removed logger keeps firing; the
            // referenceCounter check below keeps it from writing.
            tmrLogger.Interval = 900000; // 900 000 ms = 15 minutes
            tmrLogger.Elapsed += new ElapsedEventHandler(TmrLogger_Elapsed);
            tmrLogger.Start();            
        }

        /// <summary>
        /// Removes the specified logger for a camera. If it was the last logger for this camera, the logger is completely removed.
        /// If it was the last logger over all cameras, all loggers are removed.
        /// </summary>
        /// <param name="logger"></param>
        public static void RemoveLogger(LogStats logger)
        {
            if (null == logger)
                return;
            lock (oLogLock)
            {
                --logger.referenceCounter;
                if (logger.referenceCounter <= 0 && null != _loggers)
                {
                    // The dictionary is keyed by name, so finding the entry for this instance
                    // needs a linear scan of the keys.
                    if (_loggers.ContainsValue(logger))
                    {
                        int index = 0;
                        List<string> keys = _loggers.Keys.ToList();
                        while (index < keys.Count && _loggers[keys[index]] != logger)
                            ++index;
                        if (index < keys.Count)
                            _loggers.Remove(keys[index]);
                    }
                }
            }
        }

        public void PageExceeded()
        {
            // Interlocked, because pools on different threads share one logger; the counters are
            // cumulative and never reset when logged.
            Interlocked.Increment(ref maxPageExceeded);
        }
        public void PageRemoved()
        {
            Interlocked.Increment(ref pageRemoved);
        }
        public void PageCreated()
        {
            Interlocked.Increment(ref pageCreated);
        }

        private void TmrLogger_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (oLock) // to allow for changes while logging
            {
                // After the last RemoveLogger the count is zero and nothing is logged.
                if( referenceCounter > 0 )
                {
                    if (maxPageExceeded > 0 || pageRemoved > 0 || pageCreated > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine(string.Format("Logging bufferpool statistics since {0:dd/MM/yyyy HH:mm:ss} for camera <<{1}>>", dtPrevLogTime, string.IsNullOrEmpty(cam)? "STREAMING" : cam));
                        sb.AppendLine(string.Format(" -> Maximum allowed amount of pages ({0}) exceeded {1} times", maxPages, maxPageExceeded));
                        sb.AppendLine(string.Format(" -> {0} pages were removed", pageRemoved));
                        sb.AppendLine(string.Format(" -> {0} pages were created", pageCreated));
                        sb.AppendLine("**************************************************************************************************************");

                        qualeliaLogger.Log(Level.Debug, sb.ToString());
                    }
                }
                // The "since" time moves forward even when nothing was logged, but the counts
                // remain totals since creation.
                dtPrevLogTime = DateTime.Now;
            }
        }
    }
}
