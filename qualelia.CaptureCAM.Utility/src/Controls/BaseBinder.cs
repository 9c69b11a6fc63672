using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace qualelia.CaptureCAM.Utility.Controls
{
    /// <summary>
    /// Binding class based on <see cref="BaseBindingObject"/>, containing a <see cref="BindingContext"/> for databinding
    /// </summary>
    public class BaseBinder : BaseBindingObject, IBindableComponent, IDisposable
    {
        private BindingContext ctx;
        private ControlBindingsCollection bindings;

        /// <summary>
        /// An <see cref="BindingContext"/> for working with objects that contains a collection of <see cref="ControlBindingsCollection"/>.
        /// </summary>
        [Browsable(false)]
        public BindingContext BindingContext
        {
            // Created lazily so a binder used without an explicit context still gets one.
            get { return ctx ?? (ctx = new BindingContext()); }
            set { ctx = value; }
        }

        /// <summary>
        /// Gets a collection of <see cref="T:System.Windows.Forms.Binding" /> objects for this <see cref="T:System.Windows.Forms.Control" />.
        /// </summary>
        [Browsable(false)]
        public ControlBindingsCollection DataBindings
        {
            // Created lazily with this object as owner, so bindings added here attach to this
            // binder.
            get { return bindings ?? (bindings = new ControlBindingsCollection(this)); }
        }

        /// <summary>
        /// Occurs when the component is disposed by a call to the
        ///              <see cref="M:System.ComponentModel.Component.Dispose" /> method.
        /// </summary>
        public event EventHandler Disposed;

        /// <summary>
        /// Gets or sets the <see cref="T:System.ComponentModel.ISite" /> of the <see cref="T:System.Windows.Forms.Control" />.
        /// </summary>
        /// <returns>
        /// The <see cref="T:System.ComponentModel.ISite" /> of the <see cref="T:System.Windows.Forms.Control" />.
        /// </returns>
        public ISite Site { get; set; }

        /// <summary>
        /// Releases all resources used by this <see cref="BaseBinder"/>.
        /// </summary>
        public virtual void Dispose()
        {
            // Clearing removes every binding so none keeps pushing values into this object after
            // disposal.
            if (bindings != null)
            {
                bindings.Clear();
                bindings = null;
            }

            // Dropping the context lets a later access create a fresh one through the getter.
            ctx = null;

            // With this command, we raise the Disposed event.
            var disposed = Disposed;
            // The handler is copied to a local first so a handler unsubscribing on another thread
            // cannot leave a null to invoke.
            if (disposed != null)
                disposed(this, EventArgs.Empty);
        }
    }
}
