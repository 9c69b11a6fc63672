/*
 * A text box holding a file path, plus a browse button that fills it from an open-file dialog.
 */
using System;
using System.Windows.Forms;

namespace qualelia.View.Utility.SettingSupport.SettingBinders
{
	public partial class PathControl : UserControl
	{
		public PathControl()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}

		public Path Path
		{
			// Each read wraps the current text in a new Path.
			get => new Path(path.Text);
			set => path.Text = value.Value;
		}

		public string Filter { get; set; }
		public string InitialDirectory { get; set; }

		void browse_Click(object sender, EventArgs e)
		{
			// Only a null InitialDirectory falls back to the user's documents folder; an empty
			// string is passed through unchanged.
			string initialDirectory = InitialDirectory ?? Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			var dlg = new OpenFileDialog()
			{
				Filter = this.Filter,
				InitialDirectory = initialDirectory
			};
			// Cancelling the dialog leaves the text as it was.
			if (dlg.ShowDialog() == DialogResult.OK)
				path.Text = dlg.FileName;
		}
	}
}
