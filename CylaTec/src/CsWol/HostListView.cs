/*
 * Shows hosts as rows of a details-mode list view built on UpdatableListView. The constructor
 * builds the columns and then registers three callbacks with the base view: one returns an item's
 * key, one fills a row's text, colour and icon from a HostStateComplete, and one compares two
 * hosts for the chosen sort column. The optional current subnet is the only state shared across
 * calls. It only changes how the update callback colours a row.
 */
using System;
using System.Collections.Generic;
using TalriTia;
using TalriTia.UI;
using CsWolPing;

namespace CsWol
{
    public class HostListView : UpdatableListView
    {
        #region WINFORM FIELDS/METHODS

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ColumnHeader ColHostName;
        private System.Windows.Forms.ColumnHeader ColDescription;
        private System.Windows.Forms.ColumnHeader ColMACAddr;
        private System.Windows.Forms.ColumnHeader ColIps;
        private System.Windows.Forms.ColumnHeader ColStatus;
        private System.Windows.Forms.ColumnHeader ColLastUpdate;
        private System.Windows.Forms.ColumnHeader ColSourceInterface;

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then always lets the base
        /// view release its own resources.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Columns are added with Description first, so Description is index 0 and Host name is
        /// index 1. The callbacks reach each sub-item through the column's Index, so the row fill
        /// follows any change to this order.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ColHostName = new System.Windows.Forms.ColumnHeader();
            this.ColDescription = new System.Windows.Forms.ColumnHeader();
            this.ColMACAddr = new System.Windows.Forms.ColumnHeader();
            this.ColIps = new System.Windows.Forms.ColumnHeader();
            this.ColStatus = new System.Windows.Forms.ColumnHeader();
            this.ColLastUpdate = new System.Windows.Forms.ColumnHeader();
            this.ColSourceInterface = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // ColHostName
            // 
            this.ColHostName.Text = "Host name";
            this.ColHostName.Width = 130;
            // 
            // ColDescription
            // 
            this.ColDescription.Text = "Description";
            this.ColDescription.Width = 170;
            // 
            // ColMACAddr
            // 
            this.ColMACAddr.Text = "MAC address";
            this.ColMACAddr.Width = 115;
            // 
            // ColIps
            // 
            this.ColIps.Text = "Ip(s)";
            this.ColIps.Width = 130;
            // 
            // ColStatus
            // 
            this.ColStatus.Text = "Status";
            this.ColStatus.Width = 50;
            // 
            // ColLastUpdate
            // 
            this.ColLastUpdate.Text = "Last update";
            this.ColLastUpdate.Width = 100;
            // 
            // ColSourceInterface
            // 
            this.ColSourceInterface.Text = "Source interface";
            this.ColSourceInterface.Width = 100;
            // 
            // HostListView
            // 
            this.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.ColDescription,
            this.ColHostName,
            this.ColMACAddr,
            this.ColIps,
            this.ColStatus,
            this.ColLastUpdate,
            this.ColSourceInterface} );
            this.FullRowSelect = true;
            this.HideSelection = false;
            this.View = System.Windows.Forms.View.Details;
            this.ResumeLayout( false );

        }
#endregion

        #region UPDATABLELISTVIEW OVERRIDE

        /// <summary>
        /// Null means no subnet filter, so every row is drawn black.
        /// </summary>
        private Subnet _currentSubNet;
        public Subnet CurrentSubNet
        {
            get { return _currentSubNet; }
            set { _currentSubNet = value; }
        }

        /// <summary>
        /// Hands the base view the host's MAC address string as the value that identifies the item.
        /// </summary>
        protected object UlvGetItemKeyCallback( UpdatableListView lv, object item )
        {
            return ( ( HostStateComplete )item ).MacAdrr;
        }

        /// <summary>
        /// Joins the addresses with ", ", so two addresses give "a, b". A null or empty list gives
        /// an empty string.
        /// </summary>
        private string GetIpsStr( List<System.Net.IPAddress> ips )
        {
            string ipsStr = "";
            if( ips != null )
            {
                for( int i = 0; i < ips.Count; i++ )
                {
                    if( i > 0 )
                        ipsStr += ", ";
                    ipsStr += ips[ i ].ToString();
                }
            }
            return ipsStr;

        }
        protected void UlvUpdateItemCallback( UpdatableListView lv, System.Windows.Forms.ListViewItem lvitem, object item )
        {
            HostStateComplete host = ( HostStateComplete )item;

            // Rows start as inside the subnet and are only re-checked when a subnet is set. Hosts
            // outside it are greyed, not hidden.
            bool insideSubnet = true;
            if( _currentSubNet != null )
            {
                insideSubnet = host.IsInsideSubnet( _currentSubNet );
            }

            if( insideSubnet )
                lvitem.ForeColor = System.Drawing.Color.Black;
            else
                lvitem.ForeColor = System.Drawing.Color.Silver;


            string ipsStr = GetIpsStr( host.IPS );

            lvitem.SubItems[ ColDescription.Index ].Text = host.Descr;
            lvitem.SubItems[ ColHostName.Index ].Text = host.HostName;
            lvitem.SubItems[ ColMACAddr.Index ].Text = host.MacAdrr;
            lvitem.SubItems[ ColIps.Index ].Text = ipsStr;
            // Any power value other than these three leaves the status text unchanged.
            switch( host.Power )
            {
                case HostPower.On:
                    lvitem.SubItems[ ColStatus.Index ].Text = "On";
                    break;
                case HostPower.Off:
                    lvitem.SubItems[ ColStatus.Index ].Text = "Off";
                    break;
                case HostPower.Indeterminate:
                    lvitem.SubItems[ ColStatus.Index ].Text = "N/A";
                    break;
            }

            // DateTime.MinValue marks a host with no received data, which shows as a blank cell.
            // Other values show as day/month/year with hours and minutes joined by a dot.
            if( host.LastDataRecived != DateTime.MinValue )
                lvitem.SubItems[ ColLastUpdate.Index ].Text = host.LastDataRecived.ToString( "dd/MM/yyyy HH.mm" );
            else
                lvitem.SubItems[ ColLastUpdate.Index ].Text = "";

            if( host.SourceInterface != null )
                lvitem.SubItems[ ColSourceInterface.Index ].Text = host.SourceInterface.ToString();
            else
                lvitem.SubItems[ ColSourceInterface.Index ].Text = "";


            // Icon 0 is for an indeterminate state and 1 is for on. Every other power value uses
            // 2.
            if( host.Power == HostPower.Indeterminate )
                lvitem.ImageIndex = 0;
            else if( host.Power == HostPower.On )
                lvitem.ImageIndex = 1;
            else
                lvitem.ImageIndex = 2;


        }
        /// <summary>
        /// The Ips column sorts by the first address only, as a string passed to IPSortingComparer,
        /// and a host with no addresses compares as the empty string. Every sort passes whether the
        /// order is descending. A column not matched below returns 0.
        /// </summary>
        protected int UlvCompareItemCallback( UpdatableListView lv, System.Windows.Forms.ColumnHeader col, System.Windows.Forms.SortOrder sort, object item1, object item2 )
        {
            int result = 0;
            HostStateComplete a = ( HostStateComplete )item1;
            HostStateComplete b = ( HostStateComplete )item2;

            string firstIpA = "";
            string firstIpB = "";

            if( a.IPS.Count > 0 )
                firstIpA = a.IPS[ 0 ].ToString();

            if( b.IPS.Count > 0 )
                firstIpB = b.IPS[ 0 ].ToString();

            IPSortingComparer ipComparer = new IPSortingComparer();

            if( col == ColDescription )
            {
                result = Helpers.Compare( a.Descr, b.Descr, sort == System.Windows.Forms.SortOrder.Descending );
            }
            else if( col == ColHostName )
            {
                result = Helpers.Compare( a.HostName, b.HostName, sort == System.Windows.Forms.SortOrder.Descending );
            }
            else if( col == ColMACAddr )
            {
                result = Helpers.Compare( a.MacAdrr, b.MacAdrr, sort == System.Windows.Forms.SortOrder.Descending );
            }
            else if( col == ColIps )
            {
                result = ipComparer.Compare( firstIpA, firstIpB, sort == System.Windows.Forms.SortOrder.Descending );
            }
            else if( col == ColStatus )
            {
                result = Helpers.Compare( a.Power, b.Power, sort == System.Windows.Forms.SortOrder.Descending );
            }
            else if( col == ColLastUpdate )
            {
                result = Helpers.Compare( a.LastDataRecived, b.LastDataRecived, sort == System.Windows.Forms.SortOrder.Descending );
            }
            else if( col == ColSourceInterface )
            {
                result = ipComparer.Compare( a.SourceInterface, b.SourceInterface, sort == System.Windows.Forms.SortOrder.Descending );
            }

            return result;
        }
        #endregion

        public HostListView() : base()
        {

            InitializeComponent();

            // InitializeComponent must run first, because the callbacks read the column fields and
            // SortBy needs ColHostName to exist.
            SetCallbacks( UlvUpdateItemCallback, UlvGetItemKeyCallback, UlvCompareItemCallback );

            // The list starts sorted by host name.
            SortBy( this.ColHostName );
        }

        public void UpdateList()
        {

        }

    }
}
