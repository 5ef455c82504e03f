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
        /// Equality compares the raw MAC strings, and obj must be a MacAddressIps or the cast
        /// throws. GetHashCode is reference-based, so two equal objects can have different hash
        /// codes.
        /// </summary>
        public override bool Equals(object obj)
        {
            return string.Equals(this._macAddress, ((MacAddressIps)obj)._macAddress);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return this._macAddress;
        }
    }
}
