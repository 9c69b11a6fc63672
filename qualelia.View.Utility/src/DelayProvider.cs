/*
 * Forwards data-provider calls to the host's provider and can defer reference removal. Between
 * BeginRemoveReferences and the matching EndRemoveReferences, RemoveReferences only collects ids,
 * and the outermost End passes them all to the host in one call. Begin and End pairs may nest,
 * tracked by a counter. When the host is missing, lacks IViewHost3 or has no data provider, adds
 * return empty arrays, removals do nothing and IsDigital throws.
 */
using qualelia.Client.Data;
using qualelia.Client.View;
using System;
using System.Collections.Generic;

namespace qualelia.View.Utility {
    public class DelayProvider : IDataProvider3 
    {
        readonly IViewHost3 host;

        /// <summary>
        /// Nesting depth of open Begin calls; ids are buffered only while it is above zero.
        /// </summary>
        private int removeRefCounter;
        private readonly List<string> removeIds;

        public DelayProvider(IViewHost host) {
            this.host = host as IViewHost3;
            removeRefCounter = 0;
            removeIds = new List<string>();
        }
        #region IDataProvider Members

        public bool IsDigital(string id) {
            if (host?.DataProvider == null)
                throw new NotSupportedException();
            return host.DataProvider.IsDigital(id);
        }

        public IChannelInfo[] AddReferences(string[] ids) {
            if (host?.DataProvider != null)
                return host.DataProvider.AddReferences(ids);
            return Array.Empty<IChannelInfo>();
        }

        public void BeginRemoveReferences(){
            // Starting a batch while ids are still pending and no batch is open is rejected.
            if (removeRefCounter == 0 && removeIds.Count > 0){
                throw new NotSupportedException();
            }
            removeRefCounter++;
        }

        public void RemoveReferences(string[] ids){
            if (removeRefCounter == 0){
                host?.DataProvider?.RemoveReferences(ids);
                return;
            }
            removeIds.AddRange(ids);
        }

        public void EndRemoveReferences(){
            --removeRefCounter;
            if (removeRefCounter < 0){
                throw new NotSupportedException();
            }
            // Only the outermost End flushes. After Begin, Begin, RemoveReferences(["a"]) and
            // RemoveReferences(["b"]), the first End leaves the counter at 1 and the second sends
            // ["a","b"] together, with duplicates kept. The buffer is cleared even when no
            // provider exists, so those ids are dropped.
            if (removeRefCounter == 0 && removeIds.Count > 0){
                if (host?.DataProvider != null)
                    host.DataProvider.RemoveReferences(removeIds.ToArray());
                removeIds.Clear();
            }
        }

        #endregion
        #region IDataProvider2 Members

        public void AddReferencesEx(string[] ids, out IChannelInfo2[] infos) {
            // The extended calls look the provider up as a host service rather than through
            // host.DataProvider.
            var prov = host?.GetService(typeof(IDataProvider2)) as IDataProvider2;
            if (prov != null)
                prov.AddReferencesEx(ids, out infos);
            else
                infos = Array.Empty<IChannelInfo2>();
        }

        #endregion
        #region IDataProvider3 implementation

        public void AddReferencesEx(string[] ids, out IChannelInfo3[] infos){
            var prov = host?.GetService(typeof(IDataProvider3)) as IDataProvider3;
            if (prov != null)
                prov.AddReferencesEx(ids, out infos);
            else
                infos = Array.Empty<IChannelInfo3>();
        }
        #endregion
    }
}
