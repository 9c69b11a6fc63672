using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Skins;
using DevExpress.XtraEditors;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Repository;
using System.Resources;
using System.Drawing.Drawing2D;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// Static helpers that apply one skin and the Qualelia colours to forms, ribbons and editors.
    /// The flags below make the ribbon and global colour changes run at most once per process.
    /// </summary>
    public static class FormSkinManager
    {
        private const string DefaultSkinName = "DevExpress Style";

        /// <summary>
        /// Maps each Skins value to its DevExpress skin name. A value with no entry falls back to
        /// DefaultSkinName in both ApplyLookAndFeel methods.
        /// </summary>
        private static Dictionary<Skins, string> AvailableSkins = new Dictionary<Skins, string>()
        { { Skins.Default, FormSkinManager.DefaultSkinName }, { Skins.Office2013, "Office 2013" } };

        /// <summary>
        /// Holds every bitmap made by ApplyQualeliaBorder, so that CleanupBitmaps can dispose of
        /// them.
        /// </summary>
        private static List<Bitmap> bitmaps = new List<Bitmap>();

        /// <summary>
        /// bIsEnabled is only set after EnableFormSkins succeeds. If it failed, later calls try
        /// again.
        /// </summary>
        private static bool bIsEnabled = false, bRibbonSkinApplied = false, bQualeliaColorsApplied = false;

        public enum Skins
        {
            Default = 0,
            Office2013 = 1,
            Riddle = 2
        }

        /// <summary>
        /// These brushes are used for backgrounds
        /// </summary>
        public static class QualeliaBrushes
        {
            /// <summary>
            /// These brushes are created once and never disposed. Callers must not dispose of them,
            /// because they are shared.
            /// </summary>
            public static Brush AppButtonBackgroundBrush = new SolidBrush(QualeliaColors.Orange);
            /// <summary>
            /// Alpha 100 of 255 gives a semi-transparent orange, so the menu bottom stays lighter
            /// than the app button.
            /// </summary>
            public static Brush AppMenuBottomBackgroundBrush = new SolidBrush(Color.FromArgb(100, QualeliaColors.Orange));
            public static Brush LeftBackstagePanelBackgroundBrush = new SolidBrush(QualeliaColors.Green);

            public static Brush ToggleSwitchOnBrush = new SolidBrush(QualeliaColors.Green);
            public static Brush ToggleSwitchOffBrush = new SolidBrush(QualeliaColors.Red);
            public static Brush ToggleSwitchThumbBrush = new SolidBrush(QualeliaColors.Orange);

            public static Brush EditorBackgroundBrush = new SolidBrush(QualeliaColors.Green);
            public static Brush TrackbarBackgroundBrush = new SolidBrush(QualeliaColors.Green);
            public static Brush TrackbarBackgroundThumbBrush = new SolidBrush(QualeliaColors.Orange);

            public static Brush ExhaustionBarValueBrush = new SolidBrush(Color.FromArgb(200, QualeliaColors.Green));
            public static Brush ExhaustionBarForegroundLicensedBrush = new SolidBrush(QualeliaColors.Green);
            public static Brush ExhaustionBarForegroundNotLicensedBrush = new SolidBrush(QualeliaColors.Red);
        }

        /// <summary>
        /// These pens are used for borders
        /// </summary>
        public static class QualeliaPens
        {
            /// <summary>
            /// Width 1 draws a one-pixel neutral grey border.
            /// </summary>
            public static Pen ToggleSwitchBorderPen = new Pen(Color.FromArgb(171, 171, 171), 1);
        }

        public static class QualeliaColors
        {
            /// <summary>
            /// Each getter builds a new Color on every call. Color is a value type, so callers
            /// cannot change the shared value.
            /// </summary>
            public static Color Green
            {
                get { return Color.FromArgb(0, 115, 68); }
            }

            public static Color Orange
            {
                get { return Color.FromArgb(243, 146, 0); }
            }

            public static Color Blue
            {
                get { return Color.FromArgb(140, 180, 215); }
            }

            public static Color Red
            {
                get { return Color.FromArgb(169, 50, 0); }
            }
        }

        public static class DefaultColors
        {
            public static Color DisabledLight
            {
                get { return Color.FromArgb(125, 125, 125); }
            }

            public static Color DisabledDark
            {
                get { return Color.FromArgb(85, 85, 85); }
            }

            public static Color ForeGroundLight
            {
                get { return Color.FromArgb(120, 120, 120); }
            }

            public static Color ForeGroundDark
            {
                get { return Color.FromArgb(64, 64, 64); }
            }
        }

        /// <summary>
        /// Used for Skin images that have to be colored all in one color,
        /// e.g. the toggle switch design which has to be replaced in the skin file since
        /// there is no property to set the color.
        /// </summary>
        private class QualeliaSkinMap
        {
            /// <summary>
            /// An instance is either a background map or a border map, never both. The constructor
            /// used decides which flag is set.
            /// </summary>
            public Skin Skin { get; private set; }
            public string ElementName { get; private set; }
            public Brush BackgroundBrush { get; private set; }
            public Color BorderColor { get; private set; }
            public bool IsBackground { get; private set; }
            public bool IsBorder { get; private set; }

            public QualeliaSkinMap(Skin skin, string elementName, Brush backgroundBrush)
            {
                this.Skin = skin;
                this.ElementName = elementName;
                this.BackgroundBrush = backgroundBrush;
                this.IsBackground = true;
            }

            public QualeliaSkinMap(Skin skin, string elementName, Color borderColor)
            {
                this.Skin = skin;
                this.ElementName = elementName;
                this.BorderColor = borderColor;
                this.IsBorder = true;
            }
        }

        /// <summary>
        /// Failures are logged and swallowed. The caller learns of them only through the return
        /// value, and bIsEnabled stays false.
        /// </summary>
        private static bool EnableFormSkinManger() 
        {
            try 
            {
                SkinManager.EnableFormSkins();
                bIsEnabled = true;
                return true;
            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "FormSkinManager EnableFormSkinManger");                                
                return false;
            }
        }        

        /// <summary>
        /// Call this function after InitializeComponent to apply the general look and feel of a UserControl or Form
        /// </summary>
        /// <returns>True if successful, False if an error occured</returns>
        public static bool ApplyDefaultLookAndFeel(Skins skin)
        {
            try
            {
                // The result of EnableFormSkinManger is ignored here, so the default look and feel
                // is still set even when form skins could not be enabled.
                if (!bIsEnabled)
                {
                    EnableFormSkinManger();
                }

                string skinName = null;
                if (!AvailableSkins.TryGetValue(skin, out skinName))
                {
                    skinName = DefaultSkinName;
                }

                // The XP theme must be off, or the Skin style and skin name would not take effect.
                UserLookAndFeel.Default.UseWindowsXPTheme = false;
                UserLookAndFeel.Default.Style = LookAndFeelStyle.Skin;
                UserLookAndFeel.Default.SkinName = skinName;

                return true;
            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "FormSkinManager ApplyDefaultLookAndFeel");                
                return false;
            }
        }

        /// <summary>
        /// Call this function if you want to apply the qualelia default look and feel manually to a control
        /// </summary>
        /// <param name="control">The control to apply the qualelia look and feel to</param>
        /// <returns>True if successful, False if an error occured</returns>
        public static bool ApplyLookAndFeel(this BaseEdit control, Skins skin)
        {
            // A null control, or one without Properties, falls back to the application-wide
            // default look and feel.
            UserLookAndFeel lookAndFeel = null;
            if (control != null && control.Properties != null)
            {
                lookAndFeel = control.Properties.LookAndFeel;
            }

            if (lookAndFeel == null)
            {
                lookAndFeel = UserLookAndFeel.Default;
            }

            try
            {
                string skinName = null;
                if (!AvailableSkins.TryGetValue(skin, out skinName))
                {
                    skinName = DefaultSkinName;
                }

                // Switching UseDefaultLookAndFeel off only for a control's own look and feel stops
                // it from following the global default again. The global object itself is left
                // alone.
                if (lookAndFeel != UserLookAndFeel.Default)
                {
                    lookAndFeel.UseDefaultLookAndFeel = false;
                }
                lookAndFeel.UseWindowsXPTheme = false;
                lookAndFeel.Style = LookAndFeelStyle.Skin;
                lookAndFeel.SkinName = skinName;

                return true;
            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "FormSkinManager ApplyLookAndFeel");
                return false;
            }
        }

        /// <summary>
        /// This call will set all ribbon sizes and fonts to qualelia standards.
        /// The buttons, however, will still have a light blue background.
        /// </summary>
        public static void ApplyRibbonLookAndFeel()
        {
            // The flag is set before the work runs. A failed attempt therefore still counts as
            // applied and is never retried.
            if (bRibbonSkinApplied)
            {
                return;
            }
            else
            {
                bRibbonSkinApplied = true;
            }

            if (!bIsEnabled && !EnableFormSkinManger())
            {
                return;
            }

            Skin ribbonSkin = RibbonSkins.GetSkin(UserLookAndFeel.Default);
            Skin formSkin = FormSkins.GetSkin(UserLookAndFeel.Default);            

            try
            {
                // Each row holds a ribbon element, the matching form element, and "1" if the glyph
                // is copied too. The caption row has null, so it copies no glyph.
                string[][] elements = new string[][]
                {
                    new String[]{RibbonSkins.SkinFormCaption, FormSkins.SkinFormCaption, null},
                    new String[]{RibbonSkins.SkinFormButtonClose, FormSkins.SkinFormButtonClose, "1"},                    
                    new String[]{RibbonSkins.SkinFormButtonFullScreen, FormSkins.SkinFormButtonFullScreen, "1"},
                    new String[]{RibbonSkins.SkinFormButtonMaximize, FormSkins.SkinFormButtonMaximize, "1"},
                    new String[]{RibbonSkins.SkinFormButtonMinimize, FormSkins.SkinFormButtonMinimize, "1"},
                    new String[]{RibbonSkins.SkinFormButtonRestore, FormSkins.SkinFormButtonRestore, "1"}
                };

                foreach (string[] element in elements)
                {
                    string ribbonElement = element[0];
                    string formElement = element[1];                    
                    bool withGlyph = element[2] == "1" ? true : false;

                    ApplyRibbonElement(ribbonSkin, formSkin, ribbonElement, formElement, withGlyph);
                }

                // This forces controls that use the default look and feel to repaint with the
                // changed skin images.
                LookAndFeelHelper.ForceDefaultLookAndFeelChanged();
            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "FormSkinManager ApplyRibbonLookAndFeel");                
            }            
        }

        private static void ApplyRibbonElement(Skin ribbonSkin, Skin formSkin, string ribbonElement, string formElement, bool withGlyph)
        {
            try
            {
                SkinElement ribbonSkinElement = ribbonSkin[ribbonElement];
                SkinElement formSkinElement = formSkin[formElement];

                // This copies the ribbon's image into the form skin, so plain forms match ribbon
                // forms.
                formSkinElement.SetActualImage(ribbonSkinElement.GetActualImage(), true);

                if (withGlyph)
                {
                    // The glyph is copied separately, because the image copy above does not carry
                    // the caption button symbols.
                    formSkinElement.GlyphCore.SetImage(ribbonSkinElement.Glyph.Image, String.Empty);
                }
                
            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "FormSkinManager ApplyRibbonElement");                
            }
        }

        /// <summary>
        /// Call this to adjust qualelia colors if your controls are set to DefaultLookAndFeel
        /// </summary>
        public static void ApplyQualeliaColors()
        {
            // The flag only guards this parameterless overload. The per-control overload can be
            // applied any number of times.
            if (bQualeliaColorsApplied)
            {
                return;
            }
            else
            {
                bQualeliaColorsApplied = true;
            }

            // Passing null makes the extension method use UserLookAndFeel.Default.
            ApplyQualeliaColors(null);
        }

        /// <summary>
        /// Call this if you want to apply qualelia colors manually to a control
        /// </summary>
        /// <param name="control">The control to change the colors of</param>
        public static void ApplyQualeliaColors(this BaseEdit control)
        {
            UserLookAndFeel lookAndFeel = null;
            if (control != null && control.Properties != null)
            {
                lookAndFeel = control.Properties.LookAndFeel;
            }

            if (lookAndFeel == null)
            {
                lookAndFeel = UserLookAndFeel.Default;
            }

            if (!bIsEnabled && !EnableFormSkinManger())
            {
                return;
            }            

            Skin ribbonSkin = RibbonSkins.GetSkin(lookAndFeel);                
            Skin editorsSkin = EditorsSkins.GetSkin(lookAndFeel);                

            // Background maps paint over the skin image in place. Border maps replace the image
            // with a recoloured copy.
            QualeliaSkinMap[] skinMaps = new QualeliaSkinMap[]
            {                
                // Background color of the big top left Button if a ribbon is used
                new QualeliaSkinMap(ribbonSkin, RibbonSkins.SkinApplicationButton2010         , QualeliaBrushes.AppButtonBackgroundBrush),
                new QualeliaSkinMap(ribbonSkin, RibbonSkins.SkinAppMenuBackgroundTop          , QualeliaBrushes.AppButtonBackgroundBrush),
                new QualeliaSkinMap(ribbonSkin, RibbonSkins.SkinAppMenuBackgroundBottom       , QualeliaBrushes.AppMenuBottomBackgroundBrush),
                new QualeliaSkinMap(ribbonSkin, RibbonSkins.SkinBackstageViewControlLeftPane  , QualeliaBrushes.LeftBackstagePanelBackgroundBrush),

                // Color of ProgressBar
                new QualeliaSkinMap(editorsSkin, EditorsSkins.SkinProgressChunk, QualeliaBrushes.EditorBackgroundBrush),

                // Color of TrackBar
                new QualeliaSkinMap(editorsSkin, EditorsSkins.SkinTrackBarThumb, QualeliaColors.Green),
                new QualeliaSkinMap(editorsSkin, EditorsSkins.SkinTrackBarTrack, QualeliaColors.Green)
            };

            foreach (QualeliaSkinMap skinMap in skinMaps)
            {
                if (skinMap.IsBackground)
                {
                    ApplyQualeliaBackground(skinMap.Skin, skinMap.ElementName, skinMap.BackgroundBrush);
                }
                else if (skinMap.IsBorder)
                {
                    ApplyQualeliaBorder(skinMap.Skin, skinMap.ElementName, skinMap.BorderColor);
                }                
            }
         
            LookAndFeelHelper.ForceDefaultLookAndFeelChanged(); // without this adjustments are not shown at runtime
        }       

        /// <summary>
        /// This draws into the skin's own image object. No new bitmap is made, so nothing is added
        /// to bitmaps.
        /// </summary>
        private static void ApplyQualeliaBackground(Skin skin, string elementName, Brush backgroundBrush)
        {
            try
            {                
                // The change is permanent for the loaded skin. Running it again just paints the
                // same colour once more.
                UpdateImageBackground(skin[elementName].GetActualImage(), backgroundBrush);
            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "FormSkinManager ApplyQualeliaBackground");                
            }
        }

        private static void ApplyQualeliaBorder(Skin skin, string elementName, Color newColor)
        {
            try 
            {                
                SkinElement element = skin[elementName];

                Bitmap bitmap = UpdateImageBorder(element.GetActualImage(), newColor);
                // The skin now refers to the new bitmap. Disposing of it through CleanupBitmaps
                // while the skin is still in use would leave the skin with a disposed image.
                element.SetActualImage(bitmap, true);
                bitmaps.Add(bitmap);
            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "FormSkinManager ApplyQualeliaBorder");                
            }
        }       

        /// <summary>
        /// This call will set all pixels of an image to the color given
        /// </summary>
        /// <param name="orgImg">the image to adjust</param>
        /// <param name="br">the brush which will be used to paint the background</param>
        private static void UpdateImageBackground(Image orgImg, Brush br)
        {     
            using (Graphics graphics = Graphics.FromImage(orgImg))
            {                
                // When the clip is empty, ClipBounds is filled instead of VisibleClipBounds, so
                // the whole image gets painted.
                graphics.FillRectangle(br, graphics.IsVisibleClipEmpty ? graphics.ClipBounds : graphics.VisibleClipBounds);
            }
        }

        /// <summary>
        /// This call will find and replace Colors in the image by newColor
        /// It will only find and replace unique colors in the image (colors that are not seemingly white/black)
        /// </summary>
        /// <param name="orgImg">the image to adjust</param>
        /// <param name="newColor">the new color to replace the borders width</param>
        /// <returns>an adjusted bitmap</returns>
        private static Bitmap UpdateImageBorder(Image orgImg, Color newColor)
        {   
            // This works on a copy, so the source skin image is left unchanged.
            Bitmap newbmp = new Bitmap(orgImg);
            Color borderColor = Color.Empty;

            // The scan runs column by column. The first pixel found that is opaque and not pure
            // black or pure white becomes the only colour replaced. For example, if (200,200,200)
            // is found first, later pixels of (180,180,180) are kept.
            for (int i = 0; i < newbmp.Width; i++)
            {
                for (int j = 0; j < newbmp.Height; j++)
                {
                    Color c = newbmp.GetPixel(i, j);

                    // Only an exact ARGB match is replaced. Anti-aliased shades with a different
                    // alpha or tone keep their old colour.
                    if (!borderColor.IsEmpty && borderColor == c)
                    {
                        newbmp.SetPixel(i, j, newColor);
                    }
                    else 
                    {
                        if (!borderColor.IsEmpty)
                        {
                            newbmp.SetPixel(i, j, c);
                        }
                        else 
                        {
                            // If no pixel qualifies, the image is returned unchanged. Pure black,
                            // pure white and fully transparent pixels never become the border
                            // colour.
                            if (!c.IsEmpty && c.A != 0 && (c.R != 0 || c.G != 0 || c.B != 0) && (c.R != 255 || c.G != 255 || c.B != 255))
                            {
                                borderColor = c;                        
                                newbmp.SetPixel(i, j, newColor);
                            }
                            else
                            {
                                newbmp.SetPixel(i, j, c);                        
                            }
                        }
                    }
                }
            }

            return newbmp;
        }

        /// <summary>
        /// The list is not cleared afterwards, so a second call disposes of the same bitmaps again.
        /// Any exception from Dispose is ignored.
        /// </summary>
        public static void CleanupBitmaps()
        {
            foreach (Bitmap bmp in bitmaps)
            {
                try
                {
                    bmp.Dispose();
                }
                catch (Exception)
                { }
            }
        }        
    }
}
