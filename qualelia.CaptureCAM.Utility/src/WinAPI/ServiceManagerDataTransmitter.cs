/*
 * Carries service-manager notifications between windows. Each Send method fills one Data record
 * with exactly one flag set (error, progress or finished) and copies it into unmanaged memory. It
 * then sends that memory as a WM_COPYDATA message. On the receiving side, the window procedure
 * passes the Message to TryGetData, which reads the record back into Data only if its size
 * matches.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace qualelia.CaptureCAM.Utility.WinAPI
{
    public static class ServiceManagerDataTransmitter
    {
       
        /// <summary>
        /// Sequential Unicode layout fixes the byte size on both sides, and TryGetData depends on
        /// that size. Message is an inline buffer of 256 UTF-16 characters, so longer strings are
        /// truncated.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
        public struct Data
        {
            public bool IsError;
            public int ErrorCode;
            public bool IsProgress;
            public int Progress;
            public bool IsFinished;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string Message;
        }

        public static void SendServiceMgrError(IntPtr hWnd, int errorcode, string message)
        {
            Data data;
            data.IsError = true;
            data.ErrorCode = errorcode;
            data.IsProgress = false;
            data.Progress = 0;
            data.IsFinished = false;
            data.Message = message;
            // The size includes 512 bytes for the inline Message buffer.
            int size = Marshal.SizeOf(data);
            IntPtr ptrStruct = Marshal.AllocHGlobal(size);
            try
            {
                // fDeleteOld is false because the block was freshly allocated and holds no
                // previous structure to clean up.
                Marshal.StructureToPtr(data, ptrStruct, false);
                NativeMethods.COPYDATA copyData = new NativeMethods.COPYDATA
                                        {
                                            cbData = size,
                                            lpData = ptrStruct
                                        };
                // SendMessage blocks until the target window has handled the message, so the
                // receiver must copy the data during handling. wParam is zero, so no sender window
                // is identified.
                NativeMethods.SendMessage(hWnd, qualeliaMessages.WM_COPYDATA,
                    IntPtr.Zero, ref copyData);
            }
            finally
            {
                // Freeing after SendMessage returns is valid only because that call is
                // synchronous; a posted message would find the block already released.
                Marshal.FreeHGlobal(ptrStruct);
            }
        }

        public static void SendServiceMgrProgress(IntPtr hWnd, int progress)
        {
            Data data;
            data.IsError = false;
            data.ErrorCode = 0;
            data.IsProgress = true;
            data.Progress = progress;
            data.IsFinished = false;
            data.Message = "";
            int size = Marshal.SizeOf(data);
            IntPtr ptrStruct = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(data, ptrStruct, false);
                NativeMethods.COPYDATA copyData = new NativeMethods.COPYDATA
                {
                    cbData = size,
                    lpData = ptrStruct
                };
                NativeMethods.SendMessage(hWnd, qualeliaMessages.WM_COPYDATA,
                    IntPtr.Zero, ref copyData);
            }
            finally
            {
                Marshal.FreeHGlobal(ptrStruct);
            }
        }

        public static void SendServiceMgrFinished(IntPtr hWnd)
        {
            Data data;
            data.IsError = false;
            data.ErrorCode = 0;
            data.IsProgress = false;
            data.Progress = 0;
            data.IsFinished = true;
            data.Message = "";
            int size = Marshal.SizeOf(data);
            IntPtr ptrStruct = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(data, ptrStruct, false);

                NativeMethods.COPYDATA copyData = new NativeMethods.COPYDATA
                {
                    cbData = size,
                    lpData = ptrStruct
                };
                NativeMethods.SendMessage(hWnd, qualeliaMessages.WM_COPYDATA,
                    IntPtr.Zero, ref copyData);
            }
            finally
            {
                Marshal.FreeHGlobal(ptrStruct);
            }
        }

        /// <summary>
        /// Any exception while reading lParam or the structure is swallowed, and the method returns
        /// false with a zeroed Data.
        /// </summary>
        public static bool TryGetData(Message m, out Data data)
        {
            try
            {
                NativeMethods.COPYDATA copyData = (NativeMethods.COPYDATA)m.GetLParam(typeof(NativeMethods.COPYDATA));
                // A size mismatch rejects WM_COPYDATA messages from other senders or from a
                // differently laid-out Data before any pointer is dereferenced.
                if (copyData.cbData != Marshal.SizeOf(typeof(Data)))
                {
                    data = new Data();
                    return false;
                }
                data = (Data)Marshal.PtrToStructure(copyData.lpData, typeof(Data));
                return true;
            }
            catch (Exception)
            {
                data = new Data();
                return false;
            }
        }
    }
}
