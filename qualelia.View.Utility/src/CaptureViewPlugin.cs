/*
 * Wraps another view plugin and forwards every call to it, swapping in the capture icons wherever
 * the wrapped plugin returns images. Views listed by GetViews are rebuilt with the same type and
 * display name but with the 16- and 24-pixel capture images. Dynamic-properties nodes in returned
 * preferences get the small image. The IViewPlugin2 overloads call the wrapped plugin's own
 * IViewPlugin2 methods when it implements them, and otherwise fall back to the plain IViewPlugin
 * calls without the host.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using qualelia.Client.View;
using System.Collections.Generic;
using System.ComponentModel;

namespace qualelia.View.Utility
{
    public class CaptureViewPlugin : IViewPlugin2
    {
        readonly IViewPlugin originalPlugin;

        /// <summary>
        /// Loaded once when the class is initialised and shared by every wrapper, so the same image
        /// instances are assigned to each replaced entry.
        /// </summary>
        private static readonly Image LargeImage = Icons.Gui.Standard.Images.Capture(24);
        private static readonly Image SmallImage = Icons.Gui.Standard.Images.Capture(16);

        /// <summary>
        /// Changes the preferences object in place rather than copying it, and a null result from
        /// the wrapped plugin passes through untouched. Nodes of any other type keep their own
        /// images.
        /// </summary>
        private static void ReplacePreferences(IViewPreferences originalPreferences)
        {
            if (originalPreferences == null)
                return;

            foreach (IViewPreferencesNode node in originalPreferences.Nodes)
            {
                if (node is DynamicViewPropertiesNode @dyn)
                    @dyn.NodeImage = SmallImage;
            }
        }

        /// <summary>
        /// Builds new ViewInfo objects instead of altering the originals, keeping order and count,
        /// so each input entry yields exactly one output entry.
        /// </summary>
        private static ViewInfo[] ReplaceViewInfos(ViewInfo[] originalViewInfos)
        {
            List<ViewInfo> views = new List<ViewInfo>(originalViewInfos.Length);
            foreach (ViewInfo viewInfo in originalViewInfos)
            {
                ViewInfo view = new ViewInfo(
                    viewInfo.Type, viewInfo.DisplayName,
                    SmallImage, LargeImage); // replaced icons
                views.Add(view);
            }
            return views.ToArray();
        }

        public CaptureViewPlugin(IViewPlugin plugin)
        {
            originalPlugin = plugin;
        }

        public void SetHost(IViewHost host)
        {
            originalPlugin.SetHost(host);
        }

        public ViewInfo[] GetViews()
        {
            return ReplaceViewInfos(originalPlugin.GetViews());
        }

        public IView CreateView(string viewType)
        {
            return originalPlugin.CreateView(viewType);
        }

        public void GetChannels(XmlNode parentNode, System.Collections.Generic.List<string> channels)
        {
            originalPlugin.GetChannels(parentNode, channels);
        }

        public IViewPreferences GetPreferences()
        {
            IViewPreferences result = originalPlugin.GetPreferences();
            
            ReplacePreferences(result);
            
            return result;
        }

        #region IViewPlugin2 Members

        public IView CreateView(string viewType, IViewHost host)
        {
            if (originalPlugin is IViewPlugin2 originalPlugin2)
                return originalPlugin2.CreateView(viewType, host);
            else
                return originalPlugin.CreateView(viewType);
        }

        public IViewPreferences GetPreferences(IViewHost host)
        {
            IViewPreferences result;
            if (originalPlugin is IViewPlugin2 originalPlugin2)
                result = originalPlugin2.GetPreferences(host);
            else
                result = originalPlugin.GetPreferences();

            ReplacePreferences(result);
            
            return result;
        }

        #endregion
    }
}
