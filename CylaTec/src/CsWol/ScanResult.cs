/*
 * Shows the hosts found by a scan, keyed by MAC, as checkable grid rows and lets the user pick
 * which ones to add. The constructor loads the machine's unicast addresses and offers the IPv4
 * ones as choices for each row's source interface. Load then fills the binding source with one row
 * per scanned host, preselecting an interface on the host's subnet. An optional DNS pass resolves
 * names on pool threads while the UI thread polls a shared counter. After the dialog closes with
 * OK, callers read ItemsToAdd, SourceInterface and BrodcastAddr, which all walk the same rows with
 * the same Add filter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using CsWolPing;
using System.Diagnostics;

namespace CsWol
{
    public partial class ScanResult : Form
    {
        /// <summary>
        /// Reverse look-up counter.
        /// </summary>
        private long _pendingLookups;

        /// <summary>
        /// Set if reverse look-up should be stopped;
        /// </summary>
        private bool _abortDnsLookup;

        /// <summary>
        /// All names have been resolved already.
        /// </summary>
        private bool _namesResolved;

        /// <summary>
        /// Dictionary of scaned hosts.
        /// </summary>
        private Dictionary<string, HostStateComplete> _scanResult;

        /// <summary>
        /// List of all IPs.
        /// </summary>
        private UnicastIPAddressInformation[] _allIps;

        /// <summary>
        /// List of all broadcast addreses used to send ICMP packet.
        /// </summary>
        public List<string> BrodcastAddr
        {
            // Builds one broadcast address per checked row, in binding-source order, so entry n
            // matches entry n of SourceInterface and ItemsToAdd.
            get
            {
                List<string> list = new List<string>();

                for (int i = 0; i < hostStateCompleteDataGridItemBindingSource.Count; i++)
                {
                    HostStateCompleteDataGridItem item = (HostStateCompleteDataGridItem)hostStateCompleteDataGridItemBindingSource[i];
                    if (item.Add)
                    {
                        IPAddress ip = IPAddress.Parse(item.SourceInterface);
                        IPAddress minIp = IPAddress.None;
                        IPAddress ip4Broadcast = IPAddress.None;

                        // The prefix length is that of the chosen interface's own mask (24 for an
                        // interface that is gone).
                        int fixedBit = 24;
                        // If several entries share the chosen address, the last match's mask wins
                        // because fixedBit is reset to 0 on each match.
                        foreach (UnicastIPAddressInformation info in _allIps)
                        {
                            if (info.Address.Equals(ip))
                            {
                                fixedBit = 0;
                                foreach (byte b in info.IPv4Mask.GetAddressBytes())
                                {
                                    for (int bit = 0x80; (b & bit) != 0; bit >>= 1)
                                    {
                                        fixedBit++;
                                    }
                                }
                            }
                        }
                        // The prefix length and the interface's own address bytes are passed on;
                        // only the broadcast output is kept, and minIp is discarded.
                        Validators.GetIpRange(ip.GetAddressBytes(), fixedBit, out minIp, out ip4Broadcast);

                        list.Add(ip4Broadcast.ToString());
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// List of interfaces used to send ICMP.
        /// </summary>
        public List<string> SourceInterface
        {
            // Returns the chosen source interface of each checked row, as the text shown in the
            // combo column, in grid order.
            get
            {
                List<string> list = new List<string>();

                for (int i = 0; i < hostStateCompleteDataGridItemBindingSource.Count; i++)
                {
                    HostStateCompleteDataGridItem item = (HostStateCompleteDataGridItem)hostStateCompleteDataGridItemBindingSource[i];
                    if (item.Add)
                    {
                        list.Add(item.SourceInterface);
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Returns the scan records behind the checked rows; these are the same objects that
        /// ResolveAsync renames, so resolved names travel with them.
        /// </summary>
        public List<HostStateComplete> ItemsToAdd
        {
            get
            {
                List<HostStateComplete> list = new List<HostStateComplete>();

                for (int i = 0; i < hostStateCompleteDataGridItemBindingSource.Count; i++)
                {
                    HostStateCompleteDataGridItem item = (HostStateCompleteDataGridItem)hostStateCompleteDataGridItemBindingSource[i];
                    if (item.Add)
                    {
                        list.Add(item.HSC);
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// InitializeComponent must run first because it creates the combo column that the loop
        /// below fills.
        /// </summary>
        public ScanResult(Dictionary<string, HostStateComplete> scanResult)
        {
            InitializeComponent();

            _scanResult = scanResult;
            _allIps = HostDetail.GetAllUnicastAddressesComplete();

            // update combobox with ipv4 addresses
            foreach (UnicastIPAddressInformation info in _allIps)
            {
                // Only IPv4 addresses are offered, since the subnet match in Load and the mask
                // arithmetic in BrodcastAddr are IPv4-only.
                if (info.Address.AddressFamily == AddressFamily.InterNetwork)
                {
                    sourceInterfaceDataGridViewTextBoxColumn.Items.Add(info.Address.ToString());
                }
            }
        }

        private void ScanResult_Load(object sender, EventArgs e)
        {
            // Each host gets exactly one row, with its Add flag left as the item class sets it.
            foreach (string mac in _scanResult.Keys)
            {
                string mySourceIp = string.Empty;
                string foundSourceIp = string.Empty;

                foreach (UnicastIPAddressInformation info in _allIps)
                {
                    if (info.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        // Remembers the first IPv4 interface as a fallback for hosts on no local
                        // subnet; if the machine has no IPv4 address, it stays an empty string.
                        if (string.IsNullOrEmpty(foundSourceIp))
                        {
                            foundSourceIp = info.Address.ToString();
                        }

                        if ((_scanResult[mac].IPS[0].Address & info.IPv4Mask.Address) == (info.Address.Address & info.IPv4Mask.Address))
                        {
                            mySourceIp = info.Address.ToString();
                            break;
                        }
                    }
                }

                HostStateCompleteDataGridItem item = null;

                // An empty mySourceIp means no subnet matched, so the fallback interface is used
                // instead.
                if (string.IsNullOrEmpty(mySourceIp))
                {
                    item = new HostStateCompleteDataGridItem(_scanResult[mac], foundSourceIp);
                }
                else
                {
                    item = new HostStateCompleteDataGridItem(_scanResult[mac], mySourceIp);
                }

                hostStateCompleteDataGridItemBindingSource.Add(item);
            }
        }

        /// <summary>
        /// DNS lokup.
        /// </summary>
        private void ResolveAsync(object stateInfo)
        {
            try
            {
                // Work items that start after Cancel do nothing except decrement the counter.
                if (!_abortDnsLookup)
                {
                    HostStateCompleteDataGridItem item = (HostStateCompleteDataGridItem)stateInfo;

                    IPHostEntry entry = null;

                    try
                    {
                        // Reverse lookup uses only the first IP of the host.
                        entry = Dns.GetHostEntry(item.HSC.IPS[0]);
                    }
                    catch (Exception x)
                    {
                        Trace.WriteLine(x.Message);
                    }

                    if (entry != null)
                    {
                        item.HSC.HostName = entry.HostName;
                        item.HostName = entry.HostName;
                    }
                    else
                    {
                        // On a failed lookup the IP text becomes the name, so every processed row
                        // ends up with a non-empty name.
                        item.HSC.HostName = item.HSC.IPS[0].ToString();
                        item.HostName = item.HSC.IPS[0].ToString();
                    }
                }
            }
            catch (Exception x)
            {
                Trace.WriteLine(x.ToString());
            }

            // Kept outside both try blocks so the counter drops for every queued item, whether the
            // lookup succeeded, failed or was skipped; the wait loop depends on it reaching zero.
            Interlocked.Decrement(ref _pendingLookups);
        }

        private void _btn_ResolveNames_Click(object sender, EventArgs e)
        {
            // The buttons are swapped so that only Cancel DNS lookup can be pressed while the wait
            // loop pumps messages.
            _btn_Cancel_LookUp.Enabled = true;
            _btn_ResolveNames.Enabled = false;

            _abortDnsLookup = false;

            _pendingLookups = 0;

            // setup thread pool
            ThreadPool.SetMaxThreads(40, 40);
            // Max is set before min because the pool refuses a minimum above its current maximum;
            // a minimum of 40 lets up to 40 lookups start without the pool's gradual thread
            // ramp-up.
            ThreadPool.SetMinThreads(40, 40);

            // do DNS lookup for hostName
            for (int i = 0; i < hostStateCompleteDataGridItemBindingSource.Count; i++)
            {
                HostStateCompleteDataGridItem item = (HostStateCompleteDataGridItem)hostStateCompleteDataGridItemBindingSource[i];
                // The counter is raised before queuing so a fast worker can never take it below
                // zero.
                Interlocked.Increment(ref _pendingLookups);
                ThreadPool.QueueUserWorkItem(new WaitCallback(ResolveAsync), item);
            }

            // wait for all task to complete - 10 sec timeout
            for (int i = 0; i < 100; i++)
            {
                // Waits at most 100 × 100 ms = 10 seconds; stops early once every lookup has
                // finished or Cancel was pressed.
                if (Interlocked.Read(ref _pendingLookups) == 0 || _abortDnsLookup)
                {
                    break;
                }

                // Pumping messages here is what lets the Cancel DNS lookup click run and set
                // _abortDnsLookup while this handler is still executing.
                Application.DoEvents();
                Thread.Sleep(100);
            }

            // Set only when every lookup has ended, not when the wait timed out.
            if (!_abortDnsLookup && Interlocked.Read(ref _pendingLookups) == 0)
            {
                // After a timeout or a cancel, the flag keeps its earlier value, so the Add button
                // can still prompt about unnamed hosts.
                _namesResolved = true;
            }

            // update dataGridView
            hostStateCompleteDataGridItemBindingSource.ResetBindings(false);

            _btn_Cancel_LookUp.Enabled = false;
            _btn_ResolveNames.Enabled = true;
        }

        /// <summary>
        /// Setting DialogResult closes the modal form and returns OK to the caller.
        /// </summary>
        private void _add_Cheked_Click(object sender, EventArgs e)
        {
            if (_namesResolved)
            {
                DialogResult = DialogResult.OK;
                return;
            }

            // Answering No leaves DialogResult unset, so the dialog stays open for the user to run
            // the lookup.
            DialogResult result = MessageBox.Show("Some host have no name, press \"Resolve names\" buttons to assign host name, or clik yes to add host however.", "Add nameless host?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            
            if (result == DialogResult.Yes)
            {
                DialogResult = DialogResult.OK;
                return;
            }
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Every row's Add flag is set while binding is suspended; ResetBindings then redraws
            // the grid with the new values in one pass.
            hostStateCompleteDataGridItemBindingSource.SuspendBinding();

            for (int i = 0; i < hostStateCompleteDataGridItemBindingSource.Count; i++)
            {
                HostStateCompleteDataGridItem item = (HostStateCompleteDataGridItem)hostStateCompleteDataGridItemBindingSource[i];
                item.Add = true;
            }

            hostStateCompleteDataGridItemBindingSource.ResetBindings(false);

            hostStateCompleteDataGridItemBindingSource.ResumeBinding();
        }

        /// <summary>
        /// Same pattern as Select all, clearing each row's Add flag instead.
        /// </summary>
        private void unseleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            hostStateCompleteDataGridItemBindingSource.SuspendBinding();

            for (int i = 0; i < hostStateCompleteDataGridItemBindingSource.Count; i++)
            {
                HostStateCompleteDataGridItem item = (HostStateCompleteDataGridItem)hostStateCompleteDataGridItemBindingSource[i];
                item.Add = false;
            }

            hostStateCompleteDataGridItemBindingSource.ResetBindings(false);

            hostStateCompleteDataGridItemBindingSource.ResumeBinding();
        }

        /// <summary>
        /// Flips each row's Add flag on its own, so checked rows become unchecked and vice versa.
        /// </summary>
        private void invertSelectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            hostStateCompleteDataGridItemBindingSource.SuspendBinding();

            for (int i = 0; i < hostStateCompleteDataGridItemBindingSource.Count; i++)
            {
                HostStateCompleteDataGridItem item = (HostStateCompleteDataGridItem)hostStateCompleteDataGridItemBindingSource[i];
                item.Add = !item.Add;
            }

            hostStateCompleteDataGridItemBindingSource.ResetBindings(false);

            hostStateCompleteDataGridItemBindingSource.ResumeBinding();
        }

        private void _btn_Cancel_LookUp_Click(object sender, EventArgs e)
        {
            // Only raises the flag; lookups already running continue, and the wait loop in
            // _btn_ResolveNames_Click notices it on its next pass and refreshes the grid.
            _abortDnsLookup = true;
            _btn_Cancel_LookUp.Enabled = false;
            _btn_ResolveNames.Enabled = true;
        }
    }
}
