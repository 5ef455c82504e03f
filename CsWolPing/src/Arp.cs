/*
 * Reads Windows IP Helper tables through P/Invoke and turns them into managed data. GetAdapters
 * asks GetIfTable for the interface table, re-reads each listed interface with GetIfEntry, and
 * converts each native MIB_IFROW into a public IFROW_HELPER through PrivToPub and ToMegs.
 * GetArpTable copies the ARP cache from GetIpNetTable into an unmanaged buffer and builds one
 * IpToMacAddress per usable row. Both native table reads follow the same pattern: a first call
 * without a buffer reports the needed size, and a second call fills a buffer of that size.
 */
using System.Runtime.InteropServices;
using System;
using System.Text;
using System.Collections.Generic;
using System.Net;
using System.Diagnostics;

namespace CsWolPing
{
	public class Arp
	{
		private const long ERROR_SUCCESS = 0;
		private const long MAX_INTERFACE_NAME_LEN = 256;
		const long MAXLEN_IFDESCR = 256;
		/// <summary>
		/// Size of the fixed byte arrays that hold a physical address in both native rows; the
		/// row's length field says how many of these bytes are used.
		/// </summary>
		const long MAXLEN_PHYSADDR = 8;

		#region InnerClass
		/// <summary>
		/// Native layout of one interface row. Field order must match the native struct for
		/// GetIfEntry to fill it, and the Unicode CharSet makes wszName marshal as a fixed buffer
		/// of 256 UTF-16 characters.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		private struct MIB_IFROW

		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=(int)MAX_INTERFACE_NAME_LEN)]
			public string wszName;
			public uint dwIndex;
			public uint dwType;
			public uint dwMtu;
			public uint dwSpeed;
			public uint dwPhysAddrLen;
			[MarshalAs(UnmanagedType.ByValArray,SizeConst=(int)MAXLEN_PHYSADDR)]
			public byte[] bPhysAddr;
			public uint dwAdminStatus; 
			public uint dwOperStatus;
			public uint dwLastChange;
			public uint dwInOctets;
			public uint dwInUcastPkts;
			public uint dwInNUcastPkts;
			public uint dwInDiscards;
			public uint dwInErrors;
			public uint dwInUnknownProtos;
			public uint dwOutOctets;
			public uint dwOutUcastPkts;
			public uint dwOutNUcastPkts;
			public uint dwOutDiscards;
			public uint dwOutErrors;
			public uint dwOutQLen;
			public uint dwDescrLen;
			[MarshalAs(UnmanagedType.ByValArray,SizeConst=(int)MAXLEN_IFDESCR)]
			public byte[] bDescr;
		}
		
		/// <summary>
		/// One ARP-cache row as GetIpNetTable lays it out; it is only read with
		/// Marshal.PtrToStructure at an offset inside the table buffer.
		/// </summary>
		private struct MIB_IPNETROW
		{
			public int dwIndex;
			public int dwPhysAddrLen;
			[MarshalAs(UnmanagedType.ByValArray,SizeConst=(int)MAXLEN_PHYSADDR)]
			public byte[] bPhysAddr;
			public Int32 dwAddr;
			public int dwType;
		}
		
		/// <summary>
		/// Header of the native ARP table; only dwNumEntries is read from it, because the rows are
		/// located by offset from the start of the buffer.
		/// </summary>
		private struct MIB_IPNETTABLE
		{
			public int dwNumEntries;
			public IntPtr table; // struct MIB_IPNETROW[ANY_SIZE]
		}

		
		/// <summary>
		/// Managed copy of an interface row. Speed and the octet and packet counters are widened to
		/// long, and the address, description and traffic totals are also kept as text.
		/// </summary>
		public struct IFROW_HELPER
		{
			public string Name;
			public int Index;
			public  int Type;
			public int Mtu;
			public long Speed;
			public int PhysAddrLen;
			public string PhysAddr;
			public int AdminStatus;
			public int OperStatus;
			public int LastChange;
			public long InOctets;
			public long InUcastPkts;
			public long InNUcastPkts;
			public int InDiscards;
			public int InErrors;
			public int InUnknownProtos;
			public long OutOctets;
			public long OutUcastPkts;
			public long OutNUcastPkts;
			public int OutDiscards;
			public int OutErrors;
			public int OutQLen;
			public string Description;
			public string InMegs;
			public string OutMegs;
		}
		#endregion


		#region Import Functions
		[DllImport("iphlpapi.dll")]
		static extern int GetIpNetTable(IntPtr pIpNetTable,
			ref int pdwSize,
			[MarshalAs(UnmanagedType.Bool)]
			bool bOrder);
		
		/// <summary>
		/// Sends an ARP request for DestIP and writes the answering MAC into pMacAddr; PhyAddrLen
		/// gives the buffer size on input and the number of bytes written on output.
		/// </summary>
		[DllImport("iphlpapi.dll",ExactSpelling=true)]
		static extern int SendARP (Int32 DestIP,  Int32 SrcIP, byte[] pMacAddr, ref UInt32 PhyAddrLen);

		/// <summary>
		/// Deletes the ARP cache entries of the interface with the given index and returns an error
		/// code instead of throwing.
		/// </summary>
		[DllImport("iphlpapi")]
		public static extern int FlushIpNetTable(int dwIfIndex);
		[DllImport("iphlpapi")]
		public static extern int FlushIpNetTable2(UInt16 addressFamily, int dwIfIndex);

		[DllImport("iphlpapi")] 
		private static extern int GetIfEntry(ref MIB_IFROW pIfRow);
      
		/// <summary>
		/// The first byte of a managed array is passed by ref, so the native call writes into that
		/// array starting at that byte.
		/// </summary>
		[DllImport("iphlpapi")] 
		private static extern int GetIfTable(ref byte pIfRowTable,
			ref int pdwSize, int bOrder);
		#endregion
        

		#region User Functions
		static public List<IFROW_HELPER> GetAdapters(bool IgnoreLoopBack)
		{
			List<IFROW_HELPER> ret = null;
        
			int pdwSize = 0;
			MIB_IFROW fRow = new MIB_IFROW();
			byte[]bTable = new byte[1];

			byte b = 0;
			// With pdwSize at 0, this call only reports the number of bytes the table needs.
			GetIfTable(ref b,ref pdwSize, 0);
			bTable = new byte[pdwSize];
			// The second call fills the buffer with a four-byte entry count followed by rows the
			// size of MIB_IFROW.
			GetIfTable(ref bTable[0],ref pdwSize, 0);
                 
			int count = bTable[0];
			ret = new List<IFROW_HELPER>(count);

			// Interfaces are queried by the index that each row of the table holds, as indexes
			// need not be contiguous; one that GetIfEntry can't read is left out.
			int rowSize = Marshal.SizeOf(typeof(MIB_IFROW));
			// Offset of dwIndex inside a row, so each index can be read straight from the raw
			// bytes; for example, row 2 starts at 4 + 2*rowSize.
			int indexOffset = Marshal.OffsetOf(typeof(MIB_IFROW),"dwIndex").ToInt32();
			for(int i=0;i<count;i++)
			{
				fRow = new MIB_IFROW();
				fRow.dwIndex = BitConverter.ToUInt32(bTable, 4 + i*rowSize + indexOffset);
				if(GetIfEntry(ref fRow) != ERROR_SUCCESS)
					continue;
				IFROW_HELPER ifr = PrivToPub(fRow);
				// With IgnoreLoopBack set, adapters whose description contains "Loopback", in that
				// exact case, are dropped.
				if(IgnoreLoopBack)
				{
					if(ifr.Description.IndexOf("Loopback") < 0)
						ret.Add(ifr);
				}
				else
					ret.Add(ifr);
			}
			return ret;
		}

		[DebuggerStepThrough]
		private static IFROW_HELPER PrivToPub(MIB_IFROW pri)
		{
			IFROW_HELPER ret = new IFROW_HELPER();
			ret.Name = pri.wszName.Trim();
			ret.Index = Convert.ToInt32( pri.dwIndex);
			ret.Type = Convert.ToInt32(pri.dwType);
			ret.Mtu = Convert.ToInt32  (pri.dwMtu);
			ret.Speed = pri.dwSpeed;
			ret.PhysAddrLen = Convert.ToInt32(pri.dwPhysAddrLen);
			// Only the first dwPhysAddrLen bytes are used; for example, six bytes give a dashed
			// hex string such as "00-1A-2B-3C-4D-5E".
			ret.PhysAddr = BitConverter.ToString(pri.bPhysAddr,0,Convert.ToInt32(pri.dwPhysAddrLen));
			ret.AdminStatus = Convert.ToInt32(pri.dwAdminStatus);
			ret.OperStatus = Convert.ToInt32(pri.dwOperStatus);
			ret.LastChange = Convert.ToInt32(pri.dwLastChange);
			ret.InOctets = pri.dwInOctets;
			ret.InUcastPkts = pri.dwInUcastPkts;
			ret.InNUcastPkts = pri.dwInNUcastPkts;
			ret.InDiscards  = Convert.ToInt32(pri.dwInDiscards);
			ret.InErrors = Convert.ToInt32(pri.dwInErrors);
			ret.InUnknownProtos = Convert.ToInt32(pri.dwInUnknownProtos);
			ret.OutOctets = pri.dwOutOctets;
			ret.OutUcastPkts = pri.dwOutUcastPkts;
			ret.OutNUcastPkts = pri.dwOutNUcastPkts;
			ret.OutDiscards = Convert.ToInt32(pri.dwOutDiscards);
			ret.OutErrors = Convert.ToInt32(pri.dwOutErrors);
			ret.OutQLen = Convert.ToInt32(pri.dwOutQLen);
			// The description is read as ASCII from the first dwDescrLen bytes of the fixed
			// 256-byte buffer.
			ret.Description = System.Text.Encoding.ASCII.GetString(pri.bDescr,0,Convert.ToInt32(pri.dwDescrLen));

			ret.InMegs = ToMegs(ret.InOctets);
			ret.OutMegs = ToMegs(ret.OutOctets);

			return ret;
		}

		[DebuggerStepThrough]
		private static string ToMegs(long lSize)
		{
			string ext = " B";
			if(lSize > 1000)
			{
				ext = " KB";
				lSize = (long) Math.Round(lSize / 1000d);
			}
			else if(lSize <= 1000)
			{
				ext = " B";
			}
			return (lSize.ToString("###,###") + ext);
		}

		/// <summary>
		/// Returns one slot per ARP-cache row, but rows whose dwType is 2 leave their slot null, so
		/// each element must be checked before use.
		/// </summary>
		public static IpToMacAddress[] GetArpTable()
		{
			IntPtr buffer = IntPtr.Zero;
			try
			{
				int size = 0;
				// With a null buffer, this call only writes the required size into size.
				GetIpNetTable(IntPtr.Zero,ref size,false);
				// The unmanaged buffer is freed in the finally block, even if marshalling throws.
				buffer = Marshal.AllocHGlobal(size);
				GetIpNetTable(buffer,ref size,false);

				MIB_IPNETTABLE	mibTable = (MIB_IPNETTABLE)System.Runtime.InteropServices.Marshal.PtrToStructure(buffer,typeof(MIB_IPNETTABLE));

				IpToMacAddress[] MatAdd = new IpToMacAddress[mibTable.dwNumEntries];

				// Rows start right after the four-byte entry count, whatever this process's pointer
				// size.
				IntPtr p = (IntPtr)(buffer.ToInt64()+sizeof(int));
				int rowSize = Marshal.SizeOf(typeof(MIB_IPNETROW));
				for(int i=0;i<mibTable.dwNumEntries;i++)
				{
					IntPtr row = (IntPtr)(p.ToInt64()+rowSize*i);

					MIB_IPNETROW rowObj = (MIB_IPNETROW)Marshal.PtrToStructure(row,typeof(MIB_IPNETROW));

					if(rowObj.dwType != 2 )
					{
						// GetBytes turns the stored 32-bit value back into the four address bytes
						// that IPAddress expects.
						IPAddress ia = new IPAddress(BitConverter.GetBytes((System.UInt32)rowObj.dwAddr));
						// The MAC copy keeps only the dwPhysAddrLen bytes that the row marks as
						// valid.
						byte [] MacAddr = new byte[rowObj.dwPhysAddrLen ];
						Array.Copy(rowObj.bPhysAddr,MacAddr,rowObj.dwPhysAddrLen);
						MatAdd[i] = new IpToMacAddress(ia,MacAddr,rowObj.dwType);
					}
				}

				return MatAdd;
			}
			finally
			{
				if(buffer !=IntPtr.Zero)	Marshal.FreeHGlobal(buffer);
			}
		}
		#endregion
	}
}
