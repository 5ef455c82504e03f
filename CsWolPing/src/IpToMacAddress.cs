/*
 * Holds one read-only pairing of an IP address, a MAC address byte array and an integer type code,
 * set only by the constructor. The ping engine gets an array of these from Arp.GetArpTable and
 * uses ToString as a host's MAC text.
 */
using System;
using System.Net;

namespace CsWolPing
{
    public struct IpToMacAddress 
    {
        private IPAddress  _IpAddress;
        public IPAddress  IpAddress
        {
            get
            {
                return this._IpAddress;
            }            
        }

        private byte[] _MacAddress;
        public byte[] MacAddress
        {
           get
            {
                return this._MacAddress;
            }            
        }

        private int _Type;
        public int Type
        {
            get
            {
                return this._Type;
            }            
        }

        //---------------------------------------
        public IpToMacAddress(IPAddress ip, byte[] mac,int type)
        {
            this._IpAddress = ip;
            this._MacAddress = mac;
            this._Type = type;
        }

        public bool IsValid()
        {
            return (this._IpAddress!=null && this._MacAddress!=null);
        }

        public override string ToString()
        {
            // BitConverter.ToString throws on a null array, so check IsValid first.
            return Validators.AdjustMacAddress(BitConverter.ToString(this._MacAddress));
        }
    }
}
