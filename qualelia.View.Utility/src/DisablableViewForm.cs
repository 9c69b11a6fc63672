using System.Windows.Forms;

using qualelia;
using qualelia.Client.View;
using qualelia.View.Utility.Properties;

namespace qualelia.View.Utility
{
	public class DisablableViewForm : DisablableForm
	{
		// when IView is disconnected, all forms contained in this plugin need to close.
		protected IView view;

		protected DisablableViewForm()
		{
		}

		/// <summary>
		/// Watches the view's main control. With a null view, the base form takes the control from
		/// an owner form when it loads.
		/// </summary>
		public DisablableViewForm(IView view) : base(view?.MainControl)
		{
			this.view = view;
			messageBoxTextOnDisable = Resources.WarningFormDisabledOnReconnect_Text;
			messageBoxCaptionOnDisable = Resources.WarningFormDisabledOnReconnect_Caption;
		}
	}
}
