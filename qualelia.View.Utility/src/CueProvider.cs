/*
 * Shows or clears grey hint text in a Windows edit control by sending it the EM_SETCUEBANNER
 * message.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    public static class CueProvider
    {
        private const int EM_SETCUEBANNER = 0x1501;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern Int32 SendMessage(IntPtr hWnd, int msg, int wParam,
        [MarshalAs(UnmanagedType.LPWStr)]string lParam);

        public static void SetCue(TextBoxBase textBox, string cue)
        {
            // Reading Handle creates the native window if needed; wParam 0 hides the cue while the
            // box has focus.
            SendMessage(textBox.Handle, EM_SETCUEBANNER, 0, cue);
        }

        public static void ClearCue(TextBoxBase textBox)
        {
            // Sending an empty cue string removes the hint.
            SendMessage(textBox.Handle, EM_SETCUEBANNER, 0, string.Empty);
        }        
    }
}
