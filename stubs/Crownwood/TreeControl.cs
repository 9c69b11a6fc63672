// Stand-in for Crownwood DotNetMagic (not served): TreeControl, Node, NodeCollection,
// NodeEventArgs/NodeEventHandler, SelectMode, TreeBorderStyle, written from how the view-utility
// library calls them. A TreeControl hosts a WinForms TreeView; every Node is backed by a TreeNode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    public enum TreeBorderStyle { None, Solid }

    public enum SelectMode { Single, All }

    public delegate void NodeEventHandler(TreeControl tc, NodeEventArgs e);

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(Node node) { Node = node; }

        public Node Node { get; }
    }

    public class Node
    {
        internal readonly TreeNode View = new TreeNode();
        private Image image;

        public Node() : this(string.Empty) { }

        public Node(string text)
        {
            View.Text = text;
            View.Tag = this;
            Nodes = new NodeCollection(this, null);
        }

        public string Text { get => View.Text; set => View.Text = value; }

        public object Tag { get; set; }

        public Image Image
        {
            get => image;
            set { image = value; TreeControl?.ApplyImage(this); }
        }

        public NodeCollection Nodes { get; }

        public Node Parent { get; internal set; }

        internal NodeCollection Owner { get; set; }

        public int Index => Owner?.IndexOf(this) ?? -1;

        /// <summary>The tree this node is shown in, or null while it is not attached.</summary>
        public TreeControl TreeControl => Owner?.TreeControl;

        public string FullPath
        {
            get
            {
                string separator = TreeControl?.PathSeparator ?? @"\";
                return Parent == null ? Text : Parent.FullPath + separator + Text;
            }
        }

        public bool IsExpanded => View.IsExpanded;

        public bool Expanded
        {
            get => View.IsExpanded;
            set { if (value) Expand(); else Collapse(); }
        }

        public void Expand() => View.Expand();

        public void Collapse() => View.Collapse(true);

        /// <summary>Collapses this node and every node below it.</summary>
        public void CollapseAll()
        {
            foreach (Node child in Nodes)
                child.CollapseAll();
            View.Collapse(true);
        }
    }

    public class NodeCollection : IEnumerable<Node>
    {
        private readonly List<Node> nodes = new List<Node>();
        private readonly TreeControl tree;

        internal NodeCollection(Node parentNode, TreeControl tree)
        {
            ParentNode = parentNode;
            this.tree = tree;
        }

        public Node ParentNode { get; }

        public TreeControl TreeControl => tree ?? ParentNode?.TreeControl;

        public int Count => nodes.Count;

        public Node this[int index] => nodes[index];

        public int IndexOf(Node node) => nodes.IndexOf(node);

        public int Add(Node n)
        {
            nodes.Add(n);
            n.Owner = this;
            n.Parent = ParentNode;
            Views.Add(n.View);
            TreeControl?.ApplyImages(n);
            return nodes.Count - 1;
        }

        public void Remove(Node n)
        {
            if (!nodes.Remove(n))
                return;
            Views.Remove(n.View);
            n.Owner = null;
            n.Parent = null;
        }

        public void Clear()
        {
            foreach (Node n in nodes.ToArray())
                Remove(n);
        }

        private TreeNodeCollection Views => ParentNode != null ? ParentNode.View.Nodes : tree.View.Nodes;

        public IEnumerator<Node> GetEnumerator() => nodes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => nodes.GetEnumerator();
    }

    /// <summary>
    /// Tree of <see cref="Node"/>s shown through a TreeView that fills the control.
    /// </summary>
    public class TreeControl : Control
    {
        internal readonly TreeView View = new TreeView();
        private readonly ImageList images = new ImageList();
        private readonly Dictionary<Image, int> imageIndexes = new Dictionary<Image, int>();
        private Node selectedNode;
        private TreeBorderStyle borderStyle = TreeBorderStyle.Solid;

        public event NodeEventHandler AfterSelect;

        public TreeControl()
        {
            Nodes = new NodeCollection(null, this);
            images.ColorDepth = ColorDepth.Depth32Bit;
            images.ImageSize = new Size(16, 16);
            // index 0: blank, for nodes without an image
            images.Images.Add(new Bitmap(16, 16));
            View.ImageList = images;
            View.Dock = DockStyle.Fill;
            View.HideSelection = false;
            View.AfterSelect += View_AfterSelect;
            View.GotFocus += View_GotFocus;
            Controls.Add(View);
        }

        public NodeCollection Nodes { get; }

        public Node SelectedNode
        {
            get => selectedNode;
            set
            {
                if (value == selectedNode)
                    return;
                selectedNode = value;
                View.SelectedNode = value?.View;
                if (value != null)
                    AfterSelect?.Invoke(this, new NodeEventArgs(value));
            }
        }

        public string PathSeparator { get => View.PathSeparator; set => View.PathSeparator = value; }

        public TreeBorderStyle BorderStyle
        {
            get => borderStyle;
            set
            {
                borderStyle = value;
                View.BorderStyle = value == TreeBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        public bool HotTrack { get => View.HotTracking; set => View.HotTracking = value; }

        public bool LabelEdit { get => View.LabelEdit; set => View.LabelEdit = value; }

        /// <summary>
        /// These colors are only stored and nothing in this stub reads them, so the hot-tracked
        /// node is drawn in the TreeView's own colors, whereas DotNetMagic paints the hot node with
        /// them.
        /// </summary>
        public Color HotBackColor { get; set; }

        public Color HotForeColor { get; set; }

        public Color SelectedNoFocusBackColor { get; set; }

        public bool AllowHotTrackWhenNotFocused { get; set; }

        public bool AutoEdit { get; set; }

        public Node FocusNode { get; set; }

        public NodeCollection HideLineNodes { get; set; }

        public SelectMode SelectMode { get; set; }

        /// <summary>When set, the first node is selected as the tree gets the focus with nothing selected.</summary>
        public bool SelectOnGotFocus { get; set; }

        public void ExpandAll() => View.ExpandAll();

        internal void ApplyImages(Node node)
        {
            ApplyImage(node);
            foreach (Node child in node.Nodes)
                ApplyImages(child);
        }

        internal void ApplyImage(Node node)
        {
            int index = 0;
            if (node.Image != null && !imageIndexes.TryGetValue(node.Image, out index))
            {
                images.Images.Add(node.Image);
                index = images.Images.Count - 1;
                imageIndexes[node.Image] = index;
            }
            node.View.ImageIndex = index;
            node.View.SelectedImageIndex = index;
        }

        private void View_AfterSelect(object sender, TreeViewEventArgs e)
        {
            SelectedNode = e.Node?.Tag as Node;
        }

        private void View_GotFocus(object sender, EventArgs e)
        {
            if (SelectOnGotFocus && SelectedNode == null && Nodes.Count > 0)
                SelectedNode = Nodes[0];
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                images.Dispose();
            base.Dispose(disposing);
        }
    }
}
