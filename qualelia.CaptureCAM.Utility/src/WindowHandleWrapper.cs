/*
 * Adapts a raw window handle to IWin32Window, so it can serve wherever WinForms expects an owner
 * window. The handle is stored as given, never validated, and never released.
 */
using System;
using System.Security;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;
using Microsoft.Win32;

#pragma warning disable 1591

namespace qualelia.CaptureCAM.Utility
{
    internal class WindowHandleWrapper : IWin32Window
    {
        private IntPtr _handle;

        public WindowHandleWrapper(IntPtr handle)
        {
            _handle = handle;
        }

        public IntPtr Handle
        {
            get { return _handle; }
        }

    }
}
