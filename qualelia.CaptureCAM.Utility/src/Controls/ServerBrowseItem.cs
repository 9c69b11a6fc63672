/*
 * Represents one server folder or item as a node that loads its subfolders once and caches file
 * listings per filter. GetFiles answers from the cache when a listing for the same filter exists;
 * otherwise it starts an asynchronous load through the browser, whose callback first stores the
 * result via OnFilesLoaded and then forwards it to the caller. fileLock guards the Files cache
 * between GetFiles and the load callback. Items compare by Path, ignoring case.
 */
using System;
using System.Collections.Generic;
using qualelia.CaptureCAM.Utility.Domain;

namespace qualelia.CaptureCAM.Utility.Controls
{
    public class ServerBrowseItem : IComparable<string>, IComparable<ServerBrowseItem>
    {

        public ServerBrowseItemType Type { get; private set; }
        public string Name { get; private set; }
        public string Path { get; private set; }
        public List<ServerBrowseItem> SubFolders { get; private set; }
        public List<ServerFileBrowseItems> Files { get; private set; }
        private object fileLock = new object();

		public override string ToString()
		{
			return Path;
		}

		public ServerBrowseItem(ServerBrowseItemType type, string name, string path)
        {
            Type = type;
            Name = name;
            Path = path;
        }

        public bool LoadSubfolders(IServerBrowser browser)
        {
            // Returns false without a browser or once subfolders are loaded; a null result or a
            // failure leaves SubFolders null so a later call tries again.
            if (browser == null || SubFolders != null)
                return false;

            try
            {
                SubFolders = browser.LoadSubFolders(Path);
                return true;
            }
            catch (Exception e)
            {
                Logging.HandleSilent(e, "ServerBrowseItem LoadSubfolders");
                SubFolders = null;
                return false;
            }
            
        }

        public int CompareTo(string other)
        {
            var o = (other ?? string.Empty).Trim();
            if (string.IsNullOrEmpty(o) && string.IsNullOrEmpty(Path))
                return 0;
            // Only one side empty always gives 1, whichever side it is; for example Path "a"
            // against null, or an empty Path against "a", both give 1.
            if (string.IsNullOrEmpty(o) || string.IsNullOrEmpty(Path))
                return 1;

            return string.Compare(Path, o, StringComparison.OrdinalIgnoreCase);
        }

        public int CompareTo(ServerBrowseItem other)
        {
            if (other == null)
                return 1;

            return CompareTo(other.Path);
        }



        public LoadFilesWatch GetFiles(IServerBrowser browser, string filter, LoadFilesCallback callback)
        {
            if (filter == null)
                filter = string.Empty;
            lock (fileLock)
            {
                if (Files != null)
                {
                    // Filters match ignoring case, so "*.TXT" finds a listing cached for "*.txt";
                    // a null filter was already turned into empty text.
                    var found = Files.Find((ServerFileBrowseItems flt) => string.Compare(flt.Filter, filter, StringComparison.OrdinalIgnoreCase) == 0);
                    if (found != null)
                        return new LoadFilesWatch(found.FileInfoes);
                }
            }
            // With no cached listing and no browser there is nothing to return.
            if (browser == null)
                return null;
            LoadFilesCallback realCallback = (flt, res) =>
            {
                OnFilesLoaded(flt, res);
                var cb = callback;
                if (cb != null)
                    cb(flt, res);
            };
            browser.GetFilesInFolderAsync(Path, filter, realCallback);
            return new LoadFilesWatch(realCallback);
        }

        private void OnFilesLoaded(string filter, List<ServerFileInfo> infoes)
        {
            lock (fileLock)
            {
                if (Files == null)
                    Files = new List<ServerFileBrowseItems>();

                Files.Add(new ServerFileBrowseItems() { Path = Path, Filter = filter, FileInfoes = infoes });
            }
        }
    }

    public class ServerFileBrowseItems
    {
        public string Path { get; set; }
        public string Filter { get; set; }
        public List<ServerFileInfo> FileInfoes { get; set; }
    }
}
