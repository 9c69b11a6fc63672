using qualelia.Client.View;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using qualelia.Client.View.Resources;

namespace qualelia.View.Utility.UserStrings.UI.GridEdit
{
	public class UserStringGridEdit : ComboBoxEdit
	{
		private UserString userStringAfterClosingPopup;

		public override string EditorTypeName => nameof(UserStringGridEdit);

		public UserStringGridEdit()
		{
		}

		/// <summary>
		/// Every assignment also resets the text style, so a dictionary value cannot be typed over
		/// while a plain value stays editable.
		/// </summary>
		public override object EditValue
		{
			set 
			{
				base.EditValue = value;
				UpdateTextEditStyle();
			}
			get { return base.EditValue; }
		}

		/// <summary>
		/// Picking the quick panel option never becomes the cell value. It opens the dictionary
		/// dialog, and the resulting value is held until the popup has closed.
		/// </summary>
		protected override void OnPopupClosing(CloseUpEventArgs e)
		{
			base.OnPopupClosing(e);

			// Check if the Quick Panel Dictionary option was selected
			if (IsQPanelDictionaryOption(e.Value))
			{
				// Prevent accepting this value
				e.AcceptValue = false;

				// Store the UserString without dictionary flag to be used after closing
				userStringAfterClosingPopup = (e.Value as QPanelDictionaryUserString)?.ExtractNormalUserString();

				// Show the dictionary form for this edit
				var repository = Properties as UserStringRepositoryItem;
				if (repository != null)
				{
					var gridControl = Parent as DevExpress.XtraGrid.GridControl;
					if (gridControl != null)
					{
						UserStringDictionaryEditor dictEditor = new UserStringDictionaryEditor();
						dictEditor.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
						dictEditor.SetViewMode();
						dictEditor.ViewHost3 = repository.ViewHost3;

						var form = gridControl.FindForm();
						System.Windows.Forms.DialogResult result;
						if (form != null)
						{
							result = dictEditor.ShowDialog(form);
						}
						else
						{
							result = dictEditor.ShowDialog();
						}

						// If a user string was chosen, remember it for later use,
						// and keep the dropdown closed.
						if (result == System.Windows.Forms.DialogResult.OK)
						{
							var usName = dictEditor.LastAddedKey;
							if (!string.IsNullOrEmpty(usName))
							{
								// A key chosen in the dialog replaces the plain value stored
								// above. On cancel or an empty key, the plain value from the
								// option stays.
								userStringAfterClosingPopup = new UserString(usName, true);
							}
						}

						// Dispose the dictionary window
						dictEditor.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Called whenever the popup is closed, this callback checks if a user string was selected that
		/// refers to a dictionary name. If this is the case, the new value is directly selected and
		/// assigned to the cell when closing the popup so no additional cell click is required.
		/// </summary>
		/// <param name="closeMode"> The closing mode. </param>
		protected override void OnPopupClosed(PopupCloseMode closeMode)
		{
			base.OnPopupClosed(closeMode);

			if (userStringAfterClosingPopup != null)
			{
				// check types because QPanel monitor node infolist view also uses this editor
				if (Parent is DevExpress.XtraGrid.GridControl gridControl //infolist view
					&& gridControl.MainView != null)
				{
					EditValue = userStringAfterClosingPopup;
					gridControl.MainView.CloseEditor();
				}

				// Reset the string again so the process never repeats
				userStringAfterClosingPopup = null;
			}
		}

		/// <summary>
		/// Raw strings are parsed so the dropdown is built around a UserString. Any other type
		/// yields null.
		/// </summary>
		private UserString GetCurrentUserString()
		{
			if (EditValue is string)
			{
				return UserString.FromString(EditValue as string);
			}
			return EditValue as UserString;
		}

		/// <summary>
		/// Items are rebuilt from the current value on every open, so the list reflects the
		/// dictionary at that moment.
		/// </summary>
		protected override void DoShowPopup()
		{
			UserStringRepositoryItem userStringRepItem = Properties as UserStringRepositoryItem;
			userStringRepItem?.LoadItems(GetCurrentUserString());
			base.DoShowPopup();
		}

		/// <summary>
		/// Values that are not a UserString leave the style unchanged.
		/// </summary>
		protected void UpdateTextEditStyle()
		{
			UserString userString = EditValue as UserString;
			if (userString != null)
			{
				Properties.TextEditStyle = userString.UseDictionary ? TextEditStyles.DisableTextEditor : TextEditStyles.Standard;
			}
		}

		private static bool IsQPanelDictionaryOption(object option)
		{
			return option is QPanelDictionaryUserString;
		}
	}
}
