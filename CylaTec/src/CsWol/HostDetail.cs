/*
 * Builds a modal dialog for editing one wake-up host: five labelled fields, a source-interface
 * list filled with this machine's IPv4 addresses, and OK and Cancel buttons. After the dialog
 * returns, the caller reads the entered values back through the read-only properties. OK closes
 * the dialog only once the MAC, broadcast and source-interface texts pass Validators, while Cancel
 * closes it directly. The static helpers list the unicast addresses of adapters that are up and
 * not loopback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;
using CsWolPing;

namespace CsWol
{
    /// <summary>
    /// The host dialog: MAC address, name, description, broadcast address and the local
    /// interface the wake-up packet leaves from.
    /// </summary>
    public class HostDetail : Form
    {
        private TextBox _macAddr = new TextBox();
        private TextBox _hostName = new TextBox();
        private TextBox _description = new TextBox();
        private TextBox _brodcastAddr = new TextBox();
        private ComboBox _sourceInterface = new ComboBox();
        private Button _btn_Ok = new Button();
        private Button _btn_Cancel = new Button();

        public HostDetail()
        {
            Text = "Host";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 200);
            // labels and fields are paired by index, so both arrays must keep the same order and
            // length.
            string[] labels = { "MAC address", "Host name", "Description", "Broadcast address", "Source interface" };
            Control[] fields = { _macAddr, _hostName, _description, _brodcastAddr, _sourceInterface };
            for (int i = 0; i < fields.Length; i++)
            {
                // Each row sits 30 pixels below the one before; for example, the third row puts
                // its field at y 72 and its label at y 75.
                Controls.Add(new Label { Text = labels[i], Location = new Point(12, 15 + i * 30), AutoSize = true });
                fields[i].Location = new Point(130, 12 + i * 30);
                fields[i].Width = 215;
                Controls.Add(fields[i]);
            }
            foreach (IPAddress ip in GetAllUnicastAddresses())
            {
                // IPv6 addresses are left out here, although GetAllUnicastAddresses returns them.
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                    _sourceInterface.Items.Add(ip.ToString());
            }
            _btn_Ok.Text = "OK";
            _btn_Ok.Location = new Point(190, 165);
            // OK has no DialogResult of its own, so a click closes the dialog only when
            // _btn_Ok_Click sets one after validation.
            _btn_Ok.Click += new EventHandler(_btn_Ok_Click);
            _btn_Cancel.Text = "Cancel";
            _btn_Cancel.Location = new Point(270, 165);
            _btn_Cancel.DialogResult = DialogResult.Cancel;
            Controls.Add(_btn_Ok);
            Controls.Add(_btn_Cancel);
            AcceptButton = _btn_Ok;
            CancelButton = _btn_Cancel;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the controls exist before their texts
        /// are set. A source interface that is not in the list still shows as typed text.
        /// </summary>
        public HostDetail(string brodcastAddr, string mac, string hostName, string descr, string sourceInterface)
            : this()
        {
            _brodcastAddr.Text = brodcastAddr;
            _macAddr.Text = mac;
            _hostName.Text = hostName;
            _description.Text = descr;
            _sourceInterface.Text = sourceInterface;
        }

        /// <summary>
        /// Normalised by Validators.AdjustMacAddress on each read, while validation checks the raw
        /// text.
        /// </summary>
        public string MACAddr { get { return Validators.AdjustMacAddress(_macAddr.Text); } }
        public string HostName { get { return _hostName.Text; } }
        public string Description { get { return _description.Text; } }
        public string BrodcastAddr { get { return _brodcastAddr.Text; } }
        public string SourceInterface { get { return _sourceInterface.Text; } }

        private void _btn_Ok_Click(object sender, EventArgs e)
        {
            // All failures are collected so that one message box lists them; for example, a bad
            // MAC and a bad broadcast address give two lines.
            string errors = "";
            if (!Validators.IsValidMAC(_macAddr.Text))
                errors += "Invalid MAC address\n";
            if (!Validators.IsValidIP(_brodcastAddr.Text))
                errors += "Invalid broadcast address\n";
            if (!Validators.IsValidIP(_sourceInterface.Text))
                errors += "Invalid source interface\n";
            if (string.IsNullOrEmpty(errors))
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                // DialogResult stays unset, so the dialog remains open for correction.
                MessageBox.Show(errors, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The addresses of this machine's adapters that are up, loopback left out, with their masks.
        /// </summary>
        public static UnicastIPAddressInformation[] GetAllUnicastAddressesComplete()
        {
            List<UnicastIPAddressInformation> ret = new List<UnicastIPAddressInformation>();
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Every unicast address of a qualifying adapter is kept, IPv4 and IPv6 alike.
                if (adapter.OperationalStatus == OperationalStatus.Up && adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    foreach (UnicastIPAddressInformation info in adapter.GetIPProperties().UnicastAddresses)
                        ret.Add(info);
                }
            }
            return ret.ToArray();
        }

        public static IPAddress[] GetAllUnicastAddresses()
        {
            return Array.ConvertAll(GetAllUnicastAddressesComplete(), info => info.Address);
        }
    }
}
