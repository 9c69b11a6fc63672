using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using qualelia.Client.View;

namespace qualelia.View.Utility
{
    /// <summary>
    /// Preferences page of the print colours: one row per colour with its swatch and description;
    /// a double-click picks another colour. The edits go back to the settings on save.
    /// </summary>
    public class PrintColorControl : UserControl, IViewPropertyControl
    {
        private readonly PrintColorSettings settings;
        private readonly ListBox list;
        private readonly List<PrintColor> dataColors = new List<PrintColor>();

        public PrintColorControl(PrintColorSettings settings)
        {
            this.settings = settings;
            list = new ListBox { Dock = DockStyle.Fill, DrawMode = DrawMode.OwnerDrawFixed, ItemHeight = 18, IntegralHeight = false };
            list.DrawItem += List_DrawItem;
            list.DoubleClick += List_DoubleClick;
            Controls.Add(list);
        }

        /// <summary>The colours as edited on this page.</summary>
        public IList<PrintColor> DataColors => dataColors;

        public void LoadProperties()
        {
            dataColors.Clear();
            foreach (PrintColor pc in settings.PrintColors)
                dataColors.Add(new PrintColor(pc.Description, pc.Purpose, pc.Color));
            list.Items.Clear();
            // The list shows the same objects as DataColors, so a colour picked in the list
            // changes DataColors too.
            list.Items.AddRange(dataColors.ToArray());
        }

        public void SaveProperties()
        {
            // Fresh copies are stored so that later edits on the page do not change the saved
            // settings.
            settings.PrintColors = new List<PrintColor>();
            foreach (PrintColor pc in dataColors)
                settings.PrintColors.Add(new PrintColor(pc.Description, pc.Purpose, pc.Color));
            settings.SaveToRegistry();
        }

        public void CancelProperties()
        {
        }

        public void CloseProperties()
        {
        }

        private void List_DoubleClick(object sender, System.EventArgs e)
        {
            if (!(list.SelectedItem is PrintColor pc))
                return;
            using (var dlg = new ColorDialog { Color = pc.Color })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                // The colour is changed in place, and the list cannot see that, so it is repainted
                // by hand.
                pc.Color = dlg.Color;
                list.Invalidate();
            }
        }

        private void List_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            // The list can ask to draw with index -1, for example when it is empty and has the
            // focus; only the background is drawn then.
            if (e.Index < 0)
                return;
            var pc = (PrintColor)list.Items[e.Index];
            // The swatch is 24 pixels wide and inset 2 pixels; an item height of 18 gives a swatch
            // 14 pixels high.
            var swatch = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, 24, e.Bounds.Height - 4);
            using (var b = new SolidBrush(pc.Color))
                e.Graphics.FillRectangle(b, swatch);
            e.Graphics.DrawRectangle(Pens.Black, swatch);
            TextRenderer.DrawText(e.Graphics, pc.Description, e.Font, new Point(swatch.Right + 4, e.Bounds.Y + 2), e.ForeColor);
        }
    }
}
