// Stand-in for the capture server: connects to a screen camera's data port, asks for a frame
// rate and receives the camera's frames (Int32 length + JPEG bytes).
using System;
using System.IO;
using System.Net.Sockets;

namespace ScreenCamDevices
{
    public class CaptureServer : IDisposable
    {
        private TcpClient client;
        private BinaryReader reader;

        public CaptureServer(string host, int port, int framerate)
        {
            client = new TcpClient(host, port);
            NetworkStream stream = client.GetStream();
            new BinaryWriter(stream).Write(framerate);
            reader = new BinaryReader(stream);
        }

        public int FramesReceived { get; private set; }

        public byte[] ReadFrame()
        {
            int length = reader.ReadInt32();
            byte[] data = reader.ReadBytes(length);
            if (data.Length != length)
                throw new EndOfStreamException();
            FramesReceived++;
            return data;
        }

        public void Dispose()
        {
            client.Close();
        }
    }
}
