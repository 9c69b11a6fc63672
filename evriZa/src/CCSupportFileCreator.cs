/*
 * Shows Form1 as a modal dialog from a static entry point and disposes the form once the dialog
 * closes and Create returns.
 */
using System.Windows.Forms;
using System.Management;
using qualelia.HardwareManagement;
using qualelia.CaptureCAM.ManagerMain;
using qualelia.CaptureCAM.Data;
using qualelia.evriZa.CCServiceReference;

namespace qualelia.evriZa
{
    public static class CCSupportFileCreator
    {
        public static void Create()
        {
            using (Form1 f = new Form1())
            {
                f.ShowDialog();
            }
        }
    }
}
