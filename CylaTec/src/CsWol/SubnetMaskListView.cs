/*
 * A Windows Forms details list view that shows Subnet objects as rows with range, start address,
 * end address and enabled columns. The constructor builds the columns, hands three callbacks to
 * the UpdatableListView base (item key, row filling, comparison), then sorts by the range column.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TalriTia;
using TalriTia.UI;

using CsWolPing;
using CsWolData;

namespace CsWol {
	public class SubnetMaskListView : UpdatableListView {
		protected object UlvGetItemKeyCallback(UpdatableListView lv, object item) {
			return item;
		}

		protected void UlvUpdateItemCallback(UpdatableListView lv, ListViewItem lvitem, object item) {
			Subnet subnetMask = (Subnet) item;
			lvitem.SubItems[this.ColSubnetMask.Index].Text = subnetMask.MinIP.ToString() + "/" + subnetMask.FixedBit;
			lvitem.SubItems[this.ColSubnetFrom.Index].Text = subnetMask.MinIP.ToString();
			lvitem.SubItems[this.ColSubnetTo.Index].Text = subnetMask.MaxIP.ToString();
			if (subnetMask.Enabled) {
				lvitem.SubItems[this.ColEnabled.Index].Text = "Yes";
			} else {
				lvitem.SubItems[this.ColEnabled.Index].Text = "No";
			}
			lvitem.ImageIndex = (int) WolItemImage.Blank;
		}

		/// <summary>
		/// The range and From columns both compare MinIP, so they sort identically; any other
		/// column leaves ret at 0, treating all items as equal.
		/// </summary>
		protected int UlvCompareItemCallback(UpdatableListView lv, ColumnHeader col, SortOrder sort, object item1, object item2) {
			int ret = 0;
			Subnet subnet1 = (Subnet) item1;
			Subnet subnet2 = (Subnet) item2;

			if (col == this.ColSubnetMask) {
				ret = new IPSortingComparer().Compare(subnet1.MinIP, subnet2.MinIP, sort == SortOrder.Descending);
			}

			if (col == this.ColSubnetFrom) {
				ret = new IPSortingComparer().Compare(subnet1.MinIP, subnet2.MinIP, sort == SortOrder.Descending);
			}

			if (col == this.ColSubnetTo) {
				ret = new IPSortingComparer().Compare(subnet1.MaxIP, subnet2.MaxIP, sort == SortOrder.Descending);
			}

			if (col == this.ColEnabled) {
				ret = Helpers.Compare(subnet1.Enabled, subnet2.Enabled, sort == SortOrder.Descending);
			}

			return ret;
		}

		public SubnetMaskListView() {
			InitializeComponent();
			// This must follow InitializeComponent, because the callbacks and SortBy use the
			// column fields, which are null until then.
			SetCallbacks(UlvUpdateItemCallback, UlvGetItemKeyCallback, UlvCompareItemCallback);
			SortBy(this.ColSubnetMask);
		}

		public SubnetMaskListView(System.ComponentModel.IContainer container)
			: this() {
			container.Add(this);
		}

		public void UpdateList() {
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.ColSubnetMask = new System.Windows.Forms.ColumnHeader();
			this.ColSubnetFrom = new System.Windows.Forms.ColumnHeader();
			this.ColSubnetTo = new System.Windows.Forms.ColumnHeader();
			this.ColEnabled = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// ColSubnetMask
			// 
			this.ColSubnetMask.Text = "IP range";
			this.ColSubnetMask.Width = 115;
			// 
			// ColSubnetFrom
			// 
			this.ColSubnetFrom.Text = "From";
			this.ColSubnetFrom.Width = 95;
			// 
			// ColSubnetTo
			// 
			this.ColSubnetTo.Text = "To";
			this.ColSubnetTo.Width = 95;
			// 
			// ColEnabled
			// 
			this.ColEnabled.Text = "Enabled";
			this.ColEnabled.Width = 95;
			// 
			// SubnetMaskListView
			// 
			this.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            		this.ColSubnetMask,
            		this.ColSubnetFrom,
            		this.ColSubnetTo,
            		this.ColEnabled});
			this.FullRowSelect = true;
			this.HideSelection = false;
			this.View = System.Windows.Forms.View.Details;
			this.ResumeLayout(false);
		}
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ColumnHeader ColSubnetMask;
		private System.Windows.Forms.ColumnHeader ColSubnetFrom;
		private System.Windows.Forms.ColumnHeader ColSubnetTo;
		private System.Windows.Forms.ColumnHeader ColEnabled;
	}
}
