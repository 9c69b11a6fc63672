/*
 * Provides a DevExpress popup editor whose value is a DynValueTextSettings: either a static
 * default text or a channel id picked from a channel tree. RepositoryItemDynValueTextEdit holds
 * the settings and the tree, and registers the editor once with a single static painter that all
 * instances share. Opening the editor builds a DynValueTextPopup that hosts the item's tree and
 * preselects the static node or the current channel. On a selection the popup stores a new
 * DynValueTextSettings and closes. The popup is disposed after every close, detaching the tree
 * first, and the painter draws an image and a text for the current value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Data;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;

using System.Globalization;
using System.Security.Principal;
using Icons.Gui.All;
using qualelia.Data;
using qualelia.Client.Data;
using qualelia.Client.View;
using qualelia.Utility;
using qualelia.Plugins;
using qualelia.View.Utility.Properties;

namespace qualelia.View.Utility
{
    [UserRepositoryItem("RegisterDynValueTextEdit")]
    public class RepositoryItemDynValueTextEdit : RepositoryItemPopupBase
    {
        /// <summary>
        /// Registering here makes the editor known before any item is constructed.
        /// </summary>
        static RepositoryItemDynValueTextEdit()
        {
            RegisterDynValueTextEdit();
        }

        /// <summary>
        /// Per-item parser; the painter prefers it over its own shared one for display names.
        /// </summary>
        private IChannelIdParser idParser;

        // When true the connection list will show channels >+< analysis 
        protected bool multiSource;

        /// <summary>
        /// Constructor
        /// </summary>
        public RepositoryItemDynValueTextEdit()
            : base()
        {
            DefaultValue = string.Empty;
            // Set on the field, so the static painter keeps the parser that was assigned last.
            idParser = null;
            // StaticId stays null until a ChannelTree is assigned, because only then is the static
            // node added.
            StaticId = null;
            ChannelTree = null;
            // Matches what the TreeFilter setter enforces: GuidOnly is always included.
            treeFilter = ChannelTreeFilter.Text | ChannelTreeFilter.GuidOnly;
            Mask.Culture = CultureInfo.CurrentCulture;
            AllowNullInput = DefaultBoolean.False;
        }

        public static void RegisterDynValueTextEdit()
        {
            // Both static constructors call this; the null check keeps it to one painter and one
            // registration.
            if (painter != null) return;
            painter = new DynValueTextEditPainter();
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo("DynValueTextEdit", typeof(DynValueTextEdit),
                typeof(RepositoryItemDynValueTextEdit), typeof(PopupBaseEditViewInfo), painter, false,
                EditImageIndexes.DateEdit, typeof(DevExpress.Accessibility.PopupEditAccessible)));
        }

        public IChannelIdParser IdParser
        {
            get { return idParser; }
            set
            {
                idParser = value;
                // The painter is static, so this also replaces the fallback parser used when
                // drawing every editor of this type.
                painter.IdParser = value;
            }
        }

        private static DynValueTextEditPainter painter;

        /// <summary>
        /// property that indicates if the width of the popup form is set to PopupFormWidth
        /// </summary>
        public bool UsePopupFormWidth { get; set; }

        public string DefaultValue {get; set;}

        /// <summary>
        /// gets the special Id of the static node
        /// </summary>
        public string StaticId {get; private set;}

        private ChannelTreeFilter treeFilter;

        public ChannelTreeFilter TreeFilter
        {
            get { return treeFilter; }
            set
            {
                // ORing in GuidOnly means it cannot be cleared; setting Text stores Text |
                // GuidOnly.
                treeFilter = value | ChannelTreeFilter.GuidOnly; // always must have GUID only
                if (channelTree != null)
                {
                    channelTree.Filter = treeFilter;
                }
            }
        }

        private IChannelTree channelTree;
        /// <summary>
        /// True when the tree came through the ChannelTree setter and false after Assign shares
        /// another item's tree; Dispose disposes only an owned tree's control.
        /// </summary>
        private bool ownsChannelTree;
        public IChannelTree ChannelTree
        {
            get
            {
                return channelTree;
            }
            set
            {
                channelTree = value;
                ownsChannelTree = true;
                // A null tree still marks ownership but skips the setup below, leaving StaticId
                // unchanged.
                if (channelTree == null) return;

                var channelTree2 = channelTree as IChannelTree2;
                if (channelTree2 != null)
                {
                    channelTree2.Providers = multiSource
                    ? DataProviderType.Both
                    : DataProviderType.qualeliaAnalyzer;
                }
                channelTree.MultiSelect = false;
                channelTree.Filter = TreeFilter;
                // Each assignment adds a static-value node to the tree; the popup compares the
                // selection with the returned id to tell the static choice from a channel.
                StaticId = channelTree.AddSpecialNode(Properties.Resources.StaticValue, Images.CheckmarkGreen(16));
            }
        }

        /// <summary>
        /// gets or sets whether the tree will to multiple sources
        /// (only works when a respective connection list is supplied)
        /// </summary>
        public bool MultiSource
        {
            get
            {
                return multiSource;
            }
            set
            {
                // An unchanged value returns early, so the tree's providers are only touched on a
                // real change.
                if (multiSource == value) return;
                multiSource = value;
                var channelTree2 = channelTree as IChannelTree2;
                if (channelTree2 != null)
                {
                    channelTree2.Providers = multiSource
                    ? DataProviderType.Both
                    : DataProviderType.qualeliaAnalyzer;
                }
            }
        }

        /// <summary>
        /// Used under-the-hood by the Editor engine. Returns the unique editor name.
        /// </summary>
        public override string EditorTypeName { get { return "DynValueTextEdit"; } }

        /// <summary>
        /// Assigns settings of the specified repository item to current one.
        /// </summary>
        /// <param name="item">A RepositoryItem object to be copied.</param>
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);

            RepositoryItemDynValueTextEdit pieTextEdit = item as RepositoryItemDynValueTextEdit;
            if (pieTextEdit == null) return;

            // Goes through the property, so the shared painter picks up the copied parser as well;
            // a copy without a parser leaves the painter's parser as it is.
            if (pieTextEdit.IdParser != null)
                IdParser = pieTextEdit.IdParser;
            StaticId = pieTextEdit.StaticId;
            // Assigning the field instead of the property shares the source's tree as it is: no
            // second static node is added, its filter stays, and ownsChannelTree false keeps this
            // copy from disposing it.
            channelTree = pieTextEdit.ChannelTree;
            ownsChannelTree = false;
            treeFilter = pieTextEdit.treeFilter;
            // This goes through the property, so a differing value also updates the providers of
            // the tree shared with the source item.
            MultiSource = pieTextEdit.MultiSource;
            DefaultValue = pieTextEdit.DefaultValue;
            UsePopupFormWidth = pieTextEdit.UsePopupFormWidth;
        }

        /// <summary>
        /// Creates the edit control to which this repository item applies.
        /// </summary>
        /// <returns>Child class of the DynValueTextEdit control.</returns>
        public new DynValueTextEdit CreateEditor()
        {
            return base.CreateEditor() as DynValueTextEdit;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposes only the tree control this item owns; setting ChannelTree to null
                // afterwards goes through the setter and returns early.
                if (ownsChannelTree && ChannelTree != null
                    && ChannelTree.Control != null)
                {
                    ChannelTree.Control.Dispose();
                    ChannelTree = null;
                }
            }
            base.Dispose(disposing);
        }
    }


    internal class DynValueTextPopup : PopupBaseSizeableForm
    {
        readonly IChannelTree tree;
        private readonly bool usePopupFormWidth;
        private readonly RepositoryItemDynValueTextEdit repositoryItem;
        private object resultValue;
        private Size resizedSize = Size.Empty;

        public DynValueTextPopup(DynValueTextEdit dynValueTextEdit) : base(dynValueTextEdit)
        {
            // The tree is dereferenced here, so ChannelTree must be set on the repository item
            // before the popup opens.
            repositoryItem = (RepositoryItemDynValueTextEdit)dynValueTextEdit.Properties;
            tree = repositoryItem.ChannelTree;
            // The tree control belongs to the repository item; Dispose removes it again so that
            // disposing the popup form does not dispose it too.
            Controls.Add(tree.Control);
            Font = SystemFonts.DefaultFont;
            usePopupFormWidth = repositoryItem.UsePopupFormWidth;
        }

        public override object ResultValue
        {
            get { return resultValue; }
        }

        private RepositoryItemDynValueTextEdit DynProperties
        {
            get { return (RepositoryItemDynValueTextEdit)Properties; }
        }
        protected override void OnBeforeShowPopup()
        {
            if (tree != null)
            {
                tree.Control.Location = Point.Empty;
                tree.Control.Dock = DockStyle.None;
                UpdateTreeBounds();

                var dynValue = OwnerEdit.EditValue as DynValueTextSettings;
                // A missing or static value selects the static node; any other value selects its
                // channel.
                if (dynValue == null || dynValue.IsStatic())
                {
                    tree.SelectedChannel = DynProperties.StaticId;
                }
                else
                {
                    tree.SelectedChannel = dynValue.ChannelId;
                }
                // Starting from the current value means that closing without a selection returns
                // that value unchanged.
                resultValue = dynValue;

                // Subscribed on each showing and removed in Dispose, which the editor calls after
                // every close.
                tree.AfterSelect += tree_AfterSelect;
            }
            base.OnBeforeShowPopup();
        }

        void tree_AfterSelect(IChannelTree sender, string id)
        {
            if (tree == null) return;
            if (id == null) return;
            // The default text is kept from the current value when there is one; otherwise it
            // comes from the item's DefaultValue.
            string defaultText = DynProperties.DefaultValue;
            var dynEditValue = OwnerEdit.EditValue as DynValueTextSettings;
            if (dynEditValue != null)
                defaultText = dynEditValue.DefaultText;
            var dynValue = new DynValueTextSettings(defaultText);
            // Choosing the static node stores an empty ChannelId; any other node stores its own
            // id.
            dynValue.ChannelId = tree.SelectedChannel == DynProperties.StaticId ? string.Empty : tree.SelectedChannel;
            resultValue = dynValue;

            //Close the popup when the selection changed
            ClosePopup(PopupCloseMode.Normal);
        }

        /// <summary>
        /// Disposes the PopupSizeableForm instance and the contained instance of the tree.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (tree != null)
            {
                tree.AfterSelect -= tree_AfterSelect;
                Controls.Remove(tree.Control);
            }
            base.Dispose(disposing);
        }

        protected override Size CalcFormSizeCore()
        {
            int width;
            // Example: UsePopupFormWidth true and PopupFormWidth 400 give a width of 400. With
            // PopupFormWidth 0 or the flag off, the editor's width is used, and a height of 250 is
            // requested.
            if (usePopupFormWidth && repositoryItem?.PopupFormWidth > 0)
                width = repositoryItem.PopupFormWidth;
            else
                width = OwnerEdit.Width;

            // After a resize, the stored client size takes precedence over the computed width.
            if (resizedSize != Size.Empty)
                return resizedSize;
            return CalcFormSize(new Size(width, 250));
        }

        private void UpdateTreeBounds()
        {
            if (tree == null) return;

            tree.Control.Location = Point.Empty;
            tree.Control.Dock = DockStyle.None;

            var bounds = ClientRectangle;
            var gripPosition = ViewInfo.GripObjectInfo.GripPosition;
            // A 25-pixel strip is left on the grip's side: with the grip on top the tree starts 25
            // pixels lower, otherwise its height shrinks by 25 at the bottom.
            if (gripPosition == SizeGripPosition.TopLeft
                || gripPosition == SizeGripPosition.TopRight)
            {
                bounds.Y += 25;
            }
            else
            {
                bounds.Height -= 25;
            }

            tree.Control.Bounds = bounds;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateTreeBounds();
            // Recording the size here is what CalcFormSizeCore returns on later sizing while this
            // popup lives.
            resizedSize = ClientSize;
        }
    }

    public class DynValueTextEdit : PopupBaseEdit
    {
        private DynValueTextPopup popup;

        static DynValueTextEdit()
        {
            RepositoryItemDynValueTextEdit.RegisterDynValueTextEdit();
        }


        public DynValueTextEdit()
            : base()
        {
            popup = null;
        }

        public override string EditorTypeName { get { return "DynValueTextEdit"; } }

        #region PopupControl methods
        protected override PopupBaseForm CreatePopupForm()
        {
            // Created on first open and reused until ClosePopup disposes it.
            if (popup == null)
                popup = new DynValueTextPopup(this);

            return popup;
        }

        protected override void ClosePopup(PopupCloseMode closeMode)
        {
            base.ClosePopup(closeMode);
            if (popup != null)
            {
                // Disposing after each close means the next opening builds a fresh popup, which
                // reselects the node from the current value.
                popup.Dispose();
                popup = null;
            }
        }
        #endregion
        public override object EditValue
        {
            get
            {
                return base.EditValue;
            }
            set
            {
                base.EditValue = value;
                UpdateDisplayText();

                var dynvalue = value as DynValueTextSettings;
                if (dynvalue != null)
                {
                    // Static values let the user type the default text; channel-bound values hide
                    // the text editor so only the painted channel name and image show.
                    if (dynvalue.IsStatic())
                    {
                        Properties.TextEditStyle = TextEditStyles.Standard;
                    }
                    else
                    {
                        Properties.TextEditStyle = TextEditStyles.HideTextEditor;
                    }
                }
            }
        }

        public DynValueTextSettings DynValue
        {
            get
            {
                return EditValue as DynValueTextSettings;
            }
            set
            {
                EditValue = value;
            }
        }

        protected override void ParseEditorValue()
        {
            // Typed text arrives as a string and is wrapped as the default text of a new
            // DynValueTextSettings; values that are not strings are left alone.
            var value = EditValue as string;

            if(value != null)
                EditValue = new DynValueTextSettings(value);
        }
    }





    #region #painter
    class DynValueTextEditPainter : ButtonEditPainter
    {
        public IChannelIdParser IdParser { get; set; }
        protected override void DrawText(ControlGraphicsInfoArgs info)
        {
            var viewinfo = info.ViewInfo as PopupBaseEditViewInfo;
            if (viewinfo == null) return;

            var dynvalue = viewinfo.EditValue as DynValueTextSettings;

            if (dynvalue == null) return; // shouldn't happen

            var item = viewinfo.Item as RepositoryItemDynValueTextEdit;

            // get texts and images
            string displayText;
            Image image;
            // Static values show their default text with the checkmark image that is also used for
            // the tree's static node.
            if (dynvalue.IsStatic())
            {
                displayText = dynvalue.DefaultText;
                image = Images.CheckmarkGreen(16);
            }
            else
            {
                if (IdParser != null)
                {
                    // The item's own parser wins for the name, falling back to the painter's; the
                    // image always comes from the painter's parser, which this branch requires to
                    // be set.
                    displayText = (item?.IdParser ?? IdParser).GetDisplayName(dynvalue.ChannelId);
                    image = IdParser.GetImage(dynvalue.ChannelId);
                }
                else
                {
                    // Without a painter parser, the raw channel id is drawn next to a generic text
                    // image.
                    displayText = dynvalue.ChannelId;
                    image = Resources.text_16;
                }
            }

            Rectangle textRect = viewinfo.ContentRect;
            Point imgLoc = viewinfo.ContentRect.Location;
            // Example: ContentRect at (2, 3) with height 20 and a 16-pixel image puts the image at
            // (3, 5) and starts the text at x 23, keeping the old right edge.
            imgLoc = new Point(imgLoc.X + 1, imgLoc.Y + (textRect.Height - image.Height) / 2);
            int toOldRight = textRect.Right;
            textRect.X = imgLoc.X + image.Width + 4;
            textRect.Width = toOldRight - textRect.X;


            info.Graphics.DrawImageUnscaled(image, imgLoc);

            viewinfo.PaintAppearance.DrawString(info.Cache,
                displayText,
                textRect);
        }
    }
    #endregion
}
