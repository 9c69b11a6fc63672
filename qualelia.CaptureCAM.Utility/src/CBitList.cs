/*
 * Stores a fixed number of flags packed 32 to a uint word, with bit n kept in word n >> 5 at
 * position n & 31; CBufferPage uses it to mark which chunks of its buffer are in use.
 */
namespace qualelia.CaptureCAM.Utility
{
    class CBitList
    {
        public CBitList( int nrBits )
        {
            // Rounds up to whole words: 33 bits gives (33 + 31) / 32 = 2 words.
            this.bits = new uint[ ( nrBits + 31 ) / 32 ];
        }

        public int Length
        {
            // Reports the capacity in whole words, so it can exceed the count given to the
            // constructor: 33 bits reports 64.
            get { return bits.Length * 32; }
        }

        public bool this[int bitNr]
        {
            // Bit 37 is word 37 >> 5 = 1, position 37 & 31 = 5; only the array's own bounds check
            // limits bitNr.
            get { return ( bits[ bitNr >> 5 ] & ( 1u << ( bitNr & 31 ) ) ) != 0; }
            set { 
                if( value )
                    bits[ bitNr >> 5 ] |= ( 1u << ( bitNr & 31 ) );
                else
                    bits[ bitNr >> 5 ] &= ~( 1u << ( bitNr & 31 ) );
            }
        }

        public void Set( int startBit, int count )
        {
            // Walks bit by bit and carries into the next word when the position reaches 32, so a
            // run may span words.
            int index = startBit >> 5;
            int bit = startBit & 31;
            for( int i = 0; i < count; i++ )
            {
                bits[index] |= ( 1u << bit );
                if( ++bit == 32 )
                {
                    bit = 0;
                    ++index;
                }
            }
        }

        public void Clear( int startBit, int count )
        {
            int index = startBit >> 5;
            int bit = startBit & 31;
            for( int i = 0; i < count; i++ )
            {
                bits[index] &= ~( 1u << bit );
                if( ++bit == 32 )
                {
                    bit = 0;
                    ++index;
                }
            }
        }

        public int GetFirstOne()
        {
            for( int i = 0; i < bits.Length; i++ ) {
                if( bits[i] != 0 ) {
                    int bitnr = 0;
                    // Ends because the word is known to be nonzero; the lowest set bit is found
                    // first.
                    while( ( bits[i] & ( 1u << bitnr ) ) == 0 )
                        ++bitnr;
                    return bitnr + i * 32;
                }
            }
            return -1;
        }

        public int GetFirstZero()
        {
            for (int i = 0; i < bits.Length; i++)
            {
                // A word not equal to uint.MaxValue has a clear bit. Padding bits in the last word
                // start clear too, so the result can be at or past the constructor's count.
                if (bits[i] != uint.MaxValue)
                {
                    int bitnr = 0;
                    while ((bits[i] & (1u << bitnr)) != 0)
                        ++bitnr;
                    return bitnr + i * 32;
                }
            }
            return -1;
        }

        private uint[] bits;
    }
}
