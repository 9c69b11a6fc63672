/*
 * Holds a color scale as two lists, one of ARGB integers and one of float stop positions, and maps
 * a scalar to a color from them. GetColor reads the scalar in one of two ways: as a 0..1 fraction
 * spread evenly over the colors, or, when UsePositions is set, as a value compared against the
 * Positions stops. When UseIntermediateColors is set it blends neighbouring colors channel by
 * channel. SetDefaults fills one of several built-in ten-color schemes with positions 0 to 100,
 * and SaveToStrings and LoadFromStrings turn both lists into semicolon-separated text and back.
 * Positions is expected in ascending order and at least as long as Colors, since GetColor, Min and
 * Max rely on that.
 */
using System; // ReSharper disable ALL
using System.Collections.Generic;
using System.Drawing;

namespace qualelia.View.Utility
{
    [Serializable]
    public class ColorList
    {
        /// <summary>
        /// Colors stored as ARGB integers as produced by Color.ToArgb; entry i belongs with
        /// Positions[i].
        /// </summary>
        public List<int> Colors;
        /// <summary>
        /// Stop values in ascending order; GetColor with UsePositions, Min, Max and UpdateRange
        /// read them that way.
        /// </summary>
        public List<float> Positions;
        /// <summary>
        /// Selects blending between neighbouring colors instead of returning the color of the band
        /// or stop that p falls into.
        /// </summary>
        public bool UseIntermediateColors;
        /// <summary>
        /// Makes GetColor compare p with Positions instead of treating it as a 0..1 fraction.
        /// </summary>
        public bool UsePositions;

        /// <summary>
        /// Starts with the Default scheme and positions 0 to 100; both flags stay false.
        /// </summary>
        public ColorList()
        {
            Colors = new List<int>(10);
            Positions = new List<float>(10);
            SetDefaults();
        }

        /// <summary>
        /// Same as the parameterless constructor but with the chosen scheme.
        /// </summary>
        public ColorList(Enums.CLDefaultType defaultType)
        {
            Colors = new List<int>(10);
            Positions = new List<float>(10);
            SetDefaults(defaultType);
        }

        /// <summary>
        /// Copies both lists into new lists, so later adds, removes or edits on either object do
        /// not reach the other; the flags are copied too.
        /// </summary>
        public ColorList(ColorList org)
        {
            Colors = new List<int>(org.Colors);
            Positions = new List<float>(org.Positions);
            UseIntermediateColors = org.UseIntermediateColors;
            UsePositions = org.UsePositions;
        }

        /// <summary>
        /// Replaces Colors with the ten colors of the scheme and resets Positions to ten evenly
        /// spaced values from 0 to 100, leaving both flags as they were. An enum value with no case
        /// leaves Colors empty, and Positions then ends up empty too.
        /// </summary>
        public void SetDefaults(Enums.CLDefaultType defaultType)
        {
            Colors.Clear();

            switch (defaultType)
            {
                case Enums.CLDefaultType.Default:
                    Colors.AddRange(new int[10] { Color.FromArgb(0,0,0).ToArgb(),
                                         Color.FromArgb(192,0,192).ToArgb(),
                                         Color.FromArgb(0,0,128).ToArgb(),
                                         Color.FromArgb(0,0,255).ToArgb(),
                                         Color.FromArgb(0,192,0).ToArgb(),
                                         Color.FromArgb(255,0,0).ToArgb(),
                                         Color.FromArgb(255,92,0).ToArgb(),
                                         Color.FromArgb(255,192,0).ToArgb(),
                                         Color.FromArgb(255,255,0).ToArgb(),
                                         Color.FromArgb(255,255,192).ToArgb() });
                    break;
                case Enums.CLDefaultType.Grey:
                    Colors.AddRange(new int[10] { Color.FromArgb(255,255,255).ToArgb(),
                                                  Color.FromArgb(229,229,229).ToArgb(),
                                                  Color.FromArgb(204,204,204).ToArgb(),
                                                  Color.FromArgb(178,178,178).ToArgb(),
                                                  Color.FromArgb(127,127,127).ToArgb(),
                                                  Color.FromArgb(102,102,102).ToArgb(),
                                                  Color.FromArgb(76,76,76).ToArgb(),
                                                  Color.FromArgb(51,51,51).ToArgb(),
                                                  Color.FromArgb(25,25,25).ToArgb(),
                                                  Color.FromArgb(0,0,0).ToArgb() });
                    break;
                case Enums.CLDefaultType.JetWhite:
                    Colors.AddRange(new int[10] { Color.FromArgb(255,255,255).ToArgb(),
                                                  Color.FromArgb(0,0,255).ToArgb(),
                                                  Color.FromArgb(0,100,255).ToArgb(),
                                                  Color.FromArgb(0,255,255).ToArgb(),
                                                  Color.FromArgb(0,255,100).ToArgb(),
                                                  Color.FromArgb(0,255,0).ToArgb(),
                                                  Color.FromArgb(100,255,0).ToArgb(),
                                                  Color.FromArgb(255,255,0).ToArgb(),
                                                  Color.FromArgb(255,100,0).ToArgb(),
                                                  Color.FromArgb(255,0,0).ToArgb() });
                    break;
                case Enums.CLDefaultType.Jet:
                    Colors.AddRange(new int[10] { Color.FromArgb(0,0,100).ToArgb(),
                                                  Color.FromArgb(0,0,244).ToArgb(),
                                                  Color.FromArgb(0,100,251).ToArgb(),
                                                  Color.FromArgb(0,250,250).ToArgb(),
                                                  Color.FromArgb(0,250,100).ToArgb(),
                                                  Color.FromArgb(0,250,0).ToArgb(),
                                                  Color.FromArgb(100,251,0).ToArgb(),
                                                  Color.FromArgb(255,250,0).ToArgb(),
                                                  Color.FromArgb(255,100,0).ToArgb(),
                                                  Color.FromArgb(255,0,0).ToArgb() });
                    break;
                case Enums.CLDefaultType.Heat:
                    Colors.AddRange(new int[10] { Color.FromArgb(0,0,0).ToArgb(),
                                                  Color.FromArgb(51,0,0).ToArgb(),
                                                  Color.FromArgb(102,0,0).ToArgb(),
                                                  Color.FromArgb(153,0,0).ToArgb(),
                                                  Color.FromArgb(204,0,0).ToArgb(),
                                                  Color.FromArgb(255,0,0).ToArgb(),
                                                  Color.FromArgb(255,92,0).ToArgb(),
                                                  Color.FromArgb(255,192,0).ToArgb(),
                                                  Color.FromArgb(255,255,0).ToArgb(),
                                                  Color.FromArgb(255,255,213).ToArgb() });
                    break;
            }

            // With ten colors the step is 100 / 9, giving 0, 11.11, 22.22 and so on up to 100.
            CreateDefaultPositions(0.0, 100.0);
        }

        public void SetDefaults()
        {
            SetDefaults(Enums.CLDefaultType.Default);
        }

        /// <summary>
        /// Returns the localized display name from the resources for each built-in scheme, and the
        /// enum's own name for any other value.
        /// </summary>
        public static string GetName(Enums.CLDefaultType defaultType)
        {
            switch (defaultType)
            {
                case Enums.CLDefaultType.Default:
                    return Properties.Resources.Default;
                case Enums.CLDefaultType.Grey:
                    return Properties.Resources.ColorSchemeGrey;
                case Enums.CLDefaultType.JetWhite:
                    return Properties.Resources.ColorSchemeJetWhite;
                case Enums.CLDefaultType.Jet:
                    return Properties.Resources.ColorSchemeJet;
                case Enums.CLDefaultType.Heat:
                    return Properties.Resources.ColorSchemeHeat;
                default:
                    return defaultType.ToString();
            }
        }

        /// <summary>
        /// Fills Positions with Colors.Count values in equal steps; dividing by Count - 1 puts the
        /// first at min and the last exactly at max, e.g. min 0, max 100 and five colors give 0,
        /// 25, 50, 75, 100.
        /// </summary>
        private void CreateDefaultPositions(double min, double max)
        {
            Positions.Clear();
            var step = (max - min) / (Colors.Count - 1);
            for (int i = 0; i < Colors.Count; i++)
            {
                Positions.Add((float)(min + i * step));
            }
        }

        /// <summary>
        /// Maps p to an ARGB integer. Without UsePositions p is a fraction of the whole scale; with
        /// it p is in the units of Positions. UseIntermediateColors chooses between a blend of the
        /// two surrounding colors and the plain color of the lower one. Blended results always
        /// carry alpha 0xFF.
        /// </summary>
        public int GetColor(double p)
        {
            if (UsePositions == false)
            {
                // handle intermediate
                if (UseIntermediateColors)
                {
                    // Values at or outside 0..1 return an end color; this also keeps c_idx + 1
                    // inside the list below, since p below 1 keeps cp below Count - 1.
                    if (p >= 1.0)
                    {
                        return Colors[Colors.Count - 1];
                    }
                    else if (p <= 0.0)
                    {
                        return Colors[0];
                    }

                    // cp is the position in color steps: with ten colors, p 0.5 gives cp 4.5, so
                    // colors 4 and 5 are mixed with fraction 128 of 256, halfway.
                    double cp = p * (Colors.Count - 1);
                    int c_idx = (int)cp;
                    int color1 = Colors[c_idx];
                    int color2 = Colors[c_idx + 1];
                    int fraction = (int)((cp - c_idx) * 256);

                    // Each channel is isolated with a mask, interpolated in place and masked
                    // again; blue 0 and blue 200 at fraction 128 give 0 + 200 * 128 / 256 = 100.
                    int blue1 = color1 & 0x0000FF;
                    int blue2 = color2 & 0x0000FF;
                    int blue = (0x0000ff) & (blue1 + ((blue2 - (blue1)) * fraction / 256));

                    int green1 = color1 & 0x00FF00;
                    int green2 = color2 & 0x00FF00;
                    int green = (0x00FF00) & (green1 + ((green2 - (green1)) * fraction / 256));

                    int red1 = color1 & 0xFF0000;
                    int red2 = color2 & 0xFF0000;
                    int red = (0xFF0000) & (red1 + ((red2 - (red1)) * fraction / 256));

                    // The channels are recombined with a fully opaque alpha byte, whatever alpha
                    // the stored colors had.
                    return (unchecked((int)0xFF000000) | blue | green | red);
                }

                // no intermediate colors -> just assign a step
                var index = (int)(p * Colors.Count);
                // p * Count splits 0..1 into Count equal bands: with ten colors p 0.35 gives band
                // 3, and values below 0 or p 1.0 itself (index 10) are clamped to the first and
                // last color.
                if (index < 0)
                    index = 0;
                else if (index >= Colors.Count)
                    index = Colors.Count - 1;

                return Colors[index];
            }

            // stepless color assignment
            if (p <= Positions[0])
            {
                return Colors[0];
            }
            // Values at or beyond either end stop return the end colors, so the search below
            // always finds a stop greater than p and indexLow is never -1.
            if (p >= Positions[Positions.Count - 1])
            {
                return Colors[Colors.Count - 1];
            }
            // FindIndex returns the first stop above p, so indexLow is the stop at or below it;
            // with default positions, p 50 finds 55.56 at index 5, making indexLow 4.
            int indexLow = Positions.FindIndex((p_) => p < p_) - 1;
            if (UseIntermediateColors == false)
                return Colors[indexLow];

            // fractionP is p's share of the gap between the two stops: p 50 between 44.44 and
            // 55.56 gives 0.5, i.e. fractionColor 128, and the channel blend then works as in the
            // branch above.
            float fractionP = (float)((p - Positions[indexLow]) / (Positions[indexLow + 1] - Positions[indexLow]));
            int color1B = Colors[indexLow];
            int color2B = Colors[indexLow + 1];
            int fractionColor = (int)(fractionP * 256);

            int blue1B = color1B & 0x0000FF;
            int blue2B = color2B & 0x0000FF;
            int blueB = (0x0000ff) & (blue1B + ((blue2B - (blue1B)) * fractionColor / 256));

            int green1B = color1B & 0x00FF00;
            int green2B = color2B & 0x00FF00;
            int greenB = (0x00FF00) & (green1B + ((green2B - (green1B)) * fractionColor / 256));

            int red1B = color1B & 0xFF0000;
            int red2B = color2B & 0xFF0000;
            int redB = (0xFF0000) & (red1B + ((red2B - (red1B)) * fractionColor / 256));

            return (unchecked((int)0xFF000000) | blueB | greenB | redB);
        }

        /// <summary>
        /// Keeps only the red, green and blue bytes of GetColor's result, so the returned Color is
        /// always opaque.
        /// </summary>
        public Color GetColorAsColor(double p)
        {
            var res = GetColor(p);
            var R = (res & 0xFF0000) >> 16;
            var G = (res & 0xFF00) >> 8;
            var B = res & 0xFF;
            return Color.FromArgb(R, G, B);
        }

        /// <summary>
        /// Writes each color as eight hex digits including alpha and each position in invariant
        /// culture, both joined by ';'. Positions after the first use G9, which is enough digits
        /// for a float to read back unchanged. Both lists need at least one entry, since index 0 is
        /// read unconditionally; the two flags are not written.
        /// </summary>
        public void SaveToStrings(out string colorString, out string posString)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(Colors[0].ToString("X8"));
            for (int i = 1; i < Colors.Count; i++)
            {
                sb.Append(";" + Colors[i].ToString("X8"));
            }
            colorString = sb.ToString();

            var format = System.Globalization.CultureInfo.InvariantCulture;
            sb = new System.Text.StringBuilder();
            sb.Append(Positions[0].ToString(format));
            for (int i = 1; i < Positions.Count; i++)
            {
                sb.Append(";" + Positions[i].ToString("G9", format));
            }
            posString = sb.ToString();
        }

        /// <summary>
        /// Rebuilds both lists from strings written by SaveToStrings. An empty color string, or any
        /// parse failure, falls back to the Default scheme, and the flags are left untouched. A
        /// color string with a single entry is padded with black up to two colors.
        /// </summary>
        public void LoadFromStrings(string colorString, string posString, double min, double max)
        {
            Colors.Clear();
            Positions.Clear();
            try
            {
                if (String.IsNullOrEmpty(colorString))
                {
                    SetDefaults();
                    return;
                }

                string[] colors = colorString.Split(';');
                foreach (var c in colors)
                {
                    // HexNumber parses eight digits as a two's-complement int, so a value such as
                    // FF000000 comes back negative, matching what ToArgb produced.
                    Colors.Add(int.Parse(c, System.Globalization.NumberStyles.HexNumber));
                }
                while (Colors.Count < 2)
                {
                    Colors.Add(Color.Black.ToArgb());
                }

                if (!string.IsNullOrEmpty(posString))
                {
                    var format = System.Globalization.CultureInfo.InvariantCulture;
                    string[] positions = posString.Split(';');
                    foreach (var p in positions)
                        Positions.Add(float.Parse(p, format));
                }

                // A missing position string, or one whose count differs from the colors, is
                // replaced by even spacing between min and max.
                if (Positions.Count != Colors.Count)
                {
                    CreateDefaultPositions(min, max);
                }
            }
            catch (Exception)
            {
                // SetDefaults clears and refills both lists, so a failure part-way through parsing
                // leaves no partial data behind.
                SetDefaults();
            }
        }

        public ColorList Clone()
        {
            return new ColorList(this);
        }

        /// <summary>
        /// Compares both flags, then colors and positions element by element with exact equality;
        /// any difference in count or value returns false.
        /// </summary>
        public static bool Equals(ColorList l1, ColorList l2)
        {
            if (l1.UseIntermediateColors != l2.UseIntermediateColors)
                return false;

            if (l1.UsePositions != l2.UsePositions)
                return false;

            if (l1.Colors.Count != l2.Colors.Count)
                return false;
            for (int i = 0; i < l1.Colors.Count; i++)
            {
                if (l1.Colors[i] != l2.Colors[i])
                    return false;
            }
            if (l1.Positions.Count != l2.Positions.Count)
                return false;
            for (int i = 0; i < l1.Positions.Count; i++)
            {
                if (l1.Positions[i] != l2.Positions[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Min and Max read the first and last stop, so they give the scale's range only while
        /// Positions is ascending; both throw on an empty list.
        /// </summary>
        public float Max { get { return Positions[Positions.Count - 1]; } }
        public float Min { get { return Positions[0]; } }

        /// <summary>
        /// Maps every position linearly from the current Min..Max onto min..max, keeping relative
        /// spacing: old 0..100 onto 10..20 gives s 0.1 and offs 10, so 50 becomes 15.
        /// </summary>
        public void UpdateRange(float min, float max)
        {
            double s = (max - min) / (Max - Min);
            double offs = min - Min * s;
            for (int i = 0; i < Positions.Count; i++)
                Positions[i] = (float)(Positions[i] * s + offs);
        }
    }

}
