using System.ComponentModel;
using DevExpress.XtraEditors;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// This is a BaseQualeliaDxControl . Use this base class for all UserControls in new qualeliaPDA designs
    /// </summary>
    public class BaseQualeliaDxControl : XtraUserControl, INotifyPropertyChanged, IFormInvoker
    {
        private object invokeLock = new object();
        private  string name = string.Empty;
        public event PropertyChangedEventHandler PropertyChanged;        

        protected BaseQualeliaDxControl()
        {
           name = "BaseQualeliaDxControl";
        }

        /// <summary>
        /// ctor when setting the proper name of a control (not type)
        /// </summary>
        protected BaseQualeliaDxControl(string nameOfControl)
        {
            // This name becomes FormName, so it should be unique among controls that are open
            // together.
            name = nameOfControl;
        }

        /// <summary>
        /// ChangedEventHandler
        /// </summary>        
        public void RaisePropertyChanged(string propname)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                if (this.InvokeRequired)
                {
                    // Invoke blocks the caller until the handlers have run on the control's
                    // thread.
                    this.Invoke(handler, new object[] { this, new PropertyChangedEventArgs(propname) });
                }
                else
                    handler(this, new PropertyChangedEventArgs(propname));
            }
        }

        /// <summary>
        /// Used for (de)initialising of component and commonly shared properties/eventhandling
        /// </summary>
        public object InvokeLock
        { 
            get { return invokeLock; } 
        }

        System.Windows.Forms.Control IFormInvoker.FormObject 
        { 
            get { return this; } 
        }

        public string FormName 
        {
            get { return name; }        
        }       
    }
}
