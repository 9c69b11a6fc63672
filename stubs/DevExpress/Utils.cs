// Stand-in for the DevExpress WinForms suite (not served by any registry here): appearance, text and
// format options and drawing helpers (DevExpress.Utils, DevExpress.Utils.Drawing[.Animation]).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum Trimming { Default, EllipsisCharacter }
    public enum WordWrap { Default, Wrap }
    public enum FormatType { None, Numeric, Custom }
    public enum EditorShowMode { Default, MouseUp }

    /// <summary>Colours and font a painter starts from.</summary>
    public partial class AppearanceDefault
    {
        public AppearanceDefault(Color foreColor, Color backColor, System.Drawing.Font font)
        {
            ForeColor = foreColor;
            BackColor = backColor;
            Font = font;
        }

        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public System.Drawing.Font Font { get; set; }
    }

    public partial class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public partial class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public Trimming Trimming { get; set; }
        public WordWrap WordWrap { get; set; }
    }

    /// <summary>Colours, font and text layout of an element; a value counts once its Use flag is set.</summary>
    public partial class AppearanceObject
    {
        private Color backColor, foreColor;
        private System.Drawing.Font font;

        public AppearanceObject()
        {
            Options = new AppearanceOptions();
            TextOptions = new TextOptions();
        }

        public AppearanceObject(AppearanceDefault d) : this()
        {
            ForeColor = d.ForeColor;
            BackColor = d.BackColor;
            if (d.Font != null)
                Font = d.Font;
        }

        public AppearanceOptions Options { get; private set; }
        public TextOptions TextOptions { get; private set; }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; Options.UseBackColor = !value.IsEmpty; }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Options.UseForeColor = !value.IsEmpty; }
        }

        public System.Drawing.Font Font
        {
            get { return font ?? Control.DefaultFont; }
            set { font = value; Options.UseFont = value != null; }
        }

        public System.Drawing.Font GetFont()
        {
            return Options.UseFont ? Font : Control.DefaultFont;
        }

        public Color GetForeColor()
        {
            return Options.UseForeColor ? ForeColor : SystemColors.ControlText;
        }

        public Brush GetForeBrush(GraphicsCache cache)
        {
            return cache != null ? cache.GetSolidBrush(GetForeColor()) : new SolidBrush(GetForeColor());
        }

        public StringFormat GetStringFormat()
        {
            StringFormat format = new StringFormat();
            format.Alignment = ToAlignment(TextOptions.HAlignment);
            format.LineAlignment = TextOptions.VAlignment == VertAlignment.Top ? StringAlignment.Near
                : TextOptions.VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
            if (TextOptions.Trimming == Trimming.EllipsisCharacter)
                format.Trimming = StringTrimming.EllipsisCharacter;
            if (TextOptions.WordWrap != WordWrap.Wrap)
                format.FormatFlags |= StringFormatFlags.NoWrap;
            return format;
        }

        public void DrawString(GraphicsCache cache, string text, Rectangle bounds)
        {
            using (StringFormat format = GetStringFormat())
                cache.Graphics.DrawString(text, GetFont(), GetForeBrush(cache), bounds, format);
        }

        internal static StringAlignment ToAlignment(HorzAlignment alignment)
        {
            return alignment == HorzAlignment.Center ? StringAlignment.Center
                : alignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
        }
    }

    /// <summary>How a value is turned into display text.</summary>
    public partial class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; }

        public bool IsEmpty
        {
            get { return FormatType == FormatType.None || string.IsNullOrEmpty(FormatString); }
        }

        public string GetDisplayText(object value)
        {
            IFormattable formattable = value as IFormattable;
            if (!IsEmpty && FormatString.Contains("{0"))
                return string.Format(FormatString, value);
            if (!IsEmpty && formattable != null)
                return formattable.ToString(FormatString, null);
            return value == null ? string.Empty : value.ToString();
        }
    }

    public static partial class RectangleHelper
    {
        public static Rectangle GetCenterBounds(Rectangle bounds, Size size)
        {
            return new Rectangle(bounds.X + (bounds.Width - size.Width) / 2, bounds.Y + (bounds.Height - size.Height) / 2,
                size.Width, size.Height);
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>A Graphics with the brushes made while drawing on it; Dispose frees the brushes.</summary>
    public partial class GraphicsCache : IDisposable
    {
        private readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();

        public GraphicsCache(Graphics g)
        {
            Graphics = g;
        }

        public Graphics Graphics { get; private set; }

        public Brush GetSolidBrush(Color color)
        {
            SolidBrush brush;
            if (!brushes.TryGetValue(color, out brush))
                brushes[color] = brush = new SolidBrush(color);
            return brush;
        }

        public void DrawString(string s, System.Drawing.Font font, Brush brush, RectangleF rect, StringFormat fmt)
        {
            Graphics.DrawString(s, font, brush, rect, fmt);
        }

        public void FillRectangle(Brush brush, Rectangle rect)
        {
            Graphics.FillRectangle(brush, rect);
        }

        public void Dispose()
        {
            foreach (SolidBrush brush in brushes.Values)
                brush.Dispose();
            brushes.Clear();
        }
    }

    /// <summary>An off-screen buffer that Render copies onto the graphics it was allocated for.</summary>
    public partial class XtraBufferedGraphics : IDisposable
    {
        private readonly BufferedGraphics buffer;

        internal XtraBufferedGraphics(BufferedGraphics buffer)
        {
            this.buffer = buffer;
        }

        public Graphics Graphics
        {
            get { return buffer.Graphics; }
        }

        public void Render()
        {
            buffer.Render();
        }

        public void Dispose()
        {
            buffer.Dispose();
        }
    }

    public partial class XtraBufferedGraphicsManager
    {
        private static readonly XtraBufferedGraphicsManager current = new XtraBufferedGraphicsManager();

        public static XtraBufferedGraphicsManager Current
        {
            get { return current; }
        }

        public XtraBufferedGraphics Allocate(Graphics g, Rectangle r)
        {
            return new XtraBufferedGraphics(BufferedGraphicsManager.Current.Allocate(g, r));
        }
    }

    /// <summary>What a painter draws: where, and the graphics it draws on.</summary>
    public partial class ObjectInfoArgs
    {
        public GraphicsCache Cache { get; set; }
        public Rectangle Bounds { get; set; }
        public bool IsDrawOnGlass { get; set; }

        public Graphics Graphics
        {
            get { return Cache != null ? Cache.Graphics : null; }
        }
    }

    public partial class ObjectPainter
    {
        public virtual void DrawObject(ObjectInfoArgs e)
        {
        }
    }
}

namespace DevExpress.Utils.Drawing.Animation
{
    /// <summary>Draws running animation frames. The stand-in runs no animations, so there is never a frame to draw.</summary>
    public partial class XtraAnimator
    {
        private static readonly XtraAnimator current = new XtraAnimator();

        public static XtraAnimator Current
        {
            get { return current; }
        }

        public bool DrawFrame(GraphicsCache cache, object animatedObject, object animationId)
        {
            return false;
        }
    }
}
