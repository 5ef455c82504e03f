/*
 * Defines a typed DataSet with a Subnet table (address text, prefix length and enabled flag) and a
 * Settings table holding the ping interval. The overrides of GetRowType and NewRowFromBuilder make
 * NewRow produce the typed rows that the Add methods and indexers cast to.
 */
using System;
using System.Data;

namespace CsWolData
{
    /// <summary>
    /// The subnets to scan and the program's settings (settings.xml).
    /// </summary>
    public class dsSubnet : DataSet
    {
        public SubnetDataTable Subnet { get; private set; }
        public SettingsDataTable Settings { get; private set; }

        public dsSubnet()
        {
            // DataSetName and the table names become element names when the set is saved or loaded
            // as XML.
            DataSetName = "dsSubnet";
            Subnet = new SubnetDataTable();
            Settings = new SettingsDataTable();
            Tables.Add(Subnet);
            Tables.Add(Settings);
        }

        public class SubnetDataTable : DataTable
        {
            public SubnetDataTable()
                : base("Subnet")
            {
                Columns.Add("IPAddress", typeof(string));
                Columns.Add("FixedBit", typeof(int));
                // There is no primary key, so the same subnet can be added more than once.
                Columns.Add("Enabled", typeof(bool));
            }

            public int Count { get { return Rows.Count; } }

            public SubnetRow this[int index] { get { return (SubnetRow)Rows[index]; } }

            public SubnetRow AddSubnetRow(string ipAddress, int fixedBit, bool enabled)
            {
                SubnetRow row = (SubnetRow)NewRow();
                // ItemArray fills by position: address, then prefix length, then enabled.
                row.ItemArray = new object[] { ipAddress, fixedBit, enabled };
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType()
            {
                return typeof(SubnetRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SubnetRow(builder);
            }
        }

        public class SubnetRow : DataRow
        {
            internal SubnetRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// These accessors cast directly, so a DBNull field throws InvalidCastException rather
            /// than returning null.
            /// </summary>
            public string IPAddress { get { return (string)this["IPAddress"]; } set { this["IPAddress"] = value; } }
            public int FixedBit { get { return (int)this["FixedBit"]; } set { this["FixedBit"] = value; } }
            public bool Enabled { get { return (bool)this["Enabled"]; } set { this["Enabled"] = value; } }
        }

        public class SettingsDataTable : DataTable
        {
            public SettingsDataTable()
                : base("Settings")
            {
                Columns.Add("PingHostInterval", typeof(uint));
            }

            /// <summary>
            /// Rows[index] throws when no row exists there, for example index 0 on an empty
            /// Settings table.
            /// </summary>
            public SettingsRow this[int index] { get { return (SettingsRow)Rows[index]; } }

            public SettingsRow AddSettingsRow(uint pingHostInterval)
            {
                SettingsRow row = (SettingsRow)NewRow();
                // The value is set on the detached row before Rows.Add attaches it; each call adds
                // another row.
                row.PingHostInterval = pingHostInterval;
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType()
            {
                return typeof(SettingsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SettingsRow(builder);
            }
        }

        public class SettingsRow : DataRow
        {
            internal SettingsRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public uint PingHostInterval { get { return (uint)this["PingHostInterval"]; } set { this["PingHostInterval"] = value; } }
        }
    }
}
