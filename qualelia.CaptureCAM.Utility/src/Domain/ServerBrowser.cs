using System.Collections.Generic;
using qualelia.CaptureCAM.Utility.Controls;

namespace qualelia.CaptureCAM.Utility.Domain
{
    /// <summary>
    /// Lists the roots, folders and files of a server; the caller of ServerFolderBrowserControl
    /// implements it.
    /// </summary>
    public interface IServerBrowser
    {
        void LoadRootsAsync(LoadRootsCallback callback);
        List<ServerBrowseItem> LoadSubFolders(string path);
        void GetFilesInFolderAsync(string path, string filter, LoadFilesCallback callback);
    }

    public delegate void LoadRootsCallback(ServerRoots roots);

    public delegate void LoadFilesCallback(string filter, List<ServerFileInfo> files);

    public enum ServerBrowseItemType
    {
        Drive,
        Folder
    }

    /// <summary>
    /// One file in a server folder listing.
    /// </summary>
    public class ServerFileInfo
    {
    }
}
