/*
 * Base for objects bound to WinForms controls that raises PropertyChanged. If a control was
 * supplied and the caller is on another thread, the event goes through Control.Invoke; otherwise
 * handlers run on the calling thread.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace qualelia.CaptureCAM.Utility
{
    public abstract class BaseBindingObject : INotifyPropertyChanged
    {
        Control control;

        protected BaseBindingObject()
        {
            control = null;
        }

        protected BaseBindingObject(Control baseControl)
        {
            this.control = baseControl;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propname)
        {
            RaisePropertyChanged(this, propname);
        }

        public void RaisePropertyChanged(object sender, string propname)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null dereference.
            var changed = PropertyChanged;
            if (changed!=null)
            {
                if (control != null && control.InvokeRequired)
                {
                    control.Invoke(changed, sender, new PropertyChangedEventArgs(propname));
                }
                else
                {
                    changed(sender, new PropertyChangedEventArgs(propname));
                }
            }
        }

        public virtual List<string> PropertyNamesToDiscard
        {
            get { return null; }
        }

        public virtual bool SuppressPropertyChangedHandling
        {
            get { return false; }
        }
    }
}
