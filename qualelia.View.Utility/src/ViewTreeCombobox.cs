/*
 * Presents a read-only combo whose drop-down is a view tree created through the host's
 * IViewTreeRetriever. The tree shows independent checkboxes, allows multi-select and hides
 * LayoutView entries. The combo's text lists the names of the checked views. Checking in the tree
 * raises CheckChanged and then refreshes the text, and assigning CheckedViewIds pushes the ids
 * into the tree and refreshes it too. Without a container or retriever the drop-down is an empty
 * TreeControl and no ids are reported. Scrolling, validation and binding hooks do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using qualelia.Client.View;

namespace qualelia.View.Utility
{
	public class ViewTreeCombobox : CustomCombo
	{
		protected IViewContainer viewContainer;
		protected IViewTreeRetriever viewTreeRetriever;
		protected IViewHost3 host;

		protected IViewTree2 tree;

		public event EventHandler CheckChanged;

		public ViewTreeCombobox(IViewHost3 host)
		{
			this.host = host;
			viewContainer   = host?.GetService(typeof(IViewContainer)) as IViewContainer;
			viewTreeRetriever = host?.GetService(typeof(IViewTreeRetriever)) as IViewTreeRetriever;
			
			tree = null;
			// Fallback drop-down: if CreateViewTree returns no IViewTree2, this empty Control
			// remains bound.
			m_ctrlBinded = new Control();
			try
			{
				if (viewContainer != null && viewTreeRetriever != null)
				{
					tree = viewTreeRetriever.CreateViewTree(viewContainer) as IViewTree2;
					if (tree != null)
					{
						tree.IndependentCheckboxes = true;
						tree.ViewTypeFilterHide = new[] { "LayoutView" };
						tree.ShowCheckboxes = true;
						tree.MultiSelect = true;
						m_ctrlBinded = tree.Control;
						tree.CheckedChanged += Tree_CheckedChanged;
					}
				}
				else
				{
					m_ctrlBinded = new TreeControl();
				}
			}
			catch (Exception ex)
			{
				// Any failure is rethrown as a plain Exception that carries only the original
				// message.
				throw new Exception("Cannot construct ViewTreeCombobox object in a proper manner (2): " + ex.Message);
			}
			m_bControlBinded = true;

			ReadOnly = true;
			HideBorder(m_ctrlBinded, true);
			DropDownHeigth = 300;

			DropDownShown += new EventHandler(OnDropDownShown);
		}

		public IViewTree Tree => tree;

		public IEnumerable<string> CheckedViewIds
		{
			// With no tree, callers get an empty sequence instead of null.
			get => tree?.CheckedViewIds ?? Array.Empty<string>();
			set
			{
				if (tree != null)
				{
					tree.CheckedViewIds = value;

				}
				// Runs even without a tree, and the text then becomes empty.
				UpdateDisplayText();
			}
		}

		private void UpdateDisplayText()
		{
			// For example, checked views named "A" and "B" give "A, B". Ids that SearchAllSubViews
			// cannot resolve are left out.
			var views = GetCheckedViews();
			var text = string.Empty;
			for (var i = 0; i < views.Count; i++)
			{
				if (i != 0) text += ", ";
				text += views[i].ViewName;
			}

			Value = text;
 		}

		private List<IView> GetCheckedViews()
		{
			var views = new List<IView>();
			if (tree != null)
			{
				foreach (var viewId in tree.CheckedViewIds)
				{
					var cv = ContainedView.SearchAllSubViews(viewId, true, viewContainer);
					if (cv != null)
					{
						views.Add(cv.View);
					}
				}
			}
			return views;
		}

		private static void OnDropDownShown(object sender, EventArgs e)
		{
		}

		private void Tree_CheckedChanged(object sender, EventArgs e)
		{
			CheckChanged?.Invoke(sender, EventArgs.Empty);
			UpdateDisplayText();
		}

		protected override bool OnValueValidate(string value)
		{
			return true;
		}

		protected override void OnPrevScrollItems()
		{
		}

		protected override void OnNextScrollItems()
		{
		}

		protected override void OnDropDownControlBinding(EventArgsBindDropDownControl e) { }

		/// <summary>
		/// A root UserControl also clears the borders of its direct children. Passing false stops
		/// the recursion one level down.
		/// </summary>
		private static void HideBorder(Control ctrl, bool bRoot)
		{
			if (ctrl is TreeControl tc)
			{
				tc.BorderStyle = TreeBorderStyle.None;
			}
			else if (ctrl is TreeView tv)
			{
				tv.BorderStyle = BorderStyle.None;
			}
			else if (ctrl is UserControl uc)
			{
				uc.BorderStyle = BorderStyle.None;
				if (bRoot)
				{
					foreach (Control c in ctrl.Controls)
					{
						HideBorder(c, false);
					}

				}
			}
		}
	}
}
