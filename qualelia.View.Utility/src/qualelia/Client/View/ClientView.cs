using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using qualelia.Client.Data;

// The host application's view interfaces, as this library calls or implements them. The host
// implements the [host] ones and hands them in (IViewHost3.GetService); the classes here are
// the small types the library creates itself.
namespace qualelia.Client.View
{
    #region host and its services

    public interface IViewHost
    {
        string GetChannelIdFromClipboard(IDataObject dataObject);
    }

    /// <summary>
    /// Each numbered host interface adds members to the one before it.
    /// </summary>
    public interface IViewHost2 : IViewHost
    {
        IChannelTree CreateChannelTree();
    }

    public interface IViewHost3 : IViewHost2
    {
        object GetService(Type serviceType);
        IDataProvider DataProvider { get; }
    }

    public interface IViewHost4 : IViewHost3
    {
        IViewHost ParentHost { get; }
    }

    public interface IHelpService
    {
        void RegisterHelp(Control control, string helpTopic);
    }

    public interface IHostCommand
    {
        void DoCommand(int command, object argument);
    }

    /// <summary>Commands a view hands to the host through IHostCommand.</summary>
    public static class HostCommand
    {
        /// <summary>
        /// Values for the command argument of IHostCommand.DoCommand.
        /// </summary>
        public const int hostCommandPropertiesOpen = 1;
        public const int hostCommandPropertiesClose = 2;
    }

    public interface IExternalViewManager
    {
        IView AddExternalView(string viewType);
        void RemoveExternalViews(IView[] views);
    }

    /// <summary>Translations of user strings: per culture code, a text for each key.</summary>
    public interface IUserStringDictionary
    {
        ISet<string> GetKeys();
        List<string> GetCultureCodes();
        /// <summary>The text of the key in the current UI culture; the key itself when there is none.</summary>
        string GetString(string key);
        string GetString(string cultureCode, string key);
        string FindKeyForString(string text);
        void UpdateString(string cultureCode, string key, string text);
        void RemoveString(string cultureCode, string key);
        void AddCulture(string cultureCode, string fallbackCultureCode);
        void RemoveCulture(string cultureCode);
    }

    public interface ILanguageManager
    {
        IEnumerable<CultureInfo> GetMostCommonCultures();
    }

    #endregion

    #region views

    public interface IView
    {
        Control MainControl { get; }
        string ViewType { get; }
        string ViewName { get; }
        void SaveToXml(XmlTextWriter xmlOut);
        /// <summary>
        /// XmlTextWriter derives from XmlWriter, so a call with an XmlTextWriter picks the first
        /// overload at compile time.
        /// </summary>
        void SaveToXml(XmlWriter xmlOut);
        void LoadFromXml(XmlNode xmlIn);
        void AddChannel(string id);
    }

    public interface IView3 : IView
    {
    }

    /// <summary>Data object of a channel drag: the dragged channel ids.</summary>
    [Serializable]
    public class ChannelDragObject
    {
        public ChannelDragObject(string[] ids)
        {
            // The array is stored as passed, not copied, so later changes by the caller show
            // through.
            Ids = ids;
        }

        public string[] Ids { get; }
    }

    public class ViewInfo
    {
        public ViewInfo(string type, string displayName, Image smallImage, Image largeImage)
        {
            Type = type;
            DisplayName = displayName;
            SmallImage = smallImage;
            LargeImage = largeImage;
        }

        public string Type { get; }
        public string DisplayName { get; }
        public Image SmallImage { get; }
        public Image LargeImage { get; }
    }

    public interface IViewPlugin
    {
        void SetHost(IViewHost host);
        ViewInfo[] GetViews();
        IView CreateView(string viewType);
        void GetChannels(XmlNode parentNode, List<string> channels);
        IViewPreferences GetPreferences();
    }

    public interface IViewPlugin2 : IViewPlugin
    {
        /// <summary>
        /// These overloads take the host per call instead of the one given to SetHost.
        /// </summary>
        IView CreateView(string viewType, IViewHost host);
        IViewPreferences GetPreferences(IViewHost host);
    }

    /// <summary>The host's views; a contained view may itself be a container of views.</summary>
    public interface IViewContainer
    {
        IEnumerable<ContainedView> Views { get; }
    }

    public class ContainedView
    {
        public ContainedView(string id, IView view)
        {
            Id = id;
            View = view;
        }

        public string Id { get; }
        public IView View { get; }

        /// <summary>
        /// Finds the view with the given id in the container, and, when recursive, in the views
        /// that are containers themselves. Null when there is none.
        /// </summary>
        public static ContainedView SearchAllSubViews(string id, bool recursive, IViewContainer container)
        {
            // A null container gives null instead of throwing.
            if (container == null)
                return null;
            foreach (var cv in container.Views)
            {
                // Ids are compared ordinally and case-sensitively. The search is depth first, so a
                // match inside an earlier view's sub-views wins over a later sibling.
                if (cv.Id == id)
                    return cv;
                if (recursive && cv.View is IViewContainer sub)
                {
                    var found = SearchAllSubViews(id, true, sub);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }
    }

    public interface IViewTree
    {
        Control Control { get; }
    }

    public interface IViewTree2 : IViewTree
    {
        bool IndependentCheckboxes { get; set; }
        string[] ViewTypeFilterHide { get; set; }
        bool ShowCheckboxes { get; set; }
        bool MultiSelect { get; set; }
        IEnumerable<string> CheckedViewIds { get; set; }
        event EventHandler CheckedChanged;
    }

    public interface IViewTreeRetriever
    {
        IViewTree CreateViewTree(IViewContainer container);
    }

    #endregion

    #region channel tree

    /// <summary>
    /// Flags combine, for example AnalogChannels | NumericChannels is 3.
    /// </summary>
    [Flags]
    public enum ChannelTreeFilter
    {
        AnalogChannels = 1,
        NumericChannels = 2,
        Text = 4,
        Static = 8,
        Special = 16,
        GuidOnly = 32
    }

    [Flags]
    public enum DataProviderType
    {
        None = 0,
        Online = 1,
        Analysis = 2,
        Server = 4,
        qualeliaAnalyzer = 8,
        /// <summary>
        /// Both is 12 and All is 15.
        /// </summary>
        Both = Server | qualeliaAnalyzer,
        All = Online | Analysis | Server | qualeliaAnalyzer
    }

    /// <summary>
    /// Gives the tree that raised the event and the id of the node concerned.
    /// </summary>
    public delegate void ChannelTreeEventHandler(IChannelTree sender, string id);

    public interface IChannelTree
    {
        Control Control { get; }
        ChannelTreeFilter Filter { get; set; }
        bool MultiSelect { get; set; }
        string SelectedChannel { get; set; }
        /// <summary>Adds a node that is no channel; returns the id the tree gives it.</summary>
        string AddSpecialNode(string displayText, Image image);
        event ChannelTreeEventHandler AfterSelect;
        event ChannelTreeEventHandler DoubleClick;
    }

    public interface IChannelTree2 : IChannelTree
    {
        DataProviderType Providers { get; set; }
    }

    #endregion

    #region preferences

    public interface IViewPreferencesNode
    {
        string NodeName { get; }
        Image NodeImage { get; }
        Control PreferencesControl { get; }
        List<IViewPreferencesNode> Nodes { get; }
    }

    public interface IViewPreferenceExpandableNode
    {
        bool CollapseOnCreation { get; }
    }

    public interface IViewPreferencesNodeWithHelp
    {
        string HelpTopic { get; }
    }

    public interface IViewPreferencesNodeWithViewType
    {
        string ViewType { get; }
    }

    public interface IViewPreferences : IDisposable
    {
        List<IViewPreferencesNode> Nodes { get; }
        void LoadPreferences();
        void SavePreferences();
    }

    public interface IViewPreferences2 : IViewPreferences
    {
        void CancelPreferences();
        void ClosePreferences();
    }

    public interface IViewPropertyControl
    {
        void LoadProperties();
        void SaveProperties();
        void CancelProperties();
        void CloseProperties();
    }

    public interface IViewPropertyControl2 : IViewPropertyControl
    {
        void Selected();
        void UnSelected();
    }

    public interface IApplyToPreferencesControl
    {
        bool CanApplyToPreferences();
        void ApplyToPreferences();
    }

    #endregion

    #region printing

    public enum PrintCommand
    {
    }

    public interface IPrintBase
    {
        void InitPrint();
        void EndPrint();
    }

    public interface IPrintable
    {
        void Print(Graphics printGfx, Rectangle printRect);
    }

    public interface IPrinter
    {
        void Print(IPrintable printable, string title, bool showSettings);
    }

    /// <summary>One colour of a print colour scheme: what it is for and the colour used.</summary>
    public class PrintColor
    {
        public PrintColor(string description, string purpose, Color color)
        {
            Description = description;
            Purpose = purpose;
            Color = color;
        }

        public string Description { get; }
        public string Purpose { get; }
        /// <summary>
        /// Only the colour can change; description and purpose stay fixed for the life of the
        /// object.
        /// </summary>
        public Color Color { get; set; }
    }

    public interface IPrintViewPrefNode
    {
        IList<PrintColor> PrintColors { get; }
    }

    #endregion
}

namespace qualelia.Client.View.Resources { }
