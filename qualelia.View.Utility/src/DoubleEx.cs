using System;

namespace qualelia.View.Utility
{
    public struct DoubleEx
    {
        /// <summary>
        /// Similar to <see cref="double.IsNaN(double)"/>. "Help" runtime to convert double to ulong
        /// Revert to .NET 4.0 code. In .NET 4.5 a new implementations has been chosen without conversion.
        /// But casting is many times faster. (https://visualstudiomagazine.com/articles/2020/09/30/isnanorinfinity-net-core3-1.aspx)
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static unsafe bool IsNaNOrInfinity(double d)
        {
            // Reinterprets the raw IEEE 754 bits without converting the value.
            long bits = *((long*)&d);
            // Clearing the sign bit leaves the magnitude; an exponent of all ones, meaning NaN or
            // either infinity, is at or above 0x7FF0000000000000.
            return (bits & Int64.MaxValue) >= 0x7FF0000000000000;
        }

    }
}
