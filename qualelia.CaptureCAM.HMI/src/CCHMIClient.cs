using System;
using System.IO;
using System.Net.Sockets;
using qualelia.CaptureCAM.Utility;

namespace qualelia.CaptureCAM.HMI
{
    [Serializable]
    public class DesktopInfo
    {
        public Version Version { get; set; }
    }

    public enum HMICommandType
    {
        GetDiagInfo,
        SaveSupportFile
    }

    [Serializable]
    public class HMIDiagCommand
    {
        public HMICommandType CommandType { get; set; }
    }

    public enum HMISupportFileStatus
    {
        Processing,
        Error,
        Done
    }

    [Serializable]
    public class HMISupportFileResult
    {
        public HMISupportFileStatus Status { get; set; }
        public string ErrorMessage { get; set; }
        public string File { get; set; }
    }

    /// <summary>
    /// A request to the HMI's control service: each message on the connection is an Int32 length
    /// followed by an ObjectSerializer-serialized object.
    /// </summary>
    [Serializable]
    internal class HMIControlRequest
    {
        public const string GetDesktopInfo = "GetDesktopInfo";
        public const string DoDiagCommand = "DoDiagCommand";
        public const string GetFile = "GetFile";

        public string Verb;
        public object Argument;

        internal static void Write(Stream stream, object obj)
        {
            byte[] data = ObjectSerializer.ObjectToByteArray(obj) ?? new byte[0];
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(data.Length);
            writer.Write(data);
            writer.Flush();
        }

        internal static object Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            int length = reader.ReadInt32();
            byte[] data = reader.ReadBytes(length);
            if (data.Length != length)
                throw new EndOfStreamException();
            return (length == 0) ? null : ObjectSerializer.ByteArrayToObject(data);
        }
    }

    public class CCHMIClient : IDisposable
    {
        protected TcpClient client;
        protected NetworkStream stream;

        public CCHMIClient(string address, int port)
        {
            client = new TcpClient(address, port);
            stream = client.GetStream();
        }

        protected object Call(string verb, object argument)
        {
            HMIControlRequest.Write(stream, new HMIControlRequest { Verb = verb, Argument = argument });
            return HMIControlRequest.Read(stream);
        }

        public DesktopInfo GetDesktopInfo()
        {
            return Call(HMIControlRequest.GetDesktopInfo, null) as DesktopInfo;
        }

        public byte[] DoDiagCommand(HMIDiagCommand command)
        {
            return Call(HMIControlRequest.DoDiagCommand, command) as byte[];
        }

        public void Dispose()
        {
            if (client != null)
                client.Close();
            client = null;
        }
    }

    public class CCHMIFileClient : CCHMIClient
    {
        public CCHMIFileClient(string address, int port)
            : base(address, port)
        {
        }

        /// <summary>
        /// Returns the connection's stream positioned at the file's bytes (the service closes the
        /// connection after the last byte), or null when the service cannot read the file.
        /// </summary>
        public Stream GetFile(string file)
        {
            return ((Call(HMIControlRequest.GetFile, file) as bool?) == true) ? stream : null;
        }
    }
}
