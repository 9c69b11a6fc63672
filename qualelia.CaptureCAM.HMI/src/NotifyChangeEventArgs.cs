using System;

namespace qualelia.CaptureCAM.HMI
{
    /// <summary>
    /// Immutable payload: both values are fixed at construction and exposed read-only.
    /// </summary>
    public class NotifyChangeEventArgs : EventArgs
    {
        ManagerStatus m_status;
        bool m_updateCameraInfoes;

        public NotifyChangeEventArgs(ManagerStatus status, bool updateCameraInfoes)
            : base()
        {
            m_status = status;
            m_updateCameraInfoes = updateCameraInfoes;
        }

        public ManagerStatus Status
        {
            get { return m_status; }
        }

        /// <summary>
        /// True when listeners should refresh the camera information.
        /// </summary>
        public bool UpdateCameraInfoes
        {
            get { return m_updateCameraInfoes; }
        }
    }
}
