using System;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    /// <summary>
    /// Class for ensuring all textboxes and numericupdowns in controls auto-select when edited
    /// </summary>
    public static class AutoSelectionHelper
    {
        /// <summary>
        /// Registers all textboxes and numericupdowns in controls for auto-select
        /// </summary>
        /// <param name="controls"></param>
        public static void Register(Control.ControlCollection controls)
        {
            foreach (Control cont in controls)
            {
                // A control with children is only descended into; it is never registered itself,
                // even if it is a TextBox or NumericUpDown.
                if (cont.HasChildren)
                {
                    Register(cont.Controls);
                    continue;
                }
                if (cont is TextBox || cont is NumericUpDown)
                    Register(cont);

            }
        }

        private static void Register(Control control)
        {
            // Each control gets its own handler instance; Register adds the handler again on every
            // call, so registering the same controls twice attaches it twice.
            EventHelper helper = new EventHelper();
            control.Enter += helper.OnEnter;
        }


    }

    class EventHelper
    {

        public void OnEnter(object sender, EventArgs e)
        {
            NumericUpDown nud = sender as NumericUpDown;
            if (nud != null)
            {
                // NumericUpDown has no SelectAll, so the whole text range is selected explicitly.
                nud.Select(0, nud.Text.Length);
                return ;
            }
            TextBox box = sender as TextBox;
            if (box != null)
            {
                box.SelectAll();
            }
        }

    }
}
