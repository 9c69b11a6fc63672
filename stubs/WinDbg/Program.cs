// Stand-in for the Windows debugger that the support tool asks for a minidump of the capture
// server service: "WinDbgStandIn.exe -p <process id> -o <dump file>" writes the process's
// state (threads, modules, memory) as text into the dump file. Exit code 0 on success.
using System;
using System.Diagnostics;
using System.IO;

namespace qualelia.WinDbgStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int pid = int.Parse(args[Array.IndexOf(args, "-p") + 1]);
            string dumpFile = args[Array.IndexOf(args, "-o") + 1];

            Process process = Process.GetProcessById(pid);
            using (StreamWriter writer = new StreamWriter(dumpFile))
            {
                writer.WriteLine("Minidump of {0} (pid {1}), written {2:o}", process.ProcessName, pid, DateTime.Now);
                writer.WriteLine("WorkingSet {0} Private {1} Virtual {2}", process.WorkingSet64, process.PrivateMemorySize64, process.VirtualMemorySize64);
                writer.WriteLine("Threads:");
                try
                {
                    foreach (ProcessThread thread in process.Threads)
                        writer.WriteLine("  {0} {1}", thread.Id, thread.ThreadState);
                }
                catch (Exception ex)
                {
                    writer.WriteLine("  {0}", ex.Message);
                }
                writer.WriteLine("Modules:");
                try
                {
                    foreach (ProcessModule module in process.Modules)
                        writer.WriteLine("  {0} {1}", module.BaseAddress, module.FileName);
                }
                catch (Exception ex)
                {
                    writer.WriteLine("  {0}", ex.Message);
                }
            }
            return 0;
        }
    }
}
