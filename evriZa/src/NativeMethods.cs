using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace qualelia.evriZa
{
    internal static class NativeMethods
    {
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SHParseDisplayName(string name, IntPtr bindingContext, out IntPtr pidl, uint sfgaoIn, out uint sfgaoOut);

        [DllImport("shell32.dll")]
        private static extern int SHOpenFolderAndSelectItems(IntPtr pidlFolder, uint count, IntPtr[] items, uint flags);

        [DllImport("shell32.dll")]
        private static extern void ILFree(IntPtr pidl);

        /// <summary>
        /// Opens the folder in the file manager with the files selected. Without the Windows shell
        /// the folder is opened with xdg-open where there is one.
        /// </summary>
        public static void OpenFolderAndSelectFiles(string folder, params string[] files)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                foreach (string dir in (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator))
                {
                    if (File.Exists(Path.Combine(dir, "xdg-open")))
                    {
                        Process.Start(Path.Combine(dir, "xdg-open"), "\"" + folder + "\"");
                        return;
                    }
                }
                return;
            }

            uint attributes;
            IntPtr folderPidl;
            if (SHParseDisplayName(folder, IntPtr.Zero, out folderPidl, 0, out attributes) != 0)
                return;
            IntPtr[] filePidls = new IntPtr[files.Length];
            for (int i = 0; i < files.Length; i++)
                SHParseDisplayName(files[i], IntPtr.Zero, out filePidls[i], 0, out attributes);
            SHOpenFolderAndSelectItems(folderPidl, (uint)filePidls.Length, filePidls, 0);
            foreach (IntPtr pidl in filePidls)
                ILFree(pidl);
            ILFree(folderPidl);
        }
    }
}
