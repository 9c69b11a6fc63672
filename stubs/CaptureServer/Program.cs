// Stand-in for a remote capture server's CC service, as far as the support tool asks it for its
// support file: on each request it runs the support tool's own server collector
// (evriZa.exe /SERVERWRITE:1, the reply read from the child's redirected standard output) and
// sends the zip back. Usage: CaptureServerStandIn.exe [port] [path of evriZa.exe]; it listens on
// this machine only.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace qualelia.CaptureServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 9190;
            string evriZa = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "evriZa.exe");

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Capture server stand-in listening on port {0}", port);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try { Serve(client.GetStream(), evriZa); }
                    catch (Exception ex) { Console.WriteLine(ex.Message); }
                }
            }
        }

        public static void Serve(Stream stream, string evriZa)
        {
            BinaryReader reader = new BinaryReader(stream);
            BinaryWriter writer = new BinaryWriter(stream);
            if (reader.ReadString() != "SUPPORTFILE")
                return;

            ProcessStartInfo psi = new ProcessStartInfo(evriZa, "/SERVERWRITE:1");
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            string reply;
            using (Process collector = Process.Start(psi))
            {
                reply = collector.StandardOutput.ReadToEnd();
                collector.WaitForExit();
            }
            Console.WriteLine(reply);

            if (reply.StartsWith("FILE:"))
            {
                string file = reply.Substring(5);
                byte[] content = File.ReadAllBytes(file);
                File.Delete(file);
                writer.Write("FILE:" + Path.GetFileName(file));
                writer.Write(content.Length);
                writer.Write(content);
            }
            else
                writer.Write(reply.Length > 0 ? reply : "ERROR:no reply");
            writer.Flush();
        }
    }
}
