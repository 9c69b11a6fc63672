/*
 * Preferences node whose page is a PrintColorControl for the given settings, built lazily by the
 * base class, with a fixed help topic. The shorter constructors supply the print icon and, in the
 * shortest, the default name.
 */
#region Using Directives

using System.Collections.Generic;
using System.Drawing;
using qualelia.Client.View;
using qualelia.View.Utility.Properties;
using Icons.Gui.Standard;

#endregion

namespace qualelia.View.Utility
{
    public class PrintPropertiesNode : DynamicViewPropertiesNode, IPrintViewPrefNode
    {
        public PrintPropertiesNode(string name, Image image, PrintColorSettings settings) 
            : base(name, image, () => new PrintColorControl(settings))
        {
            HelpTopic = "iPDA_ViewPrintintingSettings";
        }

        public PrintPropertiesNode(string name, PrintColorSettings settings) : this(name, Images.Print(16), settings) { }

        public PrintPropertiesNode(PrintColorSettings settings) : this(Resources.Printing, Images.Print(16), settings) { }

        /// <summary>
        /// Goes through PreferencesControl, so reading this builds and loads the page if it has not
        /// been created yet.
        /// </summary>
        public IList<PrintColor> PrintColors => ((PrintColorControl)PreferencesControl).DataColors;
    }
}
