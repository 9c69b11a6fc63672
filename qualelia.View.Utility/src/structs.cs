/*
 * Sequential-layout structs for native interop: a common-controls initialization block holding its
 * own size and class flags, a notification header, and an IP-address notification with a field
 * index and value. IPField names those field indexes 0 to 3.
 */
using System;
using System.Runtime.InteropServices;

namespace qualelia.View.Utility {
    [StructLayout(LayoutKind.Sequential)]
    public struct InitCommonControlsEX {
        public int Size; // size of this structure
        public int Icc; // flags indicating which classes to be initialized
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct Nmhdr {
        public IntPtr HWndFrom;
        public UIntPtr IdFrom;
        public int Code;//NM_ code
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct NmIPAddress {
        public Nmhdr Hdr;
        public int Field;
        public int Value;
    }
    public enum IPField {
        OctetOne = 0,
        OctetTwo = 1,
        OctetThree = 2,
        OctetFour = 3
    }
}
