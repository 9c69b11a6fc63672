using System;
using System.Linq;
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Skins.XtraForm;
using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// This is the BaseQualeliaDx form. Use this base class for all forms in new qualeliaPDA designs. It 
    /// provides painting in Devexpress skin style and a basic lock object in an interface . 
    /// </summary>
    public class BaseQualeliaDxForm : XtraForm, INotifyPropertyChanged, IFormInvoker
    {
        private BaseQualeliaDxFormPainter painter;
        private object formInvokeLock = new object();
        private  string formName = string.Empty;

        /// <summary>
        /// For most classes (the classes that super the class from which this class sup) this constructor is most common
        /// </summary>
        protected BaseQualeliaDxForm(string nameOfForm)
        {
            formName = nameOfForm;
        }

        protected BaseQualeliaDxForm()
            :this("BaseQualeliaForm")
        {
        }

        protected override FormPainter CreateFormBorderPainter()
        {
            // The painter is created once and reused on later calls.
            if(painter == null)
            {
                painter = new BaseQualeliaDxFormPainter(this, UserLookAndFeel.Default);
            }

            return painter;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// ChangedEventHandler
        /// </summary>        
        protected void RaisePropertyChanged(String propname)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                // Unlike the control bases, this raises on the calling thread, so callers must
                // already be on the UI thread.
                handler(this, new PropertyChangedEventArgs(propname));
            }
        }

        protected void RaisePropertyChanged(BaseBindingControl control, string propname)
        {
            // The notice goes to the control's own PropertyChanged, not the form's; the form's
            // event is only checked to see whether anyone listens.
            if (PropertyChanged != null && control != null)
                control.RaisePropertyChanged(propname);
        }

        /// <summary>
        /// Used for (de)initialising of component and commonly shared properties/eventhandling
        /// </summary>
        public object InvokeLock
        {
            get { return formInvokeLock; }
        }

        System.Windows.Forms.Control IFormInvoker.FormObject
        {
            get { return this; }
        }

        /// <summary>
        /// We need to have a unique string available for case where more then 1 forms can be 
        /// opened and closed independently
        /// unique throughout whole application (also in different namespaces)
        /// </summary>
        public string FormName
        {
            get { return formName; }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

    }
}
