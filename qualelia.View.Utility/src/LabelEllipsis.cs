using System;
using System.Windows.Forms;
using System.ComponentModel;
using qualelia.View.Utility.Enums;

namespace qualelia.View.Utility
{
    /// <summary>
    /// extension of Windows Label with built-in ellipsis feature.
    /// </summary>
    public class LabelEllipsis : Label
    {
        private EllipsisFormat ellipsis;

        [Browsable(false)]
        public string FullText { get; private set; } = "";
        [Browsable(false)]
        public string EllipsisText { get; private set; } = "";

        /// <summary>
        /// override on Text property of Label. Extended to handle for Ellipsis feature.
        /// </summary>

        public override string Text
        {
            // Only the setter is overridden, so reading Text returns the shortened text; FullText
            // keeps the unshortened value.
            set
            {
                // FullText is stored first so that resize, font and format changes can recompute
                // the display text from it.
                FullText = value;
                EllipsisText = EllipsisHandler.Compact(FullText, this, Ellipsis);
                // A tooltip is only needed when shortening actually changed the text, so it is
                // created on first need.
                if (EllipsisText != FullText)
                {
                    if (tooltip == null)
                        tooltip = new ToolTip();
                    tooltip.SetToolTip(this, FullText);
                }
                else
                {
                    // Clears any earlier tooltip; the tooltip may never have been created.
                    tooltip?.SetToolTip(this, null);
                }

                // Only the shortened text reaches the base Label.
                base.Text = EllipsisText;
            }
        }

        /// <summary>
        /// method change the control if size of the control is changed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Reassigning the stored full text reshortens it to fit the new size.
            this.Text = FullText;
        }

        /// <summary>
        /// method to change the text if the font type is changed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // The fitted length depends on the font, so the text is recomputed.
            this.Text = FullText;
        }

        /// <summary>
        /// determine if the string is compacted
        /// </summary>
        [Browsable(false)]
        public bool IsEllipsisVisible
        {
            get { return FullText != EllipsisText; }
        }

        /// <summary>
        /// Define ellipsis format and alignment when text exceeds the width of the control
        /// </summary>
        [Category("Behavior")]
        [Description("Define ellipsis format and alignment when text exceeds the width of the control")]
        [DefaultValue(EllipsisFormat.None)]
        public EllipsisFormat Ellipsis
        {
            get
            {
                return ellipsis;
            }
            set
            {
                if (ellipsis != value)
                {
                    ellipsis = value;
                    // Recompute before raising the event so handlers see the new EllipsisText.
                    Text = FullText;
                    OnEllipsisChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// raised when the Ellipsis property changes.
        /// </summary>
        [Category("Property Changed")]
        [Description("Event raised when the value of AutoEllipsis property is changed on Control")]
        public event EventHandler EllipsisChanged;
        /// <summary>
        /// raises the EllipsisChanged event
        /// </summary>
        /// <param name="e"></param>
        protected void OnEllipsisChanged(EventArgs e)
        {
            EllipsisChanged?.Invoke(this, e);
        }

        /// <summary>
        /// dispose our ToolTip if it exists
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && tooltip != null)
            {
                tooltip.Dispose();
                // Cleared so that a repeated Dispose call does not dispose it twice.
                tooltip = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// lazily created on demand.
        /// </summary>
        private ToolTip tooltip;
    }
}
