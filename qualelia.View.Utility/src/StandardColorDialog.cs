/*
 * Colour picker that always opens in full mode and keeps its 16 custom colours in the profiler
 * under Preferences\Colors. Each run loads the stored colours into CustomColors, using system and
 * named colours as defaults for missing values. After the user confirms, it writes all 16 back,
 * but only if at least one changed. The static constructor creates one shared instance, which
 * GetInstance returns.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using qualelia.Utilities.Interfaces;
using qualelia.Utility;

namespace qualelia.View.Utility
{
    public class StandardColorDialog : System.Windows.Forms.ColorDialog
    {
        public static IProfiler profiler = AppProfiler.CreateProfiler(@"Preferences\Colors");
        #region Constructors
        static StandardColorDialog()
        {
            instance = new StandardColorDialog();
        }

        private static int ToRGB(System.Drawing.Color color)
        {
            // Packs as blue, green, red from high to low byte, the layout CustomColors uses; pure
            // red (255,0,0) gives 255.
            return (color.B << 16) | (color.G << 8) | color.R;
        }

        public static StandardColorDialog GetInstance()
        {
            return instance;
        }

        public StandardColorDialog()
        {
            this.FullOpen = true;
        }
        #endregion
        #region Private Methods
        private static int[] LoadCustomColorsFromRegistry()
        {
            int[] customColors = new int[16];

            for (int i = 0; i < customColors.Length; i++)
            {
                // Keys are the indices "0" to "15"; a missing key falls back to the matching
                // default colour.
                customColors[i] = profiler.ReadProfileInt(@"CustomColors", i.ToString(), defaultColors[i]);
            }

            return customColors;
        }

        private static void SaveCustomColorsToRegistry(int[] customColors)
        {
            for (int i = 0; i < customColors.Length; i++)
            {
                profiler.WriteProfileInt(@"CustomColors", i.ToString(), customColors[i]);
            }
        }
        #endregion

        #region Overridden Methods

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            int[] oldColors = LoadCustomColorsFromRegistry();
            this.CustomColors = oldColors;

            // A cancelled dialog returns false and saves nothing.
            if (!base.RunDialog(hwndOwner)) return false;

            int[] newColors = this.CustomColors;

            // One differing slot is enough to save all 16; identical arrays cause no write.
            for (int i = 0; i < oldColors.Length; i++)
            {
                if (oldColors[i] != newColors[i])
                {
                    SaveCustomColorsToRegistry(newColors);
                    break;
                }
            }

            return true;
        }
        #endregion
        #region Static Variables
        /// <summary>
        /// Needs one entry for each of the 16 slots read in LoadCustomColorsFromRegistry.
        /// </summary>
        private static readonly int[] defaultColors = new int[] {
            ToRGB(SystemColors.Control),
            ToRGB(SystemColors.ControlDark),
            ToRGB(SystemColors.ControlLight),
            ToRGB(SystemColors.Window),
            ToRGB(SystemColors.ActiveCaption),
            ToRGB(SystemColors.Highlight),
            ToRGB(SystemColors.Desktop),
            ToRGB(SystemColors.WindowText),
            ToRGB(SystemColors.Menu),
            ToRGB(SystemColors.HotTrack),
            ToRGB(SystemColors.ControlDarkDark),
            ToRGB(SystemColors.ControlLightLight),
            ToRGB(Color.Lavender),
            ToRGB(Color.Goldenrod),
            ToRGB(Color.AliceBlue),
            ToRGB(Color.PapayaWhip)
        };
        private static readonly StandardColorDialog instance;
        #endregion
    }
}
