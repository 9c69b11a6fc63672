using System;
using System.Drawing;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    /// <summary>Place and size of the edit box; a combo moves it to make room for its own drawing.</summary>
    public class EventArgsEditCustomSize : EventArgs
    {
        public int xPos, yPos, Width, Height;

        public EventArgsEditCustomSize(int xPos, int yPos, int width, int height)
        {
            this.xPos = xPos;
            this.yPos = yPos;
            Width = width;
            Height = height;
        }
    }

    /// <summary>Raised before the drop-down opens with the control it will show.</summary>
    public class EventArgsBindDropDownControl : EventArgs
    {
        public EventArgsBindDropDownControl(Control bindedControl)
        {
            BindedControl = bindedControl;
        }

        public Control BindedControl { get; }
    }

    /// <summary>
    /// Drop-down base: an edit box and a drop-down button; the button opens a sizeable window
    /// holding the bound control (m_ctrlBinded) under the combo.
    /// </summary>
    public class CustomCombo : UserControl
    {
        protected Control m_ctrlBinded;
        protected bool m_bControlBinded;
        protected Form m_dropDownForm;
        protected CustomTextBox m_editbox;

        public event EventHandler DropDownShown;
        public event EventHandler DropDownHided;
        public event EventHandler ValueChanged;

        public CustomCombo()
        {
            m_editbox = new CustomTextBox { BorderStyle = BorderStyle.None };
            m_editbox.KeyDown += Editbox_KeyDown;
            // Cancelling Validating keeps the focus in the edit box until OnValueValidate accepts
            // the text.
            m_editbox.Validating += (s, e) => e.Cancel = !OnValueValidate(m_editbox.Text);
            Controls.Add(m_editbox);
            // ResizeRedraw is needed because the button and border are drawn from the current
            // client size.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            Size = new Size(121, 21);
        }

        public bool ReadOnly
        {
            get { return m_editbox.ReadOnly; }
            set
            {
                m_editbox.ReadOnly = value;
                // A read-only TextBox otherwise takes the grey control colour; setting BackColor
                // keeps it matching the combo face.
                m_editbox.BackColor = SystemColors.Window;
            }
        }

        /// <summary>
        /// Height of the drop-down window in pixels; its width always follows the combo.
        /// </summary>
        public int DropDownHeigth { get; set; } = 200;

        public string Value
        {
            get { return m_editbox.Text; }
            set
            {
                m_editbox.Text = value;
                Invalidate();
            }
        }

        public bool DroppedDown
        {
            // False until the drop-down form has been created by the first open.
            get { return m_dropDownForm != null && m_dropDownForm.Visible; }
            set
            {
                // Setting the current state again does nothing, so HideDropDown never runs before
                // the form exists and a second close returns here.
                if (value == DroppedDown)
                    return;
                if (value)
                    ShowDropDown();
                else
                    HideDropDown();
            }
        }

        /// <summary>
        /// Button is one scroll-bar width wide at the right edge, inset 1 pixel for the sunken
        /// border.
        /// </summary>
        private Rectangle ButtonRect => new Rectangle(ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 1, 1,
            SystemInformation.VerticalScrollBarWidth, Math.Max(0, ClientSize.Height - 2));

        private void ShowDropDown()
        {
            if (m_dropDownForm == null)
            {
                m_dropDownForm = new Form
                {
                    FormBorderStyle = FormBorderStyle.SizableToolWindow,
                    ControlBox = false,
                    Text = string.Empty,
                    ShowInTaskbar = false,
                    StartPosition = FormStartPosition.Manual
                };
                // A click outside the window deactivates it and closes the drop-down.
                m_dropDownForm.Deactivate += (s, e) => DroppedDown = false;
                m_dropDownForm.SizeChanged += (s, e) => OnDropDownSizeChanged();
            }
            // With no control bound by a derived class, a borderless ListBox is used.
            if (!m_bControlBinded || m_ctrlBinded == null)
            {
                m_ctrlBinded = new ListBox { IntegralHeight = false, BorderStyle = BorderStyle.None };
                m_bControlBinded = true;
            }
            // The binding hook runs on every open, before the control is placed, so a derived
            // class can refill or replace it each time.
            OnDropDownControlBinding(new EventArgsBindDropDownControl(m_ctrlBinded));
            // The control is added to the form only once; Dock Fill makes it follow when the user
            // resizes the window.
            if (m_ctrlBinded.Parent != m_dropDownForm)
            {
                m_ctrlBinded.Dock = DockStyle.Fill;
                m_dropDownForm.Controls.Add(m_ctrlBinded);
            }
            // Size and place are reset on each open, so a user resize lasts only until the next
            // open; the window sits right under the combo in screen coordinates.
            m_dropDownForm.Size = new Size(Width, DropDownHeigth);
            m_dropDownForm.Location = PointToScreen(new Point(0, Height));
            OnBeforeDropDown();
            m_dropDownForm.Show(FindForm());
            m_ctrlBinded.Focus();
            DropDownShown?.Invoke(this, EventArgs.Empty);
        }

        private void HideDropDown()
        {
            m_dropDownForm.Hide();
            DropDownHided?.Invoke(this, EventArgs.Empty);
            // The focus is given back only while the control still exists and can take it.
            if (!IsDisposed && CanFocus)
                m_editbox.Focus();
        }

        private void Editbox_KeyDown(object sender, KeyEventArgs e)
        {
            // F4 and Alt+Down toggle the list; plain Up and Down step through the items without
            // opening it. Other keys are left unhandled for the edit box.
            if (e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down))
                DroppedDown = !DroppedDown;
            else if (e.KeyCode == Keys.Up)
                OnPrevScrollItems();
            else if (e.KeyCode == Keys.Down)
                OnNextScrollItems();
            else
                return;
            e.Handled = true;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Clicks that reach the combo itself, outside the edit box, toggle the drop-down.
            if (Enabled && e.Button == MouseButtons.Left)
                DroppedDown = !DroppedDown;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int h = m_editbox.PreferredHeight;
            // The edit box is centred vertically and ends 4 pixels before the button. Example:
            // client height 21 and preferred height 15 give yPos 3. A derived class may move it
            // through OnCustomEditSize.
            var size = new EventArgsEditCustomSize(3, Math.Max(1, (ClientSize.Height - h) / 2), ButtonRect.Left - 4, h);
            OnCustomEditSize(size);
            // A combo too narrow for the button would give a negative width, so it is clamped to
            // zero.
            m_editbox.SetBounds(size.xPos, size.yPos, Math.Max(0, size.Width), size.Height);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            m_editbox.Enabled = Enabled;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Enabled ? SystemColors.Window : SystemColors.Control);
            ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
            ControlPaint.DrawComboButton(e.Graphics, ButtonRect, Enabled ? ButtonState.Normal : ButtonState.Inactive);
            OnPaintCustomData(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_dropDownForm?.Dispose();
                // A bound control with no parent, for example one bound but never shown, is
                // disposed here; one placed in the drop-down form goes with that form.
                if (m_ctrlBinded != null && m_ctrlBinded.Parent == null)
                    m_ctrlBinded.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hooks for derived classes; the defaults do nothing, and OnValueValidate accepts any
        /// text.
        /// </summary>
        protected virtual void OnBeforeDropDown() { }
        protected virtual void OnCustomEditSize(EventArgsEditCustomSize e) { }
        protected virtual void OnDropDownControlBinding(EventArgsBindDropDownControl e) { }
        protected virtual void OnNextScrollItems() { }
        protected virtual void OnPrevScrollItems() { }
        protected virtual void OnPaintCustomData(PaintEventArgs e) { }
        protected virtual bool OnValueValidate(string value) { return true; }
        protected virtual void OnDropDownSizeChanged() { }

        protected virtual void OnValueChanged(string oldValue, string newValue)
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
