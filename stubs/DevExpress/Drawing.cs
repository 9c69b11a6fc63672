// Stand-in for the DevExpress WinForms suite (not served by any registry here): editor view infos and
// painters (DevExpress.XtraEditors.ViewInfo, DevExpress.XtraEditors.Drawing). An owner-drawn editor
// fills its view info and hands it to its painter inside a ControlGraphicsInfoArgs.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.ViewInfo
{
    public partial class BaseControlViewInfo
    {
        public Rectangle Bounds { get; protected set; }
        public Rectangle ContentRect { get; protected set; }

        public virtual void CalcViewInfo(Rectangle bounds)
        {
            Bounds = bounds;
            ContentRect = bounds;
        }
    }

    public partial class BaseEditViewInfo : BaseControlViewInfo
    {
        public BaseEditViewInfo(BaseEdit owner)
        {
            OwnerEdit = owner;
            PaintAppearance = new AppearanceObject();
        }

        public BaseEdit OwnerEdit { get; private set; }
        public AppearanceObject PaintAppearance { get; private set; }

        public RepositoryItem Item
        {
            get { return OwnerEdit.Properties; }
        }

        public object EditValue
        {
            get { return OwnerEdit.EditValue; }
        }

        /// <summary>Takes the item's appearance where its Use flags are set, else the editor's own colours and font.</summary>
        public override void CalcViewInfo(Rectangle bounds)
        {
            base.CalcViewInfo(bounds);
            AppearanceObject item = Item.Appearance;
            PaintAppearance = new AppearanceObject();
            PaintAppearance.Font = item.Options.UseFont ? item.Font : OwnerEdit.Font;
            PaintAppearance.ForeColor = !OwnerEdit.Enabled ? SystemColors.GrayText
                : item.Options.UseForeColor ? item.ForeColor : OwnerEdit.ForeColor;
            PaintAppearance.TextOptions.HAlignment = item.TextOptions.HAlignment;
        }
    }

    public partial class CheckEditViewInfo : BaseEditViewInfo
    {
        private const int GlyphSize = 13;

        public CheckEditViewInfo(CheckEdit owner)
            : base(owner)
        {
            CheckInfo = new CheckObjectInfoArgs();
            CheckPainter = new CheckObjectPainter();
        }

        public CheckObjectInfoArgs CheckInfo { get; private set; }
        public CheckObjectPainter CheckPainter { get; private set; }
        public bool AllowDrawFocusRect { get; set; }

        public override void CalcViewInfo(Rectangle bounds)
        {
            base.CalcViewInfo(bounds);
            CheckEdit edit = (CheckEdit)OwnerEdit;
            CheckInfo.Bounds = bounds;
            CheckInfo.Checked = edit.Checked;
            CheckInfo.Enabled = edit.Enabled;
            CheckInfo.Caption = edit.Properties.Caption;
            CheckInfo.Appearance = PaintAppearance;
            CheckInfo.GlyphRect = new Rectangle(bounds.X + 1, bounds.Y + (bounds.Height - GlyphSize) / 2, GlyphSize, GlyphSize);
            int textHeight = TextRenderer.MeasureText("Wg", PaintAppearance.GetFont()).Height;
            CheckInfo.CaptionRect = new Rectangle(CheckInfo.GlyphRect.Right + 3, bounds.Y + (bounds.Height - textHeight) / 2,
                Math.Max(0, bounds.Right - CheckInfo.GlyphRect.Right - 3), textHeight);
            AllowDrawFocusRect = edit.Focused;
        }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>What an editor painter draws: the editor's view info on a graphics cache.</summary>
    public partial class ControlGraphicsInfoArgs : ObjectInfoArgs
    {
        public ControlGraphicsInfoArgs(DevExpress.XtraEditors.ViewInfo.BaseControlViewInfo viewInfo, GraphicsCache cache, Rectangle bounds)
        {
            ViewInfo = viewInfo;
            Cache = cache;
            Bounds = bounds;
        }

        public DevExpress.XtraEditors.ViewInfo.BaseControlViewInfo ViewInfo { get; private set; }
    }

    public partial class BaseControlPainter
    {
        public virtual void Draw(ControlGraphicsInfoArgs info)
        {
            DrawContent(info);
        }

        protected virtual void DrawContent(ControlGraphicsInfoArgs info)
        {
        }
    }

    public partial class BaseEditPainter : BaseControlPainter
    {
    }

    /// <summary>Draws a check edit: the check box with its caption, then the focus frame.</summary>
    public partial class CheckEditPainter : BaseEditPainter
    {
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            DrawCheck(info);
            DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo vi = info.ViewInfo as DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo;
            if (vi != null && vi.AllowDrawFocusRect && !string.IsNullOrEmpty(vi.CheckInfo.Caption))
            {
                Size text = TextRenderer.MeasureText(vi.CheckInfo.Caption, vi.CheckInfo.Appearance.GetFont());
                Rectangle caption = vi.CheckInfo.CaptionRect;
                ControlPaint.DrawFocusRectangle(info.Graphics, new Rectangle(caption.X, caption.Y + (caption.Height - text.Height) / 2,
                    Math.Min(caption.Width, text.Width), text.Height));
            }
        }

        protected virtual void DrawCheck(ControlGraphicsInfoArgs info)
        {
            DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo vi = (DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo)info.ViewInfo;
            vi.CheckInfo.Cache = info.Cache;
            try
            {
                vi.CheckPainter.DrawObject(vi.CheckInfo);
            }
            finally
            {
                vi.CheckInfo.Cache = null;
            }
        }
    }

    public partial class CheckObjectInfoArgs : ObjectInfoArgs
    {
        public AppearanceObject Appearance { get; internal set; }
        public string Caption { get; set; }
        public Rectangle CaptionRect { get; set; }
        public Rectangle GlyphRect { get; set; }
        public bool Checked { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>Draws the check glyph, and the caption unless its rectangle is empty.</summary>
    public partial class CheckObjectPainter : ObjectPainter
    {
        public override void DrawObject(ObjectInfoArgs e)
        {
            CheckObjectInfoArgs info = (CheckObjectInfoArgs)e;
            ButtonState state = ButtonState.Flat | (info.Checked ? ButtonState.Checked : ButtonState.Normal)
                | (info.Enabled ? ButtonState.Normal : ButtonState.Inactive);
            ControlPaint.DrawCheckBox(info.Graphics, info.GlyphRect, state);
            DrawCaption(info);
        }

        public virtual void DrawCaption(CheckObjectInfoArgs e)
        {
            if (!string.IsNullOrEmpty(e.Caption) && !e.CaptionRect.IsEmpty)
                e.Appearance.DrawString(e.Cache, e.Caption, e.CaptionRect);
        }
    }
}
