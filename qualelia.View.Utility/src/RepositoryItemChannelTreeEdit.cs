/*
 * Provides a DevExpress popup editor for channels, whose popup is a ChannelTreePopup, and a
 * painter for its value. The static constructor registers the editor with its repository item
 * before first use. When hosted as ActiveX, the popup form is activated explicitly, and the focus
 * loss this causes is kept from reaching the base editor. The painter draws either a special
 * node's text and image or the parser's display name and image, placing the text right of the
 * icon.
 */
using System;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.ViewInfo;

namespace qualelia.View.Utility
{
    public class ChannelTreeEdit : PopupBaseEdit
    {
        /// <summary>
        /// True only during PopupForm.Activate in OnPopupShown, so that a focus loss raised by that
        /// call skips base handling.
        /// </summary>
        private bool bActivatingPopup;

        static ChannelTreeEdit()
        {
            RepositoryItemChannelTreeEdit.RegisterChannelTreeEdit();
        }

        public override string EditorTypeName
        {
            get { return "ChannelTreeEdit"; }
        }

        protected override PopupBaseForm CreatePopupForm()
        {
            return new ChannelTreePopup(this);
        }

        protected override void OnPopupShown()
        {
            base.OnPopupShown();
            if (RepositoryItemChannelTreeEdit.IsActiveX)
            {
                bActivatingPopup = true;
                PopupForm.Activate();
                bActivatingPopup = false;
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (bActivatingPopup)
                return;
            base.OnLostFocus(e);
        }
    }

    /// <summary>
    /// Holds the display text, image, value and channel id for one extra entry;
    /// GetSpecialNodeFromValue on the repository item returns it for an edit value.
    /// </summary>
    internal class SpecialNode
    {
        public string DisplayText, Value, ChannelId;
        public Image Image;

        public SpecialNode(string displayText, Image image, string value, string channelId)
        {
            DisplayText = displayText;
            Image = image;
            Value = value;
            ChannelId = channelId;
        }
    }

    internal class ChannelTreeEditPainter : ButtonEditPainter
    {
        /// <summary>
        /// Draws nothing for a null or empty edit value, or when the item is not a
        /// RepositoryItemChannelTreeEdit.
        /// </summary>
        protected override void DrawText(ControlGraphicsInfoArgs info)
        {
            PopupBaseEditViewInfo viewInfo = info.ViewInfo as PopupBaseEditViewInfo;
            var editValue = viewInfo?.EditValue as string;
            string text;
            Image image;

            if (string.IsNullOrEmpty(editValue))
            {
                // don't have something to display
                return;
            }

            // get special nodes and check if editValue is one of them
            RepositoryItemChannelTreeEdit edit = viewInfo.Item as RepositoryItemChannelTreeEdit;
            if (edit == null)
                return;

            SpecialNode specialNode = edit.GetSpecialNodeFromValue(editValue);

            if (specialNode != null)
            {
                // value is special node, use its text and image
                text = specialNode.DisplayText;
                image = specialNode.Image;
            }
            else
            {
                text = edit.ChannelIdParser.GetDisplayName(editValue);
                image = edit.ChannelIdParser.GetImage(editValue);
            }

            Rectangle textRect = viewInfo.ContentRect;
            Point loc = viewInfo.ContentRect.Location;

            // Without an image, or with DrawImages off, the text uses the full content rectangle.
            if (image != null && edit.DrawImages)
            {
                // The icon sits 1 px in and vertically centered; the text starts 4 px after it and
                // keeps its right edge. Content X 10, width 100, 16 px icon: icon at X 11, text X
                // 31, width 79.
                loc = new Point(loc.X + 1, loc.Y + (textRect.Height - image.Height) / 2);

                int nRight = textRect.Right;
                textRect.X = loc.X + image.Width + 4;
                textRect.Width = nRight - textRect.X;

                info.Graphics.DrawImage(image, loc.X, loc.Y, image.Width, image.Height);
            }

            viewInfo.PaintAppearance.DrawString(info.Cache, text, textRect);
        }
    }
}
