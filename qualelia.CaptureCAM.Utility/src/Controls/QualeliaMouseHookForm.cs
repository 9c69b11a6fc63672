/*
 * Installs a mouse hook on the current thread and uses it to finish a window drag. MouseHookProc
 * turns move and left-button-up messages into virtual calls carrying the hook's screen point.
 * StartMoveChromelessWindow hands the drag to the system caption logic and sets bMoving; the next
 * left-button-up seen by the hook clears it, takes mouse capture back and raises OnFormMoved. The
 * hook handle is static, so a second instance cannot hook while one hook is installed.
 */
using qualelia.CaptureCAM.Utility.Controls;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace qualelia.CaptureCAM.Utility.Controls
{
    public class QualeliaMouseHookForm : BaseQualeliaDxForm
    {
        #region consts
        private const int WH_MOUSE = 7;
        private const int HC_ACTION = 0;
		private const int HC_NOREMOVE = 0x3;
		private const int WM_MOUSEMOVE = 0x200;
		private const int WM_LBUTTONUP = 0x0202;
		private const int WM_NCLBUTTONDOWN = 0x00A1;
		private const int HT_CAPTION = 0x0000002;
        #endregion

        private static int hHook;
        /// <summary>
        /// Held in a field so the delegate given to native code is not collected while the hook is
        /// active.
        /// </summary>
        private HookProc hookProc;
        private bool bMoving;
        static QualeliaMouseHookForm()
        {
        }

        /// <summary>
        /// Returns false only when a hook already exists; success reports whether SetWindowsHookEx
        /// returned a handle.
        /// </summary>
        protected bool Hook(out bool success)
        {
            if (hHook != 0)
            {
                success = false;//already initialized
                return false;
            }
            // Create an instance of HookProc.
            hookProc = new HookProc(MouseHookProc);

            

            hHook = NativeMethods.SetWindowsHookEx(
                WH_MOUSE,
                hookProc,
                IntPtr.Zero,
                NativeMethods.GetCurrentThreadId());

            success = hHook != 0;
            return true;
        }

        protected bool Unhook(out bool success)
        {
            if (hHook == 0)
            {
                success = false;
                return false;
            }
            hookProc = null;

            success = NativeMethods.UnhookWindowsHookEx(hHook);

            hHook = 0;
            return true;

        }

        private int MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // if ok and someone listens then do something
            if (nCode == HC_ACTION)
            {
                int wp;
                if (IntPtr.Size == 8)
                {
                    // On 64-bit, ToInt32 throws for values past the int range, so the value is
                    // read as long and narrowed; message ids fit in an int.
                    wp = (int)wParam.ToInt64();
                }
                else
                {
                    wp = wParam.ToInt32();
                }

                // it was ok and someone listens
                NativeMethods.MouseHookStruct hookStruct = (NativeMethods.MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(NativeMethods.MouseHookStruct));
                if (wp == WM_MOUSEMOVE)
                    OnMouseMoveRegistered(new Point(hookStruct.pt.x, hookStruct.pt.y));
                else if (wp == WM_LBUTTONUP)
                    OnMouseLeftButtonUpRegistered(new Point(hookStruct.pt.x, hookStruct.pt.y));
            }
            // Always passes the event on so later hooks in the chain still see it.
            return NativeMethods.CallNextHookEx(hHook, nCode, wParam, lParam);
        }

		protected virtual void OnMouseMoveRegistered(Point location)
		{

		}

		protected virtual void OnMouseLeftButtonUpRegistered(Point location)
		{
            if (bMoving)
            {
                bMoving = false;
                NativeMethods.SetCapture(Handle);
                OnFormMoved();
            }
		}

        protected virtual void OnFormMoved()
        {

        }

		protected void StartMoveChromelessWindow()
		{
            if (!bMoving)
            {
                bMoving = true;
                NativeMethods.ReleaseCapture();
                // Makes the system treat the press as a caption click and run its own window drag;
                // capture is released first so that drag can take over the mouse.
                NativeMethods.SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
		}


    }

}
