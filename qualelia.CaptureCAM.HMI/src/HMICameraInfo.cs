using System;

namespace qualelia.CaptureCAM.HMI
{
    /// <summary>
    /// A screen camera: its configuration (name and data port, editable in the grid) and the
    /// state the manager shows for it.
    /// </summary>
    public class HMICameraInfo
    {
        private string cameraName;
        private int dataPort;

        public HMICameraInfo(string name, int port)
        {
            cameraName = name;
            dataPort = port;
            Status = string.Empty;
            DestinationHost = string.Empty;
        }

        public int CameraIndex { get; set; }

        public string CameraName
        {
            get { return cameraName; }
            set { if (cameraName != value) { cameraName = value; Dirty = true; } }
        }

        public int DataPort
        {
            get { return dataPort; }
            set { if (dataPort != value) { dataPort = value; Dirty = true; } }
        }

        /// <summary>
        /// True while a capture server receives this camera's stream.
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// True when name or port changed since the last apply.
        /// </summary>
        public bool Dirty { get; set; }

        public bool IsApplied { get; set; }

        public string Status { get; set; }

        public string DestinationHost { get; set; }

        public string StrCaptureSize { get; set; }

        public string StrCaptureOffset { get; set; }

        public string StrFramerate { get; set; }

        public double ActLoad { get; set; }
    }
}
