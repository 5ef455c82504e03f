/*
 * Orders IPv4 addresses by numeric value rather than by text, with an option to reverse the order;
 * the string overload falls back to String.Compare when either side fails Validators.IsValidIP.
 */
using System;
using System.Net;

namespace CsWolPing
{
	public class IPSortingComparer 
	{
		public IPSortingComparer()
		{
		}

		

		public int Compare(string x, string y, bool desc)
		{
			int ret = 0;

			if( !Validators.IsValidIP(x) || !Validators.IsValidIP(y))
			{
					ret = String.Compare(x,y);
			}
			else
			{
				IPAddress xx = IPAddress.Parse(x);
				IPAddress yy = IPAddress.Parse(y);

				long calc = (long)(uint)IPAddress.NetworkToHostOrder((int)xx.Address) - (long)(uint)IPAddress.NetworkToHostOrder((int)yy.Address);
				if(calc < 0)
				{
					ret = -1;
				}
				else if( calc >0)
				{
					ret = 1;
				}
				else
				{
					ret = 0;
				}
			}

			if(desc)
			{
				ret *= -1;
			}

			return ret;
		}
		
		public int Compare(IPAddress x, IPAddress y, bool desc)
		{
			int ret  = 0;
			long calc = (long)(uint)IPAddress.NetworkToHostOrder((int)x.Address) - (long)(uint)IPAddress.NetworkToHostOrder((int)y.Address);
			if(calc < 0)
			{
				ret = -1;
			}
			else if( calc >0)
			{
				ret = 1;
			}
			else
			{
				ret = 0;
			}

			if(desc)
			{
				ret *= -1;
			}

			return ret;
		}
	}
}
