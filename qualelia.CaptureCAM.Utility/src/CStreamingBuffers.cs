/*
 * Holds one process-wide CBufferPool: Create builds a new shared instance, replacing any earlier
 * one, and Instance returns null until Create has run.
 */
namespace qualelia.CaptureCAM.Utility
{
    public class CStreamingBuffers : CBufferPool
    {
        private CStreamingBuffers(int chunkSize, int pageSize, int maxPages, string camname) : base(chunkSize, pageSize, maxPages, camname)
        {

        }

        private static CStreamingBuffers instace;
        public static void Create(int chunkSize, int pageSize, int maxPages, string camname)
        {
            instace = new CStreamingBuffers(chunkSize, pageSize, maxPages, camname);
        }

        public static CStreamingBuffers Instance
        {
            get
            {
                return instace;
            }
        }
    }
}
