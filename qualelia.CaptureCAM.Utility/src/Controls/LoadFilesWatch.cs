/*
 * Carries the result of a file listing either as an already loaded list or as the callback that
 * will deliver it later.
 */
using System.Collections.Generic;
using qualelia.CaptureCAM.Utility.Domain;
namespace qualelia.CaptureCAM.Utility.Controls
{
    public class LoadFilesWatch
    {
        public LoadFilesCallback AsyncFiles { get; set; }
        public List<ServerFileInfo> SyncFiles { get; set; }
        public LoadFilesWatch(List<ServerFileInfo> files)
        {
            SyncFiles = files;
        }
        public LoadFilesWatch(LoadFilesCallback callback)
        {
            AsyncFiles = callback;
        }
    }
}
