using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using qualelia.CaptureCAM.Utility;
using qualelia.Logging;
using ScreenCamDevices;

namespace qualelia.CaptureCAM.HMI
{
    /// <summary>
    /// Keeps the camera list, serves each applied camera's stream on its data port while running,
    /// and answers the support tool on the control port. Status changes raise NotifyChange from
    /// the manager's threads.
    /// </summary>
    public class CHMICamManager
    {
        private static readonly CHMICamManager instance = new CHMICamManager();
        public static CHMICamManager Instance { get { return instance; } }

        public event EventHandler<NotifyChangeEventArgs> NotifyChange;

        private readonly BindingList<HMICameraInfo> cameras = new BindingList<HMICameraInfo>();
        private readonly Dictionary<HMICameraInfo, CameraLink> links = new Dictionary<HMICameraInfo, CameraLink>();
        private readonly object sync = new object();
        private ManagerStatus status = ManagerStatus.Stopped;
        private TcpListener controlListener;
        private bool disableAero;
        private CopyPixelOperation rasterOperation = CopyPixelOperation.SourceCopy;

        private readonly object supportLock = new object();
        private Task<string> supportJob;
        private string supportFile;

        public BindingList<HMICameraInfo> Cameras { get { return cameras; } }

        public ManagerStatus Status { get { return status; } }

        public List<HMICameraInfo> GetCameras()
        {
            lock (sync)
                return cameras.ToList();
        }

        private void SetStatus(ManagerStatus newStatus, bool updateCameraInfoes)
        {
            status = newStatus;
            var handler = NotifyChange;
            if (handler != null)
                handler(this, new NotifyChangeEventArgs(newStatus, updateCameraInfoes));
        }

        public bool Initialize(int port)
        {
            lock (sync)
            {
                if (status == ManagerStatus.Waiting || status == ManagerStatus.Recording)
                    return true;
                try
                {
                    controlListener = new TcpListener(IPAddress.Any, port);
                    controlListener.Start();
                }
                catch (SocketException ex)
                {
                    qualeliaLogger.Log(ex);
                    controlListener = null;
                    SetStatus(ManagerStatus.Error, false);
                    return false;
                }
                new Thread(AcceptControlClients) { IsBackground = true, Name = "HMIControl" }.Start(controlListener);
                status = ManagerStatus.Waiting;
                foreach (var cam in cameras.Where(c => c.IsApplied))
                    StartLink(cam);
                SetStatus(ManagerStatus.Waiting, true);
                return true;
            }
        }

        public void Deinitialize(bool full)
        {
            lock (sync)
            {
                if (status == ManagerStatus.Stopped)
                    return;
                SetStatus(ManagerStatus.Stopping, false);
                if (controlListener != null)
                    controlListener.Stop();
                controlListener = null;
                foreach (var cam in links.Keys.ToList())
                    StopLink(cam);
                // A full stop also forgets what the cameras last showed.
                if (full)
                    foreach (var cam in cameras)
                    {
                        cam.StrCaptureSize = cam.StrCaptureOffset = cam.StrFramerate = string.Empty;
                        cam.ActLoad = 0;
                    }
                SetStatus(ManagerStatus.Stopped, true);
            }
        }

        public int AddCamera(string name, int port)
        {
            lock (sync)
            {
                int id = cameras.Count == 0 ? 0 : cameras.Max(c => c.CameraIndex) + 1;
                cameras.Add(new HMICameraInfo(name, port) { CameraIndex = id });
                return cameras.Count - 1;
            }
        }

        /// <summary>
        /// Returns the applied cameras that remain, to be saved.
        /// </summary>
        public List<HMICameraInfo> RemoveCamera(int id)
        {
            lock (sync)
            {
                var cam = cameras.FirstOrDefault(c => c.CameraIndex == id);
                if (cam != null)
                {
                    StopLink(cam);
                    cameras.Remove(cam);
                    UpdateRecordingStatus();
                }
                return cameras.Where(c => c.IsApplied).ToList();
            }
        }

        /// <summary>
        /// Applies every new or edited camera (restarting its stream when running) and returns
        /// the list to be saved.
        /// </summary>
        public List<HMICameraInfo> ApplyCameras()
        {
            lock (sync)
            {
                foreach (var cam in cameras.Where(c => !c.IsApplied || c.Dirty))
                {
                    cam.IsApplied = true;
                    cam.Dirty = false;
                    StopLink(cam);
                    StartLink(cam);
                }
                UpdateRecordingStatus();
                return cameras.ToList();
            }
        }

        public void ConfigureCameras(List<HMICameraInfo> newCameras, bool disableAero, Action<BindingList<HMICameraInfo>, HMICameraInfo> addToDataSource)
        {
            lock (sync)
            {
                // Desktop composition can only be switched on Vista/7 (CHMICamInfo.IsVistaOrWin7).
                this.disableAero = disableAero;
                foreach (var cam in newCameras)
                {
                    cam.IsApplied = true;
                    cam.Dirty = false;
                    addToDataSource(cameras, cam);
                    StartLink(cam);
                }
                SetStatus(status, true);
            }
        }

        public void OnDisplayChange()
        {
            lock (sync)
            {
                // Streams restart with the new screen size.
                foreach (var cam in links.Keys.ToList())
                {
                    StopLink(cam);
                    StartLink(cam);
                }
                SetStatus(status, true);
            }
        }

        public void UpdateRastorOperationCode(bool avoidFlickering)
        {
            rasterOperation = avoidFlickering ? CopyPixelOperation.SourceCopy : CopyPixelOperation.SourceCopy | CopyPixelOperation.CaptureBlt;
        }

        public void CleanUp()
        {
            Deinitialize(true);
            lock (supportLock)
                supportJob = null;
        }

        #region Camera streams
        private void StartLink(HMICameraInfo cam)
        {
            if (status != ManagerStatus.Waiting && status != ManagerStatus.Recording)
                return;
            Rectangle area = Screen.PrimaryScreen.Bounds;
            cam.StrCaptureSize = string.Format("{0} x {1}", area.Width, area.Height);
            cam.StrCaptureOffset = string.Format("{0}, {1}", area.X, area.Y);
            var link = new CameraLink { Camera = cam, Manager = this };
            try
            {
                link.Listener = new TcpListener(IPAddress.Any, cam.DataPort);
                link.Listener.Start();
            }
            catch (SocketException ex)
            {
                qualeliaLogger.LogFormat(Level.Exception, "{0}: port {1}: {2}", cam.CameraName, cam.DataPort, ex.Message);
                cam.Status = Properties.Resources.Error;
                return;
            }
            cam.Status = Properties.Resources.Waiting;
            links[cam] = link;
            new Thread(link.Run) { IsBackground = true, Name = cam.CameraName }.Start();
        }

        private void StopLink(HMICameraInfo cam)
        {
            CameraLink link;
            if (links.TryGetValue(cam, out link))
            {
                link.Stop();
                links.Remove(cam);
            }
            cam.Active = false;
            cam.DestinationHost = cam.Status = string.Empty;
        }

        /// <summary>
        /// Raised in every state, so the grid shows an apply or removal (and the form drops its
        /// wait cursor) even while stopped; only a running manager moves between Waiting and Recording.
        /// </summary>
        private void UpdateRecordingStatus()
        {
            if (status == ManagerStatus.Waiting || status == ManagerStatus.Recording)
                status = links.Keys.Any(c => c.Active) ? ManagerStatus.Recording : ManagerStatus.Waiting;
            SetStatus(status, true);
        }

        private void OnLinkChanged()
        {
            lock (sync)
                UpdateRecordingStatus();
        }

        /// <summary>
        /// One camera's data port: a capture server connects, sends the frame rate it wants and
        /// then receives frames (Int32 length + JPEG) until it disconnects.
        /// </summary>
        private class CameraLink
        {
            public HMICameraInfo Camera;
            public CHMICamManager Manager;
            public TcpListener Listener;
            private TcpClient client;
            private volatile bool stopped;

            public void Run()
            {
                while (!stopped)
                {
                    try
                    {
                        client = Listener.AcceptTcpClient();
                        Stream(client);
                    }
                    catch (Exception ex)
                    {
                        if (!stopped)
                            qualeliaLogger.LogFormat(Level.Warning, "{0}: {1}", Camera.CameraName, ex.Message);
                    }
                    finally
                    {
                        if (client != null)
                            client.Close();
                    }
                    if (Camera.Active)
                    {
                        Camera.Active = false;
                        Camera.DestinationHost = string.Empty;
                        Camera.ActLoad = 0;
                        Camera.Status = stopped ? string.Empty : Properties.Resources.Waiting;
                        Manager.OnLinkChanged();
                    }
                }
            }

            private void Stream(TcpClient client)
            {
                NetworkStream stream = client.GetStream();
                int framerate = Math.Max(1, Math.Min(60, new BinaryReader(stream).ReadInt32()));
                BinaryWriter writer = new BinaryWriter(stream);
                using (ScreenGrabber grabber = new ScreenGrabber(Screen.PrimaryScreen.Bounds))
                {
                    Camera.DestinationHost = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
                    Camera.StrFramerate = framerate.ToString();
                    Camera.Status = Properties.Resources.Recording;
                    Camera.Active = true;
                    qualeliaLogger.LogFormat(Level.Info, "{0} -> {1}", Camera.CameraName, Camera.DestinationHost);
                    Manager.OnLinkChanged();
                    int period = 1000 / framerate;
                    Stopwatch sw = new Stopwatch();
                    while (!stopped)
                    {
                        sw.Restart();
                        grabber.RasterOperation = Manager.rasterOperation;
                        byte[] frame = grabber.GrabFrame();
                        writer.Write(frame.Length);
                        writer.Write(frame);
                        long used = sw.ElapsedMilliseconds;
                        Camera.ActLoad = 100.0 * Math.Min(used, period) / period;
                        if (used < period)
                            Thread.Sleep((int)(period - used));
                    }
                }
            }

            public void Stop()
            {
                stopped = true;
                Listener.Stop();
                TcpClient c = client;
                if (c != null)
                    c.Close();
            }
        }
        #endregion

        #region Control service
        private void AcceptControlClients(object state)
        {
            TcpListener listener = (TcpListener)state;
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(ServeControlClient) { IsBackground = true }.Start(client);
            }
        }

        private void ServeControlClient(object state)
        {
            using (TcpClient client = (TcpClient)state)
            {
                NetworkStream stream = client.GetStream();
                try
                {
                    while (true)
                    {
                        HMIControlRequest request = HMIControlRequest.Read(stream) as HMIControlRequest;
                        if (request == null)
                            return;
                        switch (request.Verb)
                        {
                            case HMIControlRequest.GetDesktopInfo:
                                HMIControlRequest.Write(stream, new DesktopInfo { Version = CHMICamInfo.GetVersion() });
                                break;
                            case HMIControlRequest.DoDiagCommand:
                                HMIControlRequest.Write(stream, DoDiagCommand(request.Argument as HMIDiagCommand));
                                break;
                            case HMIControlRequest.GetFile:
                                string file = request.Argument as string;
                                bool bSend = file != null && file == supportFile && File.Exists(file);
                                HMIControlRequest.Write(stream, bSend);
                                if (bSend)
                                    using (FileStream fs = File.OpenRead(file))
                                        fs.CopyTo(stream);
                                return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (!(ex is EndOfStreamException))
                        qualeliaLogger.Log(ex);
                }
            }
        }

        private byte[] DoDiagCommand(HMIDiagCommand command)
        {
            if (command == null)
                return null;
            switch (command.CommandType)
            {
                case HMICommandType.GetDiagInfo:
                    // [0]: a support file can be made here.
                    return ObjectSerializer.ObjectToByteArray(new bool[] { GetSupportToolPath() != null });
                case HMICommandType.SaveSupportFile:
                    return ObjectSerializer.ObjectToByteArray(SaveSupportFile());
            }
            return null;
        }

        /// <summary>
        /// The support tool beside this program, else the one the SupportToolPath setting names
        /// (relative to this program's folder).
        /// </summary>
        internal static string GetSupportToolPath()
        {
            string dir = CHMICamInfo.GetDirectory();
            foreach (string path in new[] { "evriZa.exe", ConfigurationManager.AppSettings["SupportToolPath"] })
            {
                if (!string.IsNullOrEmpty(path) && File.Exists(Path.Combine(dir, path)))
                    return Path.GetFullPath(Path.Combine(dir, path));
            }
            return null;
        }

        /// <summary>
        /// Starts the support tool's own collector on the first call and answers Processing
        /// until it has written "FILE:&lt;path&gt;" or "ERROR:&lt;message&gt;" to its output.
        /// </summary>
        private HMISupportFileResult SaveSupportFile()
        {
            lock (supportLock)
            {
                try
                {
                    if (supportJob == null)
                    {
                        string tool = GetSupportToolPath();
                        if (tool == null)
                            return new HMISupportFileResult { Status = HMISupportFileStatus.Error, ErrorMessage = "evriZa.exe not found" };
                        ProcessStartInfo psi = new ProcessStartInfo(tool, "/SCREENCAMWRITE:1");
                        psi.UseShellExecute = false;
                        psi.RedirectStandardOutput = true;
                        psi.CreateNoWindow = true;
                        Process process = Process.Start(psi);
                        supportJob = Task.Run(() => { using (process) { string output = process.StandardOutput.ReadToEnd(); process.WaitForExit(); return output; } });
                    }
                    if (!supportJob.Wait(1000))
                        return new HMISupportFileResult { Status = HMISupportFileStatus.Processing };
                    string result = supportJob.Result.Trim();
                    supportJob = null;
                    if (result.StartsWith("FILE:"))
                    {
                        supportFile = result.Substring(5);
                        return new HMISupportFileResult { Status = HMISupportFileStatus.Done, File = supportFile };
                    }
                    return new HMISupportFileResult { Status = HMISupportFileStatus.Error, ErrorMessage = result.StartsWith("ERROR:") ? result.Substring(6) : result };
                }
                catch (Exception ex)
                {
                    supportJob = null;
                    return new HMISupportFileResult { Status = HMISupportFileStatus.Error, ErrorMessage = ex.Message };
                }
            }
        }
        #endregion
    }
}
