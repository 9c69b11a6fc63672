using System;
using System.Runtime.InteropServices;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// Signature the hook procedure must have; the delegate has to stay referenced while the hook
    /// is installed, or the GC may collect it.
    /// </summary>
    public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// The Windows calls of this library.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Sequential layout keeps the fields in the order and size of the Win32 structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MouseHookStruct
        {
            public POINT pt;
            public IntPtr hwnd;
            public int wHitTestCode;
            public IntPtr dwExtraInfo;
        }

        /// <summary>
        /// cbData is the byte length of the block at lpData; sent through the ref SendMessage
        /// overload.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATA
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        /// <summary>
        /// A return of 0 means the hook was not installed.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        public static extern int GetCurrentThreadId();

        [DllImport("user32.dll")]
        public static extern IntPtr SetCapture(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATA lParam);

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error give the cause when this returns false.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32.dll")]
        public static extern void ReleaseActCtx(IntPtr hActCtx);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
