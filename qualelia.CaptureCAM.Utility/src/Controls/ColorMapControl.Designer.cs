namespace qualelia.CaptureCAM.Utility.Controls
{
    partial class ColorMapControl
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorMapControl));
            this.layout = new DevExpress.XtraLayout.LayoutControl();
            this.btLoad = new DevExpress.XtraEditors.SimpleButton();
            this.icButtons = new DevExpress.Utils.ImageCollection(this.components);
            this.btSave = new DevExpress.XtraEditors.SimpleButton();
            this.ckEqualDistance = new DevExpress.XtraEditors.CheckEdit();
            this.btDownBottom = new DevExpress.XtraEditors.SimpleButton();
            this.icUpDown = new DevExpress.Utils.ImageCollection(this.components);
            this.btDown = new DevExpress.XtraEditors.SimpleButton();
            this.btUp = new DevExpress.XtraEditors.SimpleButton();
            this.btUpTop = new DevExpress.XtraEditors.SimpleButton();
            this.grid = new DevExpress.XtraGrid.GridControl();
            this.gridview = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colColor = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repColorPicker = new DevExpress.XtraEditors.Repository.RepositoryItemColorPickEdit();
            this.ckUseInter = new DevExpress.XtraEditors.CheckEdit();
            this.btUndo = new DevExpress.XtraEditors.SimpleButton();
            this.btDelete = new DevExpress.XtraEditors.SimpleButton();
            this.btAdd = new DevExpress.XtraEditors.SimpleButton();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.simpleSeparator1 = new DevExpress.XtraLayout.SimpleSeparator();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemEdit = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemIntermediateColors = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)(this.layout)).BeginInit();
            this.layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.icButtons)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckEqualDistance.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.icUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repColorPicker)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckUseInter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparator1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemIntermediateColors)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            this.SuspendLayout();
            // 
            // layout
            // 
            this.layout.Controls.Add(this.btLoad);
            this.layout.Controls.Add(this.btSave);
            this.layout.Controls.Add(this.ckEqualDistance);
            this.layout.Controls.Add(this.btDownBottom);
            this.layout.Controls.Add(this.btDown);
            this.layout.Controls.Add(this.btUp);
            this.layout.Controls.Add(this.btUpTop);
            this.layout.Controls.Add(this.grid);
            this.layout.Controls.Add(this.ckUseInter);
            this.layout.Controls.Add(this.btUndo);
            this.layout.Controls.Add(this.btDelete);
            this.layout.Controls.Add(this.btAdd);
            resources.ApplyResources(this.layout, "layout");
            this.layout.Name = "layout";
            this.layout.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(1098, 145, 250, 350);
            this.layout.Root = this.layoutControlGroup1;
            // 
            // btLoad
            // 
            this.btLoad.ImageIndex = 4;
            this.btLoad.ImageList = this.icButtons;
            resources.ApplyResources(this.btLoad, "btLoad");
            this.btLoad.Name = "btLoad";
            this.btLoad.StyleController = this.layout;
            this.btLoad.Click += new System.EventHandler(this.btLoad_Click);
            // 
            // icButtons
            // 
            this.icButtons.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("icButtons.ImageStream")));
            // 
            // btSave
            // 
            this.btSave.ImageIndex = 3;
            this.btSave.ImageList = this.icButtons;
            resources.ApplyResources(this.btSave, "btSave");
            this.btSave.Name = "btSave";
            this.btSave.StyleController = this.layout;
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // ckEqualDistance
            // 
            resources.ApplyResources(this.ckEqualDistance, "ckEqualDistance");
            this.ckEqualDistance.Name = "ckEqualDistance";
            this.ckEqualDistance.Properties.Caption = resources.GetString("ckEqualDistance.Properties.Caption");
            this.ckEqualDistance.StyleController = this.layout;
            this.ckEqualDistance.CheckedChanged += new System.EventHandler(this.ckEqualDistance_CheckedChanged);
            // 
            // btDownBottom
            // 
            this.btDownBottom.AutoWidthInLayoutControl = true;
            this.btDownBottom.ImageIndex = 3;
            this.btDownBottom.ImageList = this.icUpDown;
            resources.ApplyResources(this.btDownBottom, "btDownBottom");
            this.btDownBottom.Name = "btDownBottom";
            this.btDownBottom.StyleController = this.layout;
            this.btDownBottom.Click += new System.EventHandler(this.btDownBottom_Click);
            // 
            // icUpDown
            // 
            this.icUpDown.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("icUpDown.ImageStream")));
            // 
            // btDown
            // 
            this.btDown.AutoWidthInLayoutControl = true;
            this.btDown.ImageIndex = 2;
            this.btDown.ImageList = this.icUpDown;
            resources.ApplyResources(this.btDown, "btDown");
            this.btDown.Name = "btDown";
            this.btDown.StyleController = this.layout;
            this.btDown.Click += new System.EventHandler(this.btDown_Click);
            // 
            // btUp
            // 
            this.btUp.AutoWidthInLayoutControl = true;
            this.btUp.ImageIndex = 1;
            this.btUp.ImageList = this.icUpDown;
            resources.ApplyResources(this.btUp, "btUp");
            this.btUp.Name = "btUp";
            this.btUp.StyleController = this.layout;
            this.btUp.Click += new System.EventHandler(this.btUp_Click);
            // 
            // btUpTop
            // 
            this.btUpTop.AutoWidthInLayoutControl = true;
            this.btUpTop.ImageIndex = 0;
            this.btUpTop.ImageList = this.icUpDown;
            resources.ApplyResources(this.btUpTop, "btUpTop");
            this.btUpTop.Name = "btUpTop";
            this.btUpTop.StyleController = this.layout;
            this.btUpTop.Click += new System.EventHandler(this.btUpTop_Click);
            // 
            // grid
            // 
            resources.ApplyResources(this.grid, "grid");
            this.grid.MainView = this.gridview;
            this.grid.Name = "grid";
            this.grid.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repColorPicker});
            this.grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridview});
            // 
            // gridview
            // 
            this.gridview.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colCode,
            this.colColor});
            this.gridview.GridControl = this.grid;
            this.gridview.Name = "gridview";
            this.gridview.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridview.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridview.OptionsCustomization.AllowFilter = false;
            this.gridview.OptionsCustomization.AllowSort = false;
            this.gridview.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridview.OptionsFilter.AllowFilterEditor = false;
            this.gridview.OptionsFilter.AllowMRUFilterList = false;
            this.gridview.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridview.OptionsView.ShowDetailButtons = false;
            this.gridview.OptionsView.ShowGroupPanel = false;
            this.gridview.OptionsView.ShowIndicator = false;
            this.gridview.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridview_FocusedRowChanged);
            this.gridview.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridview_CellValueChanged);
            // 
            // colCode
            // 
            resources.ApplyResources(this.colCode, "colCode");
            this.colCode.DisplayFormat.FormatString = "{0} °C";
            this.colCode.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.colCode.FieldName = "Code";
            this.colCode.Name = "colCode";
            // 
            // colColor
            // 
            resources.ApplyResources(this.colColor, "colColor");
            this.colColor.ColumnEdit = this.repColorPicker;
            this.colColor.FieldName = "Color";
            this.colColor.Name = "colColor";
            // 
            // repColorPicker
            // 
            resources.ApplyResources(this.repColorPicker, "repColorPicker");
            this.repColorPicker.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repColorPicker.Buttons"))))});
            this.repColorPicker.ColorDialogOptions.AllowTransparency = false;
            this.repColorPicker.ColorDialogOptions.ShowMakeWebSafeButton = false;
            this.repColorPicker.ColorDialogOptions.ShowTabs = DevExpress.XtraEditors.ShowTabs.RGBModel;
            this.repColorPicker.Name = "repColorPicker";
            this.repColorPicker.ShowSystemColors = false;
            this.repColorPicker.ShowWebColors = false;
            this.repColorPicker.ColorChanged += new System.EventHandler(this.repColorPicker_ColorChanged);
            // 
            // ckUseInter
            // 
            resources.ApplyResources(this.ckUseInter, "ckUseInter");
            this.ckUseInter.Name = "ckUseInter";
            this.ckUseInter.Properties.Caption = resources.GetString("ckUseInter.Properties.Caption");
            this.ckUseInter.StyleController = this.layout;
            this.ckUseInter.CheckedChanged += new System.EventHandler(this.ckUseInter_CheckedChanged);
            // 
            // btUndo
            // 
            this.btUndo.AutoWidthInLayoutControl = true;
            this.btUndo.ImageIndex = 2;
            this.btUndo.ImageList = this.icButtons;
            resources.ApplyResources(this.btUndo, "btUndo");
            this.btUndo.Name = "btUndo";
            this.btUndo.StyleController = this.layout;
            this.btUndo.Click += new System.EventHandler(this.btUndo_Click);
            // 
            // btDelete
            // 
            this.btDelete.AutoWidthInLayoutControl = true;
            this.btDelete.ImageIndex = 1;
            this.btDelete.ImageList = this.icButtons;
            resources.ApplyResources(this.btDelete, "btDelete");
            this.btDelete.Name = "btDelete";
            this.btDelete.StyleController = this.layout;
            this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
            // 
            // btAdd
            // 
            this.btAdd.AutoWidthInLayoutControl = true;
            this.btAdd.ImageIndex = 0;
            this.btAdd.ImageList = this.icButtons;
            resources.ApplyResources(this.btAdd, "btAdd");
            this.btAdd.Name = "btAdd";
            this.btAdd.StyleController = this.layout;
            this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem4,
            this.layoutControlItem5,
            this.layoutControlItem6,
            this.layoutControlItem7,
            this.layoutControlItem2,
            this.simpleSeparator1,
            this.layoutControlItem3,
            this.layoutControlItemEdit,
            this.layoutControlItemIntermediateColors,
            this.emptySpaceItem2,
            this.emptySpaceItem1,
            this.layoutControlItem8,
            this.layoutControlItem9,
            this.layoutControlItem10,
            this.emptySpaceItem3});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Size = new System.Drawing.Size(549, 477);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.grid;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.MaxSize = new System.Drawing.Size(229, 0);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(229, 24);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 2, 2, 2);
            this.layoutControlItem1.Size = new System.Drawing.Size(229, 430);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.btUpTop;
            this.layoutControlItem4.Location = new System.Drawing.Point(229, 0);
            this.layoutControlItem4.MaxSize = new System.Drawing.Size(26, 0);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(26, 24);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(26, 24);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.btUp;
            this.layoutControlItem5.Location = new System.Drawing.Point(229, 24);
            this.layoutControlItem5.MinSize = new System.Drawing.Size(20, 24);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(26, 24);
            this.layoutControlItem5.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextVisible = false;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.btDown;
            this.layoutControlItem6.Location = new System.Drawing.Point(229, 48);
            this.layoutControlItem6.MinSize = new System.Drawing.Size(20, 24);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Size = new System.Drawing.Size(26, 24);
            this.layoutControlItem6.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem6.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem6.TextVisible = false;
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.btDownBottom;
            this.layoutControlItem7.Location = new System.Drawing.Point(229, 72);
            this.layoutControlItem7.MinSize = new System.Drawing.Size(20, 24);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Size = new System.Drawing.Size(26, 24);
            this.layoutControlItem7.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem7.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem7.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.btAdd;
            this.layoutControlItem2.Location = new System.Drawing.Point(229, 98);
            this.layoutControlItem2.MinSize = new System.Drawing.Size(20, 24);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(26, 24);
            this.layoutControlItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // simpleSeparator1
            // 
            this.simpleSeparator1.AllowHotTrack = false;
            this.simpleSeparator1.Location = new System.Drawing.Point(229, 96);
            this.simpleSeparator1.Name = "simpleSeparator1";
            this.simpleSeparator1.Size = new System.Drawing.Size(26, 2);
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.btDelete;
            this.layoutControlItem3.Location = new System.Drawing.Point(229, 122);
            this.layoutControlItem3.MinSize = new System.Drawing.Size(20, 24);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(26, 24);
            this.layoutControlItem3.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // layoutControlItemEdit
            // 
            this.layoutControlItemEdit.Control = this.btUndo;
            this.layoutControlItemEdit.Location = new System.Drawing.Point(229, 146);
            this.layoutControlItemEdit.MinSize = new System.Drawing.Size(20, 24);
            this.layoutControlItemEdit.Name = "layoutControlItemEdit";
            this.layoutControlItemEdit.Size = new System.Drawing.Size(26, 24);
            this.layoutControlItemEdit.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItemEdit.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemEdit.TextVisible = false;
            // 
            // layoutControlItemIntermediateColors
            // 
            this.layoutControlItemIntermediateColors.Control = this.ckUseInter;
            this.layoutControlItemIntermediateColors.Location = new System.Drawing.Point(229, 431);
            this.layoutControlItemIntermediateColors.Name = "layoutControlItemIntermediateColors";
            this.layoutControlItemIntermediateColors.Size = new System.Drawing.Size(320, 23);
            this.layoutControlItemIntermediateColors.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemIntermediateColors.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.Location = new System.Drawing.Point(229, 170);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new System.Drawing.Size(320, 261);
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new System.Drawing.Point(255, 0);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(294, 170);
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.ckEqualDistance;
            this.layoutControlItem8.Location = new System.Drawing.Point(0, 454);
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 2, 2, 2);
            this.layoutControlItem8.Size = new System.Drawing.Size(549, 23);
            this.layoutControlItem8.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem8.TextVisible = false;
            // 
            // layoutControlItem9
            // 
            this.layoutControlItem9.Control = this.btSave;
            this.layoutControlItem9.Location = new System.Drawing.Point(177, 430);
            this.layoutControlItem9.MaxSize = new System.Drawing.Size(26, 24);
            this.layoutControlItem9.MinSize = new System.Drawing.Size(26, 24);
            this.layoutControlItem9.Name = "layoutControlItem9";
            this.layoutControlItem9.Size = new System.Drawing.Size(26, 24);
            this.layoutControlItem9.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem9.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem9.TextVisible = false;
            // 
            // layoutControlItem10
            // 
            this.layoutControlItem10.Control = this.btLoad;
            this.layoutControlItem10.Location = new System.Drawing.Point(203, 430);
            this.layoutControlItem10.MaxSize = new System.Drawing.Size(26, 24);
            this.layoutControlItem10.MinSize = new System.Drawing.Size(26, 24);
            this.layoutControlItem10.Name = "layoutControlItem10";
            this.layoutControlItem10.Size = new System.Drawing.Size(26, 24);
            this.layoutControlItem10.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem10.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem10.TextVisible = false;
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.AllowHotTrack = false;
            this.emptySpaceItem3.Location = new System.Drawing.Point(0, 430);
            this.emptySpaceItem3.Name = "emptySpaceItem3";
            this.emptySpaceItem3.Size = new System.Drawing.Size(177, 24);
            this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // ColorMapControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layout);
            this.Name = "ColorMapControl";
            ((System.ComponentModel.ISupportInitialize)(this.layout)).EndInit();
            this.layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.icButtons)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckEqualDistance.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.icUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repColorPicker)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckUseInter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.simpleSeparator1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemIntermediateColors)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl layout;
        private DevExpress.XtraEditors.SimpleButton btUndo;
        private DevExpress.XtraEditors.SimpleButton btDelete;
        private DevExpress.XtraEditors.SimpleButton btAdd;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemEdit;
        private DevExpress.XtraEditors.CheckEdit ckUseInter;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemIntermediateColors;
        private DevExpress.XtraGrid.GridControl grid;
        private DevExpress.XtraGrid.Views.Grid.GridView gridview;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraGrid.Columns.GridColumn colCode;
        private DevExpress.XtraGrid.Columns.GridColumn colColor;
        private DevExpress.XtraEditors.Repository.RepositoryItemColorPickEdit repColorPicker;
        private DevExpress.XtraEditors.SimpleButton btUpTop;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.Utils.ImageCollection icUpDown;
        private DevExpress.XtraEditors.SimpleButton btDownBottom;
        private DevExpress.XtraEditors.SimpleButton btDown;
        private DevExpress.XtraEditors.SimpleButton btUp;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.Utils.ImageCollection icButtons;
        private DevExpress.XtraLayout.SimpleSeparator simpleSeparator1;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraEditors.CheckEdit ckEqualDistance;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraEditors.SimpleButton btLoad;
        private DevExpress.XtraEditors.SimpleButton btSave;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
    }
}
