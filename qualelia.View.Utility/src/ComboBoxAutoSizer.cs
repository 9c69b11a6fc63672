/*
 * Extension helper that widens a ComboBox's drop-down to fit its longest item text and caps how
 * many rows the drop-down shows at once.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace qualelia.View.Utility
{
    public static class ComboBoxAutoSizer
    {
        public static void AutoSizeDropDown(this ComboBox cb, int maxItems = 20, int extraWidth = 0)
        {
            //find item with most characters (not really most width but should be close enough)
            String maxStr = null;
            foreach (object obj in cb.Items)
            {
                var s = obj.ToString();
                // Chooses by character count and keeps the first item on ties; with no items
                // maxStr stays null and the width is left unchanged.
                if (maxStr == null || maxStr.Length < s.Length)
                    maxStr = s;
            }

            if (maxStr != null)
            {
                //update length
                using (Graphics g = cb.CreateGraphics())
                {
                    var dim = g.MeasureString(maxStr, cb.Font);
                    // Never narrower than the box itself; extraWidth is added before rounding up.
                    cb.DropDownWidth = Math.Max(cb.Width, (int)Math.Ceiling(dim.Width + extraWidth));
                }
            }

            if (maxItems > 0)
            {
                // Clamped to 1 through 100 and to the item count: maxItems 20 with 5 items gives
                // 5, and with no items gives 1.
                cb.MaxDropDownItems = Math.Max(1, Math.Min(Math.Min(maxItems, 100), cb.Items.Count));
            }
        }
    }
}
