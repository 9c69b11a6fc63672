// Stand-in for the DevExpress WinForms suite (not served by any registry here): editors with a
// drop-down window (PopupBaseEdit, RepositoryItemPopupBase, PopupBaseForm, PopupBaseSizeableForm,
// PopupBaseFormViewInfo, PopupBaseEditViewInfo, PopupCloseMode, CloseUpEventArgs, IPopupControl,
// SizeGripPosition, SizeGripObjectInfoArgs). The drop-down is a borderless top-level form placed
// under the editor (above it when there is no room below); it closes on Escape (Cancel), on Enter
// or a pick (Normal) and when it loses activation (Immediate), and the edit then takes the form's
// ResultValue unless the close was cancelled or a closing handler refused the value.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Win;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Popup.Animation
{
    internal static class AnimationNamespace
    {
    }
}

namespace DevExpress.Utils.Drawing
{
    public enum SizeGripPosition { BottomRight, BottomLeft, TopRight, TopLeft }

    public partial class SizeGripObjectInfoArgs : ObjectInfoArgs
    {
        public SizeGripPosition GripPosition { get; set; }
    }
}

namespace DevExpress.Utils.Win
{
    /// <summary>A control that owns a pop-up window.</summary>
    public interface IPopupControl
    {
        Control PopupWindow { get; }
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>Why a drop-down closes: Normal (a pick or Enter), Cancel (Escape), Immediate (focus went elsewhere).</summary>
    public enum PopupCloseMode { Normal, Cancel, Immediate, CloseUpKey, ButtonClick }
}

namespace DevExpress.XtraEditors.Controls
{
    public class CloseUpEventArgs : EventArgs
    {
        public CloseUpEventArgs(object value, bool acceptValue, PopupCloseMode closeMode)
        {
            Value = value;
            AcceptValue = acceptValue;
            CloseMode = closeMode;
        }

        public object Value { get; set; }

        public bool AcceptValue { get; set; }

        public PopupCloseMode CloseMode { get; }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public partial class PopupBaseEditViewInfo : ButtonEditViewInfo
    {
        public PopupBaseEditViewInfo(BaseEdit owner) : base(owner) { }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        /// <summary>Raised with the editor as sender once its drop-down is shown.</summary>
        public event EventHandler Popup;

        /// <summary>Width of the drop-down; 0 means the editor's width.</summary>
        public int PopupFormWidth { get; set; }

        public bool PopupSizeable { get; set; } = true;

        public bool ShowPopupCloseButton { get; set; } = true;

        public override string EditorTypeName => "PopupBaseEdit";

        public override void CreateDefaultButton()
        {
            Buttons.Add(new EditorButton(ButtonPredefines.Combo));
        }

        internal void RaisePopup(object editor) => Popup?.Invoke(editor, EventArgs.Empty);

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemPopupBase source)
            {
                PopupFormWidth = source.PopupFormWidth;
                PopupSizeable = source.PopupSizeable;
                ShowPopupCloseButton = source.ShowPopupCloseButton;
                Popup = source.Popup;
            }
        }
    }
}

namespace DevExpress.XtraEditors.Popup
{
    public partial class PopupBaseFormViewInfo
    {
        public SizeGripObjectInfoArgs GripObjectInfo { get; } = new SizeGripObjectInfoArgs();
    }

    /// <summary>The drop-down window of a <see cref="PopupBaseEdit"/>.</summary>
    public partial class PopupBaseForm : Form
    {
        private bool closing;

        public PopupBaseForm(PopupBaseEdit ownerEdit)
        {
            OwnerEdit = ownerEdit;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
            ViewInfo = new PopupBaseFormViewInfo();
        }

        public PopupBaseEdit OwnerEdit { get; }

        public RepositoryItemPopupBase Properties => OwnerEdit.Properties;

        public PopupBaseFormViewInfo ViewInfo { get; }

        /// <summary>The value the editor takes when the drop-down closes.</summary>
        public virtual object ResultValue => OwnerEdit.EditValue;

        protected override bool ShowWithoutActivation => false;

        /// <summary>Called before the drop-down is sized and shown.</summary>
        protected virtual void OnBeforeShowPopup()
        {
        }

        public virtual void ClosePopup(PopupCloseMode closeMode)
        {
            OwnerEdit.ClosePopupCore(closeMode);
        }

        /// <summary>Client size of the drop-down.</summary>
        protected virtual Size CalcFormSizeCore()
        {
            return CalcFormSize(new Size(OwnerEdit.Width, 200));
        }

        /// <summary>Client size for content of <paramref name="contentSize"/>: at least the editor's width.</summary>
        protected virtual Size CalcFormSize(Size contentSize)
        {
            int width = Properties.PopupFormWidth > 0 ? Math.Max(contentSize.Width, Properties.PopupFormWidth) : contentSize.Width;
            return new Size(Math.Max(width, 20), Math.Max(contentSize.Height, 20));
        }

        /// <summary>Sizes the drop-down, places it under the editor (or above it) and shows it.</summary>
        internal void ShowPopupForm()
        {
            OnBeforeShowPopup();
            Size size = CalcFormSizeCore();
            Rectangle owner = OwnerEdit.RectangleToScreen(OwnerEdit.ClientRectangle);
            Rectangle screen = Screen.FromControl(OwnerEdit).WorkingArea;
            bool below = owner.Bottom + size.Height <= screen.Bottom || owner.Top - size.Height < screen.Top;
            ViewInfo.GripObjectInfo.GripPosition = below ? SizeGripPosition.BottomRight : SizeGripPosition.TopRight;
            int x = Math.Max(screen.Left, Math.Min(owner.Left, screen.Right - size.Width));
            Location = new Point(x, below ? owner.Bottom : owner.Top - size.Height);
            ClientSize = size;
            closing = false;
            Show(OwnerEdit.FindForm());
        }

        /// <summary>From here on, losing activation (say, to a dialog a closing handler shows) does not close it again.</summary>
        internal void BeginClose() => closing = true;

        internal void HidePopupForm()
        {
            closing = true;
            Hide();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (!closing && Visible)
                ClosePopup(PopupCloseMode.Immediate);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape)
            {
                ClosePopup(PopupCloseMode.Cancel);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Enter)
            {
                ClosePopup(PopupCloseMode.Normal);
                e.Handled = true;
            }
        }
    }

    /// <summary>A drop-down the user can resize by dragging the grip in its corner.</summary>
    public partial class PopupBaseSizeableForm : PopupBaseForm
    {
        private const int GripSize = 14;
        private Point dragStart;
        private Rectangle boundsAtDragStart;
        private bool dragging;

        public PopupBaseSizeableForm(PopupBaseEdit ownerEdit) : base(ownerEdit)
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        private Rectangle GripBounds
        {
            get
            {
                Rectangle c = ClientRectangle;
                bool top = ViewInfo.GripObjectInfo.GripPosition == SizeGripPosition.TopRight || ViewInfo.GripObjectInfo.GripPosition == SizeGripPosition.TopLeft;
                return new Rectangle(c.Right - GripSize, top ? c.Top : c.Bottom - GripSize, GripSize, GripSize);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Properties.PopupSizeable)
                ControlPaint.DrawSizeGrip(e.Graphics, BackColor, GripBounds);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (Properties.PopupSizeable && GripBounds.Contains(e.Location))
            {
                dragging = true;
                dragStart = Cursor.Position;
                boundsAtDragStart = Bounds;
                Capture = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!dragging)
            {
                Cursor = Properties.PopupSizeable && GripBounds.Contains(e.Location) ? Cursors.SizeNWSE : Cursors.Default;
                return;
            }
            Point now = Cursor.Position;
            int dx = now.X - dragStart.X;
            int dy = now.Y - dragStart.Y;
            Rectangle b = boundsAtDragStart;
            if (ViewInfo.GripObjectInfo.GripPosition == SizeGripPosition.TopRight)
                Bounds = new Rectangle(b.X, b.Y + dy, Math.Max(40, b.Width + dx), Math.Max(40, b.Height - dy));
            else
                Bounds = new Rectangle(b.X, b.Y, Math.Max(40, b.Width + dx), Math.Max(40, b.Height + dy));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragging = false;
            Capture = false;
        }
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>A button editor whose button (or Alt+Down / F4) opens a drop-down window.</summary>
    public partial class PopupBaseEdit : ButtonEdit, IPopupControl
    {
        public PopupBaseEdit()
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemPopupBase Properties => (RepositoryItemPopupBase)base.Properties;

        public override string EditorTypeName => "PopupBaseEdit";

        protected override RepositoryItem CreateRepositoryItem() => CreateRegisteredItem() ?? new RepositoryItemPopupBase();

        /// <summary>Raised before the drop-down opens; setting Cancel keeps it closed.</summary>
        public event CancelEventHandler QueryPopUp;

        /// <summary>The drop-down window while one exists.</summary>
        protected PopupBaseForm PopupForm { get; private set; }

        public Control PopupWindow => PopupForm;

        public bool IsPopupOpen => PopupForm != null && PopupForm.Visible;

        /// <summary>Makes the drop-down window; null means the editor has none.</summary>
        protected virtual PopupBaseForm CreatePopupForm() => null;

        public void ShowPopup()
        {
            if (IsPopupOpen)
                return;
            var e = new CancelEventArgs();
            QueryPopUp?.Invoke(this, e);
            if (e.Cancel)
                return;
            DoShowPopup();
        }

        /// <summary>Creates the drop-down, shows it and raises Popup.</summary>
        protected virtual void DoShowPopup()
        {
            PopupForm = CreatePopupForm();
            if (PopupForm == null)
                return;
            PopupForm.ShowPopupForm();
            OnPopupShown();
            Properties.RaisePopup(this);
        }

        protected virtual void OnPopupShown()
        {
        }

        public void ClosePopup() => ClosePopup(PopupCloseMode.Normal);

        internal void ClosePopupCore(PopupCloseMode closeMode) => ClosePopup(closeMode);

        /// <summary>
        /// Hides the drop-down and, unless closed by Cancel or refused in OnPopupClosing, takes its
        /// ResultValue as EditValue.
        /// </summary>
        protected virtual void ClosePopup(PopupCloseMode closeMode)
        {
            PopupBaseForm form = PopupForm;
            if (form == null || !form.Visible || closingPopup)
                return;
            closingPopup = true;
            form.BeginClose();
            var e = new CloseUpEventArgs(form.ResultValue, closeMode != PopupCloseMode.Cancel, closeMode);
            OnPopupClosing(e);
            form.HidePopupForm();
            if (e.AcceptValue && !Equals(e.Value, EditValue))
                EditValue = e.Value;
            closingPopup = false;
            OnPopupClosed(closeMode);
            if (ContainsFocus || form.ContainsFocus)
                Focus();
        }

        private bool closingPopup;

        protected virtual void OnPopupClosing(CloseUpEventArgs e)
        {
        }

        protected virtual void OnPopupClosed(PopupCloseMode closeMode)
        {
        }

        /// <summary>Empties the editor.</summary>
        public virtual void Clear()
        {
            EditValue = null;
        }

        protected override void OnClickButton(Drawing.EditorButtonObjectInfoArgs buttonInfo)
        {
            base.OnClickButton(buttonInfo);
            if (IsPopupOpen)
                ClosePopup(PopupCloseMode.Normal);
            else if (!Properties.ReadOnly || AllowDropDownWhenReadOnly)
                ShowPopup();
        }

        internal virtual bool AllowDropDownWhenReadOnly => true;

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F4 || keyData == (Keys.Alt | Keys.Down))
            {
                if (IsPopupOpen)
                    ClosePopup(PopupCloseMode.Normal);
                else
                    ShowPopup();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && PopupForm != null && !PopupForm.IsDisposed)
                PopupForm.Dispose();
            base.Dispose(disposing);
        }
    }
}
