// Runs the device stand-ins by hand: "capture <host> <port> [fps] [seconds]" or
// "pda <host> <port> [period ms] [seconds]".
using System;
using System.Diagnostics;

namespace ScreenCamDevices
{
    static class Program
    {
        static void Main(string[] args)
        {
            string host = args[1];
            int port = int.Parse(args[2]);
            int value = args.Length > 3 ? int.Parse(args[3]) : (args[0] == "pda" ? 500 : 5);
            int seconds = args.Length > 4 ? int.Parse(args[4]) : 10;
            Stopwatch sw = Stopwatch.StartNew();
            try
            {
                Run(args[0], host, port, value, seconds, sw);
            }
            catch (System.IO.IOException)
            {
                Console.WriteLine("disconnected");
            }
        }

        static void Run(string device, string host, int port, int value, int seconds, Stopwatch sw)
        {
            if (device == "pda")
            {
                using (PdaDevice pda = new PdaDevice(host, port, value))
                    while (sw.Elapsed.TotalSeconds < seconds)
                        Console.WriteLine(pda.ReadStatus());
            }
            else
            {
                using (CaptureServer server = new CaptureServer(host, port, value))
                {
                    while (sw.Elapsed.TotalSeconds < seconds)
                        server.ReadFrame();
                    Console.WriteLine("{0} frames", server.FramesReceived);
                }
            }
        }
    }
}
