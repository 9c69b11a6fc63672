using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace qualelia.View.Utility
{
    /// <summary>
    /// <see cref="CheckedListBox"/> which allows disabling
    /// specific <see cref="CheckBox"/>es.
    /// </summary>
    public class CheckedListBoxWithDisabledItems : CheckedListBox
    {
        /// <summary>
        /// A dictionary which maps disabled items to the value of the look of the underlaying checkbox.
        /// </summary>
        private readonly Dictionary<object, CheckBoxState> disabledItems;


        /// <summary>
        /// Default ctor.
        /// </summary>
        public CheckedListBoxWithDisabledItems()
        {
            this.disabledItems = new Dictionary<object, CheckBoxState>();
        }

        /// <summary>
        /// Disables the item by setting it to checked and disabling it.
        /// </summary>
        /// <param name="item">The item to disable.</param>
        public void Disable(object item)
        {
            Disable(item, CheckBoxState.CheckedDisabled);
        }

        /// <summary>
        /// Disables the item with <paramref name="state"/> as the look of the underlaying checkbox.
        /// The allowed states are listed at https://docs.microsoft.com/en-us/dotnet/api/system.windows.forms.visualstyles.checkboxstate?view=netframework-4.8#fields
        /// </summary>
        /// <param name="item">The item to be disabled.</param>
        /// <param name="state">The state it should have when disabled.</param>
        public void Disable(object item, CheckBoxState state)
        {
            // Dictionary.Add throws if the same item is disabled twice. Call Enable first to
            // change the state it shows.
            disabledItems.Add(item, state);
            Refresh();
        }

        /// <summary>
        /// Enables the item again.
        /// </summary>
        /// <param name="item">The item to activate again.</param>
        public void Enable(object item)
        {
            // Removing an item that is not disabled does nothing. Refresh redraws the list with
            // normal check boxes.
            disabledItems.Remove(item);
            Refresh();
        }

        /// <summary>
        /// Clears the disabled items.
        /// Means that the effects of <see cref="Disable"/> are nullified.
        /// </summary>
        public void ClearDisabledItems()
        {
            disabledItems.Clear();
            Refresh();
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Draw calls can arrive with index -1 or an index past the end, for example while
            // items are being removed, so those are skipped.
            if (e.Index == -1) return;
            if (e.Index >= Items.Count) return;
            var item = Items[e.Index];

            // if the item should not be drawn as a normal CheckBox.
            if (disabledItems.TryGetValue(item, out CheckBoxState st))
            {
                Size glyphSize = CheckBoxRenderer.GetGlyphSize(e.Graphics, st);

                // The glyph is placed one pixel in from the item's corner, and the text starts
                // three pixels past the glyph's width.
                Point point = new Point(e.Bounds.X + 1, e.Bounds.Y + 1);

                
                Rectangle textRectangle = new Rectangle(new Point(e.Bounds.X + glyphSize.Width + 3, e.Bounds.Y), 
                                                        new Size(e.Bounds.Width - glyphSize.Width, e.Bounds.Height));
                // The background is repainted first so an earlier normal drawing or selection
                // highlight does not show through.
                CheckBoxRenderer.DrawParentBackground(e.Graphics, textRectangle, this);
                CheckBoxRenderer.DrawCheckBox(e.Graphics, point, textRectangle, item.ToString(), Font, TextFormatFlags.Default, false, st);
            }
            else
                base.OnDrawItem(e);
        }

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            // Clicks on a disabled entry keep its current value. The drawn state comes only from
            // the stored CheckBoxState, so what is shown and what is actually checked can differ.
            if (disabledItems.ContainsKey(Items[ice.Index]))
            {
                ice.NewValue = ice.CurrentValue;
            }
            base.OnItemCheck(ice);
        }
    }
}
