using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using qualelia.Logging;

namespace qualelia.CaptureCAM.HMI.PDA
{
    /// <summary>
    /// Link to the handhelds: listens on the stored PDA port; each handheld sends the sample
    /// period it wants (Int32, ms) and then gets a status line every period. A line that the
    /// connection cannot take at once is dropped.
    /// </summary>
    public class PdaComm
    {
        /// <summary>
        /// Single process-wide instance; Start and Stop act on the one listener and connection
        /// list.
        /// </summary>
        private static readonly PdaComm instance = new PdaComm();
        public static PdaComm Instance { get { return instance; } }

        private readonly object sync = new object();
        private TcpListener listener;
        private readonly List<Connection> connections = new List<Connection>();

        public bool Start()
        {
            lock (sync)
            {
                // A second Start while listening only reports success and opens no second
                // listener.
                if (listener != null)
                    return true;
                try
                {
                    // Binds on all interfaces, on the port read from the registry at each Start.
                    listener = new TcpListener(IPAddress.Any, RegistryHelper.GetPdaPortNr());
                    listener.Start();
                }
                catch (SocketException ex)
                {
                    qualeliaLogger.Log(ex);
                    // Cleared so that a later Start can try again.
                    listener = null;
                    return false;
                }
                // The thread gets this listener as its state so it can tell, after a Stop or
                // restart, that the listener is no longer current.
                new Thread(Accept) { IsBackground = true, Name = "PdaComm" }.Start(listener);
                return true;
            }
        }

        public void Stop()
        {
            lock (sync)
            {
                if (listener != null)
                    listener.Stop();
                // Setting the field to null is what makes a running Accept thread close its next
                // client and exit.
                listener = null;
                foreach (var conn in connections)
                    conn.Client.Close();
                connections.Clear();
            }
        }

        public IEnumerable<PdaConnStats> GetConnStats()
        {
            lock (sync)
            {
                // Copies are taken under the lock, so callers get a snapshot.
                return connections.Select(c => { var s = new PdaConnStats(); s.CopyFrom(c.Stats); return s; }).ToList();
            }
        }

        private void Accept(object state)
        {
            TcpListener l = (TcpListener)state;
            while (true)
            {
                TcpClient client;
                try
                {
                    // Throws once the listener is stopped; that is the only way this loop ends.
                    client = l.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                IPEndPoint ep = (IPEndPoint)client.Client.RemoteEndPoint;
                Connection conn = new Connection { Client = client, Stats = new PdaConnStats { Address = ep.Address.ToString(), PortNr = ep.Port } };
                lock (sync)
                {
                    // Stop or a restart may fall between accept and this lock; such a client is
                    // closed instead of being added to the current list.
                    if (listener != l)
                    {
                        client.Close();
                        return;
                    }
                    connections.Add(conn);
                }
                new Thread(Serve) { IsBackground = true }.Start(conn);
            }
        }

        private void Serve(object state)
        {
            Connection conn = (Connection)state;
            try
            {
                NetworkStream stream = conn.Client.GetStream();
                // The first 4 bytes are read as a little-endian Int32 and floored at 10 ms, so 0
                // or a negative value becomes 10. For example, 250 gives a line every 250 ms, and
                // the poll below waits 250000 µs.
                conn.Stats.SamplePeriod = Math.Max(10, new BinaryReader(stream).ReadInt32());
                qualeliaLogger.LogFormat(Level.Info, "PDA {0}:{1} connected", conn.Stats.Address, conn.Stats.PortNr);
                while (true)
                {
                    byte[] packet = Encoding.UTF8.GetBytes(GetStatusLine() + "\n");
                    // A zero-timeout check; when the socket is not writable, the line is counted
                    // as dropped instead of blocking the period.
                    if (conn.Client.Client.Poll(0, SelectMode.SelectWrite))
                    {
                        stream.Write(packet, 0, packet.Length);
                        conn.Stats.SentPackets++;
                    }
                    else
                        conn.Stats.DroppedPackets++;
                    // A closed connection reads 0 bytes (or throws).
                    if (conn.Client.Client.Poll(conn.Stats.SamplePeriod * 1000, SelectMode.SelectRead) && conn.Client.Client.Receive(new byte[64]) == 0)
                        break;
                }
            }
            catch (Exception)
            {
            }
            // After a Stop the list is already empty, so this Remove finds nothing.
            lock (sync)
                connections.Remove(conn);
            conn.Client.Close();
            qualeliaLogger.LogFormat(Level.Info, "PDA {0}:{1} disconnected", conn.Stats.Address, conn.Stats.PortNr);
        }

        /// <summary>
        /// "status;name=camera status;..." for the handheld's display.
        /// </summary>
        private static string GetStatusLine()
        {
            CHMICamManager manager = CHMICamManager.Instance;
            // Manager status first, then one entry per camera. An active camera shows its
            // destination host, any other camera its status, e.g. "Ready;Cam1=hostA;Cam2=Idle".
            // With no cameras the line is the status alone.
            return string.Join(";", new[] { manager.Status.ToString() }.Concat(manager.GetCameras().Select(c => c.CameraName + "=" + (c.Active ? c.DestinationHost : c.Status))));
        }

        private class Connection
        {
            public TcpClient Client;
            public PdaConnStats Stats;
        }
    }
}
