/*
 * Adds a text box that hands two window messages to its owner: when a handler is attached to
 * CopyContent or PasteContent, the matching message raises that event instead of getting the
 * default TextBox processing.
 */
using System;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
	public class CustomTextBox : TextBox {
		public event EventHandler CopyContent;
		public event EventHandler PasteContent;
		public CustomTextBox()
		{
		}
		void OnCopyContent(EventArgs e) {
			if (CopyContent != null)
				CopyContent(this, e);
		}
		void OnPasteContent(EventArgs e) {
			if (PasteContent != null)
				PasteContent(this, e);
		}

		protected override void WndProc(ref Message m) {
			// With no handler attached, the message falls through to base.WndProc and the box
			// behaves as a plain TextBox.
			if (m.Msg == 0x0301 && CopyContent != null) {
				OnCopyContent(EventArgs.Empty);
				return;
			}
			else if (m.Msg == 0x0302 && PasteContent != null) {
				OnPasteContent(EventArgs.Empty);
				return;
			}
			base.WndProc (ref m);
		}
	}
}
