using System;
using System.Windows.Forms;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// The WinForms folder dialog with the description usable as the dialog title.
    /// </summary>
    public class FolderBrowserDialogEx : IDisposable
    {
        /// <summary>
        /// Owned by this wrapper and released in Dispose.
        /// </summary>
        private readonly FolderBrowserDialog dialog = new FolderBrowserDialog();

        public string Description
        {
            get { return dialog.Description; }
            set { dialog.Description = value; }
        }

        public bool UseDescriptionForTitle { get; set; }

        public string SelectedPath
        {
            get { return dialog.SelectedPath; }
            set { dialog.SelectedPath = value; }
        }

        /// <summary>
        /// The result comes straight from the wrapped dialog.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            return dialog.ShowDialog(owner);
        }

        public void Dispose()
        {
            dialog.Dispose();
        }
    }
}
