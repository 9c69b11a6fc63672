/*
 * Decides which dragged channel ids a view can accept, and runs a drag-and-drop loop that lets
 * security or critical exceptions through while swallowing the others. Ids come either from a
 * ChannelDragObject stored under its full type name or from the single id the host extracts from
 * the data object. The type-filtered overloads then classify each id through the host's
 * IChannelIdParser service. The drag itself calls non-public Windows Forms members, which are
 * found by reflection on first use and cached in static fields.
 */
using qualelia.Client.Data;
using qualelia.Client.View;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace qualelia.View.Utility{
    public static class DragDropHelper{
        static Type dropSourceType;      
        static MethodInfo doDragDropMethod;
        private static MethodInfo checkExceptionMethod;

        /// <summary>
        /// Accepts without reading any ids: the ChannelDragObject format alone is enough, and
        /// otherwise the host must extract a non-empty id.
        /// </summary>
        public static bool IsDragObjectSupported(IDataObject dataObject, IViewHost host){
            if (dataObject.GetDataPresent("qualelia.Client.View.ChannelDragObject"))
                return true;
            return !string.IsNullOrEmpty(host.GetChannelIdFromClipboard(dataObject));
        }
        /// <summary>
        /// Returns true if at least one id has an allowed type. Hosts without IViewHost3 or without
        /// a parser cannot classify ids, so any non-empty drag is accepted. When a parser exists,
        /// an empty allowedChannelTypes rejects everything.
        /// </summary>
        public static bool IsDragObjectSupported(IDataObject dataObject, IViewHost host, params ChannelType[] allowedChannelTypes){
            string[] ids = GetIds(dataObject, host);
            if (ids.Length == 0)
                return false;
            var host3 = host as IViewHost3;
            if (host3 == null)//old host
                return true;
            var parser = host3.GetService(typeof(IChannelIdParser)) as IChannelIdParser;
            if (parser == null)//old host
                return true;
            for (int i = 0; i < ids.Length; i++){
                ChannelType type = parser.GetChannelType(ids[i]);
                for (int j = 0; j < allowedChannelTypes.Length; j++){
                    if (type == allowedChannelTypes[j])
                        return true;
                }
            }
            return false;
        }
        public static string[] GetIds(IDataObject dataObject, IViewHost host){
            if (dataObject == null)
                return Array.Empty<string>();
            if (dataObject.GetData("qualelia.Client.View.ChannelDragObject") is ChannelDragObject drag)
                return drag.Ids;
            string id = host.GetChannelIdFromClipboard(dataObject);
            if (string.IsNullOrEmpty(id))
                return Array.Empty<string>();
            return new[]{id};
        }
        /// <summary>
        /// Unlike the matching IsDragObjectSupported overload, an old host or a missing parser
        /// yields an empty result here rather than every id. For such hosts the check and the fetch
        /// can therefore disagree.
        /// </summary>
        public static string[] GetIds(IDataObject dataObject, IViewHost host, params ChannelType[] allowedChannelTypes){
            if (allowedChannelTypes == null || allowedChannelTypes.Length == 0)
                return Array.Empty<string>();
            var host3 = host as IViewHost3;
            if (host3 == null)
                return Array.Empty<string>();
            var parser = host3.GetService(typeof(IChannelIdParser)) as IChannelIdParser;
            if (parser == null)
                return Array.Empty<string>();
            string[] ids = GetIds(dataObject, host);
            if (ids.Length == 0)
                return Array.Empty<string>();
            var res = new System.Collections.Generic.List<string>();
            foreach (var id in ids){
                var type = parser.GetChannelType(id);
                // The order of the dragged ids is kept, and ids of other types are dropped.
                if (allowedChannelTypes.Contains(type))
                    res.Add(id);
            }
            return res.ToArray();
        }
        /// <summary>
        /// Runs the drag through the internal native call resolved by InitializeTypes and returns
        /// the effect that call wrote into arrDragEffect.
        /// </summary>
        public static DragDropEffects DoDragDropWithExceptions(Control src, object data, DragDropEffects allowedEffects) {
            // Types are resolved lazily on the first drag and reused after that.
            if (dropSourceType == null) {
                InitializeTypes();
            }
            int[] arrDragEffect = new int[1];
            //first of all, we potentially need a new "dropSource"
            //we have to construct a new one for every call
            object dropSource = Activator.CreateInstance(dropSourceType, src);
            //the data which has been passed to the method has to be cleaned up
            //in case it has been altered.
            System.Runtime.InteropServices.ComTypes.IDataObject comData;
            if (data is System.Runtime.InteropServices.ComTypes.IDataObject iDataObject) {
                //data is already in comTypes format, good.
                comData = iDataObject;
            }
            else if (data is System.Runtime.InteropServices.ComTypes.IDataObject) {
                //data supports comTypes, but we want a .NET dataObject, so set it.
                comData = new DataObject((System.Runtime.InteropServices.ComTypes.IDataObject)data);
            }
            else {
                //data is raw, set is as such.
                DataObject dataObje = new DataObject();
                dataObje.SetData(data);
                comData = dataObje;
            }
            //now that we are sure about the types, do the actual dragDrop.
            try {
                int num = (int)doDragDropMethod.Invoke(null, new object[] {
                    comData,
                    dropSource,
                    (int)allowedEffects,
                    arrDragEffect
                });
                //check whether there was an HResult returned..
                if (num < 0)
                    Marshal.ThrowExceptionForHR(num);
            }
            catch (Exception ex) {
                //we are not allowd to throw the "postprocess dragleave exceptions"
                //so skip them.
                if ((bool)checkExceptionMethod.Invoke(null, new object[] { ex })) {
                    // Only exceptions the framework classifies as security or critical propagate.
                    // Others, including one raised above from a negative HRESULT, are swallowed
                    // and the method still returns.
                    throw;
                }
            }
            // The native call fills this one-element buffer; if it never wrote to it, the element
            // is still 0, which is DragDropEffects.None.
            return (DragDropEffects)arrDragEffect[0];
        }
        
        /// <summary>
        /// Looks the three members up by name in the Windows Forms assembly. The method lookups use
        /// ?. so a missing type leaves the field null rather than throwing here.
        /// </summary>
        private static void InitializeTypes(){
            Assembly asm = typeof(Control).Assembly;
            dropSourceType = asm.GetType("System.Windows.Forms.DropSource");
            doDragDropMethod = asm.GetType("System.Windows.Forms.SafeNativeMethods")?.GetMethod("DoDragDrop", BindingFlags.Static | BindingFlags.Public);
            checkExceptionMethod = asm.GetType("System.Windows.Forms.ClientUtils")?.GetMethod("IsSecurityOrCriticalException", BindingFlags.Static | BindingFlags.Public);
        }
    }
}
