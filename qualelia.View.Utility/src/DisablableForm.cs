using System;
using System.Windows.Forms;

using qualelia.Client.View;

namespace qualelia.View.Utility
{
	/// <summary>
	/// AView Form (thus connected to a <see cref="IViewHost"/>), that can become unusable if the Ibaview.Client disconnect.
	/// This Form wraps a <see cref="Control"/>, and when that Control is disposed or it and all its ancestors become invisible, this Form
	/// will be disabled. When there are no owned forms open, a Message box will be showed telling the user to close this form.
	/// </summary>
	public class DisablableForm : Form
	{
		// containing control, when it no longer exists (e.g. viewForm PropertyForm, there lies no backreference to the ViewWindow, thus when the IView.MainControl no longer exits, this form should no longer be usable either. 
		protected Control control;
		// have the handlers on the control been removed?
		private bool bHandlersRemoved;

		// the text to show in a MessageBox when ViewForm is disabled because IView is disconnected
		protected string messageBoxTextOnDisable;
		// the caption to show in a MessageBox when ViewForm is disabled because IView is disconnected
		protected string messageBoxCaptionOnDisable;

		protected DisablableForm()
		{
		}

		protected DisablableForm(Control c)
		{
			InitControl(c);
		}

		private void InitControl(Control c)
		{
			control = c;
			if(control != null)
			{
				control.Disposed += new EventHandler(this.MainControl_Disposed);
				control.VisibleChanged += new EventHandler(this.MainControl_VisibleChanged);
			}
		}

		protected override void Dispose(bool disposing)
		{
			RemoveHandlers();
			base.Dispose (disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			if (control == null)
			{
				// Without a control of its own, the form walks up the owner chain to the nearest
				// DisablableForm that has one and watches that control with its messages. It stops
				// without watching anything when an owner is missing or not a DisablableForm.
				DisablableForm currentForm = this;

				do
				{
					if (!(currentForm.Owner?.FindForm() is DisablableForm indirectOwnerForm))
					{
						return;
					}
					currentForm = indirectOwnerForm;
				}
				while (currentForm.control == null);

				InitControl(currentForm.control);
				messageBoxCaptionOnDisable = currentForm.messageBoxCaptionOnDisable;
				messageBoxTextOnDisable = currentForm.messageBoxTextOnDisable;
			}
		}

		// disable form when control gets disposed
		private void MainControl_Disposed(object sender, System.EventArgs e)
		{
			DisableInternal();
		}

		// disable form when control (and every ancestor of it) becomes invisible 
		private void MainControl_VisibleChanged(object sender, System.EventArgs e)
		{
			// This form must be shown, and the control must be hidden together with all its
			// ancestors. While the control is disposing, the Disposed handler does the work
			// instead.
			if(this.Visible && control != null && !control.Visible && !AnyAncestorVisible && !control.Disposing)
			{
				DisableInternal();
			}
		}

		private bool AnyAncestorVisible
		{
			get
			{
				Control c = control;
				// Checks only the parents, not the control itself.
				while(c?.Parent != null)
				{
					c = c.Parent;
					if(c.Visible)
						return true;
				}
				return false;
			}
		}

		private void DisableInternal()
		{
			// bHandlersRemoved makes this run once; after that, later events cannot disable the
			// form again or show a second message box.
			if(!bHandlersRemoved)
			{
				RemoveHandlers();
				EnableOrDisable(false);
				// No message box while owned forms are open, or when either the text or the
				// caption is empty.
				if (OwnedForms.Length == 0 && !string.IsNullOrEmpty(messageBoxTextOnDisable) && !string.IsNullOrEmpty(messageBoxCaptionOnDisable))
					MessageBox.Show(this, messageBoxTextOnDisable, messageBoxCaptionOnDisable, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void RemoveHandlers()
		{
			// Handlers are removed once; Dispose calls this again without effect.
			if(control != null && !bHandlersRemoved)
			{
				control.Disposed -= new EventHandler(this.MainControl_Disposed);
				control.VisibleChanged -= new EventHandler(this.MainControl_VisibleChanged);
				bHandlersRemoved = true;
			}
		}

		/// <summary>
		/// Subclasses override this to switch off the controls that act on the lost connection.
		/// </summary>
		public virtual void EnableOrDisable(bool bEnable)
		{
		}
	}
}
