// Stand-in for the handheld (PDA): connects to the HMI's PDA port, asks for a sample period and
// reads the status lines the HMI sends.
using System;
using System.IO;
using System.Net.Sockets;

namespace ScreenCamDevices
{
    public class PdaDevice : IDisposable
    {
        private TcpClient client;
        private StreamReader reader;

        public PdaDevice(string host, int port, int samplePeriod)
        {
            client = new TcpClient(host, port);
            NetworkStream stream = client.GetStream();
            new BinaryWriter(stream).Write(samplePeriod);
            reader = new StreamReader(stream);
        }

        public string ReadStatus()
        {
            return reader.ReadLine();
        }

        public void Dispose()
        {
            client.Close();
        }
    }
}
