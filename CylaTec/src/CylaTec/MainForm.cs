/*
 * Runs the main window of a wake-on-LAN tool. Hosts (MAC, broadcast address, name, description,
 * source interface) are kept in one XML file, and subnets plus a ping interval in another, both in
 * a per-user application-data folder. Load reads or creates both files, feeds the subnets to a
 * PingSocketCollection, starts it, and then starts a background thread that periodically marshals
 * FillList onto the UI thread. FillList merges the stored hosts with the state the ping engine
 * reports and hands the result to the list view. Each add, change, delete or scan rewrites the
 * hosts file and calls ForceRefresh so the next background pass redraws the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

using CsWolData;
using CsWolPing;
using CsWol;
using TalriTia;
using TalriTia.UI;

namespace CylaTec
{
    public partial class MainForm : Form
    {
        #region Constants

        /// <summary>
        /// File names only; CombinePath places all three in the same per-user folder, so they are
        /// always used through the path properties below.
        /// </summary>
        const string CONFIG_FILE_NAME = "hostlist.xml";
        const string SUBNET_FILE_NAME = "settings.xml";
        const string LOG_FILE_NAME = "log.txt";

        #endregion
        #region Variables

        /// <summary>
        /// Host table read from and written to ConfigPath; every reader and writer in this form
        /// locks on this object.
        /// </summary>
        dsHosts _hosts;
        /// <summary>
        /// Subnet rows plus a Settings table whose first row holds the ping interval; persisted at
        /// SubnetPath.
        /// </summary>
        dsSubnet _subnets;
        Thread _refreshThread;
        /// <summary>
        /// Set by FormClosing to end the ThreadProc loop; it is read at the loop head and again
        /// just before Invoke.
        /// </summary>
        private bool _threadStop;
        PingSocketCollection _pingSocket;
        LogFile _log;
        /// <summary>
        /// Set by ForceRefresh and cleared by ThreadProc when it starts a pass, so it asks for one
        /// redraw at the next wake-up rather than an immediate one.
        /// </summary>
        private bool _refreshStatus = true;

        #endregion
        #region Methods

        /// <summary>
        /// Builds a map from each unicast address on every adapter to that adapter's MAC.
        /// BitConverter.ToString gives hyphen-separated hex pairs, which
        /// Validators.AdjustMacAddress then reshapes. An adapter with both an IPv4 and an IPv6
        /// address contributes two keys with the same MAC.
        /// </summary>
        Dictionary<IPAddress, string> GetThisMachineIpMac()
        {
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
            Dictionary<IPAddress, string> retVal = new Dictionary<IPAddress, string>();

            if (adapters != null)
            {
                for (int i = 0; i < adapters.Length; i++)
                {
                    IPInterfaceProperties prop = adapters[i].GetIPProperties();

                    for (int j = 0; j < prop.UnicastAddresses.Count; j++)
                    {
                        PhysicalAddress pAddress = adapters[i].GetPhysicalAddress();

                        // When two adapters report the same address, the first adapter keeps it;
                        // calling Add again would throw on the duplicate key.
                        if (!retVal.ContainsKey(prop.UnicastAddresses[j].Address))
                        {
                            retVal.Add(prop.UnicastAddresses[j].Address, Validators.AdjustMacAddress(BitConverter.ToString(pAddress.GetAddressBytes())));
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Thread manger
        /// </summary>
        void ThreadProc()
        {
            // MinValue makes the first elapsed-time check succeed at once, so the first pass runs
            // without waiting.
            DateTime _dtStatus = DateTime.MinValue;
            double interval = 1000;

            try
            {
                while (!_threadStop)
                {
                    TimeSpan ts = DateTime.Now.Subtract(_dtStatus);

                    // Each loop sleeps 5000 ms, which is longer than the 1000 ms interval, so in
                    // practice every wake-up refreshes. A ForceRefresh made one second after a
                    // pass is picked up about four seconds later, when the sleep ends.
                    if (ts.TotalMilliseconds > interval || _refreshStatus)
                    {
                        // Cleared before FillList runs, so a ForceRefresh arriving during this
                        // pass asks for another pass instead of being lost.
                        _refreshStatus = false;
                        _dtStatus = DateTime.Now;

                        try
                        {
                            // Checked again because the stop flag may have been set during the
                            // sleep. Skipping Invoke then avoids waiting on a UI thread that is
                            // closing the form.
                            // Mono reports InvokeRequired false until the form is fully
                            // created, and Invoke would then run FillList on this thread, racing
                            // with the UI thread: that pass is skipped.
                            if (!_threadStop && InvokeRequired)
                            {
                                Invoke(new FillListDelegate(FillList));
                            }
                        }
                        catch (ThreadAbortException abortEx)
                        {
                            Trace.WriteLine(abortEx.Message);
                        }
                        catch (Exception refreshEx)
                        {
                            // Any other failure in FillList is logged and the loop keeps
                            // running.
                            Trace.WriteLine(refreshEx.Message);

                            if (_log != null)
                            {
                                _log.LogString((uint)LogTypes.Always, refreshEx.ToString());
                            }
                        }
                    }

                    // This sleep is the only pacing in the loop; _threadStop is noticed at most
                    // this long after it is set.
                    Thread.Sleep(5000);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MainForm()
        {
            // The log is opened here, before Load, so handlers that run after a failed Load can
            // still write to it.
            InitializeComponent();

            _hosts = new dsHosts();
            _subnets = new dsSubnet();
            _log = new LogFile();
            _log.Open(LogFilePath);
            _log.SetLimit(1000000);
            _log.SetLogLevel((uint)LogTypes.Always);
        }

        /// <summary>
        /// Save changes to file
        /// </summary>
        void SaveChanges()
        {
            _hosts.WriteXml(ConfigPath);
        }

        void SaveSubnets()
        {
            _subnets.WriteXml(SubnetPath);
        }

        /// <summary>
        /// Returns fileName inside a fixed two-level folder under LocalApplicationData, creating
        /// the folder if it is missing. Every path property goes through here, so any read or write
        /// is preceded by that directory check.
        /// </summary>
        string CombinePath(string fileName)
        {
            string retVal = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Path.Combine("GalreVo", "CylaTecProFreeware"));

            if (!Directory.Exists(retVal))
            {
                Directory.CreateDirectory(retVal);
            }

            retVal = Path.Combine(retVal, fileName);

            return retVal;
        }

        string ConfigPath
        {
            get { return this.CombinePath(CONFIG_FILE_NAME); }
        }

        string LogFilePath
        {
            get { return this.CombinePath(LOG_FILE_NAME); }
        }

        string SubnetPath
        {
            get { return this.CombinePath(SUBNET_FILE_NAME); }
        }

        /// <summary>
        /// Only raises the flag; the list is redrawn by the background thread at its next wake-up,
        /// not here.
        /// </summary>
        void ForceRefresh()
        {
            _refreshStatus = true;
        }

        /// <summary>
        /// A stored source interface, or null where it is empty or no address (an older hosts
        /// file): the host then shows no interface.
        /// </summary>
        static IPAddress ParseSourceInterface(string sourceInterface)
        {
            IPAddress ip;
            return IPAddress.TryParse(sourceInterface, out ip) ? ip : null;
        }

        /// <summary>
        /// Fill host list
        /// </summary>
        void FillList()
        {
            /*
             * 1) carico la lista dal file 
             * 2) carico la lista dalla pingsocket per ottenere lo stato
             * 3) mergio le due liste
             */
            List<HostStateComplete> currentList = new List<HostStateComplete>();
            // First step: collect each distinct stored MAC once, so duplicate host rows cause a
            // single query entry.
            List<string> hostList = new List<string>();
            int i;
            lock (_hosts)
            {
                for (i = 0; i < _hosts.Hosts.Count; i++)
                {
                    if (!hostList.Contains(_hosts.Hosts[i].MacAddr))
                    {
                        hostList.Add(_hosts.Hosts[i].MacAddr);
                    }
                }
            }

            // The ping engine is queried between the two locked sections, so _hosts is held only
            // while rows are copied and not during the query.
            Dictionary<string, HostStateComplete> snifferList = _pingSocket.HostList(0, hostList, false);

            lock (_hosts)
            {
                foreach (string key in snifferList.Keys)
                {
                    // Matching uses exact string equality, so it relies on stored MACs and the
                    // engine's MACs being in the same form; Load normalizes stored ones. When
                    // several rows share a MAC, the last matching row supplies the description and
                    // interface.
                    for (i = 0; i < _hosts.Hosts.Count; i++)
                    {
                        if (snifferList[key].MacAdrr.Equals(_hosts.Hosts[i].MacAddr))
                        {
                            snifferList[key].Descr = _hosts.Hosts[i].HostDescr;
                            snifferList[key].SourceInterface = ParseSourceInterface(_hosts.Hosts[i].SourceInterface);

                            // A name the engine discovered is kept; a stored name is used only
                            // when the engine has none, and an empty string replaces a null stored
                            // name.
                            if (string.IsNullOrEmpty(snifferList[key].HostName))
                            {
                                if (!_hosts.Hosts[i].IsHostNameNull())
                                {
                                    snifferList[key].HostName = _hosts.Hosts[i].HostName;
                                }
                                else
                                {
                                    snifferList[key].HostName = "";
                                }
                            }
                        }
                    }

                    currentList.Add(snifferList[key]);
                }
            }

            // Third step: any stored host the engine did not report is added as Indeterminate with
            // empty times and no addresses. For example, two rows with MAC X and no engine entry
            // give one list entry, because the second row finds the entry the first row just
            // added.
            lock (_hosts)
            {
                for (i = 0; i < _hosts.Hosts.Count; i++)
                {
                    bool found = false;
                    for (int j = 0; j < currentList.Count; j++)
                    {
                        if (currentList[j].MacAdrr.Equals(_hosts.Hosts[i].MacAddr))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        currentList.Add(new HostStateComplete(_hosts.Hosts[i].MacAddr, HostPower.Indeterminate, 0, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, _hosts.Hosts[i].HostName, new List<IPAddress>(), _hosts.Hosts[i].HostDescr, ParseSourceInterface(_hosts.Hosts[i].SourceInterface)));
                    }
                }
            }

            // Runs on the UI thread (ThreadProc calls it through Invoke), so the list view can be
            // updated directly.
            _hostList.SetItems(currentList);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            try
            {
                // First run: build subnet rows from this machine's IPv4 addresses, each reduced by
                // Validators.GetIpRange with 24 fixed bits to its range's lowest address.
                if (!File.Exists(SubnetPath))
                {
                    IPAddress[] unicastAddresses = HostDetail.GetAllUnicastAddresses();

                    if (unicastAddresses != null)
                    {
                        List<string> _existingSubnets = new List<string>();
                        // Despite its name, this flag is false until a row has been added, so only
                        // the first new subnet gets Enabled = true and every later one false.
                        bool _first = false;

                        foreach (IPAddress unicastAddress in unicastAddresses)
                        {
                            if (unicastAddress.AddressFamily == AddressFamily.InterNetwork)
                            {
                                IPAddress _minSubnetValue = IPAddress.None;
                                IPAddress _maxSubnetValue = IPAddress.None;
                                Validators.GetIpRange(unicastAddress.GetAddressBytes(), 24, out _minSubnetValue, out _maxSubnetValue);

                                // Addresses that reduce to the same lowest address add only one
                                // row.
                                if (!_existingSubnets.Contains(_minSubnetValue.ToString()))
                                {
                                    _subnets.Subnet.AddSubnetRow(_minSubnetValue.ToString(), 24, !_first);
                                    _first = true;

                                    _existingSubnets.Add(_minSubnetValue.ToString());
                                }
                            }
                        }
                    }

                    // Creates the single Settings row that later code reads as Settings[0]; an
                    // existing settings file is expected to already contain it.
                    _subnets.Settings.AddSettingsRow(0);
                    _subnets.WriteXml(SubnetPath);
                }
                else
                {
                    _subnets.ReadXml(SubnetPath);

                    int count = 0;
                    bool writeFile = false;

                    // Keeps at most one subnet enabled. With three enabled rows, count reaches 1,
                    // 2 and 3; the second and third rows are disabled and the file is rewritten
                    // once.
                    for (int i = 0; i < _subnets.Subnet.Count; i++)
                    {
                        if (_subnets.Subnet[i].Enabled)
                        {
                            count++;
                            if (count > 1)
                            {
                                _subnets.Subnet[i].Enabled = false;
                                writeFile = true;
                            }
                        }
                    }

                    if (writeFile)
                    { 
                        this.SaveSubnets();
                    }
                }

                _log.LogHeader("CylaTec freeware started");
                // The ping engine is created only after the subnet file is settled, because it
                // takes the interval from Settings[0] and then receives every subnet row, enabled
                // or not.
                _pingSocket = new PingSocketCollection(_log, _subnets.Settings[0].PingHostInterval);

                for (int i = 0; i < _subnets.Subnet.Count; i++)
                {
                    IPAddress _minIpValue = IPAddress.Parse(_subnets.Subnet[i].IPAddress);
                    int _fixedBit = _subnets.Subnet[i].FixedBit;

                    _pingSocket.AddSubnet(_minIpValue, _fixedBit, _subnets.Subnet[i].Enabled);
                }

                // The enabled subnet is passed to the list view and shown in the toolbar; null
                // leaves the label at N/A.
                Subnet _currentSubnet = _pingSocket.GetEnabledSubNet();
                _hostList.CurrentSubNet = _currentSubnet;
                if (_currentSubnet != null)
                {
                    _labCurrentSubnet.Text = "Current subnet: " + _currentSubnet.Ip.ToString() + "/" + _currentSubnet.FixedBit.ToString();
                }
                else
                {
                    _labCurrentSubnet.Text = "Current subnet: N/A";
                }

                // Started before the hosts file is read so the FillList call below can already
                // query it.
                _pingSocket.Start();

                if (!File.Exists(ConfigPath))
                {
                    _hosts.WriteXml(ConfigPath);
                }
                else
                {
                    _hosts.ReadXml(ConfigPath);
                    bool writeFile = false;
                    // Stored MACs not yet in the adjusted form are rewritten in place and the file
                    // is saved once, so FillList's exact string matches line up.
                    for (int i = 0; i < _hosts.Hosts.Count; i++)
                    {
                        if (!Validators.IsAdjusted(_hosts.Hosts[i].MacAddr))
                        {
                            _hosts.Hosts[i].MacAddr = Validators.AdjustMacAddress(_hosts.Hosts[i].MacAddr);
                            writeFile = true;
                        }
                    }

                    if (writeFile)
                    {
                        _hosts.AcceptChanges();
                        _hosts.WriteXml(ConfigPath);
                    }

                    // On first run the empty hosts file is written instead and no list is filled
                    // here; the background thread's first pass fills it.
                    this.FillList();
                }

                SetEnabledButtons();

                // Started last, after _pingSocket and both tables are ready, because its FillList
                // calls depend on them. If Load throws earlier, no thread is started.
                _refreshThread = new Thread(new ThreadStart(this.ThreadProc));
                _refreshThread.Start();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);
            }
        }

        /// <summary>
        /// Add an item
        /// </summary>
        void Add()
        {
            // The dialog is shown before taking the lock, so _hosts is not held while the user
            // types.
            HostDetail hostDetail = new HostDetail();

            if (hostDetail.ShowDialog() == DialogResult.OK)
            {
                lock (_hosts)
                {
                    // Looks the new MAC up by the table's key; an existing row is updated only
                    // after the user agrees, and otherwise nothing changes.
                    dsHosts.HostsRow foundRow = _hosts.Hosts.FindByMacAddr(hostDetail.MACAddr);

                    if (foundRow != null)
                    {
                        if (MessageBox.Show("MAC address " + hostDetail.MACAddr + " is alredy in your host list, update fields?", "Update fields?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            foundRow.BrodcastAddr = hostDetail.BrodcastAddr;
                            foundRow.HostName = hostDetail.HostName;
                            foundRow.HostDescr = hostDetail.Description;
                            foundRow.SourceInterface = hostDetail.SourceInterface;

                            _hosts.Hosts.AcceptChanges();
                            SaveChanges();

                            ForceRefresh();
                        }
                    }
                    else
                    {
                        // AcceptChanges marks the new row unchanged before the whole dataset is
                        // written back to ConfigPath.
                        foundRow = _hosts.Hosts.AddHostsRow(hostDetail.BrodcastAddr, hostDetail.MACAddr, hostDetail.HostName, hostDetail.Description, hostDetail.SourceInterface);
                        _hosts.Hosts.AcceptChanges();
                        SaveChanges();

                        ForceRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Set enabled buttons
        /// </summary>
        void SetEnabledButtons()
        {
            // Zero selected disables every command. One selected enables change and delete, and
            // wake only if the host lies inside the enabled subnet. Several selected allow only
            // delete.
            if (_hostList.SelectedItems.Count == 0)
            {
                _strip_WakeUp.Enabled = _strip_Delete.Enabled = _strip_Change.Enabled = _statusWake.Enabled = _statusDelete.Enabled = _statusChange.Enabled = false;
            }
            else if (_hostList.SelectedItems.Count == 1)
            {
                _strip_Delete.Enabled = _strip_Change.Enabled = _statusDelete.Enabled = _statusChange.Enabled = true;


                bool _enabledWakeButton = true;

                HostStateComplete hostStateComplete = (HostStateComplete)_hostList.SelectedItems[0].Tag;
                Subnet _subnet = _pingSocket.GetEnabledSubNet();

                // With no enabled subnet or no Tag on the item, the wake command stays enabled.
                if (_subnet != null && hostStateComplete != null)
                {
                    _enabledWakeButton = hostStateComplete.IsInsideSubnet(_subnet);
                }

                _statusWake.Enabled = _strip_WakeUp.Enabled = _enabledWakeButton;
            }
            else
            {
                _strip_Delete.Enabled = _statusDelete.Enabled = true;
                _statusWake.Enabled = _strip_WakeUp.Enabled = _strip_Change.Enabled = _statusChange.Enabled = false;
            }
        }

        private void _hostList_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                SetEnabledButtons();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);

                if (_log != null) {
                    _log.LogString((uint)LogTypes.Always, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Delete item(s)
        /// </summary>
        void Delete()
        {
            if (_hostList.SelectedItems.Count > 0)
            {
                if (MessageBox.Show("Delete selected item(s)?", "Delete?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    lock (_hosts)
                    {
                        // Rows are gathered first and removed after the loop, so the row indexes
                        // being scanned stay valid.
                        List<dsHosts.HostsRow> toDelete = new List<dsHosts.HostsRow>();

                        // Walks the selection from the end because removing a ListViewItem drops
                        // it from SelectedItems. Going backwards keeps the lower indexes still to
                        // be visited unchanged.
                        for (int j = _hostList.SelectedItems.Count - 1; j >= 0; j--)
                        {
                            HostStateComplete hostStateComplete = (HostStateComplete)_hostList.SelectedItems[j].Tag;

                            for (int i = _hosts.Hosts.Count - 1; i >= 0; i--)
                            {
                                // Every row with the selected MAC is queued, so duplicate rows are
                                // all deleted.
                                if (_hosts.Hosts[i].MacAddr == hostStateComplete.MacAdrr)
                                {
                                    toDelete.Add(_hosts.Hosts[i]);
                                }
                            }

                            _hostList.SelectedItems[j].Remove();
                        }

                        foreach (dsHosts.HostsRow hr in toDelete)
                        {
                            _hosts.Hosts.RemoveHostsRow(hr);
                        }

                        _hosts.Hosts.AcceptChanges();
                        SaveChanges();

                        ForceRefresh();
                    }
                }
            }
        }

        /// <summary>
        /// Modify item
        /// </summary>
        void Modify()
        {
            // Only a single selection can be changed; with zero or several items selected nothing
            // happens.
            if (_hostList.SelectedItems.Count == 1)
            {
                lock (_hosts)
                {
                    HostStateComplete hostStateComplete = (HostStateComplete)_hostList.SelectedItems[0].Tag;

                    // Filled from the last stored row with the item's MAC; they stay empty if no
                    // row matches.
                    string brodcastAddr = "";
                    string sourceInterface = "";

                    for (int i = 0; i < _hosts.Hosts.Count; i++)
                    {
                        if (hostStateComplete.MacAdrr.Equals(_hosts.Hosts[i].MacAddr))
                        {
                            brodcastAddr = _hosts.Hosts[i].BrodcastAddr;
                            sourceInterface = _hosts.Hosts[i].SourceInterface;
                        }
                    }

                    // The name and description come from the list item, while the broadcast
                    // address and interface come from the stored row.
                    HostDetail hostDetail = new HostDetail(brodcastAddr, hostStateComplete.MacAdrr, hostStateComplete.HostName, hostStateComplete.Descr, sourceInterface);

                    // Kept before the dialog because the user may change the MAC, and the rows
                    // must be found by the old value.
                    string macAddrToModify = hostStateComplete.MacAdrr;
                    // The dialog runs while _hosts is locked; Monitor locks are re-entrant, so a
                    // FillList invoked on this same thread meanwhile can still enter.
                    if (hostDetail.ShowDialog() == DialogResult.OK)
                    {
                        for (int i = 0; i < _hosts.Hosts.Count; i++)
                        {
                            if (_hosts.Hosts[i].MacAddr == macAddrToModify)
                            {
                                _hosts.Hosts[i].BrodcastAddr = hostDetail.BrodcastAddr;
                                _hosts.Hosts[i].MacAddr = hostDetail.MACAddr;
                                _hosts.Hosts[i].HostName = hostDetail.HostName;
                                _hosts.Hosts[i].HostDescr = hostDetail.Description;
                                _hosts.Hosts[i].SourceInterface = hostDetail.SourceInterface;

                                // Each matching row is accepted, saved and refreshed on its own,
                                // so duplicate rows are all rewritten with the new values.
                                _hosts.Hosts[i].AcceptChanges();

                                SaveChanges();

                                ForceRefresh();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Send a WakeUp packet for selected items
        /// </summary>
        void WakeUp()
        {
            if (_hostList.SelectedItems.Count > 0)
            {
                if (MessageBox.Show("Wake up selected item(s)?", "Wake up?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    lock (_hosts)
                    {
                        for (int j = _hostList.SelectedItems.Count - 1; j >= 0; j--)
                        {
                            HostStateComplete hostStateComplete = (HostStateComplete)_hostList.SelectedItems[j].Tag;

                            string brodcastAddr = "";
                            string srcInterface = "";
                            // Takes the first stored row with the item's MAC.
                            for (int i = 0; i < _hosts.Hosts.Count; i++)
                            {
                                if (hostStateComplete.MacAdrr.Equals(_hosts.Hosts[i].MacAddr))
                                {
                                    brodcastAddr = _hosts.Hosts[i].BrodcastAddr;
                                    srcInterface = _hosts.Hosts[i].SourceInterface;
                                    break;
                                }
                            }

                            // A packet is sent only when both a broadcast address and a source
                            // interface are stored; otherwise, including when no row matches, the
                            // error box is shown for that item.
                            if (!string.IsNullOrEmpty(brodcastAddr) &&
                                !string.IsNullOrEmpty(srcInterface))
                            {
                                WOL.WakeUp(hostStateComplete.MacAdrr, brodcastAddr, srcInterface);

                                if (_log != null)
                                {
                                    _log.LogString((uint)LogTypes.Always, "Wake up host, mac: " + hostStateComplete.MacAdrr + ", source interface: " + srcInterface + ", brodcast address: " + brodcastAddr);
                                }
                            }
                            else
                            {
                                MessageBox.Show("Host not found", "Host not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.GoToGalreVoWebSite();
        }

        void GoToGalreVoWebSite()
        {
            if (MessageBox.Show("Do you want to visit the GalreVo website?", "Want to visit the GalreVo website?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Mono's shell execute finds no opener for an address, so on Unix the desktop's
                // opener is started by name.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    System.Diagnostics.Process.Start("xdg-open", "http://www.vendor.example");
                else
                    System.Diagnostics.Process.Start("http://www.vendor.example");
            }
        }

        private void _strip_Add_Click(object sender, EventArgs e)
        {
            try
            {
                this.Add();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);

                if (_log != null)
                {
                    _log.LogString((uint)LogTypes.Always, ex.ToString());
                }
            }
        }

        private void _strip_Delete_Click(object sender, EventArgs e)
        {
            try
            {
                this.Delete();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);

                if (_log != null)
                {
                    _log.LogString((uint)LogTypes.Always, ex.ToString());
                }
            }
        }

        private void _strip_Change_Click(object sender, EventArgs e)
        {
            try
            {
                this.Modify();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);

                if (_log != null)
                {
                    _log.LogString((uint)LogTypes.Always, ex.ToString());
                }
            }
        }

        private void _strip_WakeUp_Click(object sender, EventArgs e)
        {
            try
            {
                this.WakeUp();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);

                if (_log != null)
                {
                    _log.LogString((uint)LogTypes.Always, ex.ToString());
                }
            }
        }

        private void _hostList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                this.WakeUp();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);

                if (_log != null)
                {
                    _log.LogString((uint)LogTypes.Always, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Stop sniffer and free resources
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Null when Load failed before the engine was made.
                if (_pingSocket != null)
                {
                    _pingSocket.Stop();
                }

                // The flag is set before joining so the thread leaves its loop when it next
                // checks. Join waits at most 100 ms, and the thread is then aborted in case it is
                // still sleeping.
                if (_refreshThread != null)
                {
                    _threadStop = true;
                    _refreshThread.Join(100);
                    _refreshThread.Abort();
                }

                // _log is used without a null check here; if it throws, the catch below writes to
                // it only when it is not null.
                _log.LogHeader("Closing CylaTec freeware");
                _log.Close();
            }
            catch (Exception ex)
            {
                if (_log != null)
                {
                    _log.LogString((uint)LogTypes.Always, ex.ToString());
                }
            }
        }

        private void _tool_Settings_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog works in units of 60000 of the stored interval: a stored 300000 shows
                // as 5 and is saved back as 5 * 60000 = 300000. Settings[0] is the row Load
                // creates on first run.
                Settings settings = new Settings(_pingSocket.SubnetList(), _subnets.Settings[0].PingHostInterval / 60000);

                if (settings.ShowDialog() == DialogResult.OK)
                {
                    // The subnet rows are replaced wholesale by the dialog's list, in the dialog's
                    // order, rather than merged.
                    _subnets.Subnet.Clear();
                    _subnets.Subnet.AcceptChanges();

                    _subnets.Settings[0].PingHostInterval = settings.PingHostInterval * 60000;
                    _pingSocket.PingHostInterval = settings.PingHostInterval * 60000;

                    for (int i = 0; i < settings.Subnets.Count; i++)
                    {
                        _subnets.Subnet.AddSubnetRow(settings.Subnets[i].MinIP.ToString(), settings.Subnets[i].FixedBit, settings.Subnets[i].Enabled);
                    }

                    // The engine's subnets are rebuilt from the table rows just written, so the
                    // engine and the file hold the same list.
                    _pingSocket.ClearSubnets();
                    for (int i = 0; i < _subnets.Subnet.Count; i++)
                    {
                        _pingSocket.AddSubnet(IPAddress.Parse(_subnets.Subnet[i].IPAddress), _subnets.Subnet[i].FixedBit, _subnets.Subnet[i].Enabled);
                    }

                    Subnet _currentSubnet = _pingSocket.GetEnabledSubNet();
                    _hostList.CurrentSubNet = _currentSubnet;
                    if (_currentSubnet != null)
                    {
                        _labCurrentSubnet.Text = "Current subnet: " + _currentSubnet.Ip.ToString() + "/" + _currentSubnet.FixedBit.ToString();
                    }
                    else
                    {
                        _labCurrentSubnet.Text = "Current subnet: N/A";
                    }

                    // A new scan is requested after the subnet change.
                    _pingSocket.ForceSubnetScan();

                    this.SaveSubnets();
                }
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);

                if (_log != null)
                {
                    _log.LogString((uint)LogTypes.Always, ex.ToString());
                }
            }
        }

        private void _tool_NetworkScan_Click(object sender, EventArgs e)
        {
            try
            {
                // Takes every host the engine knows, then drops those whose MAC is already stored
                // under exactly the same string, so the dialog offers only new hosts.
                Dictionary<string, HostStateComplete> hostList = _pingSocket.HostList(0, false);

                lock (_hosts)
                {
                    for (int i = 0; i < _hosts.Hosts.Count; i++)
                    {
                        if (hostList.ContainsKey(_hosts.Hosts[i].MacAddr))
                        {
                            hostList.Remove(_hosts.Hosts[i].MacAddr);
                        }
                    }
                }

                if (hostList.Count > 0)
                {
                    ScanResult res = new ScanResult(hostList);

                    if (res.ShowDialog() == DialogResult.OK)
                    {
                        // ItemsToAdd, BrodcastAddr and SourceInterface are read at the same index
                        // i, so the dialog must return them as parallel lists.
                        List<HostStateComplete> toAdd = res.ItemsToAdd;
                        for (int i = 0; i < toAdd.Count; i++)
                        {
                            bool found = false;

                            for (int j = 0; j < _hosts.Hosts.Count; j++)
                            {
                                // This second check ignores hyphens, colons, case and surrounding
                                // spaces, so a row stored as 00-1A-2B-3C-4D-5E counts as the same
                                // host as an entry given as 001a2b3c4d5e.
                                if (_hosts.Hosts[j].MacAddr.Replace("-", "").Replace(":", "").ToLower().Trim() == toAdd[i].ToString().Replace("-", "").Replace(":", "").ToLower().Trim())
                                {
                                    found = true;
                                    break;
                                }
                            }

                            if (!found)
                            {
                                string currName = toAdd[i].HostName;
                                string currDescr = "";

                                if (!string.IsNullOrEmpty(currName))
                                {
                                    // A discovered host name also becomes the description; with no
                                    // name, both fields stay empty.
                                    currDescr = currName;
                                }
                                // The MAC is stored in adjusted form so later exact comparisons in
                                // FillList and Delete match.
                                _hosts.Hosts.AddHostsRow(res.BrodcastAddr[i], Validators.AdjustMacAddress(toAdd[i].ToString()), currName, currDescr, res.SourceInterface[i]);
                            }
                        }

                        _hosts.AcceptChanges();
                        SaveChanges();

                        ForceRefresh();
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("No new host(s) detected", "No new host", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);

                if (_log != null)
                {
                    _log.LogString((uint)LogTypes.Always, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Asks the engine to rescan and flags a redraw; the list changes at the background
        /// thread's next wake-up.
        /// </summary>
        private void _tool_Refresh_Click(object sender, EventArgs e)
        {
            _pingSocket.ForceSubnetScan();
            _refreshStatus = true;
        }

        private void _statusAdd_Click(object sender, EventArgs e)
        {
            try
            {
                this.Add();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);

                if (_log != null)
                {
                    _log.LogString((uint)LogTypes.Always, ex.ToString());
                }
            }
        }

        private void _statusChange_Click(object sender, EventArgs e)
        {
            try
            {
                this.Modify();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);

                if (_log != null)
                {
                    _log.LogString((uint)LogTypes.Always, ex.ToString());
                }
            }
        }

        private void _statusDelete_Click(object sender, EventArgs e)
        {
            try
            {
                this.Delete();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);

                if (_log != null)
                {
                    _log.LogString((uint)LogTypes.Always, ex.ToString());
                }
            }
        }

        private void _statusWake_Click(object sender, EventArgs e)
        {
            try
            {
                this.WakeUp();
            }
            catch (Exception ex)
            {
                DlgException.ShowError(this, ex.Message, ex);

                if (_log != null)
                {
                    _log.LogString((uint)LogTypes.Always, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Signature used by ThreadProc to marshal FillList onto the UI thread through Invoke.
        /// </summary>
        delegate void FillListDelegate();

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            this.GoToGalreVoWebSite();
        }
        #endregion    
    }
}
