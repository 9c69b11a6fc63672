using System.Collections.Generic;
using System.Windows.Forms;

namespace qualelia.evriZa
{
    /// <summary>
    /// Lets the user pick the servers whose support files are collected. SelectedServers holds
    /// every listed server with its check state.
    /// </summary>
    public class SupportConfigurationForm : Form
    {
        private CheckedListBox lbServers;

        public SupportConfigurationForm(Dictionary<string, bool> servers)
        {
            Text = Properties.Resources.Phase_Title_CollectingRemoteServers;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(300, 260);

            lbServers = new CheckedListBox { CheckOnClick = true, Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(276, 200) };
            foreach (KeyValuePair<string, bool> server in servers)
                lbServers.Items.Add(server.Key, server.Value);

            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(132, 224) };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(213, 224) };
            Controls.AddRange(new Control[] { lbServers, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public Dictionary<string, bool> SelectedServers
        {
            get
            {
                Dictionary<string, bool> selected = new Dictionary<string, bool>();
                for (int i = 0; i < lbServers.Items.Count; i++)
                    selected[(string)lbServers.Items[i]] = lbServers.GetItemChecked(i);
                return selected;
            }
        }
    }
}
