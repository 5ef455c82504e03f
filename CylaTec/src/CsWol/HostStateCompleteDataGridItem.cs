/*
 * Wraps a HostStateComplete as one data-grid row. The constructor copies its addresses, MAC and
 * host name into settable fields and keeps the original object for reads through HSC, so edits
 * made through the setters change only these copies.
 */
using System.Collections.Generic;

using System.Net;

using CsWolPing;

namespace CsWol {
    public class HostStateCompleteDataGridItem {
        private string _ipList;
        private string _mac;
        private string _hostName;
        private bool _add;
        private string _sourceInterface;
        private HostStateComplete _hostStateComplete;

        /// <summary>
        /// Joins the addresses with ", " in list order; a null or empty list gives an empty string.
        /// </summary>
        private string GetIpsStr(List<IPAddress> ips) {
            string str = "";
            if (ips != null) {
                for (int i=0; i<ips.Count; ++i) {
                    // The separator goes before every entry except the first, so three addresses
                    // give two separators and no trailing comma.
                    if (i > 0) {
                        str = str + ", ";
                    }
                    str = str + ips[i].ToString();
                }
            }
            return str;
        }

        public string IpList {
            get { return _ipList; }
            set { _ipList = value;  }
        }

        public string MAC {
            get { return _mac; }
            set { _mac = value; }
        }

        public string HostName {
            get { return _hostName; }
            set { _hostName = value; }
        }

        public bool Add {
            get { return _add; }
            set { _add = value; }
        }

        public string SourceInterface {
            get { return _sourceInterface; }
            set { _sourceInterface = value; }
        }

        public HostStateComplete HSC {
            get { return _hostStateComplete; }
        }

        public HostStateCompleteDataGridItem(HostStateComplete hsc, 
                                             string sourceInterface) {
            _ipList = GetIpsStr(hsc.IPS);
            _mac = hsc.MacAdrr;
            _hostName = hsc.HostName;
            // Every new row starts with Add set to true.
            _add = true;
            _sourceInterface = sourceInterface;
            _hostStateComplete = hsc;
        }

    }
}
