/*
 * Windows Forms control base that implements INotifyPropertyChanged. RaisePropertyChanged copies
 * the handler and, when called off the UI thread, marshals the notification onto the control's
 * thread through a blocking Invoke.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace qualelia.CaptureCAM.Utility
{
    public class BaseBindingControl : Control, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propname)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                if (this.InvokeRequired)
                {
                    Invoke(handler, new object[] { this, new PropertyChangedEventArgs(propname) });
                }
                else
                    handler(this, new PropertyChangedEventArgs(propname));
            }
        }
    }
}
