using System;
using System.Collections.Generic;
using qualelia.evriZa.Properties;

namespace qualelia.evriZa
{
    /// <summary>
    /// Keeps one collector per source, so a collector's cache lasts as long as the factory. An
    /// exception of one collector becomes its error message and the others still run.
    /// </summary>
    internal class CollectorFactory : IDisposable
    {
        private Dictionary<string, BaseCollector> collectors = new Dictionary<string, BaseCollector>();

        public string CollectWinDbgFile(out bool bSuccess, out string errorMessage)
        {
            return Collect(Get(WinDbgCollector.ID, () => new WinDbgCollector()), Resources.WinDbg_Err_General, out bSuccess, out errorMessage);
        }

        public string CollectEventViewerFile(string logName, out bool bSuccess, out string errorMessage)
        {
            return Collect(Get(EventViewerCollector.CreateID(logName), () => new EventViewerCollector(logName)), Resources.EventViewer_Err_General, out bSuccess, out errorMessage);
        }

        public List<string> CollectServerFiles(List<string> servers, out List<string> errors)
        {
            var files = new List<string>();
            errors = new List<string>();
            foreach (string server in servers)
            {
                bool bSuccess;
                string errorMessage;
                string file = Collect(Get(ServerCollector.CreateID(server), () => new ServerCollector(server)), string.Format(Resources.Server_Err_General, server), out bSuccess, out errorMessage);
                if (bSuccess)
                    files.Add(file);
                else
                    errors.Add(errorMessage);
            }
            return files;
        }

        public IEnumerable<string> CollectScreenCamFiles(List<Tuple<string, int>> hmis, out List<string> errors)
        {
            var files = new List<string>();
            errors = new List<string>();
            foreach (Tuple<string, int> hmi in hmis)
            {
                bool bSuccess;
                string errorMessage;
                string file = Collect(Get(ScreenCamCollector.CreateID(hmi.Item1, hmi.Item2), () => new ScreenCamCollector(hmi.Item1, hmi.Item2)), Resources.ScreenCam_Err_General, out bSuccess, out errorMessage);
                if (bSuccess)
                    files.Add(file);
                else
                    errors.Add(errorMessage);
            }
            return files;
        }

        public void Dispose()
        {
            foreach (BaseCollector collector in collectors.Values)
                collector.DeleteGeneratedFiles();
            collectors.Clear();
        }

        private BaseCollector Get(string id, Func<BaseCollector> create)
        {
            BaseCollector collector;
            if (!collectors.TryGetValue(id, out collector))
                collectors[id] = collector = create();
            return collector;
        }

        private static string Collect(BaseCollector collector, string errorText, out bool bSuccess, out string errorMessage)
        {
            try
            {
                return collector.CollectFile(out bSuccess, out errorMessage);
            }
            catch (Exception ex)
            {
                bSuccess = false;
                errorMessage = errorText + " (" + ex.Message + ")";
                return string.Empty;
            }
        }
    }
}
