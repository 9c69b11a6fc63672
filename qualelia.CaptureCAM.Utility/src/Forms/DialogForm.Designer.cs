using qualelia.Controls;

namespace qualelia.CaptureCAM.Utility.Forms
{
    partial class DialogForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogForm));
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.ckPersistMessage = new DevExpress.XtraEditors.CheckEdit();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.exceptionDetailsControl = new DevExpress.XtraBars.Navigation.AccordionControl();
            this.DetailsContentContainer = new DevExpress.XtraBars.Navigation.AccordionContentContainer();
            this.detailsContentParent = new DevExpress.XtraEditors.XtraScrollableControl();
            this.lblDetails = new DevExpress.XtraEditors.LabelControl();
            this.DetailsHeader = new DevExpress.XtraBars.Navigation.AccordionControlElement();
            this.DetailsContent = new DevExpress.XtraBars.Navigation.AccordionControlElement();
            this.lblMessage = new DevExpress.XtraEditors.LabelControl();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutItemDetails = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemCancel = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemOk = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpace = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutItemPersistMessage = new DevExpress.XtraLayout.LayoutControlItem();
            this.FormHeader = new FormHeaderControl();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ckPersistMessage.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.exceptionDetailsControl)).BeginInit();
            this.exceptionDetailsControl.SuspendLayout();
            this.DetailsContentContainer.SuspendLayout();
            this.detailsContentParent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemOk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpace)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemPersistMessage)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.StyleController = this.layoutControl1;
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.ckPersistMessage);
            this.layoutControl1.Controls.Add(this.btnOK);
            this.layoutControl1.Controls.Add(this.btnCancel);
            this.layoutControl1.Controls.Add(this.exceptionDetailsControl);
            this.layoutControl1.Controls.Add(this.lblMessage);
            this.layoutControl1.Controls.Add(this.pbImage);
            resources.ApplyResources(this.layoutControl1, "layoutControl1");
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(484, 223, 250, 350);
            this.layoutControl1.Root = this.layoutControlGroup1;
            // 
            // ckPersistMessage
            // 
            this.ckPersistMessage.AutoSizeInLayoutControl = true;
            resources.ApplyResources(this.ckPersistMessage, "ckPersistMessage");
            this.ckPersistMessage.Name = "ckPersistMessage";
            this.ckPersistMessage.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("ckPersistMessage.Properties.Appearance.Font")));
            this.ckPersistMessage.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("ckPersistMessage.Properties.Appearance.ForeColor")));
            this.ckPersistMessage.Properties.Appearance.Options.UseFont = true;
            this.ckPersistMessage.Properties.Appearance.Options.UseForeColor = true;
            this.ckPersistMessage.Properties.Caption = resources.GetString("ckPersistMessage.Properties.Caption");
            this.ckPersistMessage.StyleController = this.layoutControl1;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.StyleController = this.layoutControl1;
            // 
            // exceptionDetailsControl
            // 
            this.exceptionDetailsControl.Appearance.Group.Normal.Options.UseTextOptions = true;
            this.exceptionDetailsControl.Appearance.Group.Normal.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.exceptionDetailsControl.Controls.Add(this.DetailsContentContainer);
            this.exceptionDetailsControl.Elements.AddRange(new DevExpress.XtraBars.Navigation.AccordionControlElement[] {
            this.DetailsHeader});
            resources.ApplyResources(this.exceptionDetailsControl, "exceptionDetailsControl");
            this.exceptionDetailsControl.Name = "exceptionDetailsControl";
            this.exceptionDetailsControl.ScrollBarMode = DevExpress.XtraBars.Navigation.ScrollBarMode.Auto;
            this.exceptionDetailsControl.StyleController = this.layoutControl1;
            this.exceptionDetailsControl.ExpandStateChanged += new DevExpress.XtraBars.Navigation.ExpandStateChangedEventHandler(this.exceptionDetailsControl_ExpandStateChanged);
            // 
            // DetailsContentContainer
            // 
            this.DetailsContentContainer.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("DetailsContentContainer.Appearance.BackColor")));
            this.DetailsContentContainer.Appearance.Options.UseBackColor = true;
            this.DetailsContentContainer.Controls.Add(this.detailsContentParent);
            this.DetailsContentContainer.Name = "DetailsContentContainer";
            resources.ApplyResources(this.DetailsContentContainer, "DetailsContentContainer");
            // 
            // detailsContentParent
            // 
            this.detailsContentParent.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("detailsContentParent.Appearance.BackColor")));
            this.detailsContentParent.Appearance.Options.UseBackColor = true;
            this.detailsContentParent.Controls.Add(this.lblDetails);
            resources.ApplyResources(this.detailsContentParent, "detailsContentParent");
            this.detailsContentParent.FireScrollEventOnMouseWheel = true;
            this.detailsContentParent.Name = "detailsContentParent";
            // 
            // lblDetails
            // 
            this.lblDetails.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDetails.Appearance.Font")));
            this.lblDetails.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblDetails.Appearance.ForeColor")));
            this.lblDetails.Appearance.Options.UseFont = true;
            this.lblDetails.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblDetails, "lblDetails");
            this.lblDetails.Name = "lblDetails";
            // 
            // DetailsHeader
            // 
            this.DetailsHeader.Appearance.Hovered.BackColor = ((System.Drawing.Color)(resources.GetObject("DetailsHeader.Appearance.Hovered.BackColor")));
            this.DetailsHeader.Appearance.Hovered.Options.UseBackColor = true;
            this.DetailsHeader.Appearance.Normal.BackColor = ((System.Drawing.Color)(resources.GetObject("DetailsHeader.Appearance.Normal.BackColor")));
            this.DetailsHeader.Appearance.Normal.Options.UseBackColor = true;
            this.DetailsHeader.Appearance.Pressed.BackColor = ((System.Drawing.Color)(resources.GetObject("DetailsHeader.Appearance.Pressed.BackColor")));
            this.DetailsHeader.Appearance.Pressed.Options.UseBackColor = true;
            this.DetailsHeader.Elements.AddRange(new DevExpress.XtraBars.Navigation.AccordionControlElement[] {
            this.DetailsContent});
            this.DetailsHeader.Expanded = true;
            this.DetailsHeader.Name = "DetailsHeader";
            resources.ApplyResources(this.DetailsHeader, "DetailsHeader");
            // 
            // DetailsContent
            // 
            this.DetailsContent.ContentContainer = this.DetailsContentContainer;
            this.DetailsContent.Expanded = true;
            this.DetailsContent.HeaderVisible = false;
            this.DetailsContent.Name = "DetailsContent";
            this.DetailsContent.Style = DevExpress.XtraBars.Navigation.ElementStyle.Item;
            resources.ApplyResources(this.DetailsContent, "DetailsContent");
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblMessage.Appearance.Font")));
            this.lblMessage.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblMessage.Appearance.ForeColor")));
            this.lblMessage.Appearance.Options.UseFont = true;
            this.lblMessage.Appearance.Options.UseForeColor = true;
            this.lblMessage.Appearance.Options.UseTextOptions = true;
            this.lblMessage.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.lblMessage.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.lblMessage.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.StyleController = this.layoutControl1;
            this.lblMessage.HyperlinkClick += new DevExpress.Utils.HyperlinkClickEventHandler(this.lblMessage_HyperlinkClick);
            // 
            // pbImage
            // 
            resources.ApplyResources(this.pbImage, "pbImage");
            this.pbImage.Name = "pbImage";
            this.pbImage.TabStop = false;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem2,
            this.emptySpaceItem2,
            this.layoutItemDetails,
            this.layoutItemCancel,
            this.layoutItemOk,
            this.emptySpace,
            this.layoutItemPersistMessage});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Size = new System.Drawing.Size(512, 364);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.lblMessage;
            this.layoutControlItem1.Location = new System.Drawing.Point(36, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(456, 37);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.pbImage;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.MaxSize = new System.Drawing.Size(36, 0);
            this.layoutControlItem2.MinSize = new System.Drawing.Size(36, 36);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(36, 36);
            this.layoutControlItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.Location = new System.Drawing.Point(0, 36);
            this.emptySpaceItem2.MinSize = new System.Drawing.Size(1, 1);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new System.Drawing.Size(36, 1);
            this.emptySpaceItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutItemDetails
            // 
            this.layoutItemDetails.Control = this.exceptionDetailsControl;
            this.layoutItemDetails.Location = new System.Drawing.Point(0, 37);
            this.layoutItemDetails.MinSize = new System.Drawing.Size(1, 1);
            this.layoutItemDetails.Name = "layoutItemDetails";
            this.layoutItemDetails.Size = new System.Drawing.Size(492, 283);
            this.layoutItemDetails.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutItemDetails.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemDetails.TextVisible = false;
            // 
            // layoutItemCancel
            // 
            this.layoutItemCancel.Control = this.btnCancel;
            this.layoutItemCancel.Location = new System.Drawing.Point(439, 320);
            this.layoutItemCancel.MinSize = new System.Drawing.Size(1, 1);
            this.layoutItemCancel.Name = "layoutItemCancel";
            this.layoutItemCancel.Size = new System.Drawing.Size(53, 24);
            this.layoutItemCancel.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutItemCancel.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemCancel.TextVisible = false;
            // 
            // layoutItemOk
            // 
            this.layoutItemOk.Control = this.btnOK;
            this.layoutItemOk.Location = new System.Drawing.Point(385, 320);
            this.layoutItemOk.MinSize = new System.Drawing.Size(1, 1);
            this.layoutItemOk.Name = "layoutItemOk";
            this.layoutItemOk.Size = new System.Drawing.Size(54, 24);
            this.layoutItemOk.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutItemOk.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemOk.TextVisible = false;
            // 
            // emptySpace
            // 
            this.emptySpace.AllowHotTrack = false;
            this.emptySpace.Location = new System.Drawing.Point(199, 320);
            this.emptySpace.MinSize = new System.Drawing.Size(104, 24);
            this.emptySpace.Name = "emptySpace";
            this.emptySpace.Size = new System.Drawing.Size(186, 24);
            this.emptySpace.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpace.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutItemPersistMessage
            // 
            this.layoutItemPersistMessage.Control = this.ckPersistMessage;
            this.layoutItemPersistMessage.Location = new System.Drawing.Point(0, 320);
            this.layoutItemPersistMessage.Name = "layoutItemPersistMessage";
            this.layoutItemPersistMessage.Size = new System.Drawing.Size(199, 24);
            this.layoutItemPersistMessage.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemPersistMessage.TextVisible = false;
            // 
            // FormHeader
            // 
            resources.ApplyResources(this.FormHeader, "FormHeader");
            this.FormHeader.Name = "FormHeader";
            // 
            // DialogForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.layoutControl1);
            this.Controls.Add(this.FormHeader);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "DialogForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DialogForm_FormClosed);
            this.Load += new System.EventHandler(this.DialogForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ckPersistMessage.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.exceptionDetailsControl)).EndInit();
            this.exceptionDetailsControl.ResumeLayout(false);
            this.DetailsContentContainer.ResumeLayout(false);
            this.detailsContentParent.ResumeLayout(false);
            this.detailsContentParent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemOk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpace)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemPersistMessage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private FormHeaderControl FormHeader;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.LabelControl lblMessage;
        private DevExpress.XtraBars.Navigation.AccordionControl exceptionDetailsControl;
        private DevExpress.XtraBars.Navigation.AccordionControlElement DetailsHeader;
        private DevExpress.XtraBars.Navigation.AccordionContentContainer DetailsContentContainer;
        private DevExpress.XtraBars.Navigation.AccordionControlElement DetailsContent;
        private DevExpress.XtraEditors.XtraScrollableControl detailsContentParent;
        private DevExpress.XtraEditors.LabelControl lblDetails;
        private System.Windows.Forms.PictureBox pbImage;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemDetails;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemCancel;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemOk;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpace;
        private DevExpress.XtraEditors.CheckEdit ckPersistMessage;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemPersistMessage;
    }
}
