using System;
using System.Collections.Generic;
using System.IO;

namespace qualelia.evriZa
{
    /// <summary>
    /// A source of one support file. Files it writes are listed in generatedFiles and deleted when
    /// the CollectorFactory is disposed.
    /// </summary>
    internal abstract class BaseCollector
    {
        protected string id;
        protected string latestFile = string.Empty;
        protected DateTime dtLatestFile = DateTime.MinValue;
        protected List<string> generatedFiles = new List<string>();

        protected BaseCollector(string id)
        {
            this.id = id;
        }

        public abstract string CollectFile(out bool bSuccess, out string errorMessage);

        internal void DeleteGeneratedFiles()
        {
            foreach (string file in generatedFiles)
            {
                try { File.Delete(file); }
                catch (Exception) { }
            }
            generatedFiles.Clear();
        }
    }
}
