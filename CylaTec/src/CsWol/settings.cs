/*
 * Edits a list of /24 address ranges and an optional interval for pinging unreachable hosts. The
 * constructor loads both from the caller. Add and Change take the address typed in the text box
 * and pass it through Validators.GetIpRange to get the lower bound of its /24 range. They then
 * warn if that range is not one of this host's own subnets, and reject duplicates. _allSubnets
 * holds the data; after each edit the list view is rebuilt from it with SetItems. After the dialog
 * closes, the caller reads Subnets and PingHostInterval.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;
using CsWolPing;
using CsWolData;
using TalriTia.UI;

namespace CsWol
{
    public partial class Settings : Form
    {
        /// <summary>
        /// Never null once the constructor has run. A non-null list passed in is kept by reference,
        /// so edits change the caller's list directly.
        /// </summary>
        private List<Subnet> _allSubnets;

        /// <summary>
        /// For each IPv4 unicast address of the host, it computes the lower bound of that address's
        /// /24 range and compares it with currentRoot. The warning is shown only when none of them
        /// match.
        /// </summary>
        void WarnOutsideIP(IPAddress currentRoot)
        {
            System.Net.IPAddress[] ips = HostDetail.GetAllUnicastAddresses();
            // If the host address lookup returns null, no warning is shown at all.
            if (ips != null)
            {
                bool belongToSubNet = false;
                List<String> allAddress = new List<String>();

                foreach (IPAddress a in ips)
                {
                    // IPv6 addresses are skipped because the /24 arithmetic only applies to
                    // four-byte addresses.
                    if (a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        IPAddress minIp = IPAddress.None;
                        IPAddress maxIp = IPAddress.None;

                        Validators.GetIpRange(a.GetAddressBytes(), 24, out minIp, out maxIp);

                        if (minIp.Equals(currentRoot))
                        {
                            belongToSubNet = true;
                        }
                    }
                }

                if (!belongToSubNet)
                {
                    MessageBox.Show("This address range does not belong to the subnets of this host. " +
                        "The network discovery packets will pass across the gateway. " +
                        "Check that the ARP proxy is enabled", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);					
                }
            }
        }

        /// <summary>
        /// Returns 0 when the check box is cleared, even if the number box still shows a value such
        /// as 5. The constructor reads 0 back as "disabled".
        /// </summary>
        public UInt32 PingHostInterval
        {
            get
            {
                UInt32 interval = 0;
                if (m_PingUnreachableCheck.Checked)
                {
                    interval = Convert.ToUInt32(m_TimeUnreachable.Value);
                }

                return interval;
            }
        }

        /// <summary>
        /// Sets up the list view and the ping controls from the caller's values, then sets which
        /// buttons start enabled.
        /// </summary>
        public Settings(List<Subnet> subnets, UInt32 pingHostInterval)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            if (subnets != null)
            {
                _subnet_List.SetItems(subnets);
                _allSubnets = subnets;
            }
            else
            {
                _allSubnets = new List<Subnet>();
            }

            // An interval of 0 means pinging is off. The number box is still given 5 so it shows a
            // sensible value if the user turns pinging on.
            if (pingHostInterval == 0)
            {
                m_TimeUnreachable.Enabled = false;
                m_PingUnreachableCheck.Checked = false;
                m_TimeUnreachable.Value = 5;
            }
            else
            {
                // The value must lie within the box's 1–60 range, because NumericUpDown throws an
                // exception for values outside Minimum and Maximum.
                m_TimeUnreachable.Value = pingHostInterval;
                m_TimeUnreachable.Enabled = true;
                m_PingUnreachableCheck.Checked = true;
            }

            // Nothing is selected yet, so this leaves only Add usable.
            EnableButtons();
        }


        #region Add subnet
        /// <summary>
        /// Validates the text box, reduces the address to its /24 lower bound and warns if it is
        /// off-host. It then appends the range unless an equal one already exists.
        /// </summary>
        private void _btn_Add_Click(object sender, EventArgs e)
        {
            string errors = ValidateIp();
            if (string.IsNullOrEmpty(errors))
            {
                IPAddress curentIP = IPAddress.Parse(_subnetMask.Text);

                IPAddress minIp = IPAddress.None;
                IPAddress maxIp = IPAddress.None;

                Validators.GetIpRange(curentIP.GetAddressBytes(), 24, out minIp, out maxIp);

                WarnOutsideIP(minIp);

                Subnet subnet = null;

                // The first range added to an empty list starts enabled; every later one starts
                // disabled. The count is taken from the list view rather than from _allSubnets.
                if (_subnet_List.Items.Count == 0)
                {
                    subnet = new Subnet(minIp, 24, true);
                }
                else
                {
                    subnet = new Subnet(minIp, 24, false);
                }

                // Duplicate detection depends on how Subnet defines equality. Typing two addresses
                // in the same /24 gives the same lower bound, so the second one is rejected.
                if (!_allSubnets.Contains(subnet))
                {

                    _allSubnets.Add(subnet);

                    _subnet_List.SetItems(_allSubnets);

                    // The text box is cleared only on success, so a rejected address stays there
                    // for editing.
                    _subnetMask.Text = "";
                }
                else
                {
                    MessageBox.Show("IP range " + subnet + " from " + minIp.ToString() + " to " + maxIp.ToString() + " alredy exist, select another range", "Alredy exist", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }



            }
            else
            {
                MessageBox.Show(errors, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }



        #region Properties
        public List<Subnet> Subnets
        {
            get
            {
                return _allSubnets;
            }

        }


        #endregion


        #endregion



        /// <summary>
        /// Change and Enable need exactly one selected row. Remove works with one or more. With no
        /// selection, all of these are disabled.
        /// </summary>
        private void EnableButtons()
        {
            if (_subnet_List.SelectedItems.Count == 0)
            {
                _btn_Enable.Enabled = _context_Change.Enabled = _contextRemove.Enabled = _btn_Remove.Enabled = _btn_Change.Enabled = false;
            }
            else if (_subnet_List.SelectedItems.Count == 1)
            {
                _btn_Enable.Enabled = _context_Change.Enabled = _contextRemove.Enabled = _btn_Remove.Enabled = _btn_Change.Enabled = true;
            }
            else if (_subnet_List.SelectedItems.Count > 1)
            {
                _contextRemove.Enabled = _btn_Remove.Enabled = true;
                _btn_Enable.Enabled = _context_Change.Enabled = _btn_Change.Enabled = false;
            }
        }

        #region Selected
        /// <summary>
        /// When exactly one row is selected, its lower address is copied into the text box so
        /// Change starts from the current value.
        /// </summary>
        private void _subnet_List_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableButtons();
            if (_subnet_List.SelectedItems.Count > 0)
            {
                if (_subnet_List.SelectedItems.Count == 1)
                {
                    _subnetMask.Text = ((Subnet)_subnet_List.SelectedItems[0].Tag).MinIP.ToString();
                }
            }
        }

        #endregion
        #region General
        /// <summary>
        /// Closing and the OK result come from the button's DialogResult property, so this handler
        /// does nothing.
        /// </summary>
        private void _btn_Ok_Click(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Returns an empty string when the text is a valid IP. Callers test the result with
        /// IsNullOrEmpty.
        /// </summary>
        private string ValidateIp()
        {
            string error = "";
            if (!Validators.IsValidIP(_subnetMask.Text))
            {
                error = "Invalid IP address";
            }
            return error;
        }
        #endregion
        #region Remove
        private void _btn_Remove_Click(object sender, EventArgs e)
        {
            try
            {
                Remove();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);
            }
        }


        /// <summary>
        /// After confirmation, it walks the selection from last to first. For each selected row it
        /// deletes the first equal entry in _allSubnets, then rebuilds the view.
        /// </summary>
        void Remove()
        {
            DialogResult res = MessageBox.Show("Remove selected item(s)?", "Remove?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (res == DialogResult.Yes)
            {
                for (int i = _subnet_List.SelectedItems.Count - 1; i >= 0; i--)
                {
                    Subnet o = (Subnet)_subnet_List.SelectedItems[i].Tag;

                    for (int y = _allSubnets.Count - 1; y >= 0; y--)
                    {
                        if (_allSubnets[y].Equals(o))
                        {
                            _allSubnets.RemoveAt(y);
                            break;
                        }
                    }

                    _subnet_List.SetItems(_allSubnets);
                }
            }

        }
        #endregion

        #region Change
        private void _btn_Change_Click(object sender, EventArgs e)
        {
            try
            {
                Change();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);
            }
        }

        /// <summary>
        /// Replaces the single selected range with the /24 range of the typed address, keeping the
        /// old Enabled flag.
        /// </summary>
        void Change()
        {
            string error = ValidateIp();
            if (string.IsNullOrEmpty(error))
            {
                if (_subnet_List.SelectedItems.Count == 1)
                {
                    Subnet toChange = (Subnet)_subnet_List.SelectedItems[0].Tag;
                    // The old entry is removed before the duplicate check so that re-entering the
                    // same range does not count as a clash with itself.
                    _allSubnets.Remove((Subnet)(_subnet_List.SelectedItems[0].Tag));
                    IPAddress curentIP = IPAddress.Parse(_subnetMask.Text);

                    IPAddress minIp = IPAddress.None;
                    IPAddress maxIp = IPAddress.None;
                    Validators.GetIpRange(curentIP.GetAddressBytes(), 24, out minIp, out maxIp);

                    WarnOutsideIP(minIp);

                    Subnet subnet = new Subnet(minIp, 24, toChange.Enabled);

                    if (!_allSubnets.Contains(subnet))
                    {
                        _allSubnets.Add(subnet);
                        _subnet_List.SetItems(_allSubnets);

                        _subnetMask.Text = "";
                    }
                    else
                    {
                        // On a clash the original entry is put back. It goes to the end of the
                        // list, not its old position.
                        _allSubnets.Add(toChange);
                        MessageBox.Show("IP range " + subnet + " from " + minIp.ToString() + " to " + maxIp.ToString() + " alredy exist, select another range", "Alredy exist", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                MessageBox.Show(error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region Context
        private void _context_Change_Click(object sender, EventArgs e)
        {
            try
            {
                Change();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);
            }
        }

        private void _contextRemove_Click(object sender, EventArgs e)
        {
            try
            {
                Remove();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);
            }
        }
        #endregion

        /// <summary>
        /// Enables the selected range and disables every other entry, so that after this click only
        /// the selected one is enabled. It reads SelectedItems[0], so it relies on EnableButtons
        /// having disabled this button unless exactly one row is selected.
        /// </summary>
        private void _btn_Enable_Click(object sender, EventArgs e)
        {
			Subnet toCheck = (Subnet) _subnet_List.SelectedItems[0].Tag;
			
			for (int i = 0; i < _allSubnets.Count; i++)
			{
				if (_allSubnets[i] != toCheck)
				{
					_allSubnets[i].Enabled = false;
				}
				else
				{
					_allSubnets[i].Enabled = true;
				}
			}
			
            _subnet_List.SetItems(_allSubnets);

		}

        /// <summary>
        /// Keeps the number box enabled only while the check box is ticked, which matches what
        /// PingHostInterval reports.
        /// </summary>
        private void m_PingUnreachableCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (m_PingUnreachableCheck.Checked)
            {
                m_TimeUnreachable.Enabled = true;
                m_PingUnreachableCheck.Checked = true;
            }
            else
            {
                m_TimeUnreachable.Enabled = false;
                m_PingUnreachableCheck.Checked = false;
            }
        }

    }
}
