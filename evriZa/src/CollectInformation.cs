using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ionic.Zip;

namespace qualelia.evriZa
{
    /// <summary>
    /// Builds the support zip. Each phase has an archive folder; files, folders and streams are
    /// added to it and written by Save. Missing files and folders are skipped. Close called from
    /// another thread while the collecting thread still works only asks it to stop: the
    /// collecting thread then saves what it has and closes.
    /// </summary>
    internal class CollectInformation
    {
        public event Action<object, CollectStatus> OnCollectStatusUpdate;
        public event Action<object, CollectStatus> OnCollectDone;
        public event Action<object, CollectOverview> OnOverview;

        private readonly string zipPath;
        private ZipFile zip;
        private readonly Dictionary<int, string> phaseFolders = new Dictionary<int, string>();
        private Thread owner;
        private volatile bool saving, cancelSave, closeRequested, closed;
        private bool openFileRequested = true;

        public int SegmentCount { get; private set; }

        public CollectInformation(string zipPath, bool multiVolume, int maxSegmentSize)
        {
            this.zipPath = zipPath;
            zip = new ZipFile();
            zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
            if (multiVolume && maxSegmentSize > 0)
                zip.MaxOutputSegmentSize = maxSegmentSize;
            zip.SaveProgress += (s, e) => { if (cancelSave) e.Cancel = true; };
        }

        public void CreatePhase(int phase, string title, string folder)
        {
            if (owner == null)
            {
                owner = Thread.CurrentThread;
                OnOverview?.Invoke(this, new CollectOverview());
            }
            phaseFolders[phase] = folder ?? string.Empty;
        }

        public void AddStream(int phase, string entryName, Stream stream)
        {
            if (closed || stream == null)
                return;
            if (stream.CanSeek)
                stream.Seek(0, SeekOrigin.Begin);
            zip.AddEntry(UniqueName(Combine(PhaseFolder(phase), entryName)), stream);
            Report(Properties.Resources.CompressingStream, entryName);
        }

        public void AddFile(int phase, string subFolder, string path)
        {
            path = LocalPath(path);
            if (closed || !File.Exists(path))
                return;
            string folder = Combine(PhaseFolder(phase), subFolder);
            AddSource(UniqueName(Combine(folder, Path.GetFileName(path))), path);
            Report(Properties.Resources.CompressingFile, path);
        }

        public void AddDirectory(int phase, string dir)
        {
            dir = LocalPath(dir);
            if (closed || !Directory.Exists(dir))
                return;
            string folder = UniqueName(Combine(PhaseFolder(phase), new DirectoryInfo(dir).Name));
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                string rel = Path.GetDirectoryName(file).Substring(dir.TrimEnd(Path.DirectorySeparatorChar).Length);
                string name = UniqueName(Combine(Combine(folder, rel.Trim(Path.DirectorySeparatorChar)), Path.GetFileName(file)));
                AddSource(name, file);
            }
            Report(Properties.Resources.CompressingDirectory, dir);
        }

        public void Save()
        {
            if (closed || closeRequested && Thread.CurrentThread != owner)
                return;
            try
            {
                saving = true;
                zip.Save(zipPath);
                SegmentCount = zip.NumberOfSegmentsForMostRecentSave;
            }
            catch (Exception)
            {
                Report(Properties.Resources.CompressingFileError, zipPath);
            }
            finally
            {
                saving = false;
            }
        }

        /// <summary>
        /// The first call decides whether the finished file is shown.
        /// </summary>
        public void Close(bool openFile)
        {
            lock (phaseFolders)
            {
                if (closed)
                    return;
                if (!closeRequested)
                    openFileRequested = openFile;
                closeRequested = true;
                if (owner != null && owner.IsAlive && Thread.CurrentThread != owner)
                {
                    // the collecting thread stops at its next abort check, saves and closes
                    if (saving)
                        cancelSave = true;
                    return;
                }
                closed = true;
                zip.Dispose();
            }
            OnCollectDone?.Invoke(this, new CollectStatus { StatusString = Properties.Resources.CollectingSupportInfoDone, OpenFile = openFileRequested });
        }

        /// <summary>
        /// The file is read when the archive is saved; files still written by others are shared.
        /// </summary>
        private void AddSource(string entryName, string path)
        {
            zip.AddEntry(entryName, (n, s) => { using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) fs.CopyTo(s); })
                .LastModified = File.GetLastWriteTime(path);
        }

        private string PhaseFolder(int phase)
        {
            string folder;
            return phaseFolders.TryGetValue(phase, out folder) ? folder : string.Empty;
        }

        private static string Combine(string folder, string name)
        {
            return string.IsNullOrEmpty(folder) ? name ?? string.Empty : string.IsNullOrEmpty(name) ? folder : folder + "/" + name;
        }

        /// <summary>
        /// Paths are written with backslashes throughout; on other platforms they are turned into
        /// the local separator.
        /// </summary>
        private static string LocalPath(string path)
        {
            return path == null ? string.Empty : path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Two sources may land on the same archive name (e.g. two "Log" folders of one phase):
        /// the later one gets a number appended to its top folder or name.
        /// </summary>
        private string UniqueName(string name)
        {
            name = name.Replace('\\', '/');
            string result = name;
            for (int i = 2; zip.ContainsEntry(result) || zip.ContainsEntry(result + "/") || StartsAnEntry(result); i++)
                result = name + "_" + i;
            return result;
        }

        private bool StartsAnEntry(string folder)
        {
            foreach (string entry in zip.EntryFileNames)
            {
                if (entry.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Once Close was asked for nothing more is reported: the form may already be closed.
        /// </summary>
        private void Report(string format, string arg)
        {
            if (!closeRequested)
                OnCollectStatusUpdate?.Invoke(this, new CollectStatus { StatusString = string.Format(format, arg) });
        }
    }
}
