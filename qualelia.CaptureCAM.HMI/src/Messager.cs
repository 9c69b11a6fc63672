using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace qualelia.CaptureCAM.HMI
{
    /// <summary>
    /// Registered window messages and posting; without user32 the ids are handed out in this
    /// process (from 0xC000 like user32's) and posts go through User32's in-process path.
    /// </summary>
    public static class Messager
    {
        private static readonly Dictionary<string, int> localMessages = new Dictionary<string, int>();

        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessageW", CharSet = CharSet.Unicode)]
        private static extern int NativeRegisterWindowMessage(string lpString);

        public static int RegisterWindowMessage(string name)
        {
            try
            {
                return NativeRegisterWindowMessage(name);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                lock (localMessages)
                {
                    int id;
                    if (!localMessages.TryGetValue(name, out id))
                        localMessages[name] = id = 0xC000 + localMessages.Count;
                    return id;
                }
            }
        }

        public static bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            return User32.PostMessage(hWnd, msg, wParam, lParam);
        }
    }
}
