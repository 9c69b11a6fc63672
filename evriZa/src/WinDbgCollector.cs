using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using qualelia.evriZa.Properties;

namespace qualelia.evriZa
{
    /// <summary>
    /// Has the debugger (app setting "WinDbgPath", relative to the program folder) write a
    /// minidump of the running capture server service.
    /// </summary>
    internal class WinDbgCollector : BaseCollector
    {
        public const string ID = "WinDbg";
        private const string ServerProcessName = "qualeliaCCService";

        public WinDbgCollector()
            : base(ID)
        {
        }

        public override string CollectFile(out bool bSuccess, out string errorMessage)
        {
            bSuccess = false;
            errorMessage = Resources.WinDbg_Err_General;

            Process[] servers = Process.GetProcessesByName(ServerProcessName);
            if (servers.Length == 0)
                return string.Empty;

            if (!Directory.Exists(SupportPath.GetTempPath()))
                Directory.CreateDirectory(SupportPath.GetTempPath());

            DateTime dt = DateTime.Now;
            string dumpFile = Path.Combine(SupportPath.GetTempPath(), ServerProcessName + string.Format("_{0}{1:D2}{2:D2}_{3:D2}{4:D2}{5:D2}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second) + ".dmp");
            string debugger = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["WinDbgPath"] ?? "windbg.exe");

            ProcessStartInfo psi = new ProcessStartInfo(debugger, string.Format("-p {0} -o \"{1}\"", servers[0].Id, dumpFile));
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            using (Process dbg = Process.Start(psi))
            {
                if (!dbg.WaitForExit(120000) || !File.Exists(dumpFile))
                    return string.Empty;
            }

            generatedFiles.Add(dumpFile);
            latestFile = dumpFile;
            dtLatestFile = dt;
            bSuccess = true;
            errorMessage = string.Empty;
            return dumpFile;
        }
    }
}
