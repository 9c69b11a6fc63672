using System;
using System.Windows.Forms;

namespace qualelia.CaptureCAM.Utility.Threads
{
    /// <summary>
    /// Runs form code on the form's own (UI) thread.
    /// </summary>
    public static class FormThreadExtensions
    {
        public static bool IsOnUiThread(this Form form)
        {
            return !form.InvokeRequired;
        }

        /// <summary>
        /// Invokes the method on the form's thread and returns its result; when the form can no
        /// longer be reached (disposed, no handle), the fallback is returned.
        /// </summary>
        public static object ForceOnUiThread(this Form form, Delegate method, object fallback, params object[] args)
        {
            try
            {
                return form.Invoke(method, args);
            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "ForceOnUiThread");
                return fallback;
            }
        }
    }
}
