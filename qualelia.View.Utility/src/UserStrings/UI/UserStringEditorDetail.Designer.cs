namespace qualelia.View.Utility.UserStrings.UI
{
    partial class UserStringEditorDetail
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserStringEditorDetail));
            this.label1 = new System.Windows.Forms.Label();
            this.cbKeys = new System.Windows.Forms.ComboBox();
            this.gridTranslations = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.language = new DevExpress.XtraGrid.Columns.GridColumn();
            this.text = new DevExpress.XtraGrid.Columns.GridColumn();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.btUseStaticText = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridTranslations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbKeys
            // 
            resources.ApplyResources(this.cbKeys, "cbKeys");
            this.cbKeys.FormattingEnabled = true;
            this.cbKeys.Name = "cbKeys";
            this.cbKeys.SelectedIndexChanged += new System.EventHandler(this.cbKeys_SelectedIndexChanged);
            // 
            // gridTranslations
            // 
            resources.ApplyResources(this.gridTranslations, "gridTranslations");
            this.gridTranslations.MainView = this.gridView1;
            this.gridTranslations.Name = "gridTranslations";
            this.gridTranslations.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.language,
            this.text});
            this.gridView1.GridControl = this.gridTranslations;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // language
            // 
            resources.ApplyResources(this.language, "language");
            this.language.FieldName = "CultureDisplayName";
            this.language.Name = "language";
            this.language.OptionsColumn.AllowEdit = false;
            // 
            // text
            // 
            resources.ApplyResources(this.text, "text");
            this.text.FieldName = "Text";
            this.text.Name = "text";
            // 
            // btOK
            // 
            resources.ApplyResources(this.btOK, "btOK");
            this.btOK.Name = "btOK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            resources.ApplyResources(this.btCancel, "btCancel");
            this.btCancel.Name = "btCancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btUseStaticText
            // 
            resources.ApplyResources(this.btUseStaticText, "btUseStaticText");
            this.btUseStaticText.Name = "btUseStaticText";
            this.btUseStaticText.UseVisualStyleBackColor = true;
            this.btUseStaticText.Click += new System.EventHandler(this.btUseStaticText_Click);
            // 
            // UserStringEditorDetail
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btUseStaticText);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.gridTranslations);
            this.Controls.Add(this.cbKeys);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserStringEditorDetail";
            ((System.ComponentModel.ISupportInitialize)(this.gridTranslations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbKeys;
        private DevExpress.XtraGrid.GridControl gridTranslations;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;
        private DevExpress.XtraGrid.Columns.GridColumn language;
        private DevExpress.XtraGrid.Columns.GridColumn text;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private System.Windows.Forms.Button btUseStaticText;
    }
}
