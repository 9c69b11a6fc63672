/*
 * Compares two byte arrays by content as an extension method, checking references, nulls and
 * lengths before calling the C runtime memcmp over the whole length.
 */
using System;
using System.Runtime.InteropServices;

namespace qualelia.CaptureCAM.Utility
{
    public static class ArrayCompare
    {

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int memcmp(byte[] b1, byte[] b2, UIntPtr count);

        public static bool CompareArray(this byte[] arr1, byte[] arr2)
        {
            if (arr1 == arr2) // test references
                return true;
            // Two null references already returned true above.
            if (arr1 == null || arr2 == null || arr1.Length != arr2.Length)
                return false;
            else
            {
                return
                    memcmp(arr1, arr2, (UIntPtr)(uint)arr1.Length) == 0;
            }
        }
    }
}
