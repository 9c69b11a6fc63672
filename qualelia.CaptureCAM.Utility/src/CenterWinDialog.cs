/*
 * Centers a standard dialog over an owner form. The constructor queues findDialog on the owner's
 * message loop, so it runs once a dialog opened afterwards on the same thread is pumping messages.
 * findDialog walks that thread's windows, and checkWindow moves the first dialog-class window it
 * finds. If none is found, the search is queued again, up to ten tries. Dispose sets the shared
 * counter negative, which stops any queued retry.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Text;

namespace qualelia.CaptureCAM.Utility
{
    public class CenterWinDialog : IDisposable
    {
        private int mTries = 0;
        private Form mOwner;

        [DllImport("user32.dll")]
        private static extern bool EnumThreadWindows(int tid, EnumThreadWndProc callback, IntPtr lp);
        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();
        [DllImport("user32.dll")]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder buffer, int buflen);
        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rc);
        [DllImport("user32.dll")]
        private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int w, int h, bool repaint);

        public CenterWinDialog(Form owner)
        {
            mOwner = owner;
            owner.BeginInvoke(new MethodInvoker(findDialog));
        }
        private void findDialog()
        {
            // Enumerate windows to find the message box
            if (mTries < 0) return;
            EnumThreadWndProc callback = new EnumThreadWndProc(checkWindow);
            // A true result means checkWindow never returned false, so no dialog was found yet and
            // another pass is queued.
            if (EnumThreadWindows(GetCurrentThreadId(), callback, IntPtr.Zero))
            {
                if (++mTries < 10) mOwner.BeginInvoke(new MethodInvoker(findDialog));
            }
        }

        private bool checkWindow(IntPtr hWnd, IntPtr lp)
        {
            // Checks if <hWnd> is a dialog
            StringBuilder sb = new StringBuilder(260);
            GetClassName(hWnd, sb, sb.Capacity);
            if (sb.ToString() != "#32770") return true;
            // Got it
            Rectangle frmRect = new Rectangle(mOwner.Location, mOwner.Size);
            RECT dlgRect;
            GetWindowRect(hWnd, out dlgRect);
            // Offsets each axis by half the size difference. For example, owner Left 100 and Width
            // 800 with a 300-wide dialog give x = 100 + (800 - 300) / 2 = 350.
            MoveWindow(hWnd,
                frmRect.Left + (frmRect.Width - dlgRect.Right + dlgRect.Left) / 2,
                frmRect.Top + (frmRect.Height - dlgRect.Bottom + dlgRect.Top) / 2,
                dlgRect.Right - dlgRect.Left, dlgRect.Bottom - dlgRect.Top, true);
            // Returning false ends the enumeration, so only the first dialog is moved.
            return false;
        }

        public void Dispose()
        {
            mTries = -1;
        }

        private delegate bool EnumThreadWndProc(IntPtr hWnd, IntPtr lp);
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
    }
}
