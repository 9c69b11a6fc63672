using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using qualelia.Client.View;

namespace qualelia.View.Utility
{
    /// <summary>
    /// Helper class, should help with the task
    /// to add new nodes to the Options dialog.
    /// Just create an instance of this class and
    /// add it to the VAPI.
    /// It can hold an Options page (via a Control).
    /// It can hold subnodes.
    /// </summary>
    public class GenericViewPropertiesNode : IViewPreferencesNode
    {
        private string name;
        private Image image;
        private Control ctrl;
        private List<IViewPreferencesNode> nodes;

        /// <summary>
        /// Creates a new Node for the Options dialog.
        /// </summary>
        /// <param name="name">String of what to show in the node.</param>
        /// <param name="image">Image for the node. May be null, if not needed.</param>
        /// <param name="ctrl">Control that represents the page (may be null).</param>
        public GenericViewPropertiesNode(string name, Image image, Control ctrl)
        {
            this.name = name;
            this.image = image;
            this.ctrl = ctrl;
            // Capacity 1 only sizes the first allocation; the list grows as children are added. It
            // is never null, so callers can add subnodes without a check.
            nodes = new List<IViewPreferencesNode>(1);
        }

        #region IViewPreferencesNode Members

        public string NodeName
        {
            get { return name; }
        }

        public Image NodeImage
        {
            get { return image; }
        }

        public Control PreferencesControl
        {
            // May be null when the node only groups subnodes and has no page of its own.
            get { return ctrl; }
        }

        public List<IViewPreferencesNode> Nodes
        {
            // Returns the live list, not a copy: nodes added or removed through it change this
            // node's children directly.
            get { return nodes; }
        }

        #endregion
    }
}
