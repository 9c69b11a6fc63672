/*
 * Shows a grey placeholder cue in the empty box whenever it lacks focus, by writing the cue into
 * the real text and removing it again on entry. Text reports an empty string while the cue is
 * shown. The bIgnoreTextChanged flag suppresses the TextChanged events raised by ShowCue's own
 * edits, so listeners see only user or caller changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;

namespace qualelia.View.Utility
{
    public class RichTextBoxWithCue : RichTextBox
    {
        private string cue = "";
        private bool bIgnoreTextChanged = false;

        public RichTextBoxWithCue() { }

        public string Cue
        {
            get { return cue; }
            set
            {
                ShowCue(false);
                cue = value;
                if (Focused)
                    ShowCue(true);
            }
        }

        public override string Text
        {
            get
            {
                // Real text that happens to equal the cue is also reported as empty, since the two
                // cannot be told apart.
                if (cue == base.Text)
                    return "";
                else
                    return base.Text;
            }
            set
            {
                ShowCue(false);
                base.Text = value;
                if (!Focused)
                    ShowCue(true);
            }
        }

        protected override void OnEnter(System.EventArgs e)
        {
            ShowCue(false);
            base.OnEnter(e);
        }

        protected override void OnLeave(System.EventArgs e)
        {
            ShowCue(true);
            base.OnLeave(e);
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            if(!Focused)
                ShowCue(true);
            base.OnVisibleChanged(e);
        }

        private void ShowCue(bool visible)
        {
            if (DesignMode)
                visible = false;

            bIgnoreTextChanged = true;

            if (visible)
            {
                // The cue is inserted only into an empty box, so existing text is never
                // overwritten. It is selected so that the grey colour applies to all of it.
                if (base.Text.Length == 0)
                {
                    base.Text = cue;
                    SelectAll();
                    SelectionColor = Color.FromArgb(87, 87, 87);
                }
            }
            else
            {
                if (base.Text == cue)
                {
                    base.Text = "";
                    SelectionColor = ForeColor;
                }
            }
            bIgnoreTextChanged = false;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (bIgnoreTextChanged)
                return;
            base.OnTextChanged(e);
        }
    }

}
