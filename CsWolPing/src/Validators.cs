/*
 * Static checks for IPv4 and MAC address text, normalization of a MAC to upper-case dashed form,
 * and computation of the first and last address of a subnet.
 */
using System;
using System.Text.RegularExpressions;
using System.Net;

namespace CsWolPing
{
	public enum HostPower {On,Off,Indeterminate};

																 
	#region Validators Class
	/// <summary>
	/// Contiene funzioni di validazione di dati
	/// </summary>
	public class Validators
	{
		#region Validators
		/// <summary>
		/// Accepts a dotted quad whose first octet is 1–255 and whose other three are 0–255, with
		/// no leading zeros and nothing else in the string; null or empty input gives false.
		/// </summary>
		public static bool IsValidIP(string addr) 
		{
			Regex ip 
            = new Regex(@"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$");
     
			bool ret = false;
			if(string.IsNullOrEmpty(addr))
				ret = false; 
			else
				ret = ip.IsMatch(addr, 0);
                           
			return ret;
		}

		public static bool IsValidMAC(string macAddress) 
		{
			bool ret = false;
			// The whole string, but for blanks around it, must be a MAC in one of the three forms.
			Regex regex = new Regex( @"^\s*([0-9a-fA-F][0-9a-fA-F]-){5}([0-9a-fA-F][0-9a-fA-F])\s*$",RegexOptions.IgnoreCase);
			ret = regex.IsMatch(macAddress);
			if(!ret)
			{
				regex = new Regex( @"^\s*([0-9a-fA-F][0-9a-fA-F]:){5}([0-9a-fA-F][0-9a-fA-F])\s*$",RegexOptions.IgnoreCase);
				ret = regex.IsMatch(macAddress);
			}

			if(!ret)
			{
				// The third accepted form is twelve hex digits with no separators.
				regex = new Regex( @"^\s*([0-9a-fA-F][0-9a-fA-F]){5}([0-9a-fA-F][0-9a-fA-F])\s*$",RegexOptions.IgnoreCase);
				ret = regex.IsMatch(macAddress);
			}
			return ret;
		}

		/// <summary>
		/// Normalizes any accepted MAC form: separators and blanks are stripped, dashes are
		/// inserted at 2, 5, 8, 11 and 14, and the result is upper-cased. For example,
		/// "aa:bb:cc:dd:ee:ff" becomes "AA-BB-CC-DD-EE-FF", and invalid input returns null.
		/// </summary>
		public static string AdjustMacAddress(string mac)
		{
			string ret = null;
			if(IsValidMAC(mac) )
			{
				ret = mac;
				ret = ret.Replace("-","").Replace(":","").Trim();
				ret = ret.Insert(2,"-");
				ret = ret.Insert(5,"-");
				ret = ret.Insert(8,"-");
				ret = ret.Insert(11,"-");
				ret = ret.Insert(14,"-");
				ret = ret.ToUpper();
			}
			return ret;
		}

		/// <summary>
		/// True only for a valid MAC that uses dashes, has no colons and has no lower-case letters,
		/// which is the form AdjustMacAddress produces.
		/// </summary>
		public static bool IsAdjusted(string mac)
		{
			bool ret = false;

			if(IsValidMAC(mac))
			{
				if(mac.IndexOf(':') != -1 || mac.IndexOf('-') ==-1)
					ret = false;
				else
					ret = true;

				for(int i=0;i< mac.Length ;i++)
				{
					// Any lower-case letter makes the result false.
					if(char.IsLower(mac[i]))
						ret = false;
				}
			}

			return ret;

		}

		/// <summary>
		/// Gives the same range as the long overload, but converts each host-order value to network
		/// order so IPAddress receives the octets in the right order.
		/// </summary>
		public static void GetIpRange(byte[] ipByte, int fixedBit,out IPAddress min, out IPAddress max)
		{
			long lminIp = 0;
			long lmaxIp = 0;

			GetIpRange(ipByte,fixedBit,out lminIp, out lmaxIp);
			min = new IPAddress((long)(uint)IPAddress.HostToNetworkOrder((int)lminIp));
			max = new IPAddress((long)(uint)IPAddress.HostToNetworkOrder((int)lmaxIp));
		}

		public static void GetIpRange(byte[] ipByte, int fixedBit, out long min, out long max)
		{
			long minIp = 0;

			for(int i = 0; i<4 ;i++)
			{
				minIp <<=8;
				minIp ^= (ipByte[i] & 0x000000FF);
			}

			int vR = 32 - fixedBit;

			long noDecimalSubnetMask = 0;
			long decimalSubnetMask = 0;

			for(int i=0;i<vR;i++)
			{
				decimalSubnetMask <<= 1;
				decimalSubnetMask |=1;
			}

			noDecimalSubnetMask =  ~decimalSubnetMask;

			min = minIp & noDecimalSubnetMask;
			max = minIp | decimalSubnetMask;
		}
		#endregion
	}
	#endregion
}
