/*
 * Builds a tree of lazily created preference pages and drives load, save, cancel and close across
 * it. AddNode wraps a control factory in a DynamicViewPropertiesNode and attaches it under a
 * parent or at the root. Each lifecycle method walks the tree depth-first, handling children
 * before their parent. It applies its action only to pages whose control already exists, or to
 * nodes of other types, and raises the matching event once the walk is over. DisposeControls walks
 * the tree the same way and disposes the controls that were built.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


using qualelia.Client.View;
using qualelia.View.Utility.Properties;
using Icons.Gui.All;
using qualelia.View;



#endregion

namespace qualelia.View.Utility
{
    public class GenericViewProperties : IViewPreferences2, IViewPreferences
    {
        public event EventHandler Load;
        public event EventHandler Save;
        public event EventHandler Cancel;
        public event EventHandler Close;

        public string DefaultHelpTopic;

        public GenericViewProperties()
        {
            Nodes = new List<IViewPreferencesNode>();
        }

        public IViewPreferencesNode AddNode(string name, Image image, IViewPreferencesNode parent, Func<Control> createFunc, bool collapseOnCreation = false, string viewType = null)
        {
            DynamicViewPropertiesNode node = new DynamicViewPropertiesNode(name, image, createFunc, collapseOnCreation, viewType);
            // The help topic is copied when the node is added, so changing DefaultHelpTopic later
            // does not touch nodes that already exist.
            node.HelpTopic = DefaultHelpTopic;
            if (parent != null)
            {
                parent.Nodes.Add(node);
            }
            else
            {
                Nodes.Add(node);
            }
            return node;
        }

        [Obsolete]
        public IViewPreferencesNode AddNode(string name, Image image, IViewPreferencesNode parent, Type ctrlType, params object[] constructorArgs)
        {
            // If the created instance is not a Control, the as-cast yields null and the node has
            // no page.
            return AddNode(name, image, parent, () => Activator.CreateInstance(ctrlType, constructorArgs) as Control);
        }

        public IViewPreferencesNode AddUserInteractionNode(UserInteractionSettings settings, IViewPreferencesNode parent)
        {
            return AddNode(Resources.UserInteraction, Icons.Gui.All.Images.UserPersonGroup(16), parent, () => new UserInteractionControl(settings));
        }

        public List<IViewPreferencesNode> Nodes { get; }

        public void LoadPreferences()
        {
            ProcessNodes(Nodes, pc => pc.LoadProperties());
            // Raised only after every created page has loaded, so handlers see the whole tree in
            // its loaded state.
            Load?.Invoke(this, EventArgs.Empty);
        }

        public void SavePreferences()
        {
            ProcessNodes(Nodes, pc =>SavePreferencesAction(pc));
            Save?.Invoke(this, EventArgs.Empty);
        }

        private static void SavePreferencesAction(IViewPropertyControl viewPropertyControl)
        {
            viewPropertyControl.SaveProperties();
        }

        public void CancelPreferences()
        {
            ProcessNodes(Nodes, pc => pc.CancelProperties());
            // Every built page gets CancelProperties before the Cancel event is raised.
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        public void ClosePreferences()
        {
            ProcessNodes(Nodes, pc => pc.CloseProperties());
            Close?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            DisposeControls();
        }

        public void DisposeControls()
        {
            DisposeControls(Nodes);
        }

        protected static void DisposeControls(List<IViewPreferencesNode> nodes)
        {
            // Reached for leaves whose Nodes is null, because the recursion below does not check
            // before calling in.
            if (nodes == null)
                return;

            foreach (IViewPreferencesNode relatedNode in nodes)
            {
                // Children are disposed before their parent node's control.
                DisposeControls(relatedNode.Nodes);
                var node = relatedNode as DynamicViewPropertiesNode;
                // For lazy nodes the IsControlCreated check avoids building a control just to
                // dispose it.
                if (node == null || node.IsControlCreated)
                {
                    // The IsDisposed check lets Dispose and DisposeControls be called more than
                    // once.
                    if (relatedNode.PreferencesControl != null && !relatedNode.PreferencesControl.IsDisposed)
                        relatedNode.PreferencesControl.Dispose();
                }
            }
        }


        private static void ProcessNodes(List<IViewPreferencesNode> nodes, Action<IViewPropertyControl> action)
        {
            foreach (IViewPreferencesNode relatedNode in nodes)
            {
                // Unlike DisposeControls, this walk checks for null children before recursing.
                if (relatedNode.Nodes != null && relatedNode.Nodes.Count > 0)
                {
                    ProcessNodes(relatedNode.Nodes, action);
                }

                //Only process controls that are already created.
                //A control not created yet was never initiated, and thus no changes were made to it.
                //Changes apprear on creation, of the control, when we do complicated unit conversion for changes etc.
                var node = relatedNode as DynamicViewPropertiesNode;
                if (node == null || node.IsControlCreated)
                {
                    // Pages that do not implement IViewPropertyControl are skipped silently.
                    if(relatedNode.PreferencesControl is IViewPropertyControl propertyControl)
                        action(propertyControl);
                }
            }
        }
    }
}
