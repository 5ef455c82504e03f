/*
 * Tracks which addresses in a set of subnets answer or send traffic, keyed by IP in a shared
 * _hosts dictionary that gets an entry for every address of each enabled subnet. The constructor
 * opens one PingSocket per local IPv4 address of Ethernet interfaces that are up. Their
 * received-packet event stamps timestamps on matching hosts. Start launches four loops: one pings,
 * one reads the ARP table for MAC addresses, one looks up reverse DNS names, and one derives
 * On/Off from how recently data arrived. Every access to _hosts takes a lock on it, and each name
 * or power change stamps a rising _progressive number so HostList can return only later changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Net.NetworkInformation;
using System.Diagnostics;
using TalriTia;

namespace CsWolPing
{
    /// <summary>
    /// Each element is a PingSocket bound to one local IPv4 address. Within this class only the
    /// constructor adds elements, and the threads read the list without a lock.
    /// </summary>
    public class PingSocketCollection : List<PingSocket>
    {
        /// <summary>
        /// Each worker thread has its own stop flag. SignalStop sets all four, and each loop checks
        /// its flag between passes, often only after a 5 s sleep.
        /// </summary>
        private Thread _tArp;
        private bool _terminateThreadArp;

        private Thread _tResolver;
        private bool _terminateThreadResolver;

        private Thread _tPing;
        private bool _terminateThreadPing;

        private Thread _tMonitorStatus;
        private bool _terminateThreadMonitorStatus;

        /// <summary>
        /// Maps every unicast address, IPv4 and IPv6, of the up Ethernet interfaces to its
        /// interface. It is built once in the constructor and only read afterwards by the ARP and
        /// monitor threads.
        /// </summary>
        private Dictionary<IPAddress,NetworkInterface> _localIps;
        /// <summary>
        /// Holds the state of every tracked address. It doubles as the lock object that the event
        /// handler, all four threads, AddSubnet, ClearSubnets and HostList take before touching it.
        /// </summary>
        private Dictionary<IPAddress, HostState> _hosts;
        /// <summary>
        /// The list handed to the constructor, stored by reference, so the caller's list and this
        /// one are the same object. AddSubnet, ClearSubnets and SubnetList lock on it.
        /// </summary>
        private List<Subnet> _subnets;

        /// <summary>
        /// Asks the ping thread for a full sweep of every enabled subnet. It is set by AddSubnet,
        /// by ForceSubnetScan and when the ping thread starts, and that thread clears it as the
        /// sweep begins.
        /// </summary>
        private bool _forceNetScan;

        /// <summary>
        /// A rising change counter: each time a host gets a name or a new power state, it is
        /// incremented and stamped on that host. HostList can then return just the hosts changed
        /// after a number the caller saw before.
        /// </summary>
        private uint _progressive;

        private LogFile _log;

        private bool _autoResolveName;
        /// <summary>
        /// The resolver thread reads this at the start of each pass, so a change takes effect
        /// within about a second.
        /// </summary>
        public bool AutoResolveName
        {
            set
            {
                this._autoResolveName=value; 
            }
            get
            {
                return this._autoResolveName;
            }
        }

        private uint _pingHostInterval;
        /// <summary>
        /// Milliseconds between retry pings to a host that has never sent any data. A value of 0
        /// turns those retries off, and the three-argument constructor leaves it at 0.
        /// </summary>
        public uint PingHostInterval
        {
            set
            {
                this._pingHostInterval = value;
            }
            get
            {
                return this._pingHostInterval;
            }
        }

        //---------------------------------
        private int GetIndexOfAdapter(IPAddress ip)
        {
            int ris = -1;
            for (int i=0;i<this.Count;i++)
            {
                if (this[i].IsInThisSubnet(ip))
                {
                    ris = i;
                    break;
                } 
            }
            return ris;
        }

        /// <summary>
        /// Collects the unicast addresses of interfaces that are up and of type Ethernet, so types
        /// such as Wireless80211 or Loopback are left out. An address seen on a second interface
        /// keeps the first interface.
        /// </summary>
        private Dictionary<IPAddress,NetworkInterface> GetThisMachineIpMac()
        {
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            Dictionary<IPAddress, NetworkInterface> adps = new Dictionary<IPAddress, NetworkInterface>();
            
            if (networkInterfaces != null)
            {
                for (int i = 0; i < networkInterfaces.Length; i++)
                {
                    if (networkInterfaces[i].OperationalStatus == OperationalStatus.Up && networkInterfaces[i].NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    {

                        IPInterfaceProperties properties = networkInterfaces[i].GetIPProperties();
                        

                        for (int j = 0; j < properties.UnicastAddresses.Count; j++)
                        {
                            if (!adps.ContainsKey(properties.UnicastAddresses[j].Address))
                            {
                                //add adapter ip 
                                adps.Add(properties.UnicastAddresses[j].Address, networkInterfaces[i]);
                            }
                        }
                    }
                }
            }
            return adps;
        }
        //---------------------------------
        public PingSocketCollection(LogFile log, uint pingHostInterval):
            this(new List<Subnet>(),false,log)
        {
            this._pingHostInterval = pingHostInterval;
        }
        /// <summary>
        /// Fails with a plain Exception on a null list. FillIps runs before the local addresses are
        /// read, so a local IPv4 address already inside an enabled subnet gets its interface's MAC
        /// straight away.
        /// </summary>
        public PingSocketCollection(List<Subnet> subnets, bool autoResolveNames, LogFile log)
        {
            this._log = log;
            this._progressive = 0;
            if (subnets == null)
            {
                throw new Exception("Subnets is null");
            }
            this._hosts = new Dictionary<IPAddress, HostState>();
            this._subnets = subnets;
            this._autoResolveName = autoResolveNames;

            this.FillIps();
            this._localIps = this.GetThisMachineIpMac();

            //fill
            IPAddress[] ks = this._localIps.Keys.ToArray<IPAddress>();
            // Only IPv4 addresses get a PingSocket. IPv6 entries stay in _localIps but are never
            // pinged from.
            for (int i = 0; i < ks.Length; i++)
            {
                if (ks[i].AddressFamily == AddressFamily.InterNetwork)
                {
                    if (this._hosts.ContainsKey(ks[i]))
                    {
                        // The MAC of a local address comes from its own interface's physical
                        // address.
                        this._hosts[ks[i]].MacAdrr = Validators.AdjustMacAddress(this._localIps[ks[i]].GetPhysicalAddress().ToString());
                    }

                    PingSocket ps = new PingSocket(this._localIps[ks[i]], ks[i],this._log);
                    ps.onRecivedSome += new RecivedSomeEventHandler(ps_onRecivedSome);
                    this.Add(ps);
                }
            }


        }

        /// <summary>
        /// Adds a HostState in HostPower.Indeterminate for each address from MinIPL up to, but not
        /// including, MaxIPL of each enabled subnet. Addresses already present are left untouched,
        /// so calling it again keeps gathered state. It runs either in the constructor before any
        /// thread starts or under the _hosts lock in AddSubnet.
        /// </summary>
        private void FillIps()
        {
            for (int j = 0; j < this._subnets.Count; j++)
            {
                if (this._subnets[j].Enabled)
                {
                    for (long k = this._subnets[j].MinIPL; k < this._subnets[j].MaxIPL; k++)
                    {
                        IPAddress address = new IPAddress((long)(uint)IPAddress.HostToNetworkOrder((int)k));
                        if (!this._hosts.ContainsKey(address))
                        {
                            this._hosts.Add(address, new HostState(null, HostPower.Indeterminate, 0, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, null));
                        }
                    }
                }
            }
        }
        //----------------------------
        void ps_onRecivedSome(IPPacket packet, PingSocket ps, bool pingResponse)
        {
            IPAddress src = new IPAddress((long)packet.SourceIp);
            if (pingResponse && this._log != null)
            {
                this._log.LogString((uint)LogTypes.Certain, "Recived echo response from ip " + src.ToString());
            }
            lock (this._hosts)
            {
                //check for ip inside considerated ip
                if (this._hosts.ContainsKey(src))
                {
                    this._hosts[src].LastDataRecived = DateTime.Now;
                    if (pingResponse)
                    {
                        this._hosts[src].LastPingReply = this._hosts[src].LastDataRecived = DateTime.Now;
                    }
                }
            }
        }
        //----------------------------
        public void Start()
        {
            if (this._log != null)
            {
                this._log.LogString((uint)LogTypes.Always, "Starting ping engine");
            }
            this._terminateThreadArp = false;
            this._tArp = new Thread(new ThreadStart(ThreadProcArpTable));
            this._tArp.Start();
            this._terminateThreadPing = false;
            this._tPing = new Thread(new ThreadStart(ThreadProcPing));
            this._tPing.Start();
            this._terminateThreadResolver = false;
            this._tResolver = new Thread(new ThreadStart(ThreadProcResolver));
            this._tResolver.Start();
            this._terminateThreadMonitorStatus = false;
            this._tMonitorStatus = new Thread(new ThreadStart(ThreadMonitorStatus));
            this._tMonitorStatus.Start();
            if (this._log != null)
            {
                this._log.LogString((uint)LogTypes.Always, "Ping engine started");
            }
        }

        /// <summary>
        /// Only raises the flags and returns at once. Each thread exits when it next checks its
        /// flag, which may be after a 5 s sleep.
        /// </summary>
        public void SignalStop()
        {
            this._terminateThreadArp = true;
            this._terminateThreadPing = true;
            this._terminateThreadResolver = true;
            this._terminateThreadMonitorStatus = true;
        }
        /// <summary>
        /// Gives each thread at most 100 ms to finish, so about 400 ms in all, then aborts any
        /// still running, as a thread in a 5 s sleep usually is. It throws if Start was never
        /// called, because the thread fields are then null.
        /// </summary>
        public void Stop()
        {
            if (this._log != null)
            {
                this._log.LogString((uint)LogTypes.Always, "Stopping ping engine");
            }

            this.SignalStop();
            bool arpEnded = this._tArp.Join(100);
            bool pingEnded = this._tPing.Join(100);
            bool resolverEnded = this._tResolver.Join(100);
            bool monitorEnded = this._tMonitorStatus.Join(100);
            if (!arpEnded)
            {
                this._tArp.Abort();
            }
            if (!pingEnded)
            {
                this._tPing.Abort();
            }
            if (!resolverEnded)
            {
                this._tResolver.Abort();
            }
            if (!monitorEnded)
            {
                this._tMonitorStatus.Abort();
            }
            foreach (PingSocket ps in this)
            {
                ps.Close();
            }
            if (this._log != null)
            {
                this._log.LogString((uint)LogTypes.Always, "Ping engine stopped");
            }
        }
        //------------------------------
        private DateTime GetMaxDateTime(params DateTime[] dates)
        {
            DateTime ris = DateTime.MinValue;
            for (int i = 0; i < dates.Length; i++)
            {
                if (dates[i].Ticks>ris.Ticks)
                {
                    ris=dates[i];
                }
            }
            return ris;
        }
        //------------------------------
        private void ThreadProcPing()
        {
            this._forceNetScan = true;
            DateTime lastFullT = DateTime.MinValue;
            DateTime last = DateTime.MinValue;
            try
            {
                while (!this._terminateThreadPing)
                {
                    try
                    {
                        DateTime current = DateTime.Now;
                        TimeSpan diffTime = current.Subtract(last);

                        if (this._forceNetScan)
                        {
                            if (this._log != null)
                            {
                                this._log.LogString((uint)LogTypes.Always, "Complete network scan");
                            } 
                            this._forceNetScan = false;

                            lastFullT = current;
                            last = current;

                            // Works on cloned subnets, so AddSubnet and ClearSubnets can change
                            // the real list while this sweep runs without the _subnets lock.
                            List<Subnet> scs = this.SubnetList();

                            for (int i = 0; i < scs.Count; i++)
                            {
                                if (scs[i].Enabled)
                                {
                                    if (this._terminateThreadPing)
                                    {
                                        break;
                                    }
                                    if (this._log != null)
                                    {
                                        this._log.LogString((uint)LogTypes.Always, "Scan subnet "+scs[i].Ip+"/"+scs[i].FixedBit.ToString());
                                    }
                                    long real_min_ip = scs[i].MinIPL;
                                    long real_max_ip = scs[i].MaxIPL;
                                    // Skips the first and last addresses of the range. For a range
                                    // running from x.x.x.0 to x.x.x.255, that means .1 through
                                    // .254.
                                    for (long j = real_min_ip + 1; j <= real_max_ip - 1; j++)
                                    {
                                        if (this._terminateThreadPing)
                                        {
                                            break;
                                        }

                                        IPAddress adr = new IPAddress((long)(uint)IPAddress.HostToNetworkOrder((int)j));

                                        if (this.Count > 0)
                                        {
                                            int index = this.GetIndexOfAdapter(adr);
                                            if (index != -1)
                                            {
                                                if (this._log != null)
                                                {
                                                    this._log.LogString((uint)LogTypes.Certain, "Send echo request to ip " + adr.ToString());
                                                }
                                                this[index].SendPing(new IPEndPoint(adr, 0));
                                                // Only the timestamp write is under the lock, so the
                                                // send itself does not hold up the packet handler.
                                                lock (this._hosts)
                                                {
                                                    if (this._hosts.ContainsKey(adr))
                                                    {
                                                        this._hosts[adr].LastPing = DateTime.Now;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (diffTime.TotalMilliseconds >= 1000d)
                            {
                                last = current;
                                // This whole maintenance pass, sends included, runs under the
                                // _hosts lock, so packet handlers and the other threads wait until
                                // it ends.
                                lock (this._hosts)
                                {
                                    IPAddress[] ks = this._hosts.Keys.ToArray<IPAddress>();
                                    for (int i = 0; i < ks.Length; i++)
                                    {
                                        if (_terminateThreadPing)
                                        {
                                            break;
                                        }                                        

                                        DateTime lastPing = this._hosts[ks[i]].LastPing;
                                        current.Subtract(lastPing);
                                        if (this.Count > 0)
                                        {
                                            int index = this.GetIndexOfAdapter(ks[i]);
                                            if (index != -1)
                                            {
                                                // 600000000 ticks is 60 s at 100 ns per tick.
                                                // Example: a host that last sent data 45 s ago is
                                                // not pinged, and one that sent data 70 s ago is.
                                                TimeSpan sp = current.Subtract(this._hosts[ks[i]].LastDataRecived);
                                                if (this._hosts[ks[i]].LastDataRecived != DateTime.MinValue)
                                                {
                                                    if (sp.Ticks > 600000000L)
                                                    {
                                                        if (this._log != null)
                                                        {
                                                            this._log.LogString((uint)LogTypes.Certain, "Send echo request to ip " + ks[i].ToString());
                                                        }
                                                        this[index].SendPing(new IPEndPoint(ks[i], 0));
                                                        this._hosts[ks[i]].LastPing = current;
                                                    }
                                                }
                                                else
                                                {
                                                    // A host never heard from is re-pinged only when
                                                    // PingHostInterval is non-zero and more milliseconds
                                                    // than that have passed since LastPing. With 30000,
                                                    // a host pinged 20 s ago waits, and one pinged 40 s
                                                    // ago gets a ping.
                                                    if (this._pingHostInterval != 0)
                                                    {
                                                        if (current.Subtract(this._hosts[ks[i]].LastPing).TotalMilliseconds > this._pingHostInterval)
                                                        {
                                                            if (this._log != null)
                                                            {
                                                                this._log.LogString((uint)LogTypes.Certain, "Send echo request to ip " + ks[i].ToString());
                                                            }
                                                            this[index].SendPing(new IPEndPoint(ks[i], 0));
                                                            this._hosts[ks[i]].LastPing = current;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                Thread.Sleep(5000);
                            }
                        }
                        // Checked before the sleep, so a stop signalled during a pass ends the
                        // thread without the extra 5 s wait.
                        if (this._terminateThreadPing)
                        {
                            break;
                        }
                        Thread.Sleep(5000);
                    }
                    catch (ThreadAbortException ex)
                    {
                        // A ThreadAbortException is raised again when this catch block ends, so
                        // the outer catch receives it and the thread finishes.
                        Trace.WriteLine(ex.ToString());
                    }
                    catch (Exception ex)
                    {
                        // Other failures are logged, and the loop runs again instead of ending the
                        // thread.
                        Trace.Write(ex.Message);
                        if (this._log != null)
                        {
                            this._log.LogString((uint)LogTypes.Always, ex.ToString());
                        }
                    }
                }
            }
            catch (ThreadAbortException ex)
            {
                Trace.Write(ex.Message);
            }
        }

        /// <summary>
        /// Reads the ARP table roughly every 5 s: a pass at time t is followed by a check less than
        /// 1 s later, which sleeps 5 s before the next pass. Each pass fills in MAC addresses of
        /// tracked hosts and refreshes those of local addresses.
        /// </summary>
        private void ThreadProcArpTable()
        {
            DateTime last = DateTime.MinValue;

            try
            {
                while (!this._terminateThreadArp)
                {
                    DateTime current = DateTime.Now;
                    TimeSpan diffTime = current.Subtract(last);

                    if (diffTime.TotalMilliseconds >= 1000d)
                    {
                        last = current;

                        try
                        {
                            if (this._log != null)
                            {
                                this._log.LogString((uint)LogTypes.Certain, "Retriving ARP table");
                            }

                            IpToMacAddress[] arpList = Arp.GetArpTable();

                            if (arpList != null)
                            {
                                lock (this._hosts)
                                {
                                    
                                    //add new things found from arp
                                    for (int i = 0; i < arpList.Length; i++)
                                    {
                                        if (arpList[i].IpAddress != null && this._hosts.ContainsKey(arpList[i].IpAddress))
                                        {
                                            // Only entries with Type 3 are used, and only for a
                                            // host with no MAC yet. Once set, a MAC stays even if
                                            // a later ARP entry for that address shows another
                                            // one.
                                            if (arpList[i].Type == 3)
                                            {
                                                if (string.IsNullOrEmpty(this._hosts[arpList[i].IpAddress].MacAdrr))
                                                {
                                                    this._hosts[arpList[i].IpAddress].MacAdrr = arpList[i].ToString();
                                                     if (this._log != null)
                                                    {
                                                        this._log.LogString((uint)LogTypes.Certain, "MAC address " + arpList[i].ToString() + " have ip " + arpList[i].IpAddress.ToString());
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    //update local ips list
                                    Dictionary<IPAddress,NetworkInterface> locIps=this._localIps;
                                    // Local addresses always get their MAC overwritten from their
                                    // interface, whatever was stored before. The log line is
                                    // written only when the value actually changes.
                                    IPAddress[] ks = locIps.Keys.ToArray<IPAddress>();
                                    for (int i = 0; i < ks.Length; i++)
                                    {
                                        if (this._hosts.ContainsKey(ks[i]))
                                        {
                                            string mac = Validators.AdjustMacAddress(locIps[ks[i]].GetPhysicalAddress().ToString());
                                            if (this._log != null)
                                            {
                                                if (this._hosts[ks[i]].MacAdrr != mac)
                                                {
                                                    this._log.LogString((uint)LogTypes.Certain, "MAC address " + mac + " have ip " + ks[i].ToString());
                                                }
                                            }
                                            this._hosts[ks[i]].MacAdrr = mac;
                                        }
                                    }
                                }
                            }
                        }
                        catch (ThreadAbortException ex)
                        {
                            Trace.Write(ex.Message);
                        }
                        catch (Exception ex)
                        {
                            Trace.Write(ex.Message);
                            if (this._log != null)
                            {
                                this._log.LogString((uint)LogTypes.Always, ex.ToString());
                            }
                        }

                    }
                    else
                    {
                        Thread.Sleep(5000);
                    }
                }
            }
            catch (ThreadAbortException ex)
            {
                Trace.Write(ex.Message);
            }
        }

        /// <summary>
        /// Does a pass about once a second, sleeping 100 ms at a time in between, but only while
        /// AutoResolveName is true. Each pass tries every host that still needs a name, and each
        /// name found takes a new _progressive number.
        /// </summary>
        private void ThreadProcResolver()
        {
            DateTime last = DateTime.MinValue;
            try
            {
                while (!this._terminateThreadResolver)
                {
                    DateTime current = DateTime.Now;
                    TimeSpan diffTime = current.Subtract(last);

                    if (diffTime.TotalMilliseconds >= 1000d)
                    {
                        last = current;
                        if (this._autoResolveName)
                        {
                            try
                            {
                                lock (this._hosts)
                                {
                                    IPAddress[] ks = this._hosts.Keys.ToArray<IPAddress>();
                                    for (int i = 0; i < ks.Length; i++)
                                    {
                                        // Only hosts still Indeterminate or On and without a name
                                        // are looked up. Dns.GetHostEntry is called while the _hosts
                                        // lock is held, so a slow lookup blocks the other threads.
                                        if (this._hosts[ks[i]].Power!=HostPower.Off && string.IsNullOrEmpty(this._hosts[ks[i]].HostName))
                                        {
                                            // A failed lookup skips this host until the next pass.
                                            IPHostEntry p = null;
                                            try
                                            {
                                                p = Dns.GetHostEntry(ks[i]);
                                            }
                                            catch (Exception x)
                                            {
                                                Trace.WriteLine(x.Message);
                                                continue;
                                            }
                                            // Whatever name Dns.GetHostEntry returns is stored,
                                            // and a host with a stored name is never looked up
                                            // again.
                                            this._hosts[ks[i]].HostName = p.HostName;
                                            this._progressive++;
                                            this._hosts[ks[i]].Progressive = this._progressive;  
                                        }
                                    }
                                }
                            }
                            catch (ThreadAbortException ex)
                            {
                                Trace.Write(ex.Message);
                            }
                            catch (Exception ex)
                            {
                                Trace.Write(ex.Message);
                                if (this._log != null)
                                {
                                    this._log.LogString((uint)LogTypes.Always, ex.ToString());
                                }
                            }
                        }                        
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                }
            }
            catch (ThreadAbortException ex)
            {
                Trace.Write(ex.Message);
            }
        }

        /// <summary>
        /// Derives each host's power state about every 5 s. A local address is On; any other host
        /// is Off after more than 120 s without data and On otherwise. A host whose LastDataRecived
        /// is DateTime.MinValue counts as long silent and so turns Off.
        /// </summary>
        private void ThreadMonitorStatus()
        {
            DateTime last = DateTime.MinValue;

            try
            {
                while (!this._terminateThreadMonitorStatus)
                {
                    DateTime current = DateTime.Now;
                    TimeSpan diffTime = current.Subtract(last);

                    if (diffTime.TotalMilliseconds >= 1000d)
                    {
                        last = current;
                        try
                        {
                            // Reads the map the constructor built. It is never rebuilt, so
                            // interfaces added later are not treated as local.
                            Dictionary<IPAddress, NetworkInterface> locIps = this._localIps;
                            lock (this._hosts)
                            {
                                //working on ip address in local hosts
                                IPAddress[] ks = this._hosts.Keys.ToArray<IPAddress>();
                                for (int i = 0; i < ks.Length; i++)
                                {
                                    HostState hs = this._hosts[ks[i]];
                                    HostPower hp = hs.Power;
                                    HostPower st = HostPower.Indeterminate;

                                    if (locIps.ContainsKey(ks[i]))
                                    {
                                        st = HostPower.On;
                                    }
                                    else
                                    {
                                        DateTime currt = DateTime.Now;
                                        TimeSpan spt = currt.Subtract(hs.LastDataRecived);
                                        // 1200000000 ticks is 120 s. Example: data 90 s ago keeps
                                        // a host On, and data 130 s ago turns it Off. The ping
                                        // thread re-pings after 60 s of silence, which leaves time
                                        // for a reply before this limit.
                                        if (spt.Ticks > 1200000000L)
                                        {
                                            st = HostPower.Off;
                                        }
                                        else
                                        {
                                            st = HostPower.On;
                                        }
                                    }
                                    if (hp != st)
                                    {
                                        this._hosts[ks[i]].Power = st;
                                        // A power change also takes the next number from
                                        // _progressive, so incremental HostList calls pick it up.
                                        this._progressive++;
                                        this._hosts[ks[i]].Progressive = this._progressive;
                                        if (hp != st && this._log != null)
                                        {
                                            this._log.LogString((uint)LogTypes.Certain, "Host " + ks[i].ToString() + " " + hp.ToString() + " -> " + st.ToString());
                                        }
                                    }
                                    if (this._terminateThreadMonitorStatus)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        catch (ThreadAbortException ex)
                        {
                            Trace.Write(ex.Message);
                        }
                        catch (Exception ex)
                        {
                            Trace.Write(ex.Message);
                            if (this._log != null)
                            {
                                this._log.LogString((uint)LogTypes.Always, ex.ToString());
                            }
                        }
                    }
                    else
                    {
                        Thread.Sleep(5000);
                    }
                }
            }
            catch (ThreadAbortException ex)
            {
                Trace.Write(ex.Message);
            }
        }

        //possiamo aggiungere per ora solo sottoreti in modo
        //da non cancellare ip che risultano da dhcp
        //si puo eliminare solo se ci sono nella rete
        public void AddSubnet(IPAddress ip, int fixedBit, bool enabled)
        {
            Subnet sc = new Subnet(ip, fixedBit, enabled);

            bool f;
            int i;
            // _hosts is locked too, as FillIps adds to it while the worker threads run.
            lock (this._subnets)
            lock (this._hosts)
            {
                f = false;
                for (i = 0; i < this._subnets.Count; i++)
                {
                    if ((sc.MinIPL == this._subnets[i].MinIPL && sc.MaxIPL == this._subnets[i].MaxIPL))
                    {
                        f = true;
                        break;
                    }
                }
                if (!f)
                {
                    if (this._log != null)
                    {
                        this._log.LogString((uint)LogTypes.Always, "Added subent " + ip.ToString() + "/" + fixedBit.ToString());
                    }
                    this._subnets.Add(sc);
                    if (enabled)
                    {
                        // FillIps walks every enabled subnet, so hosts of earlier subnets keep
                        // their state and only missing addresses are added.
                        this.FillIps();                        
                    }
                }
                else
                {
                    if (enabled)//refresh
                    {
                        this.FillIps();                        
                    }
                }
            }
            // Set even when nothing changed. The ping thread picks it up at its next pass, up to
            // about 5 s later.
            this._forceNetScan = true;
        }

        /// <summary>
        /// Clears every subnet and then drops every tracked host, since none can fall inside an
        /// empty subnet list. The two locks are taken one after the other, not nested. No sweep is
        /// requested.
        /// </summary>
        public void ClearSubnets()
        {
            if (this._log != null)
            {
                this._log.LogString((uint)LogTypes.Certain, "Clear subnets");
            }
            lock (this._subnets)
            {
                this._subnets.Clear();

            }
            lock (this._hosts)
            {
                this.RemoveUnconsistentIps();                
            }
        }

        //if changed subnets , remove not consistent ips
        private void RemoveUnconsistentIps()
        {
           List<IPAddress> toRemove = new List<IPAddress>();
            lock (this._hosts)
            {
                foreach (IPAddress ip in this._hosts.Keys)
                {
                    bool inSub = false;
                    for (int j = 0; j < this._subnets.Count; j++)
                    {
                        if (ip.Address >= this._subnets[j].MinIP.Address && ip.Address <= this._subnets[j].MaxIP.Address)
                        {
                            inSub = true;
                            break;
                        }
                    }
                    if (!inSub)
                    {
                        toRemove.Add(ip);
                    }
                }
                for (int i = 0; i < toRemove.Count; i++)
                {
                    this._hosts.Remove(toRemove[i]);
                }
            }
        }

        /// <summary>
        /// Returns clones, so callers such as the ping thread can loop over them without a lock.
        /// Changes to the copies leave the stored subnets as they were.
        /// </summary>
        public List<Subnet> SubnetList()
        {
            List<Subnet> ris = new List<Subnet>();
            lock (this._subnets)
            {
                for (int i = 0; i < this._subnets.Count; i++)
                {
                    ris.Add((Subnet)this._subnets[i].Clone());
                }
            }
            return ris;
        }

        public void ForceSubnetScan()
        {
            if (this._log != null)
            {
                this._log.LogString((uint)LogTypes.Certain, "Force subnet scan");
            }
            this._forceNetScan = true;
        }

        /// <summary>
        /// Returns the first enabled subnet in list order, or null when none is enabled. It hands
        /// back the stored object itself, not a clone, and reads the list without its lock.
        /// </summary>
        public Subnet GetEnabledSubNet()
        {
            Subnet sb = null;
            for (int i = 0; i < this._subnets.Count; i++)
            {
                if (this._subnets[i].Enabled)
                {
                    sb = this._subnets[i];
                    break;
                }
            }
            return sb;
        }

        public Dictionary<string, HostStateComplete> HostList(uint progrssive, bool resolveHostNames)     
        {
            return this.HostList(progrssive, null, resolveHostNames);
        }
        /// <summary>
        /// Passing 0 asks for every valid host rather than only those changed after a number.
        /// </summary>
        public Dictionary<string, HostStateComplete> HostList(bool resolveHostNames)     
        {
            return this.HostList(0, null, resolveHostNames);
        }
        public Dictionary<string, HostStateComplete> HostList()
        {
            return this.HostList(0, null, true);
        }
        /// <summary>
        /// Builds a map keyed by MAC text in two passes under the _hosts lock. The first pass
        /// collects the MAC of each valid host changed after progrssive (or any host when it is 0),
        /// if macsAllowed is null or contains that MAC. The second pass adds every valid host
        /// carrying a collected MAC. State and name come from the first such host in the key order,
        /// which Dictionary does not define.
        /// </summary>
        public Dictionary<string, HostStateComplete> HostList(uint progrssive, List<string> macsAllowed, bool resolveHostNames)
        {
            // Holds each chosen MAC once, so several addresses reported with one MAC end up as one
            // result entry.
            List<string> foundMacs = new List<string>();
            Dictionary<string, HostStateComplete> resul = new Dictionary<string, HostStateComplete>();
            lock (this._hosts)
            {
                IPAddress[] ks = this._hosts.Keys.ToArray<IPAddress>();
                for (int i = 0; i < ks.Length; i++)
                {
                    if (this._hosts[ks[i]].IsValid())
                    {
                        if ((this._hosts[ks[i]].Progressive > progrssive || progrssive == 0))
                        {
                            bool existsMac=false;
                            if (macsAllowed == null)
                            {
                                existsMac = true;
                            }
                            else
                            {
                                existsMac= macsAllowed.Contains(this._hosts[ks[i]].MacAdrr);
                            }
                            
                            //mo controlla se c e gia viene ripetuto solo da errori di arp
                            //non e raro
                            if (!foundMacs.Contains(this._hosts[ks[i]].MacAdrr))
                            {
                                if (existsMac)
                                {
                                    foundMacs.Add(this._hosts[ks[i]].MacAdrr);
                                }
                            }                            
                        }
                    }
                }
                for (int i = 0; i < ks.Length; i++)
                {
                    if (this._hosts[ks[i]].IsValid() && foundMacs.Contains(this._hosts[ks[i]].MacAdrr))
                    {
                        //add considerate mac only
                        if (!resul.ContainsKey(this._hosts[ks[i]].MacAdrr))
                        {
                            resul.Add(this._hosts[ks[i]].MacAdrr, new HostStateComplete(this._hosts[ks[i]], this._hosts[ks[i]].HostName,new List<IPAddress>(),null));
                        }
                        //add other ip for same mac?
                        if (!resul[this._hosts[ks[i]].MacAdrr].IPS.Contains(ks[i]))
                        {
                            resul[this._hosts[ks[i]].MacAdrr].IPS.Add(ks[i]);
                        }
                        
                    }
                }

            }
            // Names are resolved after the lock is released, so slow lookups in ResolveHostName do
            // not hold up the worker threads. Only entries still without a name are tried.
            if (resolveHostNames)
            {
                string[] ms = resul.Keys.ToArray<string>();           
                for (int i = 0; i < ms.Length; i++)
                {
                    if (string.IsNullOrEmpty(resul[ms[i]].HostName))
                    {
                        resul[ms[i]].ResolveHostName();
                    }
                }
            }
            return resul;
        }
    }
}
