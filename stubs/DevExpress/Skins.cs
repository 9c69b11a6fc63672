// Stand-in for the DevExpress WinForms suite (not served by any registry here): skins, look and feel
// and the form frame painter (DevExpress.Skins, DevExpress.Skins.XtraForm, DevExpress.LookAndFeel).
// Skins hold their element images in memory; without the vendor's skin art each element starts as a
// blank bitmap. Forms keep their native frame, so the frame painter is made but never asked to draw.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.Skins
{
    public partial interface ISkinProvider
    {
        string SkinName { get; }
    }

    public partial class SkinImage
    {
        public System.Drawing.Image Image { get; private set; }
        public string Name { get; private set; }

        public void SetImage(System.Drawing.Image image, string name)
        {
            Image = image;
            Name = name;
        }
    }

    public partial class SkinGlyph : SkinImage
    {
    }

    /// <summary>One named part of a skin: its image and the glyph drawn on it.</summary>
    public partial class SkinElement
    {
        private System.Drawing.Image image;
        private readonly SkinGlyph glyph = new SkinGlyph();

        public SkinElement(string name)
        {
            Name = name;
            image = new Bitmap(16, 16);
            glyph.SetImage(new Bitmap(16, 16), string.Empty);
        }

        public string Name { get; private set; }
        public bool IsSkinImage { get; private set; }

        public SkinGlyph Glyph
        {
            get { return glyph; }
        }

        public SkinGlyph GlyphCore
        {
            get { return glyph; }
        }

        public System.Drawing.Image GetActualImage()
        {
            return image;
        }

        public void SetActualImage(System.Drawing.Image image, bool isSkinImage)
        {
            this.image = image;
            IsSkinImage = isSkinImage;
        }
    }

    public partial class Skin
    {
        private readonly Dictionary<string, SkinElement> elements = new Dictionary<string, SkinElement>();

        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public SkinElement this[string elementName]
        {
            // An element name the skin lacks gives a new blank element here. The library returns
            // null, so a null check at the call site never fires with this stub.
            get
            {
                SkinElement element;
                if (!elements.TryGetValue(elementName, out element))
                    elements[elementName] = element = new SkinElement(elementName);
                return element;
            }
        }
    }

    /// <summary>The known skins, per product part; an unknown skin name gets the default skin.</summary>
    public static partial class SkinManager
    {
        public const string DefaultSkinName = "DevExpress Style";
        private static readonly string[] knownSkins = { DefaultSkinName, "Office 2013" };
        private static readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();

        public static bool AllowFormSkins { get; private set; }

        public static void EnableFormSkins()
        {
            AllowFormSkins = true;
        }

        internal static Skin GetSkin(string part, ISkinProvider provider)
        {
            string name = provider != null ? provider.SkinName : null;
            if (Array.IndexOf(knownSkins, name) < 0)
                name = DefaultSkinName;
            lock (skins)
            {
                Skin skin;
                if (!skins.TryGetValue(part + "/" + name, out skin))
                    skins[part + "/" + name] = skin = new Skin(name);
                return skin;
            }
        }
    }

    public static partial class RibbonSkins
    {
        public const string SkinFormCaption = "FormCaption";
        public const string SkinFormButtonClose = "FormButtonClose";
        public const string SkinFormButtonFullScreen = "FormButtonFullScreen";
        public const string SkinFormButtonMaximize = "FormButtonMaximize";
        public const string SkinFormButtonMinimize = "FormButtonMinimize";
        public const string SkinFormButtonRestore = "FormButtonRestore";
        public const string SkinFormFrameLeft = "FormFrameLeft";
        public const string SkinFormFrameRight = "FormFrameRight";
        public const string SkinFormFrameBottom = "FormFrameBottom";
        public const string SkinApplicationButton2010 = "ApplicationButton2010";
        public const string SkinAppMenuBackgroundTop = "AppMenuBackgroundTop";
        public const string SkinAppMenuBackgroundBottom = "AppMenuBackgroundBottom";
        public const string SkinBackstageViewControlLeftPane = "BackstageViewControlLeftPane";

        public static Skin GetSkin(ISkinProvider provider)
        {
            return SkinManager.GetSkin("Ribbon", provider);
        }
    }

    public static partial class FormSkins
    {
        public const string SkinFormCaption = "FormCaption";
        public const string SkinFormButtonClose = "FormButtonClose";
        public const string SkinFormButtonFullScreen = "FormButtonFullScreen";
        public const string SkinFormButtonMaximize = "FormButtonMaximize";
        public const string SkinFormButtonMinimize = "FormButtonMinimize";
        public const string SkinFormButtonRestore = "FormButtonRestore";

        public static Skin GetSkin(ISkinProvider provider)
        {
            return SkinManager.GetSkin("Form", provider);
        }
    }

    public static partial class EditorsSkins
    {
        public const string SkinProgressChunk = "ProgressChunk";
        public const string SkinTrackBarThumb = "TrackBarThumb";
        public const string SkinTrackBarTrack = "TrackBarTrack";

        public static Skin GetSkin(ISkinProvider provider)
        {
            return SkinManager.GetSkin("Editors", provider);
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Skin }

    /// <summary>Skin settings of the application (Default) or of one editor, which follows Default until told not to.</summary>
    public partial class UserLookAndFeel : DevExpress.Skins.ISkinProvider
    {
        private static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();
        private string skinName = DevExpress.Skins.SkinManager.DefaultSkinName;
        private LookAndFeelStyle style = LookAndFeelStyle.Skin;

        public UserLookAndFeel()
        {
            UseDefaultLookAndFeel = true;
        }

        public static UserLookAndFeel Default
        {
            get { return defaultLookAndFeel; }
        }

        public event EventHandler StyleChanged;

        public bool UseDefaultLookAndFeel { get; set; }
        public bool UseWindowsXPTheme { get; set; }

        private bool FollowsDefault
        {
            get { return this != defaultLookAndFeel && UseDefaultLookAndFeel; }
        }

        public string SkinName
        {
            get { return FollowsDefault ? defaultLookAndFeel.SkinName : skinName; }
            set { skinName = value; OnStyleChanged(); }
        }

        public LookAndFeelStyle Style
        {
            get { return FollowsDefault ? defaultLookAndFeel.Style : style; }
            set { style = value; OnStyleChanged(); }
        }

        internal void OnStyleChanged()
        {
            EventHandler handler = StyleChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }

    public static partial class LookAndFeelHelper
    {
        /// <summary>Tells everything that follows the default look and feel to repaint.</summary>
        public static void ForceDefaultLookAndFeelChanged()
        {
            UserLookAndFeel.Default.OnStyleChanged();
            foreach (Form form in Application.OpenForms)
                form.Invalidate(true);
        }
    }
}

namespace DevExpress.Skins.XtraForm
{
    public partial class FormCaptionButtonCollection
    {
        private readonly Control owner;

        internal FormCaptionButtonCollection(Control owner)
        {
            this.owner = owner;
        }

        /// <summary>The part of the caption client left of the minimize, maximize and close buttons.</summary>
        public Rectangle CalcBounds(GraphicsCache cache, ObjectPainter painter, Rectangle client)
        {
            // This ignores cache and painter and always reserves three system caption-button
            // widths, whatever buttons the form has. The library measures the buttons it actually
            // holds.
            int buttonsWidth = 3 * SystemInformation.CaptionButtonSize.Width;
            return new Rectangle(client.X, client.Y, Math.Max(0, client.Width - buttonsWidth), client.Height);
        }
    }

    /// <summary>Geometry and drawing of a form's caption and frame.</summary>
    public partial class FormPainter
    {
        private readonly FormCaptionButtonCollection buttons;
        private readonly ObjectPainter buttonPainter = new ObjectPainter();

        public FormPainter(Control owner, ISkinProvider provider)
        {
            Owner = owner;
            Provider = provider;
            buttons = new FormCaptionButtonCollection(owner);
        }

        public Control Owner { get; private set; }
        public ISkinProvider Provider { get; private set; }

        private int Border
        {
            get { return SystemInformation.FrameBorderSize.Width; }
        }

        public string Text
        {
            get { return Owner.Text; }
        }

        public Rectangle CaptionBounds
        {
            get { return new Rectangle(0, 0, Owner.Width, SystemInformation.CaptionHeight + Border); }
        }

        public Rectangle IconBounds
        {
            get { return new Rectangle(Border + 2, Border + (SystemInformation.CaptionHeight - 16) / 2, 16, 16); }
        }

        public Rectangle TextBounds
        {
            get
            {
                Rectangle free = Buttons.CalcBounds(null, ButtonPainter, GetCaptionClient(CaptionBounds));
                int left = IconBounds.Right + IconToCaptionIndent;
                return new Rectangle(left, free.Y, Math.Max(0, free.Right - left), free.Height);
            }
        }

        public Rectangle FrameLeft
        {
            get { return new Rectangle(0, CaptionBounds.Bottom, Border, Owner.Height - CaptionBounds.Bottom); }
        }

        public Rectangle FrameRight
        {
            get { return new Rectangle(Owner.Width - Border, CaptionBounds.Bottom, Border, Owner.Height - CaptionBounds.Bottom); }
        }

        public Rectangle FrameBottom
        {
            get { return new Rectangle(0, Owner.Height - Border, Owner.Width, Border); }
        }

        protected FormCaptionButtonCollection Buttons
        {
            get { return buttons; }
        }

        protected ObjectPainter ButtonPainter
        {
            get { return buttonPainter; }
        }

        protected virtual bool AllowHtmlDraw
        {
            get { return false; }
        }

        protected virtual int IconToCaptionIndent
        {
            get { return 4; }
        }

        protected virtual Rectangle GetCaptionClient(Rectangle bounds)
        {
            return new Rectangle(bounds.X + Border, bounds.Y + Border, Math.Max(0, bounds.Width - 2 * Border), bounds.Height - Border);
        }

        protected virtual AppearanceDefault GetDefaultAppearance()
        {
            return new AppearanceDefault(SystemColors.ActiveCaptionText, SystemColors.ActiveCaption, SystemFonts.CaptionFont);
        }

        protected virtual int CalcTextHeight(Graphics g, AppearanceObject appearance)
        {
            return (int)Math.Ceiling(g.MeasureString("Wg", appearance.GetFont()).Height);
        }

        protected virtual void DrawTextShadow(GraphicsCache cache, AppearanceObject appearance, Rectangle bounds)
        {
        }

        protected virtual void DrawHtmlText(GraphicsCache cache, AppearanceObject appearance)
        {
            appearance.DrawString(cache, Text, TextBounds);
        }

        protected virtual void DrawText(GraphicsCache cache)
        {
            new AppearanceObject(GetDefaultAppearance()).DrawString(cache, Text, TextBounds);
        }

        protected virtual void DrawBorders(GraphicsCache cache, bool doubleBuffer)
        {
            Brush brush = cache.GetSolidBrush(SystemColors.ActiveBorder);
            cache.FillRectangle(brush, FrameLeft);
            cache.FillRectangle(brush, FrameRight);
            cache.FillRectangle(brush, FrameBottom);
        }
    }
}
