/* Stands in for Windows' iphlpapi.dll (IP Helper API) under Mono on Linux: the functions that
 * CsWolPing/src/Arp.cs calls (GetIpNetTable, GetIfTable, GetIfEntry, FlushIpNetTable,
 * FlushIpNetTable2), answered from the network namespace the program runs in (/proc/net/arp,
 * /sys/class/net) and laid out as Arp.cs's structures marshal. Built by CsWolPing.csproj into
 * libiphlpapi.so; CsWolPing.dll.config maps the DLL names to it. */
#include <stdio.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <errno.h>
#include <unistd.h>
#include <dirent.h>
#include <net/if.h>
#include <net/if_arp.h>
#include <netinet/in.h>
#include <arpa/inet.h>
#include <sys/ioctl.h>
#include <sys/socket.h>

#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_DATA 13
#define ERROR_GEN_FAILURE 31
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122

typedef struct {
	uint16_t wszName[256];	/* Unicode ByValTStr: UTF-16 under Mono */
	uint32_t dwIndex, dwType, dwMtu, dwSpeed, dwPhysAddrLen;
	unsigned char bPhysAddr[8];
	uint32_t dwAdminStatus, dwOperStatus, dwLastChange, dwInOctets, dwInUcastPkts, dwInNUcastPkts,
		dwInDiscards, dwInErrors, dwInUnknownProtos, dwOutOctets, dwOutUcastPkts, dwOutNUcastPkts,
		dwOutDiscards, dwOutErrors, dwOutQLen, dwDescrLen;
	unsigned char bDescr[256];
} MIB_IFROW;

typedef struct {
	uint32_t dwIndex, dwPhysAddrLen;
	unsigned char bPhysAddr[8];
	uint32_t dwAddr, dwType;
} MIB_IPNETROW;

/* MIB_IPNETTABLE: a DWORD count, then the rows. */
typedef struct {
	uint32_t dwNumEntries;
} MIB_IPNETTABLE;
#define ROWS 4

static int parse_mac(const char *s, unsigned char *mac)
{
	int n = 0, k;
	unsigned int b;
	while (n < 8 && sscanf(s, "%2x%n", &b, &k) == 1) {
		mac[n++] = b;
		s += k;
		if (*s++ != ':')
			break;
	}
	return n;
}

/* Fills at most max rows from /proc/net/arp; returns the number of entries. */
static int read_arp(MIB_IPNETROW *rows, int max)
{
	char line[256], ip[64], hw[64], dev[IF_NAMESIZE + 1];
	unsigned int flags;
	int n = 0;
	FILE *f = fopen("/proc/net/arp", "r");
	if (!f)
		return 0;
	fgets(line, sizeof line, f);
	while (fgets(line, sizeof line, f))
		if (sscanf(line, "%63s %*x %x %63s %*s %16s", ip, &flags, hw, dev) == 4 && n++ < max) {
			MIB_IPNETROW *r = &rows[n - 1];
			memset(r, 0, sizeof *r);
			r->dwIndex = if_nametoindex(dev);
			r->dwPhysAddrLen = parse_mac(hw, r->bPhysAddr);
			inet_pton(AF_INET, ip, &r->dwAddr);
			r->dwType = flags & ATF_PERM ? 4 : flags & ATF_COM ? 3 : 2;
		}
	fclose(f);
	return n;
}

unsigned int GetIpNetTable(MIB_IPNETTABLE *t, uint32_t *size, int order)
{
	int max = t && *size > ROWS ? (*size - ROWS) / sizeof(MIB_IPNETROW) : 0;
	int n = read_arp(t ? (MIB_IPNETROW *)((char *)t + ROWS) : NULL, max);
	uint32_t need = ROWS + n * sizeof(MIB_IPNETROW);
	if (need < 2 * sizeof(void *))	/* Arp.cs marshals the head as { int; IntPtr } */
		need = 2 * sizeof(void *);
	if (!t || *size < need) {
		*size = need;
		return ERROR_INSUFFICIENT_BUFFER;
	}
	t->dwNumEntries = n;
	return 0;
}

static unsigned long long sys(const char *dev, const char *file, char *text, int len)
{
	char path[128], buf[64];
	FILE *f;
	snprintf(path, sizeof path, "/sys/class/net/%s/%s", dev, file);
	if (!text)
		text = buf, len = sizeof buf;
	text[0] = 0;
	if ((f = fopen(path, "r"))) {
		if (!fgets(text, len, f))
			text[0] = 0;
		fclose(f);
	}
	return strtoull(text, NULL, 0);
}

static void fill_row(const char *dev, MIB_IFROW *r)
{
	char addr[64];
	long long speed;
	unsigned int type = sys(dev, "type", NULL, 0);
	memset(r, 0, sizeof *r);
	for (int i = 0; dev[i]; i++)
		r->wszName[i] = (unsigned char)dev[i];
	r->dwIndex = sys(dev, "ifindex", NULL, 0);
	r->dwType = type == ARPHRD_ETHER ? 6 : type == ARPHRD_LOOPBACK ? 24 : 1;
	r->dwMtu = sys(dev, "mtu", NULL, 0);
	speed = sys(dev, "speed", NULL, 0);	/* Mbit/s, -1 when unknown */
	r->dwSpeed = speed > 0 ? (uint32_t)(speed * 1000000) : 0;	/* bit/s, wrapped to 32 bits */
	sys(dev, "address", addr, sizeof addr);
	r->dwPhysAddrLen = parse_mac(addr, r->bPhysAddr);
	r->dwAdminStatus = sys(dev, "flags", NULL, 0) & IFF_UP ? 1 : 2;
	r->dwOperStatus = sys(dev, "carrier", NULL, 0) == 1 ? 5 : 2;
	r->dwInOctets = sys(dev, "statistics/rx_bytes", NULL, 0);
	r->dwInUcastPkts = sys(dev, "statistics/rx_packets", NULL, 0);
	r->dwInDiscards = sys(dev, "statistics/rx_dropped", NULL, 0);
	r->dwInErrors = sys(dev, "statistics/rx_errors", NULL, 0);
	r->dwOutOctets = sys(dev, "statistics/tx_bytes", NULL, 0);
	r->dwOutUcastPkts = sys(dev, "statistics/tx_packets", NULL, 0);
	r->dwOutDiscards = sys(dev, "statistics/tx_dropped", NULL, 0);
	r->dwOutErrors = sys(dev, "statistics/tx_errors", NULL, 0);
	r->dwDescrLen = snprintf((char *)r->bDescr, sizeof r->bDescr, "%s %s",
		r->dwType == 24 ? "Loopback interface" : r->dwType == 6 ? "Ethernet adapter" : "Network interface", dev);
}

unsigned int GetIfEntry(MIB_IFROW *r)
{
	char dev[IF_NAMESIZE];
	if (!if_indextoname(r->dwIndex, dev))
		return ERROR_INVALID_DATA;
	fill_row(dev, r);
	return 0;
}

/* MIB_IFTABLE: a DWORD count, then the rows. */
unsigned int GetIfTable(unsigned char *t, uint32_t *size, int order)
{
	uint32_t n = 0, need;
	struct dirent *e;
	DIR *d = opendir("/sys/class/net");
	while (d && (e = readdir(d)))
		if (e->d_name[0] != '.') {
			if (t && 4 + (n + 1) * sizeof(MIB_IFROW) <= *size)
				fill_row(e->d_name, (MIB_IFROW *)(t + 4) + n);
			n++;
		}
	if (d)
		closedir(d);
	need = 4 + n * sizeof(MIB_IFROW);
	if (!t || *size < need) {
		*size = need;
		return ERROR_INSUFFICIENT_BUFFER;
	}
	memcpy(t, &n, 4);
	return 0;
}

unsigned int FlushIpNetTable(uint32_t ifIndex)
{
	char dev[IF_NAMESIZE];
	int max = read_arp(NULL, 0), n, s = socket(AF_INET, SOCK_DGRAM, 0);
	unsigned int err = 0;
	MIB_IPNETROW *rows = calloc(max + 1, sizeof *rows);
	if (!if_indextoname(ifIndex, dev))
		err = ERROR_INVALID_PARAMETER;
	if ((n = read_arp(rows, max)) > max)
		n = max;
	for (int i = 0; !err && i < n; i++)
		if (rows[i].dwIndex == ifIndex) {
			struct arpreq req;
			memset(&req, 0, sizeof req);
			req.arp_pa.sa_family = AF_INET;
			((struct sockaddr_in *)&req.arp_pa)->sin_addr.s_addr = rows[i].dwAddr;
			strcpy(req.arp_dev, dev);
			if (ioctl(s, SIOCDARP, &req) < 0 && errno != ENXIO)
				err = errno == EPERM ? ERROR_ACCESS_DENIED : ERROR_GEN_FAILURE;
		}
	free(rows);
	close(s);
	return err;
}

/* Only the IPv4 ARP table is stood in for. */
unsigned int FlushIpNetTable2(uint16_t family, uint32_t ifIndex)
{
	return family == 23 ? ERROR_NOT_SUPPORTED : FlushIpNetTable(ifIndex);
}
