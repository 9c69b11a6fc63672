using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Drawing;
using System.ComponentModel;



namespace qualelia.View.Utility
{
    /// <summary>
    /// Class implementing the RepositoryItemButtonEdit for color selection
    /// </summary>
    [DevExpress.XtraEditors.Registrator.UserRepositoryItem("RegisterButtonColorPickEdit")]
    public class RepositoryItemButtonColorPickEdit : DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit
    {


        static RepositoryItemButtonColorPickEdit()
        {
            // The static constructor makes sure the editor is registered before the first
            // repository item is used.
            RegisterButtonColorPickEdit();
        }

        /// <summary>
        /// Registers the repository item
        /// </summary>
        public static void RegisterButtonColorPickEdit()
        {
            // This adds a new entry to the global editor list on every call, and both static
            // constructors call it.
            DevExpress.XtraEditors.Registrator.EditorRegistrationInfo.Default.Editors.Add(new DevExpress.XtraEditors.Registrator.EditorClassInfo("ButtonColorPickEdit", typeof(ButtonColorPickEdit), typeof(RepositoryItemButtonColorPickEdit), typeof(DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo), new ButtonColorPickEditPainter(), true, null,
            typeof(DevExpress.Accessibility.ButtonEditAccessible)));
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RepositoryItemButtonColorPickEdit()
        {
            colDialog = StandardColorDialog.GetInstance();
            // Keeps the text box read-only so the value can only be changed through the colour
            // dialog.
            TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            ReadOnly = false;
            // Null input is disallowed so the editor does not take null through the editor itself.
            AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
        }

        /// <summary>
        /// Contains the colordialog that is used.
        /// </summary>
        protected System.Windows.Forms.ColorDialog colDialog;

        /// <summary>
        /// Get or sets the colordialog that is used in the editor
        /// </summary>
        public ColorDialog ColorDialog
        {
            get
            {
                return colDialog;
            }
            set
            {
                colDialog = value;
            }
        }

        /// <summary>
        /// Identifies the editor type handled
        /// </summary>
        public override string EditorTypeName { get { return "ButtonColorPickEdit"; } }

        /// <summary>
        /// Assign implementation
        /// </summary>
        /// <param name="item">Item which properties must be assigned to this one.</param>
        public override void Assign(DevExpress.XtraEditors.Repository.RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemButtonColorPickEdit rItem = item as RepositoryItemButtonColorPickEdit;
            if (rItem != null)
            {
                // Only the dialog reference is copied, so the cloned item and the original share
                // the same ColorDialog.
                ColorDialog = rItem.ColorDialog;
            }
        }

        /// <summary>
        /// TextEditStyle is always DisableTextEditor
        /// </summary>
        public override DevExpress.XtraEditors.Controls.TextEditStyles TextEditStyle { get { return DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor; } set { base.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor; } }
        /// <summary>
        /// The predefined button kind of the default button is set after creation.
        /// </summary>
        public override void CreateDefaultButton()
        {
            base.CreateDefaultButton();
            // The default button gets the Close glyph; clicking it still opens the colour dialog.
            Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Close;
        }



    }

    /// <summary>
    /// Class implementing the buttonedit for color picking
    /// </summary>
    class ButtonColorPickEdit : DevExpress.XtraEditors.ButtonEdit
    {
        static ButtonColorPickEdit()
        {
            RepositoryItemButtonColorPickEdit.RegisterButtonColorPickEdit();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ButtonColorPickEdit()
        {

        }

        /// <summary>
        /// OnClickButton. Show the colorpickdialog
        /// </summary>
        /// <param name="buttonInfo"></param>
        protected override void OnClickButton(DevExpress.XtraEditors.Drawing.EditorButtonObjectInfoArgs buttonInfo)
        {
            base.OnClickButton(buttonInfo);
            // An empty value opens the dialog on white; a non-Color EditValue throws an
            // InvalidCastException here.
            Color curVal = EditValue != null ? (Color)EditValue : Color.White;
            Properties.ColorDialog.Color = curVal;
            // When the dialog is cancelled, EditValue is left unchanged.
            if (Properties.ColorDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                EditValue = Properties.ColorDialog.Color;
        }

        /// <summary>
        /// Onpaint. Draws the selected color
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (EditValue == null)
                return;
            using (System.Drawing.Brush b = new System.Drawing.SolidBrush((Color)EditValue))
            {
                // Bounds is in the parent's coordinates, so the swatch lines up with the control
                // only when the editor sits at the parent's origin.
                Rectangle rect = this.Bounds;
                rect.Inflate(-4, -4);
                e.Graphics.FillRectangle(b, rect);
                e.Graphics.DrawRectangle(Pens.Black, rect);
            }
        }

        /// <summary>
        /// Identifies the editor type handled.
        /// </summary>
        public override string EditorTypeName { get { return "ButtonColorPickEdit"; } }

        /// <summary>
        /// Returns a reference to the repository item.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemButtonColorPickEdit Properties { get { return base.Properties as RepositoryItemButtonColorPickEdit; } }
    }
    
    /// <summary>
    /// Colorpickbutton painter
    /// </summary>
    class ButtonColorPickEditPainter : DevExpress.XtraEditors.Drawing.ButtonEditPainter
    {
        /// <summary>
        /// Colorpickbutton does not draw any text
        /// </summary>
        /// <param name="info"></param>
        protected override void DrawText(DevExpress.XtraEditors.Drawing.ControlGraphicsInfoArgs info)
        {
            DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo viewInfo = info.ViewInfo as DevExpress.XtraEditors.ViewInfo.ButtonEditViewInfo;
            if (viewInfo == null)
                return;
            System.Drawing.Color colorToUse = System.Drawing.Color.White;
            // A value that is not a Color is drawn as white rather than throwing.
            if (viewInfo.EditValue is System.Drawing.Color c)
                colorToUse = c;
            Rectangle rect = info.ViewInfo.ContentRect;
            // The swatch is inset 4 pixels on every side; for example, a 100×20 content rectangle
            // becomes 92×12.
            rect.Inflate(-4, -4);
            using (System.Drawing.Brush b = new System.Drawing.SolidBrush(colorToUse))
            {
                info.Graphics.FillRectangle(b, rect);
                info.Graphics.DrawRectangle(Pens.Black, rect);
            }
        }
    }
}
