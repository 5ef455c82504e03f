using System;
using System.Net.Sockets;
using System.Net;

namespace TalriTia {

	/// <summary>Networking related helpers</summary>

	public static class NetHelpers {
		/// <summary>IPv4 protocol</summary>
		public enum IP_Protocol : byte {
			HOPOPT = 0, /* IPv6 Hop-by-Hop Option; RFC 2460 */
			ICMP = 1, /* Internet Control Message Protocol; RFC 792 */
			IGAP = 2, /* Internet Group Management Protocol; RFC 1817 & 3228 */
			IGMP = 2, /* Internet Group Management Protocol; RFC 1112 & 3228*/
			RGMP = 2, /* Router-port Group Management Protocol */
			GGP = 3, /* Gateway-to-Gateway Protocol; RFC 823 */
			IP_IP_Encapsulation = 4, /* IP in IP encapsulation; */
			ST = 5, /* Internet Stream Protocol; RFC 1190 & 1819 */
			TCP = 6, /* Transmission Control Protocol; RFC 793 */
			UCL_CBT = 7, /* CBT */
			EGP = 8, /* Exterior Gateway Protocol; RFC 888 */
			IGRP = 9, /* IGRP Cisco Systems, Inc.*/
			BBN_RCC_Monitoring = 10, /* BBN RCC Monitoring */
			NVP = 11,
			PUP = 12,
			ARGUS = 13,
			EMCON = 14, /* EMCON; RFC 1692 */
			XNET = 15,
			Chaos = 16,
			UDP = 17, 
			TMux = 18, /* TMux; RFC 1692 */
			DCN_Measurement_Subsystems = 19, /* DCN Measurement Subsystems */
			HMP = 20,
			Packet_Radio_Measurement = 21			,
			XEROX_NS_IDP    = 22,
			Trunk1                  = 23,
			Trunk2                  = 24,
			Leaf1                   = 25,
			Leaf2                   = 26,
			RDP                             = 27, /* Reliable Data Protocol; RFC 908 */
			IRTP                            = 28, /* Internet Reliable Transaction Protocol; RFC 938 */
			ISO_Transport_Protocol_Class4 = 29, /* ISO Transport Protocol Class 4; RFC 905 */
			NETBLT  = 30, /* Bulk Data Transfer Protocol; RFC 969 */
			MFE_Network_Services_Protocol = 31, /* MFE Network Services Protocol; */
			MERIT_Internodal_Protocol       = 32, /* MERIT Internodal Protocol */
			DCCP                            = 33, /* Datagram Congestion Control Protocol; RFC 4340 */
			Third_Party_Connect_Protocol    = 34, /* Third Party Connect Protocol;*/
			IDPRi                  = 35, /* Inter-Domain Policy Routing Protocol */
			XTP                             = 36, 
			Datagram_Delivery_Protocol      = 37, 
			IDPRc                  = 38, /* Inter-Domain Policy Routing Control Protocol */
			TP_Transport_Protocol           = 39, /* TP++ Transport Protocol */
			IL_Transport_Protocol           = 40, 
			IPv6_over_IPv4  = 41, /* IPv6-in-IPv4 or  (6to4) */
			SDRP                            = 42, /* Source Demand Routing Protocol */
			IPv6_Routing_Header     = 43, /* IPv6 Routing Header; RFC 2460 */
			IPv6_Fragment_Header    = 44, /* IPv6 Fragment Header; RFC 2460 */
			IDRP                            = 45, /* Inter-Domain Routing Protocol */
			RSVP                            = 46, /* Reservation Protocol; RFC 2205, 3209 */
			GRE                             = 47, /* General Routing Encapsulation; RFC 1701, 2784, 2890 */
			DSR                             = 48,
			BNA                             = 49,
			ESP                             = 50, /* Encapsulating Security Payload; RFC 2406 */
			AH                              = 51, /* Authentication Header; RFC 2402 */
			I_NLSP                  = 52, /* Integrated Net Layer Security  ; TUBA*/
			SWIPE                           = 53, /* IP with Encryption*/
			NARP                            = 54, /* NBMA Address Resolution Protocol; RFC 1735 */
			Minimal_Encapsulation_Protocol = 55, /* Minimal Encapsulation Protocol; RFC 2004 */
			TLSP                            = 56, /* Transport Layer Security Protocol*/
			SKIP                            = 57, /* Simple Key-Management for Internet Protocol*/
			ICMPv6                  = 58, /* ICMP for IPv6, Internet Control Message Protocol; RFC 1883, 4443 */
			MLD                             = 58, /* Multicast Listener Discovery; RFC 2710 */
			IPv6_No_Next_Header     = 59, /* No Next Header for IPv6; RFC 1883 */
			IPv6_Destination_Options = 60, /* Destination Options for IPv6; RFC 1883 */
			Any_Host_Internal_Protocol = 61,
			CFTP                            = 62,
			Any_Local_Network       = 63,
			SATNET_EXPAK    = 64,
			Kryptolan               = 65,
			MIT_Remote_Virtual_Disk_Protocol = 66, /* MIT Remote Virtual Disk Protocol*/
			Internet_Pluribus_Packet_Core = 67,
			Any_Distributed_File_System = 68,
			SATNET_Monitoring       = 69, /* SATNET Monitoring*/
			VISA_Protocol           = 70,
			Internet_Packet_Core_Utility = 71,
			Computer_Protocol_Network_Executive = 72, /* Computer Protocol Network Executive*/
			Computer_Protocol_Heart_Beat = 73, /* Computer Protocol Heart Beat*/
			Wang_Span_Network       = 74, /* WANG SPAN NETWORK*/
			Packet_Video_Protocol   = 75, /* Packet Video Protocol*/
			Backroom_SATNET_Monitoring = 76, /* Backroom SATNET Monitoring*/
			SUN_ND_PROTOCOL_Temporary = 77,
			WIDEBAND_Monitoring     = 78, /* WIDEBAND Monitoring*/
			WIDEBAND_EXPAK  = 79, /* WIDEBAND EXPAK*/
			ISO_IP          = 80, /* ISO_IP*/
			VMTP            = 81, /* VMTP*/
			SECURE_VMTP     = 82, /* SECURE_VMTP*/
			VINES           = 83, /* VINES*/
			TTP             = 84, /* TTP*/
			NSFNET_IGP      = 85, /* NSFNET_IGP*/
			Dissimilar_Gateway_Protocol = 86, /* Dissimilar Gateway Protocol*/
			TCF             = 87, 
			EIGRP   = 88, /* EIGRP  Cisco Systems, Inc.*/
			OSPF    = 89, /* OSPFIGP RFC 1583 & 5340*/
			MOSPF   = 89, /* Multicast OSPFIGP RFC 1583 */
			Sprite_RPC_Protocol = 90, /* Sprite RPC Protocol*/
			Locus_Address_Resolution_Protocol = 91, /* Locus Address Resolution Protocol*/
			MTP = 92, /* Multicast Transport Protocol*/
			AX25 = 93, /* AX.25 Frames*/
			IP_Within_IP = 94, /* IP-within-IP Encapsulation Protocol*/
			Mobile_Internetworking_Control_Protocol = 95, /* Mobile Internetworking Control Protocol*/
			Semaphore_Communications_Sec_Pro = 96, /* Semaphore Communications Sec._Pro.*/
			EtherIP = 97, /* Ethernet-within-IP Encapsulation  RFC 3378*/
			Encapsulation_Header = 98, /* Encapsulation Header  RFC 1241*/
			Any_Private_Encryption_Scheme = 99,
			GMTP    = 100,
			IFMP    = 101,
			PNNI_Over_IP = 102, /* PNNI over IP*/
			PIM = 103, /* Protocol Independent Multicast*/
			ARIS = 104, /* IBM's ARIS (Aggregate Route IP Switching) Protocol*/
			SCPS = 105, /* SCPS (Space Communications Protocol Standards*/
			QNX = 106, 
			Active_Networks = 107, /* Active Networks*/
			IPPCP = 108, /* IP Payload Compression Protocol  RFC 2393*/
			SNP = 109, /* Sitara Networks Protocol*/
			Compaq_Peer_Protocol = 110, /* Compaq Peer Protocol*/
			IPX_in_IP = 111, /* IPX in IP  CISCO Corporation*/
			VRRP = 112, /* Virtual Router Redundancy Protocol*/
			PGM = 113, /* PGM Reliable Transport Protocol*/
			Any_0_Hop_Protocol = 114,
			L2TP = 115, /* Layer 2 Tunneling Protocol RFC 2661*/
			DDX = 116, /* D-II Data Exchange (DDX)*/
			IATP = 117, /* Interactive Agent Transfer Protocol*/
			Schedule_Transfer = 118, /* Schedule Transfer Protocol*/
			SRP = 119, /* SpectraLink Radio Protocol*/
			UTI = 120, /* UTI*/
			SMP = 121, /* Simple Message Protocol*/
			SM = 122,
			PTP = 123, /* Performance Transparency Protocol*/
			ISIS_Over_IPv4 = 124, /* ISIS over IPv4*/
			FIRE = 125,
			CRTP = 126, /* Combat Radio Transport Protocol*/
			CRUDP = 127, /* Combat Radio User Datagram*/
			SSCOPMCE = 128,
			IPLT = 129,
			SPS = 130, /* Secure Packet Shield*/
			PIPE = 131, /* Private IP Encapsulation within IP*/
			SCTP = 132, /* Stream Control Transmission Protocol*/
			Fibre_Channel = 133,
			RSVP_E2E_IGNORE = 134, /* RFC 3175*/
			Mobility_Header = 135, /* RFC 3775*/
			UDP_Lite = 136, /* RFC 3828*/
			MPLS_in_IP = 137, /* RFC 4023*/
			MANET_Protocols = 138, /* RFC 5498*/
			HIP = 139 /* Host Identity Protocol RFC 5201*/
		};

		/// <summary>Type Of Service constants</summary>
		[Flags]
		public enum IPv4_Tos : byte {
			Default = 0,
			Precedence_Routine = 0,
			Precedence_Priority = 0x20,
			Precedence_Immediate = 0x40,
			Precedence_Flash = 0x60,
			Precedence_FlashOverride = 0x80,
			Precedence_CriticEcp = 0xA0,
			Precedence_InternetworkControl = 0xC0,
			Precedence_NetworkControl = 0xE0,
			Delay_Normal = 0,
			Delay_Low = 0x10,
			Throughput_Normal = 0,
			Throughput_High = 0x08,
			Reliability_Normal = 0,
			Reliability_High = 0x04,
			Cost_Normal = 0,
			Cost_Minimize = 0x02,
		};

		/// <summary>Default length of IPv4 header (if no option is present)</summary>
		public const int IPv4HeaderSize = 20;

		static ushort _identification = (ushort)DateTime.Now.Ticks;

		/// <summary>Calculates the checksum of the data</summary>
		/// <param name="data">data</param>
		/// <param name="pos">start position</param>
		/// <param name="len">length of the data to calculate checksum for</param>
		/// <returns></returns>
		public static ushort CalcChecksum(byte[] data, int pos, int len) {
			// Words are summed in a 32-bit accumulator so carries out of 16 bits are kept for
			// folding below.
			uint sum = 0;
			for (; len > 1; len -= 2)
				sum += (ushort)((data[pos++] << 8) | data[pos++]);
			// An odd trailing byte counts as the high byte of a word padded with zero.
			if (len == 1) sum += (uint)(data[pos++] << 8);
			// The carries are folded back into the low 16 bits, e.g. 0x1FFFE becomes 0x1 + 0xFFFE
			// = 0xFFFF.
			sum = (sum >> 16) + (sum & 0xffff);
			// The first fold can itself carry once more, so a second fold is needed.
			sum += sum >> 16;
			// One's complement of the sum, e.g. a sum of 0x451C gives 0xBAE3.
			return (ushort)~sum;
		}

		/// <summary>Builds IPv4 header</summary>
		/// <param name="tos">Type of service.</param>
		/// <param name="dataLen">Length of the data portion (without the header)</param>
		/// <param name="identification">Identification number</param>
		/// <param name="ttl">Time to live</param>
		/// <param name="proto">IP protocol</param>
		/// <param name="sourceIp">Source IP address</param>
		/// <param name="destinationIp">Destination IP address</param>
		/// <param name="options">Optional options (besides the 20 byte default header, max 10 uint (40 bytes))</param>
		/// <returns>Header bytes</returns>
		public static byte[] BuildIPv4Header(IPv4_Tos tos, ushort dataLen, ushort identification, byte ttl, IP_Protocol proto, uint sourceIp, uint destinationIp, uint[] options) {
			// The header grows by 4 bytes per option, so with at most 10 options it is 20 to 60
			// bytes.
			int headerLen = IPv4HeaderSize;
			if (options != null) {
				if (options.Length > 10) throw new ArgumentException("options cannot be greater than 10 uint");
				headerLen += options.Length * 4;
			}
			byte[] packet = new byte[headerLen];
			// The high nibble 4 is the IP version; the low nibble is the header length in 32-bit
			// words, e.g. 20 bytes gives 0x45 and 60 bytes gives 0x4F.
			packet[0] = (byte)(headerLen / 4 + 0x40);
			packet[1] = (byte)tos;
			// Total length counts header plus payload; the sum is done in ushort arithmetic, so it
			// must stay within 65535.
			dataLen += (ushort)headerLen;
			// Total length and identification are stored big-endian.
			packet[2] = (byte)(dataLen >> 8);
			packet[3] = (byte)dataLen;
			packet[4] = (byte)(identification >> 8);
			packet[5] = (byte)identification;
			// Flags and fragment offset are zero.
			packet[6] = packet[7] = 0;
			packet[8] = ttl;
			packet[9] = ((byte)proto);
			// The checksum field must be zero while the checksum is calculated; it is filled in at
			// the end.
			packet[10] = packet[11] = 0;
			// The lowest byte of the uint is written first, so the first address octet must be in
			// the lowest byte.
			packet[12] = (byte)sourceIp;
			packet[13] = (byte)(sourceIp >> 8);
			packet[14] = (byte)(sourceIp >> 16);
			packet[15] = (byte)(sourceIp >> 24);
			packet[16] = (byte)destinationIp;
			packet[17] = (byte)(destinationIp >> 8);
			packet[18] = (byte)(destinationIp >> 16);
			packet[19] = (byte)(destinationIp >> 24);
			if (options != null && options.Length > 0) {
				int p = IPv4HeaderSize;
				for (int j = options.Length, i = 0; i < j; i++) {
					UInt32 opt = options[i];
					// Options are written most significant byte first, unlike the addresses above.
					packet[p++] = (byte)(opt >> 24);
					packet[p++] = (byte)(opt >> 16);
					packet[p++] = (byte)(opt >> 8);
					packet[p++] = (byte)opt;
				}
			}
			// The checksum covers only the header, including the options.
			var checksum = CalcChecksum(packet, 0, headerLen);
			packet[10] = (byte)(checksum >> 8);
			packet[11] = (byte)checksum;
			return packet;
		}

		/// <summary>Builds ICMPv4 Echo packet</summary>
		/// <param name="response">False to create request, true to create response</param>
		/// <param name="identifier">Identifier</param>
		/// <param name="sequence">Sequence number</param>
		/// <param name="data">Optional data</param>
		/// <returns></returns>
		public static byte[] BuildICMPv4Echo(bool response, ushort identifier, ushort sequence, byte[] data) {
			int dataLen = data != null ? data.Length : 0;
			int packetLen = 8 + dataLen;
			var packet = new byte[packetLen];
			// ICMP type 8 is echo request and type 0 is echo reply.
			packet[0] = (byte)(response ? 0 : 8); //response?/request
			// Code is always 0 for echo messages.
			packet[1] = 0;
			// The checksum field is zero during the calculation below.
			packet[2] = packet[3] = 0; //checksum
			packet[4] = (byte)(identifier >> 8);
			packet[5] = (byte)identifier;
			packet[6] = (byte)(sequence >> 8);
			packet[7] = (byte)sequence;
			if (dataLen > 0)
				Buffer.BlockCopy(data, 0, packet, 8, dataLen);
			// The ICMP checksum covers the 8-byte header and the data; odd lengths are padded
			// inside CalcChecksum.
			var checksum = CalcChecksum(packet, 0, packetLen);
			packet[2] = (byte)(checksum >> 8);
			packet[3] = (byte)checksum;
			return packet;
		}

		/// <summary>Builds ICMPv4 Echo packet wrapped in IPv4 header</summary>
		/// <param name="response">False to create request, true to create response</param>
		/// <param name="sourceIp">Source IPv4 address (binary representation)</param>
		/// <param name="destinationIp">Destination IPv4 address (binary representation)</param>
		/// <param name="identifier">Identifier</param>
		/// <param name="sequence">Sequence number</param>
		/// <param name="data">Optional data</param>
		/// <returns></returns>
		public static byte[] BuildICMPv4Echo(bool response, uint sourceIp, uint destinationIp, ushort identifier, ushort sequence, byte[] data) {
			var tos = IPv4_Tos.Default;
			// Payload of the IP header is the 8-byte ICMP header plus the data.
			int dataLen = 8 + (data != null ? data.Length : 0);
			// Each call takes the next identification value, which wraps at 65535; the starting
			// value comes from the clock.
			var newIdentification = _identification++;
			// No IP options are added, so the header is always 20 bytes, and TTL is fixed at 128.
			var header = BuildIPv4Header(tos, (ushort)dataLen, newIdentification, 128, IP_Protocol.ICMP, sourceIp, destinationIp, null);
			var packet = BuildICMPv4Echo(response, identifier, sequence, data);
			// The IP header must come before the ICMP message in the result.
			return ArrayHelpers.Concat(header, packet);
		}

		/// <summary>Returns endpoint of the local machine using the loopback address</summary>
		/// <returns></returns>
		public static IPEndPoint GetLoopbackEndpoint() {
			// Port 0 leaves the port unspecified.
			return new IPEndPoint(IPAddress.Loopback, 0);
		}

		/// <summary>Creates raw socket</summary>
		/// <param name="af">Address family</param>
		/// <param name="pt">Protocol type to use</param>
		/// <param name="headerIncluded">If set to TRUE, this function sets socket option to include header</param>
		/// <returns></returns>
		public static Socket CreateRawSocket(AddressFamily af, ProtocolType pt, bool headerIncluded) {
			Socket sock = new Socket(af, SocketType.Raw, pt);
			if (headerIncluded)
				sock.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.HeaderIncluded, true);
			return sock;
		}
	}
}
