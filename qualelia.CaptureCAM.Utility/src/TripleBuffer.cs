/*
 * Lets a writer fill one buffer while another is being sent, and keeps the newest finished frame
 * ready in between. A single byte array holds three equal slots addressed by offset, where -1
 * means no slot. A writer calls StartWrite then FinishWrite, a sender calls StartSend then
 * FinishSend, and each of these four steps runs under one lock.
 */
using System;

namespace qualelia.CaptureCAM.Utility
{
    public class TripleBuffer
    {
        private byte[] buffer;
        private int writeBufferOffset;
        private int readyBufferOffset;
        private int sendBufferOffset;
        private int readyBufferSize;
        private int bufferSize;

        private object sync;

        public TripleBuffer()
        {
            sync = new object();
            buffer = new byte[0];
            bufferSize = 0;
            writeBufferOffset = -1;
            readyBufferOffset = -1;
            sendBufferOffset = -1;
            readyBufferSize = 0;
        }

        /// <summary>
        /// Allocates three slots of size bytes and clears all slot state, e.g. size 100 gives
        /// offsets 0, 100 and 200; calling again with the current size keeps everything.
        /// </summary>
        public void SetBufferSize(int size)
        {
            if (bufferSize == size) return;

            bufferSize = size;
            buffer = new byte[bufferSize * 3];
            writeBufferOffset = -1;
            readyBufferOffset = -1;
            sendBufferOffset = -1;
            readyBufferSize = 0;
        }

        /// <summary>
        /// Takes the first slot that is neither ready nor being sent; an empty segment means no
        /// slot qualified.
        /// </summary>
        public ArraySegment<byte> StartWrite()
        {
            lock (sync)
            {
                for (int i = 0; i < 3; i++)
                {
                    var offset = i * bufferSize;
                    if (offset != readyBufferOffset && offset != sendBufferOffset)
                    {
                        writeBufferOffset = offset;
                        return new ArraySegment<byte>(buffer, offset, bufferSize);
                    }
                }
                return new ArraySegment<byte>(buffer, 0, 0);
            }
        }

        /// <summary>
        /// Publishes the written slot as ready with size valid bytes; an older ready frame that was
        /// never sent is dropped, and its slot can be written again.
        /// </summary>
        public void FinishWrite(int size)
        {
            lock(sync)
            {
                readyBufferSize = size;
                readyBufferOffset = writeBufferOffset;
                writeBufferOffset = -1;
            }
        }

        /// <summary>
        /// Moves the ready slot to the sender and clears it, so the same frame is never sent twice;
        /// an empty segment means nothing new is ready.
        /// </summary>
        public ArraySegment<byte> StartSend()
        {
            lock (sync)
            {
                if (readyBufferOffset != -1)
                {
                    sendBufferOffset = readyBufferOffset;
                    readyBufferOffset = -1;
                    return new ArraySegment<byte>(buffer, sendBufferOffset, readyBufferSize);
                }
                return new ArraySegment<byte>(buffer, 0, 0);
            }
        }

        public void FinishSend()
        {
            lock (sync)
            {
                sendBufferOffset = -1;
            }
        }
    }

}
