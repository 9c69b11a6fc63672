/*
 * Hosts a channel tree, created by the view host, inside the drop-down of a read-only combo box,
 * and shows the chosen channel as text plus an optional icon. Setting ChannelId resolves a display
 * name and image, first from registered special nodes and otherwise through a channel id parser
 * service of the host, and remembers the tree id to preselect. The tree's selection events are
 * subscribed only while the drop-down is shown. A left-click selection or a double-click writes
 * ChannelId back and closes the drop-down. ReplaceControl swaps a placeholder control on a form
 * for a configured instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using qualelia.Client.Data;
using qualelia.Client.View;
using qualelia.View.CommonControls;
using qualelia.View.Utility.Properties;
using Icons.Gui.Standard;

namespace qualelia.View.Utility
{
    /// <summary>
    /// Combobox with tree for data channel
    /// </summary>
    public class ChannelTreeCombobox : CustomCombo
    {
        /// <summary>
        /// Lower bound for the drop-down width in OnBeforeDropDown; a 150 px wide combo opens a 200
        /// px drop-down, while a 260 px one opens at 260.
        /// </summary>
        private const int DropDownMinimalWidth = 200;

        protected bool bMultiSource;
        protected string channelId;
        protected bool useParentHostAsFallback;
        protected Image displayImage;
        protected IViewHost2 host;
        protected IChannelTree tree;
        /// <summary>
        /// Tree node id selected when the drop-down opens and checked by IsValidTreeItem;
        /// UpdateDisplay sets it to a special node's tree id or to the channel id itself.
        /// </summary>
        protected string treeId;
        /// <summary>
        /// Lookups over this list return the first match, so a duplicated value or tree id resolves
        /// to the node added earliest.
        /// </summary>
        private readonly List<SpecialNode> specialNodes;

        /// <summary>
        /// The host is dereferenced at once, so a null host throws; the tree's control becomes the
        /// drop-down content and its borders are removed.
        /// </summary>
        public ChannelTreeCombobox(IViewHost2 host)
        {
            this.host = host;
            tree = host.CreateChannelTree();
            m_ctrlBinded = tree.Control;
            m_bControlBinded = true;
            channelId = string.Empty;
            ReadOnly = true;
            specialNodes = new List<SpecialNode>();
            bMultiSource = false;
            HideBorder(m_ctrlBinded, true);
            tree.MultiSelect = false;
            DropDownHeigth = 300;

            // The handlers that subscribe to tree selection run on show and hide, so that setting
            // the preselection in OnDropDownShown happens before tree_AfterSelect is attached.
            DropDownShown += OnDropDownShown;
            DropDownHided += OnDropDownHidden;
        }

        /// <summary>
        /// When true, UpdateDisplay retries the name lookup on the parent host if the own host
        /// returned only the raw id.
        /// </summary>
        public bool UseParentHostAsFallback
        {
            get { return useParentHostAsFallback; }
            set { useParentHostAsFallback = value; }
        }

        public string ChannelId
        {
            get { return channelId; }
            // Every assignment refreshes the shown text, image and treeId, even when the value is
            // unchanged.
            set
            {
                channelId = value;
                UpdateDisplay(channelId);
            }
        }

        public bool MultiSource
        {
            get { return bMultiSource; }
            set
            {
                // Only a real change touches the tree: true requests Online plus Analysis
                // providers, false only Online; a tree without IChannelTree2 still gets the flag
                // stored but nothing else.
                if (bMultiSource != value)
                {
                    bMultiSource = value;

                    var chtree2 = tree as IChannelTree2;
                    if (chtree2 != null)
                    {
                        chtree2.Providers = bMultiSource ? DataProviderType.Online | DataProviderType.Analysis : DataProviderType.Online;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the same tree property as MultiSource, so the last write wins; reads None and
        /// ignores writes when the tree lacks IChannelTree2.
        /// </summary>
        public DataProviderType Providers
        {
            get
            {
                IChannelTree2 chtree2 = tree as IChannelTree2;
                if (chtree2 != null)
                {
                    return chtree2.Providers;
                }
                return DataProviderType.None;
            }
            set
            {
                IChannelTree2 chtree2 = tree as IChannelTree2;
                if (chtree2 != null)
                {
                    chtree2.Providers = value;
                }
            }
        }

        public IChannelTree Tree
        {
            get { return tree; }
        }

        /// <summary>
        /// Replaces ctrl in its parent, copying location, size, tab index, anchor and dock; ctrl
        /// must have a parent and is disposed, so callers must use the returned control afterwards.
        /// </summary>
        public static ChannelTreeCombobox ReplaceControl(Control ctrl, ChannelTreeFilter filter, string unassignedId, IViewHost host)
        {
            var newCtrl = new ChannelTreeCombobox(host as IViewHost2);
            if (unassignedId != null)
            {
                // Unassigned value
                newCtrl.AddSpecialNode(unassignedId, Resources.Unassigned, Images.Delete(16));
                // Without the Special flag the tree filter would hide the unassigned node just
                // added.
                filter |= ChannelTreeFilter.Special;
            }

            // position/size
            newCtrl.Location = ctrl.Location;
            newCtrl.Size = ctrl.Size;

            newCtrl.TabIndex = ctrl.TabIndex;
            newCtrl.Anchor = ctrl.Anchor;
            newCtrl.Dock = ctrl.Dock;

            newCtrl.MultiSource = true;
            newCtrl.Tree.Filter = filter;
            // add control
            Control parent = ctrl.Parent;
            parent.Controls.Remove(ctrl);
            parent.Controls.Add(newCtrl);
            // dispose original
            ctrl.Dispose();
            return newCtrl;
        }

        /// <summary>
        /// The tree assigns the node id; value is what ChannelId becomes when that node is picked.
        /// The local treeId hides the field of the same name.
        /// </summary>
        public void AddSpecialNode(string value, string displayText, Image image)
        {
            string treeId = tree.AddSpecialNode(displayText, image);
            specialNodes.Add(new SpecialNode(displayText, image, value, treeId));
        }

        /// <summary>
        /// Works by selecting the stored treeId in the tree and checking whether a selection
        /// resulted, so it changes the tree's current selection as a side effect.
        /// </summary>
        public bool IsValidTreeItem()
        {
            tree.SelectedChannel = treeId;
            return (tree.SelectedChannel != null);
        }

        protected override void OnBeforeDropDown()
        {
            m_dropDownForm.Width = Math.Max(DropDownMinimalWidth, Width);
        }

        /// <summary>
        /// Reserves room left of the text for the icon plus a 2 px gap; a 16 px wide image moves
        /// xPos right by 18 and shrinks Width by 18.
        /// </summary>
        protected override void OnCustomEditSize(EventArgsEditCustomSize e)
        {
            // adjust display
            if (displayImage != null)
            {
                e.xPos += displayImage.Width + 2;
                e.Width -= displayImage.Width + 2;
            }
            base.OnCustomEditSize(e);
        }

        protected override void OnDropDownControlBinding(EventArgsBindDropDownControl e)
        {
            //keep empty
        }

        protected override void OnNextScrollItems()
        {
            //keep empty
        }

        /// <summary>
        /// Enabled: the image is scaled into a square of client height minus 4 at (2,2), so a 24 px
        /// tall control draws it at 20x20. Disabled: drawn grayed at natural size, vertically
        /// centered.
        /// </summary>
        protected override void OnPaintCustomData(PaintEventArgs e)
        {
            if (displayImage != null)
            {
                Graphics g = e.Graphics;
                if (Enabled)
                {
                    var destRect = new RectangleF(new PointF(2, 2), new SizeF(ClientRectangle.Height - 4, (ClientRectangle.Height - 4)));
                    g.DrawImage(displayImage, destRect, new RectangleF(0, 0, displayImage.Width, displayImage.Height), GraphicsUnit.Pixel);
                }
                else
                {
                    ControlPaint.DrawImageDisabled(g, displayImage, ClientRectangle.X + 2, ClientRectangle.Y + (ClientRectangle.Height - displayImage.Height) / 2, BackColor);
                }
            }
            // don't paint combo
        }

        protected override void OnPrevScrollItems()
        {
            //keep empty
        }

        /// <summary>
        /// Any text is accepted; the value is only set from code and tree selection, because the
        /// control is read-only.
        /// </summary>
        protected override bool OnValueValidate(string value)
        {
            return true;
        }

        /// <summary>
        /// A null id is ignored. While the right button is held, ChannelId is still updated but the
        /// drop-down stays open.
        /// </summary>
        protected virtual void tree_AfterSelect(IChannelTree sender, string id)
        {
            if (id != null)
            {
                // certain enties need to have another value then the tree id,
                // in this case the special node's value
                SpecialNode specialNode = GetSpecialNodeFromTreeId(id);
                // Special nodes carry a value that differs from their tree id, so that value is
                // stored instead of the id.
                ChannelId = (specialNode != null) ? specialNode.ChannelId : id;

                //only hide tree if mouse up/down event was caused by a left click
                if (MouseButtons.HasFlag(MouseButtons.Right))
                    return;

                DroppedDown = false;
            }
        }

        /// <summary>
        /// Special nodes are checked before the parser. A null or empty id without a special node
        /// empties the text but leaves displayImage and treeId from the previous value.
        /// </summary>
        protected virtual void UpdateDisplay(string channelId)
        {
            string displayName = string.Empty;
            var specialNode = GetSpecialNodeFromChannelId(channelId);
            if (specialNode != null)
            {
                displayName = specialNode.DisplayText;
                displayImage = specialNode.Image;
                treeId = specialNode.TreeId;
            }
            else if (!string.IsNullOrEmpty(channelId))
            {
                displayImage = null;

                GetChannelDisplayInfo(host, channelId, out displayName, out displayImage);

                if (useParentHostAsFallback)
                {
                    IViewHost4 hst4 = host as IViewHost4;
                    // The parent host is only consulted when the own host gave back the id
                    // unchanged, i.e. it had no parser or the parser knew no better name.
                    if (hst4 != null && displayName.Equals(channelId))   //Get name from parentview when not assigned in this viewport
                    {
                        GetChannelDisplayInfo(hst4.ParentHost, channelId, out displayName, out displayImage);
                    }
                }

                treeId = channelId;
            }

            Value = displayName;
        }

        /// <summary>
        /// Defaults to the raw id and no image; these stay when the host is not an IViewHost3, has
        /// no IChannelIdParser service, or the id is empty.
        /// </summary>
        private static void GetChannelDisplayInfo(IViewHost viewHost, string channelId, out string displayName, out Image displayImage)
        {
            displayName = channelId;
            displayImage = null;

            IViewHost3 viewHost3 = viewHost as IViewHost3;

            if (viewHost3 != null)
            {
                var parser = viewHost3.GetService(typeof(IChannelIdParser)) as IChannelIdParser;
                if (parser != null && !string.IsNullOrEmpty(channelId))
                {                    
                    displayName = parser.GetDisplayName(channelId);
                    displayImage = parser.GetImage(channelId);
                }
            }
        }

        /// <summary>
        /// Checks the types in order and stops at the first match; only the root user control's
        /// direct children are visited, because they are passed false.
        /// </summary>
        private static void HideBorder(Control ctrl, bool bRoot)
        {
            if (ctrl is TreeControl)
            {
                ((TreeControl)ctrl).BorderStyle = TreeBorderStyle.None;
                return;
            }

            if (ctrl is TreeView)
            {
                ((TreeView)ctrl).BorderStyle = BorderStyle.None;
                return;
            }

            if (ctrl is UserControl)
            {
                ((UserControl)ctrl).BorderStyle = BorderStyle.None;
                if (bRoot)
                    foreach (Control uc in ctrl.Controls)
                    {
                        HideBorder(uc, false);
                    }
            }
        }

        private SpecialNode GetSpecialNodeFromChannelId(string channelId)
        {
            return specialNodes.Find(n => n.ChannelId == channelId);
        }

        private SpecialNode GetSpecialNodeFromTreeId(string id)
        {
            return specialNodes.Find(n => n.TreeId == id);
        }

        /// <summary>
        /// Unsubscribing on hide keeps selection changes made while closed, for example by
        /// IsValidTreeItem, from changing ChannelId.
        /// </summary>
        private void OnDropDownHidden(object sender, EventArgs e)
        {
            tree.AfterSelect -= tree_AfterSelect;
            tree.DoubleClick -= tree_DoubleClick;
        }

        private void OnDropDownShown(object sender, EventArgs e)
        {
            tree.SelectedChannel = treeId;
            tree.AfterSelect += tree_AfterSelect;
            tree.DoubleClick += tree_DoubleClick;
        }

        /// <summary>
        /// Unlike tree_AfterSelect, this commits and closes the drop-down whatever mouse button was
        /// used.
        /// </summary>
        private void tree_DoubleClick(IChannelTree sender, string id)
        {
            SpecialNode specialNode = GetSpecialNodeFromTreeId(id);
            ChannelId = (specialNode != null) ? specialNode.ChannelId : id;
            DroppedDown = false;
        }

        /// <summary>
        /// ChannelId holds the caller's value for the entry, and TreeId holds the id the tree
        /// assigned to its node.
        /// </summary>
        private class SpecialNode
        {
            public readonly string ChannelId, DisplayText, TreeId;
            public readonly Image Image;

            public SpecialNode(string displayText, Image image, string channelId, string treeId)
            {
                DisplayText = displayText;
                Image = image;
                ChannelId = channelId;
                TreeId = treeId;
            }
        }
    }
}
