namespace qualelia.View.Utility.SettingSupport.SettingBinders
{
	partial class PathControl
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PathControl));
			this.path = new System.Windows.Forms.TextBox();
			this.browse = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// path
			// 
			resources.ApplyResources(this.path, "path");
			this.path.Name = "path";
			// 
			// browse
			// 
			resources.ApplyResources(this.browse, "browse");
			this.browse.Name = "browse";
			this.browse.UseVisualStyleBackColor = true;
			this.browse.Click += new System.EventHandler(this.browse_Click);
			// 
			// PathControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.browse);
			this.Controls.Add(this.path);
			this.Name = "PathControl";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TextBox path;
		private System.Windows.Forms.Button browse;
	}
}
