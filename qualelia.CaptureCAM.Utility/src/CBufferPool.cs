/*
 * Hands out byte segments from a growing list of CBufferPage pages, with all state guarded by
 * syncObject. A request is rounded up to whole chunks and placed by first fit in existing pages.
 * Otherwise a new page is added, sized to whole page multiples. When the page limit is reached it
 * doubles a few times, and after that requests fail. Free returns chunks to their page and
 * discards a page that becomes empty while others remain. After Close the pool stays unusable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace qualelia.CaptureCAM.Utility
{
    public class CBufferPool
    {
        /// <summary>
        /// The constructor's limit, kept as the base for the growth ratio while maxPages doubles.
        /// </summary>
        int orgMaxPages;
        LogStats logstats;
        public CBufferPool(int chunkSize, int pageSize, int maxPages)
            : this(chunkSize, pageSize, maxPages, null)
        {
        }

        public CBufferPool(int chunkSize, int pageSize, int maxPages, string camname)
        {
            this.chunkSize = chunkSize;
            this.pageSize = pageSize;
            if (pageSize % chunkSize != 0)
                throw new ArgumentException( "Page size must be a multiple of chunksize" );
            this.maxPages = maxPages;
            orgMaxPages = maxPages;
            if (!string.IsNullOrEmpty(camname))
            {
                // Without a camera name logstats stays null, so every use below is null-checked.
                logstats = LogStats.GetLogger(maxPages, camname);
            }
            this.pages = new List<CBufferPage>();
            syncObject = new object();
        }                

        public ArraySegment<byte> Allocate( int size )
        {
            // Checked before taking the lock; oversized requests throw instead of returning an
            // empty segment.
            if (size > 10 * pageSize)
                throw new Exception( string.Format( "Requested buffer size ({0} bytes) is larger than 10 times page size ({1} bytes)", size, 10 * pageSize ) ) ;
            lock( syncObject ) {
                if (bIsClosed)
                {
                    return new ArraySegment<byte>();
                }
                // Rounds up: 5000 bytes with 4096-byte chunks needs 2 chunks.
                int chunksNeeded = ( size + chunkSize - 1 ) / chunkSize;
                foreach( CBufferPage page in pages ) {
                    if( page.FreeChunks >= chunksNeeded ) {
                        ArraySegment<byte> segment = page.Allocate( chunksNeeded );
                         // Enough free chunks need not be contiguous, so a page can still fail and
                         // the search moves on.
                         if( segment.Array != null )
                             return segment;
                    }
                }
                if (pages.Count >= maxPages)
                {
                    // Integer ratio: with orgMaxPages 4, the limit doubles while maxPages is
                    // below 12; after that the request fails and is counted.
                    if (maxPages / orgMaxPages < 3)
                    {
                        maxPages = maxPages + maxPages;
                        qualelia.Logging.qualeliaLogger.LogFormat(qualelia.Logging.Level.Info, "Maximum allowed pages increased: original value: {0}, new value: {1}", orgMaxPages, maxPages);
                    }
                    else
                    {
                        if (null != logstats)
                        {
                            logstats.PageExceeded();
                        }
                        return new ArraySegment<byte>();
                    }
                }
                // A large request gets one oversized page: 150000 bytes with 65536-byte pages
                // gives 3 × 65536 = 196608 bytes, counting as a single page against maxPages.
                int pagesNeeded = ( size + pageSize - 1 ) / pageSize;
                CBufferPage newPage = new CBufferPage( chunkSize, pageSize * pagesNeeded );
                this.pages.Add( newPage );
                if (null != logstats)
                {
                    logstats.PageCreated();
                }
                // The new page is empty and holds at least chunksNeeded chunks, because its size
                // is a page multiple no smaller than size.
                return newPage.Allocate( chunksNeeded );
            }
        }

        public void Free( ArraySegment<byte> segment )
        {
            lock( syncObject ) {
                // Calls made after Close return here because Close sets pages to null.
                if (pages == null)
                    return;
                foreach( CBufferPage page in pages )
                {
                    // Pages are matched by array reference; a segment from elsewhere is ignored.
                    if (page.buffer == segment.Array)
                    {
                        if (page.Free(segment))  // page is free
                        {
                            // remove the page if there is more than one available, and guarantee there is enough pages available
                            if (pages.Count > 1)
                            {
                                if (null != logstats)
                                {
                                    logstats.PageRemoved();
                                }
                                pages.Remove(page);
                                // Queues a background full collection so the removed page's array
                                // can be reclaimed.
                                CBufferPageCollector.StartCollection();
                            }
                        }
                        // Leaving at once keeps the foreach from continuing after pages.Remove has
                        // changed the list.
                        return;
                    }
                }
            }
        }

        public int PageSize
        {
            get
            {
                return pageSize;
            }
        }

        public void Close()
        {
            lock (syncObject)
            {
                bIsClosed = true;
                if (pages != null)
                {
                    foreach (CBufferPage page in pages)
                        if (page != null)
                            page.Close();
                    pages.Clear();
                    pages = null;
                }
                // RemoveLogger returns at once for a null logger.
                LogStats.RemoveLogger(logstats);
                logstats = null;
            }
        }

        private int chunkSize;
        private int pageSize;
        private int maxPages;
        private List<CBufferPage> pages;
        private object syncObject;
        private bool bIsClosed = false; // from now on the pool is invalid and cannot be reused
    }
}
