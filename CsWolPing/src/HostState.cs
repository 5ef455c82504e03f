/*
 * Holds the tracked state of one network host: its MAC address, power state, a progressive
 * counter, the times of its last data, ping and ping reply, and its name. Clone copies every field
 * into a new HostState. HostStateComplete adds a source interface, a description and a list of IP
 * addresses. It sets the host name by reverse DNS lookup of those addresses, tests subnet
 * membership by comparing numbers, and takes its identity from the MAC address alone.
 */
using System;
using System.Net;
using System.Collections.Generic;

namespace CsWolPing
{
   #region HostState Class
	public class HostState : ICloneable
	{
		#region Members
		protected string _hostName;
      protected string _macAdrr;
		protected HostPower _power;
		protected uint _progressive;
		/// <summary>
		/// The constructors use DateTime.MinValue for these three times when no event has been
		/// recorded yet.
		/// </summary>
		protected DateTime _lastDataRecived;
		protected DateTime _lastPing;
		protected DateTime _lastPingReply;
		#endregion

		#region Constructors
		public HostState():
				this(null, HostPower.Off, 0, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, null){}

		public HostState(string macAddr, HostPower power, uint progressive,
			DateTime lastDataRecived,DateTime lastPing, DateTime lastPingReply, string hostName)
		{
			_macAdrr = macAddr;
			_power = power;
			_lastDataRecived = lastDataRecived;
			_lastPing = lastPing;
			_lastPingReply = lastPingReply;
			_progressive = progressive;
			_hostName = hostName;
		}
		#endregion

		#region Methods
		public void ResetHost()
		{
         _macAdrr= null;
			_power = HostPower.Off;
			_lastDataRecived = DateTime.MinValue;
			_lastPing = DateTime.MinValue;
			_progressive = 0;
			_hostName = null;
		}
		#endregion

		#region Properties
		public string HostName
		{
			get{return _hostName;}
			set{_hostName=value;}
		}
      public string MacAdrr
      {
         get{return _macAdrr;}
         set{_macAdrr=value;}
      }
		public HostPower Power
		{
			get{return _power;}
			set{_power = value;}
		}

		public uint Progressive
		{
			get{return _progressive;}
			set{_progressive = value;}
		}

		public DateTime LastDataRecived
		{
			get{return _lastDataRecived;}
			set{_lastDataRecived = value;}
		}

		public DateTime LastPing
		{
			get{return _lastPing;}
			set{_lastPing = value;}
		}

		public DateTime LastPingReply
		{
			get{return _lastPingReply;}
			set{_lastPingReply = value;}
		}
		#endregion

		/// <summary>
		/// Only the MAC address is checked. A host with a non-empty MAC is valid even if its name
		/// and times are unset.
		/// </summary>
		public bool IsValid()
		{
			return !String.IsNullOrEmpty(_macAdrr);
			
		}
		
		#region ICloneable Membri di

		/// <summary>
		/// Always builds a plain HostState, so cloning a HostStateComplete gives an object without
		/// its IPs, description or source interface.
		/// </summary>
		public object Clone()
		{
			HostState ret = new HostState();
			ret._progressive = _progressive;
			ret._power = _power;
			ret._macAdrr = _macAdrr;
			ret._lastPing = _lastPing;
			ret._lastDataRecived = _lastDataRecived;
			ret._lastPingReply = _lastPingReply;
			ret._hostName = _hostName;
         
			return ret;
		}
		#endregion
	}
	#endregion

	#region HostStateComplete
	public class HostStateComplete : HostState
	{
		protected IPAddress _sourceInterface;

		protected string _descr;
		protected List<IPAddress> _ips;

		public bool IsInsideSubnet(Subnet s)
		{
			// A host without a source interface is inside no subnet.
			if(_sourceInterface == null)
				return false;

			// The interface address is converted to host order so it can be compared with the
			// numeric bounds of the subnet.
			long subNetwork = (long)(uint)IPAddress.HostToNetworkOrder((int)_sourceInterface.Address);

			if( (subNetwork <= s.MaxIPL) && (subNetwork >= s.MinIPL))
				return true;
		
			return false;
		}

		public IPAddress SourceInterface
		{
			get{return _sourceInterface;}
			set{_sourceInterface=value;}
		}

		public string Descr
		{
			get{return _descr;}
			set{_descr=value;}
		}

		public List<IPAddress> IPS
		{
			get{return _ips;}
			set{_ips=value;}
		}
	
		/// <summary>
		/// Each lookup is independent, so one failing address does not stop the rest; failures are
		/// only logged to Trace. An empty IP list leaves the current host name unchanged.
		/// </summary>
		public void ResolveHostName()
		{
			List<string> names = new List<string>();
			IPHostEntry inet = null;

			// An address that cannot be resolved stands as its own IP text.
			foreach(IPAddress ip in _ips)
			{
				try
				{
					inet = System.Net.Dns.GetHostEntry(ip);
					names.Add(inet.HostName);
				}
				catch (Exception x)
				{
					System.Diagnostics.Trace.WriteLine(x.Message);
					names.Add(ip.ToString());
				}
			}
            
			bool resolved = false;
			if(names != null)
			{
				for(int i =0; i< names.Count;i++)
				{
					bool isip = false;

					IPAddress hh = IPAddress.None;
					isip = IPAddress.TryParse(names[i],out hh);

					// The first name that is not itself an IP literal wins; otherwise the first
					// returned name is kept.
					if(!isip)
					{                  
						_hostName = names[i];
						resolved = true;
						break;
					}
				}
               
				if(!resolved && names.Count >0)
					_hostName = names[0];
			}
		}

		#region Constructors
		/// <summary>
		/// The base default constructor has already cleared every field. The IP list starts empty
		/// rather than null so that ResolveHostName can loop over it straight away.
		/// </summary>
		public HostStateComplete()
		{
			_hostName = null;
			_ips = new List<IPAddress>();
		}

		public HostStateComplete(string macAddr, HostPower power, uint progressive,
			DateTime lastDataRecived,DateTime lastPing, DateTime lastPingReply, string hostName,
			List<IPAddress> ips, string descr,  IPAddress sourceInterface) :
			base(macAddr,power,progressive,lastDataRecived,lastPing,lastPingReply,hostName)
		{
			_ips= ips;
			_descr = descr;
			_sourceInterface = sourceInterface;
			
		}

		/// <summary>
		/// MAC, power, counter and times come from state, but the host name comes from the hostName
		/// argument; the description stays null.
		/// </summary>
		public HostStateComplete(HostState state, string hostName, List<IPAddress> ips, IPAddress sourceInterface):
			base(state.MacAdrr, state.Power, state.Progressive, state.LastDataRecived, state.LastPing, state.LastPingReply,hostName)
		{
			_ips= ips;

			_sourceInterface = sourceInterface;
		}
		#endregion

		#region object polimorfism
		/// <summary>
		/// Returns the MAC address, which is null when none is set.
		/// </summary>
		public override string ToString()
		{
			return this._macAdrr;
		}
		/// <summary>
		/// Hashing and equality use only the MAC address, so two instances with the same MAC count
		/// as one host, and a null MAC throws here.
		/// </summary>
		public override int GetHashCode()
		{
			return this._macAdrr.GetHashCode();
		}
		/// <summary>
		/// Only another HostStateComplete can be equal, and the other instance must have a MAC. The
		/// string comparison is ordinal and case sensitive, so "00-11-22-AA-BB-CC" and
		/// "00:11:22:aa:bb:cc" count as different hosts unless both were normalised first.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool ret = false;
			if(obj != null && obj is HostStateComplete && ((HostStateComplete)obj)._macAdrr.Equals(this._macAdrr))
			{
				ret = true;
			}

			return ret;
		}
		#endregion
	}
	#endregion
}
