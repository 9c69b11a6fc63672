using System;
using System.IO;
using System.Linq;

namespace qualelia.Utility
{
    public static class FileBackup
    {
        /// <summary>
        /// Moves file (when it exists) into dir as "prefix_yyyyMMdd_HHmmss.ext", then deletes the
        /// backups beyond the newest maxCount and those older than maxAgeDays.
        /// </summary>
        public static void Backup(string file, string dir, string prefix, int maxCount, int maxAgeDays)
        {
            if (!File.Exists(file))
                return;
            Directory.CreateDirectory(dir);
            string ext = Path.GetExtension(file);
            File.Move(file, Path.Combine(dir, string.Format("{0}_{1:yyyyMMdd_HHmmss}{2}", prefix, DateTime.Now, ext)));

            var backups = new DirectoryInfo(dir).GetFiles(prefix + "_*" + ext).OrderByDescending(f => f.Name).ToList();
            foreach (var old in backups.Where((f, i) => i >= maxCount || f.LastWriteTime < DateTime.Now.AddDays(-maxAgeDays)))
                old.Delete();
        }
    }
}
