/*
 * Picks evenly spaced tick values for a numeric axis and places text labels along a pixel axis.
 * CalculateTicks scales the range to a mantissa f of at least 1 and below 10, then picks a step of
 * a tenth, quarter, half or whole power of ten of the range from f. It emits ScaleTick objects
 * from the first multiple of that step up to max. CalcLabelPos centres a label on a tick's pixel
 * and clamps it so it stays on the axis.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace qualelia.CaptureCAM.Utility
{
    public class AxisCalculator
    {
        public static bool CalculateTicks(double min, double max, string UOM, out List<ScaleTick> ticks, out double tickPercentage, out int iStart)
        {
            if (min > max)
            {
                double temp = max;
                max = min;
                min = temp;
            }
            // Equal bounds give no ticks and return false, since the log of a zero range is
            // undefined.
            if (min == max)
            {
                iStart = 0;
                tickPercentage = 0;
                ticks = null;
                return false;
            }

            double tickspacing = 1;
            //calculate fraction 
            double range = max - min; 
            
            
            int e = (int)(Math.Floor(Math.Log10(range)));
            double f = range / Math.Pow(10, e);
            
            tickspacing *= range / f; 
                     
            int precision = -e + 1;
            // Example: range 3.7 gives e = 0 and f = 3.7, so the step is 0.5 with precision 1;
            // range 20 gives e = 1 and f = 2, so the step is 2.5 with precision 1.
            if (f <= 1.25)
            {
                tickspacing *= 0.1;
            }
            else if (f < 2.5)
            {
                tickspacing *= 0.25;
                precision += 1;
            }
            else if (f < 6)
            {
                tickspacing *= 0.5;
            }
            else
            {
                precision -= 1;
            }
            precision = Math.Max(0, precision);

            double mintick = tickspacing * Math.Ceiling(min / tickspacing);

            ticks = new List<ScaleTick>();
            double tickvalue = mintick;
            while (tickvalue <= max)
            {
                ticks.Add(new ScaleTick(tickvalue, precision, UOM));
                tickvalue += tickspacing;
            }
            tickPercentage = (float)(tickspacing / range);
            //calc the istart for tick calculation from pixel pos
            if (tickspacing != 0)
            {
                iStart = (int)Math.Ceiling(min / tickspacing);
            }
            else
                iStart = 0;

            return true;
        }

        public static int CalcLabelPos(int pos, int textsize, int pixelrange, bool allowNegativePos)
        {
            if (pos - textsize / 2 < 0)
            {
                if (!allowNegativePos)
                    return 0;
                else
                    return pos - textsize / 2;
            }
            if (pixelrange - pos < textsize / 2)
            {
                return pixelrange - textsize;
            }
            return pos - textsize / 2;
        }
    }
}
