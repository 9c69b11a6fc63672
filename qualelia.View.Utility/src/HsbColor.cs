/*
 * Converts hue, saturation and brightness to a Color, treating b as lightness in the HSL model.
 * The max and min channels come from b and s. The hue picks one of six 60° sectors, which decides
 * which RGB channel is max, mid or min, and the position within the sector sets the mid channel
 * between them.
 */
using System;
using System.Drawing;

namespace qualelia.View.Utility
{
    public static class HsbColor
    {
        #region Public Methods

        public static Color FromHsb(float h, float s, float b)
        {
            return FromHsb(255, h, s, b);
        }

        public static Color FromHsb(int a, float h, float s, float b)
        {
            // Accepted ranges are a 0–255, h 0–360 and s and b 0–1, all inclusive; anything else
            // throws.
            if (0 > a || 255 < a || 0f > h || 360f < h || 0f > s || 1f < s || 0f > b || 1f < b)
                throw new ArgumentOutOfRangeException();

            // Zero saturation gives a gray with each channel at b × 255.
            if (0 == s)
                return Color.FromArgb(a, Convert.ToInt32(b * 255), Convert.ToInt32(b * 255), Convert.ToInt32(b * 255));

            float fMax, fMid, fMin;
            int iSextant, iMax, iMid, iMin;

            // For example, b = 0.5 and s = 1 give max = 1 and min = 0.
            if (0.5 < b)
            {
                fMax = b - (b * s) + s;
                fMin = b + (b * s) - s;
            }
            else
            {
                fMax = b + (b * s);
                fMin = b - (b * s);
            }

            iSextant = (int)Math.Floor(h / 60f);
            // h = 360 becomes 0 and lands in the default case like h = 0; h = 330 becomes -0.5
            // after scaling.
            if (300f <= h)
            {
                h -= 360f;
            }
            h /= 60f;
            // Subtracts 0 for sectors 0 and 5, 2 for sectors 1 and 2, and 4 for sectors 3 and 4,
            // leaving h in -1..1 around the sector pair's shared channel.
            h -= 2f * (float)Math.Floor(((iSextant + 1f) % 6f) / 2f);
            // In even sectors mid rises from min as h goes 0..1; in odd sectors h is negative and
            // mid falls from max. For example, h = 60 gives sector 1 and h = -1, so mid = max,
            // which yields (255, 255, 0) at s = 1, b = 0.5.
            if (0 == iSextant % 2)
            {
                fMid = h * (fMax - fMin) + fMin;
            }
            else
            {
                fMid = fMin - h * (fMax - fMin);
            }

            iMax = Convert.ToInt32(fMax * 255);
            iMid = Convert.ToInt32(fMid * 255);
            iMin = Convert.ToInt32(fMin * 255);

            // Maps max, mid and min onto R, G and B per sector; for example, h = 120, s = 1, b =
            // 0.5 gives sector 2 and (0, 255, 0).
            switch (iSextant)
            {
                case 1:
                    return Color.FromArgb(a, iMid, iMax, iMin);
                case 2:
                    return Color.FromArgb(a, iMin, iMax, iMid);
                case 3:
                    return Color.FromArgb(a, iMin, iMid, iMax);
                case 4:
                    return Color.FromArgb(a, iMid, iMin, iMax);
                case 5:
                    return Color.FromArgb(a, iMax, iMin, iMid);
                default:
                    return Color.FromArgb(a, iMax, iMid, iMin);
            }
        }
        #endregion
    }
}
