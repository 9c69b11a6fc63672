using System;
using System.Linq;

namespace qualelia.CaptureCAM.Utility
{
    public class ScaleTick
    {
        public double Value                     { get; set; }
        public string LabelText                 { get; private set; }
        public bool ShowTick                    { get; set; }
        // packing in integer smaller than 16384
        public int Position                     { get; private set; } 

        private int _precision;
        private string _uom;

        /// <summary>
        /// Positions are clamped to plus or minus this value so the packed flags stay
        /// representable.
        /// </summary>
        private const int PIXEL_LIMIT = 16384; // we use this range to pack the long line flags

        public ScaleTick(double value, int precision, string UOM)
        {
            Value = value;
            _precision = precision;
            _uom = UOM;
            UpdateLabelText();
            ShowTick = true;
        }

        /// <summary>
        /// Calculate position of tick within pixel range, if max == min, all ticks end up at the minimal position
        /// </summary>
        /// <param name="min">minimum axis value</param>
        /// <param name="max">maximum axis value</param>
        /// <param name="pixMin">minimum pixel position</param>
        /// <param name="pixMax">maximum pixel position</param>
        public void CalculatePosition(double min, double max, int pixMin, int pixMax)
        {
            // Linear map from value to pixel, clamped on both sides. Example: value 5 on 0..10
            // over pixels 0..200 gives 100. If max equals min the division gives infinity or NaN,
            // and the int cast then decides the result.
            Position = Math.Min(PIXEL_LIMIT, Math.Max((int)Math.Floor((Value - min) * (pixMax - pixMin) / (max - min)) + pixMin, -PIXEL_LIMIT)); 
        }

        // helper methods
        /// <summary>
        /// for calculating the textual representation of the value in this tick
        /// </summary>
        private void UpdateLabelText()
        {
            // The inner Format builds a pattern such as "{0:f2} {1}" so the decimal count can vary
            // at run time.
            LabelText = string.Format(string.Format("{{0:f{0}}} {{1}}", _precision), Value, _uom);
        }
    }
}
