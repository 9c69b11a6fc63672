/*
 * Shows a preferences dialog. The left side is a tree built from the IViewPreferences node
 * hierarchy, and the right panel shows the PreferencesControl of the selected node. The
 * constructor loads the preferences, builds and expands the tree, collapses flagged nodes and
 * selects the first node. AfterSelect then swaps the right panel, registers the help topic and
 * shows or hides the apply-to-preferences button. Apply validates and saves, OK closes only after
 * a successful Apply, and Cancel calls CancelPreferences when it is available. Loading and closing
 * are reported to the host through IHostCommand, and disposing the form also disposes the
 * preferences object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Controls;

using qualelia;
using qualelia.Client.View;
using qualelia.View.Utility.Properties;

using qualeliaIcons;

namespace qualelia.View.Utility
{
	public class ViewPropertiesForm : DisablableViewForm
	{
		private readonly IViewHost3 viewHost;
		private readonly IViewPreferences viewProperties;
		private readonly IHelpService helpService;

		private System.ComponentModel.IContainer components;

		private SplitContainer splitContainer1;
		private Button btCancel;
		private Button btOk;
		protected TreeControl propTree;
		private Button btApply;
		private Button btApplyToPreferences;
		private Panel rightPanel;
		private Splitter horzSplitter;
		private Panel bottomPanel;

		public ViewPropertiesForm(IViewPreferences viewProperties)
			: this(null, viewProperties)
		{
		}

		public ViewPropertiesForm(IView view, IViewPreferences viewProperties)
			: this(view, viewProperties, null)
		{

		}

		public ViewPropertiesForm(IViewPreferences viewProperties, IViewHost viewHost)
			: this(null, viewProperties, viewHost)
		{
		}

		/// <summary>
		/// Used when the selected node has no own help topic; SetDefaultHelpTopic keeps it
		/// non-null.
		/// </summary>
		private string defaultHelpTopic = "";

		public ViewPropertiesForm(qualelia.Client.View.IView view, IViewPreferences viewProperties, IViewHost viewHost) : base(view)
		{
			InitializeComponent();
            InitializeFormIcon();
            rightPanel.AutoScroll = true;

			this.viewProperties = viewProperties;
			// A null viewProperties throws here. The object loaded here is disposed together with
			// the form through the Disposed handler below.
			viewProperties.LoadPreferences();

				// get required interfaces
			this.viewHost = viewHost as IViewHost3;
			// Stays null when the host is not an IViewHost3 or offers no IHelpService, and
			// SetHelpTopic then does nothing.
			helpService = this.viewHost?.GetService<IHelpService>();
		
				// fill tree. Not part of InitializeComponent
			CreateNodes(propTree.Nodes, viewProperties.Nodes);
			propTree.ExpandAll();

			CollapseNodesOnCreation(propTree.Nodes);

            // Needs at least one top-level preference node, because an empty or null node list
            // leaves the tree empty and Nodes[0] fails.
            propTree.SelectedNode = propTree.Nodes[0];

			Disposed += new EventHandler(ViewPropertiesForm_Disposed);
		}

        private void InitializeFormIcon()
        {
            Icon = Icons.Gui.Standard.Ico.Settings();
        }

        private void ViewPropertiesForm_Disposed(object sender, EventArgs e)
		{
			viewProperties.Dispose();
		}

		/// <summary>
		/// Recursive. Each tree node keeps its preference node in Tag, which is how selection, help
		/// and apply handlers find it again. A null or empty list adds nothing.
		/// </summary>
		private static void CreateNodes(NodeCollection nodes, List<IViewPreferencesNode> propNodes)
		{
			if (propNodes == null || propNodes.Count == 0)
			{
				return;
			}
			foreach (IViewPreferencesNode t in propNodes)
			{
				Node n = new Node(t.NodeName);
				n.Image = t.NodeImage;
				n.Tag = t;
				CreateNodes(n.Nodes, t.Nodes);
				nodes.Add(n);
			}
		}

		/// <summary>
		/// Depth-first. A flagged node collapses itself with all its descendants and is not visited
		/// further, while every other node stays as ExpandAll left it.
		/// </summary>
		private static void CollapseNodesOnCreation(NodeCollection nodes)
		{
			if (nodes == null || nodes.Count == 0)
			{
				return;
			}

			foreach (Node n in nodes)
			{
				if (n.Tag is IViewPreferenceExpandableNode pn
				    && pn.CollapseOnCreation)
				{
					n.CollapseAll();
				}
				else
				{
					CollapseNodesOnCreation(n.Nodes);
				}
			}
		}

		public void SelectNode(IViewPreferencesNode propNode)
		{
			SelectNode(propNode, propTree.Nodes);
		}

		/// <summary>
		/// Depth-first search that compares Tag by reference and stops at the first match. When
		/// nothing matches, false is returned and the current selection is kept.
		/// </summary>
		private bool SelectNode(IViewPreferencesNode propNode, NodeCollection nodes)
		{
			if (nodes == null || nodes.Count == 0)
			{
				return false;
			}

			foreach (Node n in nodes)
			{
				if (n.Tag == propNode)
				{
					propTree.SelectedNode = n;
					return true;
				}

				if (SelectNode(propNode, n.Nodes))
					return true;
			}

			return false;
		}

		private void propTree_AfterSelect(TreeControl tc, NodeEventArgs e)
		{
			if (!(e.Node.Tag is IViewPreferencesNode propNode))
			{
				rightPanel.Controls.Clear();
			}
			else
			{
				// Every IViewPropertyControl2 already in the panel is told it is deselected before
				// the new control is told it is selected.
				for (int i = 0; i < rightPanel.Controls.Count; i++)
				{
					if (rightPanel.Controls[i] is IViewPropertyControl2 viewPropCtrl)
					{
						viewPropCtrl.UnSelected();
					}
				}
				if (propNode.PreferencesControl is IViewPropertyControl2 vpc)
				{
					vpc.Selected();
				}

				rightPanel.SuspendLayout();
				var pnlControl = propNode.PreferencesControl;
				pnlControl.Dock = DockStyle.Fill;
				rightPanel.Controls.Add(propNode.PreferencesControl);

				// The new control was added last. With one previous control the count is 2, so
				// index 0 is removed once and only the new control remains.
				for (int i = 0; i < rightPanel.Controls.Count - 1; i++)
				{
					rightPanel.Controls.RemoveAt(0);
				}

				// When the control has no minimum size, a fixed fallback is used. Because
				// AutoScroll is on, the panel scrolls rather than squeezing the control below that
				// size.
				if (!pnlControl.MinimumSize.IsEmpty)
				{
					rightPanel.AutoScrollMinSize = pnlControl.MinimumSize;
				}
				else
				{
					rightPanel.AutoScrollMinSize = new Size(716, 573);
				}

				rightPanel.ResumeLayout();
			}

			// Runs for every selection. A node without help or preferences gives null, which falls
			// back to the default topic and hides the button.
			SetHelpTopic(e.Node?.Tag as IViewPreferencesNodeWithHelp);
			UpdateCanApplyToPrefButton(e.Node?.Tag as IViewPreferencesNode);
		}

		private void UpdateCanApplyToPrefButton(IViewPreferencesNode selectedNode)
		{
			if (selectedNode?.PreferencesControl is IApplyToPreferencesControl toPrefControl)
			{
				btApplyToPreferences.Visible = toPrefControl.CanApplyToPreferences();
			}
			else
			{
				btApplyToPreferences.Visible = false;
			}
		}

		private void btApply_Click(object sender, EventArgs e)
		{
			Apply();
		}

		/// <summary>
		/// Returns false when validation fails or saving throws; a failing save is reported to the
		/// user and the dialog stays open.
		/// </summary>
		private bool Apply()
		{
			// Form-level AutoValidate is disabled, so input is validated only here, when Apply or
			// OK is pressed.
			if (!ValidateChildren())
				return false;

			try
			{
				viewProperties.SavePreferences();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			return true;
		}

		private void btOk_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal dialog, so a failed validation or save keeps
			// it open.
			if (Apply())
				DialogResult = DialogResult.OK;
		}

		private void btCancel_Click(object sender, EventArgs e)
		{
			// Errors from CancelPreferences are dropped so the dialog always closes. The button
			// also skips validation and carries DialogResult.Cancel itself.
			try
			{
				if (viewProperties is IViewPreferences2 viewPreference2)
				{
					viewPreference2.CancelPreferences();
				}
			}
			catch (Exception)
			{
			}

			DialogResult = DialogResult.Cancel;
		}

		private void btToPreferences_Click(object sender, EventArgs e)
		{
			IViewPreferencesNode pn = propTree.SelectedNode.Tag as IViewPreferencesNode;
			if (pn == null)
				return;
			IApplyToPreferencesControl toPrefControl = pn.PreferencesControl as IApplyToPreferencesControl;
			if (toPrefControl == null)
				return;
			toPrefControl.ApplyToPreferences();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Paired with the close notification in OnClosed.
			if (viewHost?.GetService(typeof(IHostCommand)) is IHostCommand hostCommand)
			{
				hostCommand.DoCommand(HostCommand.hostCommandPropertiesOpen, null);
			}
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// Runs however the dialog closes, after OK, Cancel or the window's close box, and
			// errors are dropped so the host notification below still runs.
			try
			{
				if (viewProperties is IViewPreferences2 viewPreference2)
				{
					viewPreference2.ClosePreferences();
				}
			}
			catch (Exception)
			{
			}


			if (viewHost?.GetService(typeof(IHostCommand)) is IHostCommand hostCommand)
			{
				hostCommand.DoCommand(HostCommand.hostCommandPropertiesClose, null);
			}
		}

		/// <summary>
		/// Called when the base form disables itself after the view's control is gone. Only Apply
		/// and OK are switched off, so Cancel can still close the dialog.
		/// </summary>
		public override void EnableOrDisable(bool bEnable)
		{
			btApply.Enabled = bEnable;
			btOk.Enabled = bEnable;
		}

		public void SetDefaultHelpTopic(string helpTopic)
		{
			// Null becomes empty so the comparison and the fallback in SetHelpTopic work. A new
			// default is registered again for the current selection.
			helpTopic ??= "";
			if (helpTopic == defaultHelpTopic)
			{
				return;
			}
			defaultHelpTopic = helpTopic;
			SetHelpTopic(propTree.SelectedNode?.Tag as IViewPreferencesNodeWithHelp);
		}

		private void SetHelpTopic(IViewPreferencesNodeWithHelp node)
		{
			if (helpService == null)
			{
				return;
			}
			// A node's own topic wins even when it is empty; only null falls back to the default.
			var helpTopic = node?.HelpTopic ?? defaultHelpTopic;
			helpService.RegisterHelp(this, helpTopic);
		}

		#region Dispose & InitializeComponent

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base Dispose detaches the handlers placed on the watched view control.
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewPropertiesForm));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.rightPanel = new System.Windows.Forms.Panel();
            this.horzSplitter = new System.Windows.Forms.Splitter();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.btApplyToPreferences = new System.Windows.Forms.Button();
            this.btApply = new System.Windows.Forms.Button();
            this.btOk = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.propTree = new Crownwood.DotNetMagic.Controls.TreeControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.propTree);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.rightPanel);
            this.splitContainer1.Panel2.Controls.Add(this.horzSplitter);
            this.splitContainer1.Panel2.Controls.Add(this.bottomPanel);
            // 
            // rightPanel
            // 
            resources.ApplyResources(this.rightPanel, "rightPanel");
            this.rightPanel.Name = "rightPanel";
            // 
            // horzSplitter
            // 
            this.horzSplitter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.horzSplitter, "horzSplitter");
            this.horzSplitter.Name = "horzSplitter";
            this.horzSplitter.TabStop = false;
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.btApplyToPreferences);
            this.bottomPanel.Controls.Add(this.btApply);
            this.bottomPanel.Controls.Add(this.btOk);
            this.bottomPanel.Controls.Add(this.btCancel);
            resources.ApplyResources(this.bottomPanel, "bottomPanel");
            this.bottomPanel.Name = "bottomPanel";
            // 
            // btApplyToPreferences
            // 
            resources.ApplyResources(this.btApplyToPreferences, "btApplyToPreferences");
            this.btApplyToPreferences.Name = "btApplyToPreferences";
            this.btApplyToPreferences.UseVisualStyleBackColor = true;
            this.btApplyToPreferences.Click += new System.EventHandler(this.btToPreferences_Click);
            // 
            // btApply
            // 
            resources.ApplyResources(this.btApply, "btApply");
            this.btApply.Name = "btApply";
            this.btApply.UseVisualStyleBackColor = true;
            this.btApply.Click += new System.EventHandler(this.btApply_Click);
            // 
            // btOk
            // 
            resources.ApplyResources(this.btOk, "btOk");
            this.btOk.Name = "btOk";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // btCancel
            // 
            resources.ApplyResources(this.btCancel, "btCancel");
            this.btCancel.CausesValidation = false;
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Name = "btCancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // propTree
            // 
            this.propTree.AllowHotTrackWhenNotFocused = false;
            this.propTree.AutoEdit = false;
            this.propTree.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
            resources.ApplyResources(this.propTree, "propTree");
            this.propTree.FocusNode = null;
            this.propTree.HideLineNodes = null;
            this.propTree.HotBackColor = System.Drawing.Color.Empty;
            this.propTree.HotForeColor = System.Drawing.Color.Empty;
            this.propTree.HotTrack = false;
            this.propTree.LabelEdit = false;
            this.propTree.Name = "propTree";
            this.propTree.SelectedNode = null;
            this.propTree.SelectedNoFocusBackColor = System.Drawing.SystemColors.Highlight;
            this.propTree.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.All;
            this.propTree.SelectOnGotFocus = true;
            this.propTree.AfterSelect += new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.propTree_AfterSelect);
            // 
            // ViewPropertiesForm
            // 
            this.AcceptButton = this.btOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.CancelButton = this.btCancel;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ViewPropertiesForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
