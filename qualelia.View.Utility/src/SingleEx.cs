using System;

namespace qualelia.View.Utility
{
    public struct SingleEx
    {
        /// <summary>
        /// Similiar to <see cref="Single.IsNaN(Single)"/>. "Help" runtime to convert single to ulong 
        /// Revert to .NET 4.0 code. In .NET 4.5 a new implementations has been chosen without conversion.
        /// But casting is many times faster. (https://visualstudiomagazine.com/articles/2020/09/30/isnanorinfinity-net-core3-1.aspx)
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static unsafe bool IsNaNOrInfinity(float f)
        {
            // Reinterprets the float's raw bits without converting the value.
            int bits = *((int*)&f);
            // Same test as DoubleEx with the 32-bit layout: all exponent bits set gives 0x7F800000
            // or more.
            return (bits & Int32.MaxValue) >= 0x7F800000;
        }
    }
}
