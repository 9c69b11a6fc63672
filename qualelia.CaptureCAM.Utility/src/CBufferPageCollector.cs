using System;
using System.Linq;
using System.Threading;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// class to start Garbage collection in a thread.
    /// This class should only be called when free buffer page is removed from Buffer pool
    /// </summary>
    class CBufferPageCollector
    {
        private static Boolean bCollectionInProgress = false;

        public static void StartCollection()
        {
            // The flag is a plain static bool read and written without a lock, so two threads can
            // both start a collection; the rest of the time it keeps collections from stacking up.
            if (bCollectionInProgress)
                return;
            bCollectionInProgress = true;
            // Runs the full collection on a pool thread, so Free, which holds the pool lock, does
            // not wait for it.
            ThreadPool.QueueUserWorkItem(new WaitCallback(TriggerCollection));
        }

        private static void TriggerCollection(Object state)
        {
            // start collection
            GC.Collect(2);
            bCollectionInProgress = false;
        }
    }
}
