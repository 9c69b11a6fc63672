namespace qualelia.View.Utility
{
    partial class UserInteractionControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserInteractionControl));
            this.ckAllowChangeSignals = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // ckAllowChangeSignals
            // 
            resources.ApplyResources(this.ckAllowChangeSignals, "ckAllowChangeSignals");
            this.ckAllowChangeSignals.Name = "ckAllowChangeSignals";
            this.toolTip1.SetToolTip(this.ckAllowChangeSignals, resources.GetString("ckAllowChangeSignals.ToolTip"));
            this.ckAllowChangeSignals.UseVisualStyleBackColor = true;
            // 
            // UserInteractionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ckAllowChangeSignals);
            this.Name = "UserInteractionControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox ckAllowChangeSignals;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
