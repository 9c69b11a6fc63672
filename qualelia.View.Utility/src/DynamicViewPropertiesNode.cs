/*
 * Serves as a preferences tree node whose settings control is built only when it is first
 * requested. The PreferencesControl getter runs the supplied factory, shows a wait cursor
 * meanwhile, and calls LoadProperties when the result is an IViewPropertyControl. The built
 * control is cached, so later reads return the same instance. IsControlCreated lets callers tell
 * whether that has happened without triggering creation, and child nodes sit in a list that
 * OrderBy can re-sort by name.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using qualelia.Client.View;
using qualelia.View.Utility.Properties;
using System.Linq;

#endregion

namespace qualelia.View.Utility
{
    [Guid("C45CBE14-7D45-440D-BE3E-D406198CBD5B")]
    public class DynamicViewPropertiesNode : IViewPreferenceExpandableNode, IViewPreferencesNode, IViewPreferencesNodeWithHelp, IViewPreferencesNodeWithViewType
    {
        private readonly Func<Control> _createFunc;

        //  Dynamic variables for settings, created when needed
        private Control ctrl = null;

        public DynamicViewPropertiesNode(string name, Image image, Func<Control> createFunc, bool collapseOnCreation = false,
            string viewType = null)
        {
            NodeName = name;
            NodeImage = image;
            CollapseOnCreation = collapseOnCreation;
            ViewType = viewType;
            _createFunc = createFunc;
            Nodes = new List<IViewPreferencesNode>(1);
            ctrl = null;
        }
        public string NodeName { get; }

        public Image NodeImage { get; set; }

        public Control PreferencesControl
        {
            get
            {
                // A null factory makes this getter return null on every read. A factory that
                // returns null leaves ctrl null, so the factory runs again on the next read.
                if (ctrl == null && _createFunc != null)
                {
                    Cursor c = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        ctrl = _createFunc();
                        if (ctrl is IViewPropertyControl control)
                            control.LoadProperties();
                    }
                    finally
                    {
                        // Runs even when the factory or LoadProperties throws. If LoadProperties
                        // throws, ctrl is already assigned, so later reads return that control
                        // without loading it again.
                        Cursor.Current = c;
                    }
                }
                return ctrl;
            }
        }

        public List<IViewPreferencesNode> Nodes { get; private set; }

        /// <summary>
        /// Reads the field rather than PreferencesControl, so this check never builds the control.
        /// </summary>
        public bool IsControlCreated => ctrl != null;

        public void OrderBy()
        {
            try
            {
                // Replaces Nodes with a new sorted list, so a reference to the old list no longer
                // tracks this node's children. Any exception during sorting is swallowed and the
                // previous order stays.
                Nodes = Nodes.OrderBy(n => n.NodeName).ToList();
            }
            catch (Exception) { }
        }

        public bool CollapseOnCreation { get; }

        public string HelpTopic { get; set; }

        public string ViewType { get; set; }
    }
}
