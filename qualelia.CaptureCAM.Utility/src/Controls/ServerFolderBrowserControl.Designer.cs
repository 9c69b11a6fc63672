namespace qualelia.CaptureCAM.Utility.Controls
{
    partial class ServerFolderBrowserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Visual Studio Designer Code

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerFolderBrowserControl));
            DevExpress.XtraLayout.ColumnDefinition columnDefinition1 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition2 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition1 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition2 = new DevExpress.XtraLayout.RowDefinition();
            this.lblCaption = new DevExpress.XtraEditors.LabelControl();
            this.layout = new DevExpress.XtraLayout.LayoutControl();
            this.panelinput = new DevExpress.XtraEditors.PanelControl();
            this.lblErrorMsg = new DevExpress.XtraEditors.LabelControl();
            this.icProgress = new DevExpress.Utils.ImageCollection();
            this.layoutGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutItemFeedback = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemLookUp = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemCaption = new DevExpress.XtraLayout.LayoutControlItem();
            this.icTreeList = new DevExpress.Utils.ImageCollection();
            ((System.ComponentModel.ISupportInitialize)(this.layout)).BeginInit();
            this.layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelinput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.icProgress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemFeedback)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemLookUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemCaption)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.icTreeList)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.AllowHtmlString = true;
            resources.ApplyResources(this.lblCaption, "lblCaption");
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.StyleController = this.layout;
            // 
            // layout
            // 
            this.layout.AllowCustomization = false;
            this.layout.Controls.Add(this.lblCaption);
            this.layout.Controls.Add(this.panelinput);
            this.layout.Controls.Add(this.lblErrorMsg);
            resources.ApplyResources(this.layout, "layout");
            this.layout.Images = this.icProgress;
            this.layout.Name = "layout";
            this.layout.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(306, 121, 250, 350);
            this.layout.Root = this.layoutGroup;
            // 
            // panelinput
            // 
            this.panelinput.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelinput, "panelinput");
            this.panelinput.Name = "panelinput";
            // 
            // lblErrorMsg
            // 
            this.lblErrorMsg.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblErrorMsg.Appearance.ForeColor")));
            this.lblErrorMsg.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblErrorMsg, "lblErrorMsg");
            this.lblErrorMsg.Name = "lblErrorMsg";
            this.lblErrorMsg.StyleController = this.layout;
            // 
            // icProgress
            // 
            this.icProgress.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("icProgress.ImageStream")));
            // 
            // layoutGroup
            // 
            this.layoutGroup.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutGroup.GroupBordersVisible = false;
            this.layoutGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutItemFeedback,
            this.layoutItemLookUp,
            this.layoutItemCaption});
            this.layoutGroup.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutGroup.Location = new System.Drawing.Point(0, 0);
            this.layoutGroup.Name = "Root";
            columnDefinition1.SizeType = System.Windows.Forms.SizeType.AutoSize;
            columnDefinition1.Width = 166D;
            columnDefinition2.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition2.Width = 100D;
            this.layoutGroup.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition1,
            columnDefinition2});
            rowDefinition1.Height = 100D;
            rowDefinition1.SizeType = System.Windows.Forms.SizeType.Percent;
            rowDefinition2.Height = 17D;
            rowDefinition2.SizeType = System.Windows.Forms.SizeType.AutoSize;
            this.layoutGroup.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition1,
            rowDefinition2});
            this.layoutGroup.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutGroup.Size = new System.Drawing.Size(625, 43);
            this.layoutGroup.TextVisible = false;
            // 
            // layoutItemFeedback
            // 
            this.layoutItemFeedback.Control = this.lblErrorMsg;
            this.layoutItemFeedback.Location = new System.Drawing.Point(166, 26);
            this.layoutItemFeedback.Name = "layoutItemFeedback";
            this.layoutItemFeedback.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutItemFeedback.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutItemFeedback.Size = new System.Drawing.Size(459, 17);
            resources.ApplyResources(this.layoutItemFeedback, "layoutItemFeedback");
            this.layoutItemFeedback.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemFeedback.TextVisible = false;
            this.layoutItemFeedback.TrimClientAreaToControl = false;
            // 
            // layoutItemLookUp
            // 
            this.layoutItemLookUp.Control = this.panelinput;
            this.layoutItemLookUp.Location = new System.Drawing.Point(166, 0);
            this.layoutItemLookUp.Name = "layoutItemLookUp";
            this.layoutItemLookUp.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutItemLookUp.Size = new System.Drawing.Size(459, 26);
            this.layoutItemLookUp.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemLookUp.TextVisible = false;
            // 
            // layoutItemCaption
            // 
            this.layoutItemCaption.Control = this.lblCaption;
            this.layoutItemCaption.Location = new System.Drawing.Point(0, 0);
            this.layoutItemCaption.Name = "layoutItemCaption";
            this.layoutItemCaption.Padding = new DevExpress.XtraLayout.Utils.Padding(2, 2, 5, 2);
            this.layoutItemCaption.Size = new System.Drawing.Size(166, 26);
            this.layoutItemCaption.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemCaption.TextVisible = false;
            // 
            // icTreeList
            // 
            this.icTreeList.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("icTreeList.ImageStream")));
            this.icTreeList.Images.SetKeyName(0, "drive.bmp");
            this.icTreeList.Images.SetKeyName(1, "file.bmp");
            this.icTreeList.Images.SetKeyName(2, "folder.bmp");
            this.icTreeList.Images.SetKeyName(3, "openfolder.bmp");
            // 
            // ServerFolderBrowserControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layout);
            this.Name = "ServerFolderBrowserControl";
            ((System.ComponentModel.ISupportInitialize)(this.layout)).EndInit();
            this.layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelinput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.icProgress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemFeedback)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemLookUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemCaption)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.icTreeList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        
        #region UI Fields

        private DevExpress.XtraEditors.PopupContainerEdit folderLookup;
        private DevExpress.XtraEditors.PopupContainerControl folderLookupContainer;
        private DevExpress.XtraTreeList.TreeList serverFolderTreeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colLocation;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colPath;
        private DevExpress.XtraEditors.LabelControl lblCaption;
        private DevExpress.XtraLayout.LayoutControl layout;
        private DevExpress.XtraLayout.LayoutControlGroup layoutGroup;
        private DevExpress.Utils.ImageCollection icTreeList;
        private System.Windows.Forms.TextBox txtFolder;
        private DevExpress.XtraEditors.LabelControl lblErrorMsg;
        private DevExpress.Utils.ImageCollection icProgress;
        private System.Windows.Forms.Timer tmrProgress;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemFeedback;
        private DevExpress.XtraEditors.PanelControl panelinput;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemLookUp;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemCaption;
        private System.Windows.Forms.Timer tmrInput;
        #endregion
    }
}
