/*
 * Holds one machine's host name, MAC address and IP list. The MAC passes through
 * Validators.AdjustMacAddress whenever it is stored or read. Equality, hash code and ToString all
 * use the stored MAC string alone, so two instances with the same MAC but different names or IPs
 * are equal.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace CsWolPing
{
    public class MacAddressIps
    {
        private string _hostName;
        public string HostName
        {
            get
            {
                return this._hostName;
            }
            set
            {
                this._hostName = value;
            }
        }

        private string _macAddress;
        public string MacAddress
        {
            get
            {
                // Values are normalised both when stored and when read, so MacAddress is always in
                // the format AdjustMacAddress produces.
                return Validators.AdjustMacAddress(this._macAddress);
            }
            set
            {
                this._macAddress = Validators.AdjustMacAddress(value);
            }
        }

        private List<IPAddress> _ips;
        public List<IPAddress> Ips
        {
            get
            {
                return this._ips;
            }
            set
            {
                this._ips = value;
            }
        }

        public MacAddressIps()
        {
            this._hostName = "";
            // A new instance has an empty IP list, so IpsToStr returns "". Its MAC is null, so
            // ToString returns null and the hash code is 0.
            this._ips = new List<IPAddress>();
            this._macAddress = null;
        }

        public string IpsToStr
        {
            get
            {
                string s = "";

                int i = 0;
                foreach (IPAddress ip in this._ips)
                {
                    if (i > 0)
                    {
                        s += " ,";
                    }
                    s += ip.ToString();
                    i++;
                }                
                return s;
            }
        }

        /// <summary>
        /// Equality compares the stored MAC strings; anything but a MacAddressIps is not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is MacAddressIps && string.Equals(this._macAddress, ((MacAddressIps)obj)._macAddress);
        }

        public override int GetHashCode()
        {
            // A null MAC hashes to 0, which keeps it consistent with Equals, where two null MACs
            // are equal.
            return this._macAddress == null ? 0 : this._macAddress.GetHashCode();
        }

        public override string ToString()
        {
            return this._macAddress;
        }
    }
}
