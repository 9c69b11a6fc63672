// Stand-in for the client of the local capture server's diagnostics service. That service is a
// licence source, so this stand-in always refuses: Open throws, and no licence data is ever
// returned (the support file then reports the server as not found).
using System;
using System.Collections.Generic;

namespace qualelia.CaptureCAM
{
    public class CCDiagnosticsClient
    {
        private string host;

        public CCDiagnosticsClient(string host)
        {
            this.host = host;
        }

        public void Open()
        {
            throw new InvalidOperationException("No capture server diagnostics service on " + host);
        }

        public LicenseInfo GetLicenseInfo()
        {
            throw new InvalidOperationException("No capture server diagnostics service on " + host);
        }

        public void SafeClose()
        {
        }
    }

    public class LicenseInfo
    {
        public bool DongleAvailable { get; }
        public string SerialNr { get; }
        public string HwID { get; }
        public string Customer { get; }
        public int EupCC { get; }
        public int TimeLimit { get; }
        public int DemoTimeLimit { get; }

        public List<Tuple<uint, int>> GetOptions() { return new List<Tuple<uint, int>>(); }

        public List<Tuple<uint, int>> GetDemoOptions() { return new List<Tuple<uint, int>>(); }

        public static int GetOptionValue(List<Tuple<uint, int>> options, uint option)
        {
            Tuple<uint, int> found = options?.Find(o => o.Item1 == option);
            return found == null ? 0 : found.Item2;
        }
    }
}
