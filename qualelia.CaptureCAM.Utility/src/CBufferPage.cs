/*
 * Splits one byte array into equal chunks and hands out runs of consecutive chunks as
 * ArraySegments, recording used chunks in a CBitList. Allocate searches the bitmap for a free run,
 * marks it and lowers the free count; Free clears the bits that a segment's offset and length
 * cover. CBufferPool reads FreeChunks to pick pages and IsFree to drop empty ones.
 */
using System;

namespace qualelia.CaptureCAM.Utility
{
    internal class CBufferPage
    {
        public CBufferPage( int chunkSize, int pageSize )
        {
            this.chunkSize = chunkSize;
            this.buffer = new byte[pageSize];
            // Trailing bytes that don't fill a whole chunk are never handed out: 65536 / 4096
            // gives 16 chunks.
            freeChunks = maxChunks = pageSize / chunkSize;
            chunks = new CBitList( maxChunks );
        }

        public int FreeChunks
        {
            get { return freeChunks; }
        }

        public ArraySegment<byte> Allocate( int nrChunks )
        {
            // A zero-chunk request does not touch the bitmap.
            if( nrChunks == 0 )
                return new ArraySegment<byte>( buffer, 0, 0 );
            int firstChunk = chunks.GetFirstZero();
            // Restarts the run at each used chunk. With chunks used as 0 1 0 0 and a request for
            // 2: start at 0, chunk 1 resets the run, chunk 2 starts a new one, and chunk 3
            // completes it.
            if( firstChunk >= 0 && nrChunks > 1 ) {
                int nrZeroesLeft = nrChunks - 1;
                for( int i = firstChunk + 1; i < maxChunks; i++ ) 
                {
                    if( chunks[i] ) {
                        firstChunk = -1;
                        nrZeroesLeft = nrChunks;
                    }
                    else 
                    {
                        if( firstChunk < 0 )
                            firstChunk = i;
                        nrZeroesLeft -= 1;
                        if( nrZeroesLeft == 0 )
                            break;
                    }
                }
                if( nrZeroesLeft > 0 )
                    firstChunk = -1;
            }
            // Failure is a default segment whose Array is null, which the pool checks for.
            if( firstChunk < 0 )
                return new ArraySegment<byte>();
            chunks.Set( firstChunk, nrChunks );
            freeChunks -= nrChunks;
            // Offsets are in bytes: chunks 2 and 3 of 4096 bytes give offset 8192 and count 8192.
            return new ArraySegment<byte>( buffer, firstChunk * chunkSize, chunkSize * nrChunks );
        } 

        public bool Free( ArraySegment<byte> segment )
        {
            // The segment must come from this page's Allocate. Nothing checks that the chunks were
            // in use, so freeing the same segment twice raises freeChunks again.
            int firstChunk = segment.Offset / chunkSize;
            int nrChunks = segment.Count / chunkSize;
            this.chunks.Clear( firstChunk, nrChunks );
            freeChunks += nrChunks;
            return IsFree;
        }

        public bool IsFree
        {
            get { return freeChunks == maxChunks; }
        }

        public void Close()
        {
            chunks = null;
            buffer = null;
        }

        private CBitList chunks;
        /// <summary>
        /// Internal so the pool can find a segment's page by comparing array references.
        /// </summary>
        internal byte[] buffer;
        private int chunkSize;
        private int freeChunks;
        private int maxChunks;
    }
}
