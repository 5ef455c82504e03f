/*
 * Defines a typed DataSet with one Hosts table of five string columns, keyed by MacAddr. The
 * row-type overrides make NewRow return a HostsRow. The casts in the indexer, FindByMacAddr and
 * AddHostsRow depend on that.
 */
using System;
using System.Data;

namespace CsWolData
{
    /// <summary>
    /// The stored hosts (hostlist.xml), keyed by MAC address.
    /// </summary>
    public class dsHosts : DataSet
    {
        public HostsDataTable Hosts { get; private set; }

        public dsHosts()
        {
            // DataSetName and the table name become element names when the set is written or read
            // as XML, so they must match what stored files use.
            DataSetName = "dsHosts";
            Hosts = new HostsDataTable();
            Tables.Add(Hosts);
        }

        public class HostsDataTable : DataTable
        {
            public HostsDataTable()
                : base("Hosts")
            {
                Columns.Add("BrodcastAddr", typeof(string));
                DataColumn mac = Columns.Add("MacAddr", typeof(string));
                Columns.Add("HostName", typeof(string));
                Columns.Add("HostDescr", typeof(string));
                Columns.Add("SourceInterface", typeof(string));
                // The primary key lets Rows.Find look rows up by MAC. Adding a second row with the
                // same MAC throws a ConstraintException.
                PrimaryKey = new DataColumn[] { mac };
            }

            public int Count { get { return Rows.Count; } }

            public HostsRow this[int index] { get { return (HostsRow)Rows[index]; } }

            public HostsRow FindByMacAddr(string macAddr)
            {
                // Returns null when no row has that MAC.
                return (HostsRow)Rows.Find(macAddr);
            }

            public HostsRow AddHostsRow(string brodcastAddr, string macAddr, string hostName, string hostDescr, string sourceInterface)
            {
                HostsRow row = (HostsRow)NewRow();
                // Values go in by position, so this order must match the column order above.
                row.ItemArray = new object[] { brodcastAddr, macAddr, hostName, hostDescr, sourceInterface };
                Rows.Add(row);
                return row;
            }

            public void RemoveHostsRow(HostsRow row)
            {
                Rows.Remove(row);
            }

            protected override Type GetRowType()
            {
                return typeof(HostsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new HostsRow(builder);
            }
        }

        public class HostsRow : DataRow
        {
            internal HostsRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// "as string" turns a DBNull field into null instead of throwing.
            /// </summary>
            public string BrodcastAddr { get { return this["BrodcastAddr"] as string; } set { this["BrodcastAddr"] = value; } }
            public string MacAddr { get { return this["MacAddr"] as string; } set { this["MacAddr"] = value; } }
            public string HostName { get { return this["HostName"] as string; } set { this["HostName"] = value; } }
            public string HostDescr { get { return this["HostDescr"] as string; } set { this["HostDescr"] = value; } }
            public string SourceInterface { get { return this["SourceInterface"] as string; } set { this["SourceInterface"] = value; } }

            public bool IsHostNameNull()
            {
                return IsNull("HostName");
            }
        }
    }
}
