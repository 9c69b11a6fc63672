// Stand-in for DevExpress (not served by any registry here): the tree list
// (DevExpress.XtraTreeList), shown with a WinForms TreeView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public enum HitInfoType { None, Cell, RowIndicator, Button }

    public delegate void BeforeExpandEventHandler(object sender, BeforeExpandEventArgs e);

    public delegate void GetStateImageEventHandler(object sender, GetStateImageEventArgs e);

    public class BeforeExpandEventArgs : EventArgs
    {
        public BeforeExpandEventArgs(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; private set; }
    }

    public class GetStateImageEventArgs : EventArgs
    {
        public GetStateImageEventArgs(TreeListNode node)
        {
            Node = node;
            NodeImageIndex = -1;
        }

        public TreeListNode Node { get; private set; }
        public int NodeImageIndex { get; set; }
    }

    public class TreeListHitInfo
    {
        public TreeListNode Node { get; internal set; }
        public HitInfoType HitInfoType { get; internal set; }
    }

    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; }
    }

    public class TreeListOptionsView
    {
        public bool EnableAppearanceEvenRow { get; set; }
        public bool ShowButtons { get; set; }
        public bool ShowColumns { get; set; }
        public bool ShowHorzLines { get; set; }
        public bool ShowIndicator { get; set; }
        public bool ShowVertLines { get; set; }
    }

    public class TreeListColumnCollection : IEnumerable
    {
        private readonly List<TreeListColumn> columns = new List<TreeListColumn>();

        public void AddRange(TreeListColumn[] items)
        {
            columns.AddRange(items);
        }

        /// <summary>Index of the column a node's text comes from: the first visible one.</summary>
        internal int DisplayIndex
        {
            get
            {
                int index = columns.FindIndex(c => c.Visible && c.VisibleIndex == 0);
                return index < 0 ? 0 : index;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return columns.GetEnumerator();
        }
    }

    /// <summary>
    /// A tree whose nodes hold one value per column; the first visible column is the node text. A
    /// node marked HasChildren shows an expand button before its children exist.
    /// </summary>
    public partial class TreeList : Control, ISupportInitialize
    {
        private readonly TreeView view = new TreeView();
        private object stateImageList;

        public TreeList()
        {
            Columns = new TreeListColumnCollection();
            Nodes = new TreeListNodes(this, null);
            OptionsBehavior = new TreeListOptionsBehavior();
            OptionsView = new TreeListOptionsView();
            view.Dock = DockStyle.Fill;
            view.HideSelection = false;
            view.BeforeExpand += ViewBeforeExpand;
            view.AfterExpand += (s, e) => UpdateImage(e.Node.Tag as TreeListNode);
            view.AfterCollapse += (s, e) => UpdateImage(e.Node.Tag as TreeListNode);
            view.MouseClick += (s, e) => OnClick(e);
            view.MouseDoubleClick += (s, e) => OnDoubleClick(e);
            Controls.Add(view);
        }

        public event BeforeExpandEventHandler BeforeExpand;
        public event GetStateImageEventHandler GetStateImage;

        public TreeListColumnCollection Columns { get; private set; }
        public TreeListNodes Nodes { get; private set; }
        public TreeListOptionsBehavior OptionsBehavior { get; private set; }
        public TreeListOptionsView OptionsView { get; private set; }

        public object StateImageList
        {
            get { return stateImageList; }
            set
            {
                stateImageList = value;
                var images = value as ImageCollection;
                view.ImageList = images != null ? images.ImageList : value as ImageList;
            }
        }

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
        {
            var values = nodeData as object[] ?? new[] { nodeData };
            int index = Columns.DisplayIndex;
            var node = new TreeListNode(this, parentNode, values.Length > index ? values[index] : null);
            (parentNode != null ? parentNode.Nodes : Nodes).Add(node);
            UpdateImage(node);
            return node;
        }

        public void BeginUnboundLoad()
        {
            view.BeginUpdate();
        }

        public void EndUnboundLoad()
        {
            view.EndUpdate();
        }

        public void SetNodeIndex(TreeListNode node, int index)
        {
            (node.ParentNode != null ? node.ParentNode.Nodes : Nodes).Move(node, index);
        }

        public void SetFocusedNode(TreeListNode node)
        {
            view.SelectedNode = node != null ? node.TreeNode : null;
            if (node != null)
                node.TreeNode.EnsureVisible();
        }

        public TreeListHitInfo CalcHitInfo(Point pt)
        {
            var info = new TreeListHitInfo();
            TreeViewHitTestInfo hit = view.HitTest(view.PointToClient(PointToScreen(pt)));
            if (hit.Node != null)
            {
                info.Node = hit.Node.Tag as TreeListNode;
                info.HitInfoType = hit.Location == TreeViewHitTestLocations.PlusMinus ? HitInfoType.Button
                    : (hit.Location & (TreeViewHitTestLocations.Label | TreeViewHitTestLocations.Image
                        | TreeViewHitTestLocations.RightOfLabel | TreeViewHitTestLocations.Indent)) != 0 ? HitInfoType.Cell
                    : HitInfoType.None;
            }
            return info;
        }

        internal TreeNodeCollection ViewNodes
        {
            get { return view.Nodes; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            view.ShowPlusMinus = OptionsView.ShowButtons;
            view.ShowLines = OptionsView.ShowHorzLines || OptionsView.ShowVertLines;
            view.LabelEdit = OptionsBehavior.Editable;
        }

        private void ViewBeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            var node = e.Node.Tag as TreeListNode;
            if (node == null)
                return;
            if (BeforeExpand != null)
                BeforeExpand(this, new BeforeExpandEventArgs(node));
            // A node whose children turned out to be none loses its expand button.
            if (node.Nodes.Count == 0)
            {
                node.HasChildren = false;
                e.Cancel = true;
            }
        }

        private void UpdateImage(TreeListNode node)
        {
            if (node == null || GetStateImage == null)
                return;
            var args = new GetStateImageEventArgs(node);
            GetStateImage(this, args);
            node.TreeNode.ImageIndex = node.TreeNode.SelectedImageIndex = args.NodeImageIndex;
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode
    {
        private readonly TreeNode placeholder = new TreeNode();

        internal TreeListNode(TreeList treeList, TreeListNode parent, object value)
        {
            ParentNode = parent;
            TreeNode = new TreeNode(value != null ? value.ToString() : string.Empty) { Tag = this };
            Nodes = new TreeListNodes(treeList, this);
        }

        internal TreeNode TreeNode { get; private set; }
        internal TreeListNode ParentNode { get; private set; }

        public TreeListNodes Nodes { get; private set; }
        public object Tag { get; set; }

        public int Level
        {
            get { return TreeNode.Level; }
        }

        public bool Expanded
        {
            get { return TreeNode.IsExpanded; }
            set
            {
                if (value)
                    TreeNode.Expand();
                else
                    TreeNode.Collapse();
            }
        }

        /// <summary>Shows the expand button while the children are not loaded yet.</summary>
        public bool HasChildren
        {
            get { return TreeNode.Nodes.Count > 0; }
            set
            {
                if (value && TreeNode.Nodes.Count == 0)
                    TreeNode.Nodes.Add(placeholder);
                else if (!value)
                    placeholder.Remove();
            }
        }

        internal void RemovePlaceholder()
        {
            placeholder.Remove();
        }
    }

    public class TreeListNodes : IEnumerable
    {
        private readonly List<TreeListNode> nodes = new List<TreeListNode>();
        private readonly TreeList treeList;
        private readonly TreeListNode owner;

        internal TreeListNodes(TreeList treeList, TreeListNode owner)
        {
            this.treeList = treeList;
            this.owner = owner;
        }

        public int Count
        {
            get { return nodes.Count; }
        }

        public TreeListNode this[int index]
        {
            get { return nodes[index]; }
        }

        private TreeNodeCollection ViewNodes
        {
            get { return owner != null ? owner.TreeNode.Nodes : treeList.ViewNodes; }
        }

        internal void Add(TreeListNode node)
        {
            if (owner != null)
                owner.RemovePlaceholder();
            nodes.Add(node);
            ViewNodes.Add(node.TreeNode);
        }

        internal void Move(TreeListNode node, int index)
        {
            nodes.Remove(node);
            nodes.Insert(index, node);
            node.TreeNode.Remove();
            ViewNodes.Insert(index, node.TreeNode);
        }

        public IEnumerator GetEnumerator()
        {
            return nodes.GetEnumerator();
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; }
        public bool ReadOnly { get; set; }
    }

    public class TreeListColumn : Component
    {
        public TreeListColumn()
        {
            OptionsColumn = new TreeListOptionsColumn();
        }

        public string Caption { get; set; }
        public string FieldName { get; set; }
        public int MinWidth { get; set; }
        public string Name { get; set; }
        public TreeListOptionsColumn OptionsColumn { get; private set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; }
    }
}
