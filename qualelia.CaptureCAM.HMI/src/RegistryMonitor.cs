using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;

namespace qualelia.CaptureCAM.HMI
{
    [Flags]
    public enum RegChangeNotifyFilter
    {
        Key = 1,
        Attribute = 2,
        Value = 4,
        Security = 8,
    }

    /// <summary>
    /// Watches a registry key by polling it and raises RegChanged when its values (Value) or
    /// subkeys (Key) change. A key that does not exist yet reads as empty.
    /// </summary>
    public class RegistryMonitor : IDisposable
    {
        private readonly RegistryHive hive;
        private readonly string subKey;
        private Timer timer;
        private string lastState;

        public event EventHandler RegChanged;
        public event ErrorEventHandler Error;

        public RegistryMonitor(RegistryHive hive, string subKey)
        {
            this.hive = hive;
            this.subKey = subKey;
            // All four flags by default; ReadState builds its state from the Value and Key flags
            // only.
            RegChangeNotifyFilter = RegChangeNotifyFilter.Key | RegChangeNotifyFilter.Attribute | RegChangeNotifyFilter.Value | RegChangeNotifyFilter.Security;
        }

        public RegChangeNotifyFilter RegChangeNotifyFilter { get; set; }

        /// <summary>
        /// Milliseconds; read only in Start, so a change applies from the next Start.
        /// </summary>
        public int PollInterval { get; set; } = 500;

        public bool IsMonitoring { get { return timer != null; } }

        public void Start()
        {
            if (timer != null)
                return;
            // The baseline is read before the timer starts, so the contents at Start never raise
            // RegChanged.
            lastState = ReadState();
            // The callback runs on a thread-pool thread; both events are raised there, not on the
            // UI thread.
            timer = new Timer(Poll, null, PollInterval, PollInterval);
        }

        public void Stop()
        {
            if (timer != null)
                timer.Dispose();
            timer = null;
        }

        public void Dispose()
        {
            Stop();
        }

        private void Poll(object state)
        {
            try
            {
                string current = ReadState();
                // A missing key and a key with no values both read as empty, so a change from one
                // to the other raises nothing.
                if (current == lastState)
                    return;
                // Updated before the handler runs, so a throwing handler does not cause the same
                // change to be reported again; its exception goes to Error.
                lastState = current;
                var handler = RegChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                var handler = Error;
                if (handler != null)
                    handler(this, new ErrorEventArgs(ex));
            }
        }

        private string ReadState()
        {
            // RegistryView.Default follows the bitness of the process.
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (RegistryKey key = baseKey.OpenSubKey(subKey))
            {
                if (key == null)
                    return string.Empty;
                string state = string.Empty;
                if ((RegChangeNotifyFilter & RegChangeNotifyFilter.Value) != 0)
                    state += string.Join("|", key.GetValueNames().OrderBy(n => n).Select(n => n + "=" + key.GetValue(n)));
                if ((RegChangeNotifyFilter & RegChangeNotifyFilter.Key) != 0)
                    state += "#" + string.Join("|", key.GetSubKeyNames().OrderBy(n => n));
                return state;
            }
        }
    }
}
