/*
 * Abstract base for print colour settings. It holds a list of print colours, a defaults flag and a
 * transparency option. Subclasses persist through SaveToRegistry and can turn transparency on by
 * overriding SupportTransparency. CloneHelp copies all state into another instance, for subclass
 * cloning.
 */
#region Using Directives

using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;


using qualelia.Client.View;
using qualelia.View;


#endregion

namespace qualelia.View.Utility
{
    public abstract class PrintColorSettings
    {
        #region Member variables
        protected bool defaults;
        protected List<PrintColor> printColors;

        protected bool allowTransparent;

        #endregion



        #region abstracts

        public abstract void SaveToRegistry();

        #endregion


        #region properties

        /// <summary>
        /// Only reflects the defaults field, which subclasses or CloneHelp set.
        /// </summary>
        public bool IsDefaultSettings
        {
            get
            {
                return defaults;
            }
        }


        public List<PrintColor> PrintColors
        {
            get { return printColors; }
            // Stores the caller's list reference as is, without copying it.
            set { printColors = value; }
        }


        public bool AllowTransparent
        {
            get
            {
                // Reads false unless SupportTransparency is overridden to return true. The stored
                // value is kept and shows up if support is enabled.
                return SupportTransparency ? allowTransparent : false;
            }
            set
            {
                allowTransparent = value;
            }
        }

        public virtual bool SupportTransparency
        {
            get { return false; }
        }
        #endregion


        protected void CloneHelp(PrintColorSettings s)
        {
            s.defaults = this.defaults;
            s.allowTransparent = allowTransparent;
            // Each entry is rebuilt from its Description, Purpose and Color, so the copy's list
            // can be changed without affecting this one. printColors must not be null here.
            s.printColors = new List<PrintColor>();
            foreach (PrintColor pc in printColors)
            {
                PrintColor newPrintColor = new PrintColor(pc.Description, pc.Purpose,pc.Color);
                s.printColors.Add(newPrintColor);
            }
        }

    }
}
