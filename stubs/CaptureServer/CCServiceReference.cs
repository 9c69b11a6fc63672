// Stand-in for the service reference (client proxy) to a capture server's CC service, as far as
// the support tool's remote-server collector uses it: ask the server for its support file and
// receive it. The server side is the stand-in program CaptureServerStandIn (Program.cs here),
// which runs the support tool's own /SERVERWRITE collector. The endpoint comes from the app
// settings CCServiceHost (empty: the server's own name) and CCServicePort.
using System;
using System.Configuration;
using System.IO;
using System.Net.Sockets;

namespace qualelia.evriZa.CCServiceReference
{
    public class CCServiceClient : IDisposable
    {
        public const string SupportFileRequest = "SUPPORTFILE";

        private TcpClient client;

        public CCServiceClient(string serverName)
        {
            string host = ConfigurationManager.AppSettings["CCServiceHost"];
            client = new TcpClient(string.IsNullOrEmpty(host) ? serverName : host, int.Parse(ConfigurationManager.AppSettings["CCServicePort"] ?? "9190"));
        }

        /// <summary>
        /// Returns the content of the server's support file and its name, or null with the
        /// server's error message.
        /// </summary>
        public byte[] GetSupportFile(out string fileName, out string errorMessage)
        {
            fileName = errorMessage = string.Empty;
            BinaryWriter writer = new BinaryWriter(client.GetStream());
            BinaryReader reader = new BinaryReader(client.GetStream());
            writer.Write(SupportFileRequest);
            writer.Flush();

            string reply = reader.ReadString();
            if (!reply.StartsWith("FILE:"))
            {
                errorMessage = reply.StartsWith("ERROR:") ? reply.Substring(6) : reply;
                return null;
            }
            fileName = reply.Substring(5);
            return reader.ReadBytes(reader.ReadInt32());
        }

        public void Dispose()
        {
            client.Close();
        }
    }
}
