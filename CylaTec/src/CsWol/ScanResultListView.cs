using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Collections.Generic;

using TalriTia;
using TalriTia.UI;
using CsWolPing;


namespace CsWol
	{
	/// summary
	/// Custom ListView for the dialog (list machine pinged during scan);
	/// summary
	public class ScanResultListView : UpdatableListView
		{
		#region Fields
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ColumnHeader ColIP;
		private System.Windows.Forms.ColumnHeader ColMACAddr;
		private System.Windows.Forms.ColumnHeader ColHostName;
		#endregion

		#region Constructors
		/// summary
		/// Class constructor;
		/// summary
		public ScanResultListView() : base()
			{
			// Columns must exist before SortBy is called with ColHostName.
			InitializeComponent();

			// Set the callback functions;
			this.SetCallbacks(new UlvUpdateItemDelegate(this.UlvUpdateItemCallback),
				new UlvGetItemKeyDelegate(this.UlvGetItemKeyCallback),
				new UlvCompareItemsDelegate(this.UlvCompareItemCallback));

			// Force initial sort of items;
			this.SortBy(this.ColHostName);

			} // Class constructor(ScanResultListView);
		#endregion

		#region Dispose
		/// summary
		/// Release resources;
		/// summary
		protected override void Dispose(bool disposing) 
			{
			if (disposing) 
				{
				if (components != null) 
					{
					components.Dispose();
					}
				}
			base.Dispose(disposing);

			} // Dispose;
		#endregion

		#region Windows Form Designer generated code
		/// summary
		/// Windows: Create the ListView;
		/// summary
		private void InitializeComponent() 
			{
			this.components = new System.ComponentModel.Container();
			this.ColHostName = new System.Windows.Forms.ColumnHeader();
			this.ColIP = new System.Windows.Forms.ColumnHeader();
			this.ColMACAddr = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();

			// The columns and their properties;
			this.ColHostName.Text = "Host name";
			this.ColHostName.Width = 130;

			this.ColIP.Text = "IP address";
			this.ColIP.Width = 130;

			this.ColMACAddr.Text = "MAC address";
			this.ColMACAddr.Width = 130;

			this.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
					  this.ColHostName,
					  this.ColMACAddr,
					  this.ColIP});

			this.FullRowSelect = true;
			this.HideSelection = false;
			this.GridLines = true;
			this.View = System.Windows.Forms.View.Details;
			this.ResumeLayout(false);

			} // End InitializeComponent;
		#endregion

		#region Callback functions
		/// summary
		/// Callback used to get the key of an item of the ListView;
		/// summary
		protected object UlvGetItemKeyCallback(UpdatableListView lv, object item)
			{
			// Each row's item is a KeyValuePair whose key is the MAC address string; that key
			// identifies the row across updates, so it must be unique per machine.
			return ((KeyValuePair<string, HostStateComplete>)item).Key;
	
			} // UlvGetItemKeyCallback;

		/// summary
		/// Convert a List of IPAddress into a string;
		/// summary
		private string GetIpsStr(List<IPAddress> ips)
			{
			string	sIps = "";

			if (ips != null)
				{	
				for (int i = 0; i < ips.Count; i++)
					{
					if (i > 0)
						sIps += ", ";
					sIps += ips[i].ToString();
					}
				}
			return sIps;

			} // End GetIpsStr;

		/// summary
		/// Callback used to update members of the ListView;
		/// summary
		protected void UlvUpdateItemCallback(UpdatableListView lv, ListViewItem lvitem, object item)
			{
			KeyValuePair<string, HostStateComplete>	kvp = (KeyValuePair<string, HostStateComplete>)item;

			// Update fields of the ListView ...;
			lvitem.SubItems[this.ColHostName.Index].Text = kvp.Value.HostName;
			// Addresses are joined with ", " in list order; a null list gives an empty cell.
			lvitem.SubItems[this.ColIP.Index].Text = GetIpsStr(kvp.Value.IPS);
			// The MAC address column shows the item key, not a field of the host state.
			lvitem.SubItems[this.ColMACAddr.Index].Text = kvp.Key;
			
			switch (kvp.Value.Power)
				{
				case HostPower.On:
					{
					// Image indices assume the image list holds unknown at 0, on at 1 and off at
					// 2.
					lvitem.ImageIndex = 1;
					break;
					}
				case HostPower.Off:
					{
					lvitem.ImageIndex = 2;
					break;
					}
				case HostPower.Indeterminate:
					{
					lvitem.ImageIndex = 0;
					break;
					}
				}

			// Every update re-checks the row, so a row the user unchecked becomes checked again
			// when its host is refreshed.
			lvitem.Checked = true;

			} // UlvUpdateItemCallback;

		/// summary
		/// Callback used for sorting by columns;
		/// summary
		protected int UlvCompareItemCallback(UpdatableListView lv, ColumnHeader col, 
			SortOrder sort, object item1, object item2)
			{
			int	res = 0;
			KeyValuePair<string, HostStateComplete>	kvp1 = 
				(KeyValuePair<string, HostStateComplete>)item1;
			KeyValuePair<string, HostStateComplete>	kvp2 = 
				(KeyValuePair<string, HostStateComplete>)item2;

			bool	descending;
			// A host with no address sorts as IPAddress.None; IPS must not be null here, unlike in
			// GetIpsStr.
			IPAddress	ip1 = IPAddress.None;
			IPAddress	ip2 = IPAddress.None;

			// Retrieve the 1st IP of each item;
			if (kvp1.Value.IPS.Count > 0)
				ip1 = kvp1.Value.IPS[0];
			// Only the first address of each host takes part in the IP sort.
			if (kvp2.Value.IPS.Count > 0)
				ip2 = kvp2.Value.IPS[0];
			
			// Instantiate an IP comparer object;
			IPSortingComparer ipcmp = new IPSortingComparer();

			// Sorting descendant ?;
			descending = (sort == SortOrder.Descending);
			
			if (col == this.ColMACAddr)
				{
				res = Helpers.Compare(kvp1.Key, kvp2.Key, descending);
				}
			else if (col == this.ColIP)
				{
				res = ipcmp.Compare(ip1, ip2, descending);
				}
			else if (col == this.ColHostName)
				{
				res = Helpers.Compare(kvp1.Value.HostName, kvp2.Value.HostName, 
					descending);
				}

			// A column not matched above returns 0, leaving those rows in their current order.
			return res;

			} // UlvCompareItemCallback;
		#endregion

		#region Methods
		/// summary
		/// Update the list;
		/// summary
		public void UpdateList()
			{
			} // End UpdateList;
		#endregion
		}

	} // End namespace CsWol;
