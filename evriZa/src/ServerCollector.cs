using System;
using System.IO;
using qualelia.evriZa.CCServiceReference;
using qualelia.evriZa.Properties;

namespace qualelia.evriZa
{
    /// <summary>
    /// Asks a remote capture server for its support zip (the server runs this program with
    /// /SERVERWRITE) and stores it in the support temp folder.
    /// </summary>
    internal class ServerCollector : BaseCollector
    {
        private string server;

        public static string CreateID(string server)
        {
            return "SRV:" + server;
        }

        public ServerCollector(string server)
            : base(CreateID(server))
        {
            this.server = server;
        }

        public override string CollectFile(out bool bSuccess, out string errorMessage)
        {
            bSuccess = false;

            string fileName;
            byte[] content;
            using (CCServiceClient client = new CCServiceClient(server))
            {
                content = client.GetSupportFile(out fileName, out errorMessage);
            }
            if (content == null)
            {
                errorMessage = string.Format(Resources.Server_Err_Unknown, server, errorMessage);
                return string.Empty;
            }

            if (!Directory.Exists(SupportPath.GetTempPath()))
                Directory.CreateDirectory(SupportPath.GetTempPath());
            string localFile = Path.Combine(SupportPath.GetTempPath(), Path.GetFileName(fileName));
            File.WriteAllBytes(localFile, content);

            generatedFiles.Add(localFile);
            latestFile = localFile;
            dtLatestFile = DateTime.Now;
            bSuccess = true;
            return localFile;
        }
    }
}
