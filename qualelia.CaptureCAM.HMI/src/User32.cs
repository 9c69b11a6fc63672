using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace qualelia.CaptureCAM.HMI
{
    /// <summary>
    /// FindWindow and PostMessage of user32. Where the platform has no user32 (Mono on Linux),
    /// both work on the windows of this process through Mono's own window table.
    /// </summary>
    public static class User32
    {
        [DllImport("user32.dll", EntryPoint = "FindWindowW", CharSet = CharSet.Unicode)]
        private static extern IntPtr NativeFindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "PostMessageW")]
        private static extern bool NativePostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Without user32 the P/Invoke throws DllNotFound or EntryPointNotFound. The fallback
        /// ignores lpClassName and matches only this process's windows by exact title; with no
        /// match it returns IntPtr.Zero.
        /// </summary>
        public static IntPtr FindWindow(string lpClassName, string lpWindowName)
        {
            try
            {
                return NativeFindWindow(lpClassName, lpWindowName);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                foreach (IntPtr hWnd in LocalWindows())
                {
                    object[] args = { hWnd, null };
                    // GetText returns the title through its out parameter, which lands in args[1].
                    XplatUI.GetMethod("GetText", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { typeof(IntPtr), typeof(string).MakeByRefType() }, null).Invoke(null, args);
                    if ((string)args[1] == lpWindowName)
                        return hWnd;
                }
                return IntPtr.Zero;
            }
        }

        public static bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            return PostMessage(hWnd, msg, new IntPtr(wParam), new IntPtr(lParam));
        }

        internal static bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                return NativePostMessage(hWnd, msg, wParam, lParam);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                // Msg is internal to the WinForms assembly, so the int is converted with
                // Enum.ToObject and any value passes.
                Type msgType = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
                MethodInfo post = XplatUI.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { typeof(IntPtr), msgType, typeof(IntPtr), typeof(IntPtr) }, null);
                bool bPosted = false;
                // HWND_BROADCAST is expanded to every local window; the result is true if at least
                // one post succeeded.
                foreach (IntPtr target in (hWnd == StatusMessageWindow.HWND_BROADCAST) ? LocalWindows() : new[] { hWnd })
                    bPosted |= (bool)post.Invoke(null, new object[] { target, Enum.ToObject(msgType, msg), wParam, lParam });
                return bPosted;
            }
        }

        /// <summary>
        /// Reached only from the fallbacks, where no user32 is found.
        /// </summary>
        private static Type XplatUI
        {
            get { return typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI"); }
        }

        /// <summary>
        /// The handles of this process's own (non-control) native windows.
        /// </summary>
        private static IntPtr[] LocalWindows()
        {
            // Depends on a private static field of NativeWindow that maps handles to windows.
            Hashtable table = (Hashtable)typeof(NativeWindow).GetField("window_collection", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            ArrayList handles = new ArrayList();
            // The table is locked while it is walked, so it is not enumerated while another thread
            // that locks it changes it.
            lock (table)
            {
                foreach (DictionaryEntry entry in table)
                    if (entry.Value.GetType().DeclaringType != typeof(Control))
                        handles.Add(entry.Key);
            }
            // ToArray with typeof(IntPtr) builds a typed IntPtr[], so the cast holds.
            return (IntPtr[])handles.ToArray(typeof(IntPtr));
        }
    }
}
