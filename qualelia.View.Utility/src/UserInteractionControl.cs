using System.Drawing;
using System.Windows.Forms;
using qualelia.Client.View;

namespace qualelia.View.Utility
{
    //Form used as dialog for finetuning user interaction options

    //important: must declare that the UserControl implements the interface for it to work!
    public partial class UserInteractionControl : UserControl, IViewPropertyControl
    {
        /// <summary>
        /// Edits the AllowChangeSignals setting through a checkbox; changes reach settings only in
        /// SaveProperties.
        /// </summary>
        UserInteractionSettings settings;

        public UserInteractionControl(UserInteractionSettings settings)
        {
            InitializeComponent();
            this.settings = settings;
            //set minimum size
            MinimumSize = new Size(ckAllowChangeSignals.Right + 4, ckAllowChangeSignals.Bottom + 4);
        }

        public void LoadProperties()
        {
            ckAllowChangeSignals.Checked = settings.AllowChangeSignals;
        }

        public void SaveProperties()
        {
            settings.AllowChangeSignals = ckAllowChangeSignals.Checked;
        }

        public void CancelProperties()
        {

        }

        public void CloseProperties()
        {

        }
    }
}
