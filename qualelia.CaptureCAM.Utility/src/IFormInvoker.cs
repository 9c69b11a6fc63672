using System.Windows.Forms;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// A form or control that shares its lock object and its unique name, and hands out the control
    /// to invoke on.
    /// </summary>
    public interface IFormInvoker
    {
        object InvokeLock { get; }

        Control FormObject { get; }

        string FormName { get; }
    }
}
