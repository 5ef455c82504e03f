using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TalriTia.UI
{
	// A callback to update LV item:
	public delegate void UlvUpdateItemDelegate(UpdatableListView uplv, ListViewItem item, object obj);
	// a callback to get an object's key that serves as unique identifier
	public delegate object UlvGetItemKeyDelegate(UpdatableListView uplv, object obj);
	// A callback to compare two objects for sorting
	public delegate int UlvCompareItemsDelegate(UpdatableListView uplv, ColumnHeader column, SortOrder sortOrder,
		object obj1, object obj2);

	// Updatable ListView
	public class UpdatableListView : ListView
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Equality and hash use only the wrapped object, not the ListViewItem.
		/// </summary>
		protected class ListItem
		{
			public object Item;
			public ListViewItem LvItem;
			public ListItem(object item, ListViewItem lvItem)
			{
				if (item == null)
					throw new Exception("item");
				Item = item;
				LvItem = lvItem;
			}
			public override int GetHashCode()
			{
				return Item.GetHashCode();
			}
			public override bool Equals(object obj)
			{
				ListItem listItem = obj as ListItem;
				if (listItem == null)
					return false;
				return Item.Equals(listItem.Item);
			}
		}
		// We only use this comparer to sort items according to which column the user clicked on.
		// The real item comparison is done via a callback.
		//
		protected class ItemComparer : System.Collections.IComparer
		{
			protected UpdatableListView _Parent;
			protected ColumnHeader _Column;
			protected SortOrder _SortOrder;
			protected UlvCompareItemsDelegate _CompareItemsDelegate;
			public UpdatableListView Parent { get { return _Parent; } }
			public ColumnHeader Column { get { return _Column; } set { _Column = value; } }
			public SortOrder SortOrder { get { return _SortOrder; } set { _SortOrder = value; } }
			public UlvCompareItemsDelegate CompareItemsDelegate
			{
				get { return _CompareItemsDelegate; }
				set { _CompareItemsDelegate = value; }
			}
			public ItemComparer(UpdatableListView parent)
			{
				_Parent = parent;
			}
			public int Compare(object o1, object o2)
			{
				int r = 0;
				ListViewItem item1 = (ListViewItem)o1;
				ListViewItem item2 = (ListViewItem)o2;
				// Every row must carry its object in Tag; SetItems and UpdateItem keep it set.
				if (item1.Tag == null || item2.Tag == null)
					throw new Exception("Internal error: ListViewItem's tag is null");
				// With no callback, column or order, all rows compare equal and the ListView keeps
				// their current order.
				if (_CompareItemsDelegate != null && _Column != null && _SortOrder != SortOrder.None)
				{
					r = _CompareItemsDelegate(_Parent, _Column, _SortOrder, item1.Tag, item2.Tag);
				}
				return r;
			}
			public bool SortBy(ColumnHeader col, SortOrder sortOrder)
			{
				// A re-sort is reported only when the column or order really changed and a compare
				// callback exists; the new values are stored either way.
				bool resort = _CompareItemsDelegate != null && col != null
					&& sortOrder != SortOrder.None
					&& (col != _Column || sortOrder != _SortOrder);
				_Column = col;
				_SortOrder = sortOrder;
				return resort;
			}
			public bool SortBy(ColumnHeader col)
			{
				// Clicking the current column flips its order; a new column keeps the current
				// order, and None turns into Ascending.
				SortOrder sortOrder = _SortOrder;
				if (col == _Column)
				{
					if (sortOrder == SortOrder.Ascending)
						sortOrder = SortOrder.Descending;
					else if (sortOrder == SortOrder.Descending)
						sortOrder = SortOrder.Ascending;
				}
				if (sortOrder == SortOrder.None)
					sortOrder = SortOrder.Ascending;
				return SortBy(col, sortOrder);
			}
		}
		// Updated in SetCallbacks()
		// 
		protected UlvUpdateItemDelegate _UpdateItemDelegate = null;
		protected UlvGetItemKeyDelegate _GetItemKeyDelegate = null;
		protected ItemComparer _Sorter;
		// to avoid confusion and unnecessary trouble, sorting is not permanent:
		// request to sort is ignored or delayed until we leave SetItems. Or 
		// client just has to set itemSorter = null.
		protected int _InSetItems;
		// index for fast searching. Allows to update the item fast and resolve duplicate keys
		protected class ItemDict : TalriTia.Collections.KeyAndRefDictionary<object, object, ListViewItem>
		{}
		protected ItemDict _Items = new ItemDict();

		protected bool _SortEnabled = true;
		// allows turning OFF sorting when the user clicks a column header.
		//
		//	Note that programmatic calls to SortBy(...) and the sorting performed
		//	by SetItems(...) are still working, provided client supplies the callback.
		public bool SortEnabled { get { return _SortEnabled; } set { _SortEnabled = value; } }

		public UpdatableListView()
			: base()	// initializes the ListView
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserMouse, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			InitializeComponent();
			_Sorter = new ItemComparer(this);
		}
		// set callbacks for updating the items, and for sorting them
		public void SetCallbacks(
			UlvUpdateItemDelegate updateItemDelegate,
			UlvGetItemKeyDelegate getItemKeyDelegate,
			UlvCompareItemsDelegate compareItemsDelegate)
		{
			_UpdateItemDelegate = updateItemDelegate;
			_GetItemKeyDelegate = getItemKeyDelegate;
			_Sorter.CompareItemsDelegate = compareItemsDelegate;
		}
		public void SetCallbacks(
			UlvUpdateItemDelegate updateItemDelegate,
			UlvGetItemKeyDelegate getItemKeyDelegate)
		{
			SetCallbacks(updateItemDelegate, getItemKeyDelegate, null);
		}
		// Updates the list view intelligently, looking at the given list of objects.
		// Then provides values from the object to the list view items using
		// update callback.
		// If itemList == null, clears the entire list view.
		public void SetItems(System.Collections.ICollection itemList)
		{
			// Counts nested calls; selection events are held back while it is above zero.
			_InSetItems++;
			BeginUpdate();
			// The sorter is removed during the update, so each Add does not trigger a sort;
			// putting it back in finally sorts once and also runs if a callback throws.
			ListViewItemSorter = null;
			try
			{
				if (itemList != null)
				{
					ItemDict newDict = new ItemDict();
					// First, add or update items in the collection
					foreach (Object item in itemList)
					{
						// The callback must return a non-null key; the key together with the
						// object picks the row, so objects with equal keys can each have a row.
						object key = GetItemKey(item);
						// See if the item is already in the ListView
						Object obj;
						ListViewItem lvItem;
						if(!_Items.Get(key, item, out obj, out lvItem))
						{
							// Doesn't exist, so add it
							lvItem = new ListViewItem();
							Items.Add(lvItem);
							_Items.Add(key, item, lvItem);
						}
						// Keep the tag updated to the latest value
						lvItem.Tag = item;
						// Add to a temporary set so we can delete unused items later
						newDict.Add(key, item, lvItem);
						// Update LV item name, images, and so on:
						UpdateItem(lvItem);
					}
					int numRemoved = 0;

					// How many old entries are missing from the new list; the loop below stops
					// after removing that many rows.
					int numFreed = (_Items.Count) - newDict.Count;
					// Now remove unused items
					if (numFreed > 0)
					{
						for(int i = Items.Count-1; i >= 0; i--)
						{
							ListViewItem lvItem = Items[i];
							// Rows are removed by walking backward, so RemoveAt does not shift
							// indexes still to be visited.
							if (!newDict.Contains(GetItemKey(lvItem.Tag), lvItem.Tag))
							{
								Items.RemoveAt(i);
								numRemoved++;
								// stop once we've removed more than expected
								if (numRemoved > numFreed)
									break;
							}
						}
					}
					// make new set be the current
					_Items = newDict;
				}
				else
				{
					Items.Clear();
					_Items.Clear();
				}
			}
			finally
			{
				ListViewItemSorter = _Sorter;
				EndUpdate();
				_InSetItems--;
			}
		}
		// just update each item via update callback.
		// use when just a couple of items have changed; repositions
		// affected items when sorting is needed.
		// 
		// Use UpdateItem(object item) when supplying an updated item.
		//
		public void UpdateItems()
		{
			BeginUpdate();
			// The sorter is removed while rows change, then set back, which re-sorts once by the
			// changed values.
			ListViewItemSorter = null;
			foreach (ListViewItem item in Items)
			{
				UpdateItem(item);
			}
			ListViewItemSorter = _Sorter;
			EndUpdate();
		}
		public object GetItem(ListViewItem lvItem)
		{
			if (lvItem == null)
				return null;
			return lvItem.Tag;
		}
		public ListViewItem GetLvItem(object item)
		{
			ListViewItem lvItem = null;
			object oldItem;
			if (item == null || !_Items.Get(GetItemKey(item), item, out oldItem, out lvItem))
				lvItem = null;
			return lvItem;
		}
		// Allows to explicitly update the item (i.e., make the item reflect the changes)
		//
		// It is particularly useful if this is the only incremental change, and the 
		// object being updated is given as a parameter. This call would find
		// the related item and update it, and requires fewer actions than if you had to 
		// call SetItems with a full collection of items.
		// 
		public void UpdateItem(object item)
		{
			object key = GetItemKey(item);
			// Objects not already in the list are ignored; SetItems is needed to add them.
			if (_Items.Contains(key, item))
			{
				_Items.Set(key, item);
				// The row's Tag takes the new object, as in SetItems, so the row shows its values.
				ListViewItem lvItem = _Items.GetTag(key, item);
				lvItem.Tag = item;
				UpdateItem(lvItem);
			}
		}
		// Re-sorts listview, or sets the sorter, if the sorter is not initialiazed
		public void SortBy(ColumnHeader col, SortOrder order)
		{
			// The list is sorted only while _Sorter is installed; inside SetItems it is null, and
			// the finally block there applies the new order.
			if (_Sorter.SortBy(col, order) && ListViewItemSorter == _Sorter)
				Sort();
		}
		// Toggles between ascending and descending.
		public void SortBy(ColumnHeader col)
		{
			if (_Sorter.SortBy(col) && ListViewItemSorter == _Sorter)
				Sort();
		}
		// get an array of client's selected items
		public object[] GetSelectedItems()
		{
			object[] items = null;
			int cnt = SelectedItems.Count;
			if (cnt > 0)
			{
				items = new object[cnt];
				int i = 0;
				foreach (ListViewItem lvItem in SelectedItems)
					items[i++] = GetItem(lvItem);
			}
			return items;
		}
		// returns an item only if there is exactly one selected item
		public object GetSelectedItem(out ListViewItem lvItem)
		{
			lvItem = null;
			object item = null;
			int cnt = SelectedItems.Count;
			if (cnt == 1)
			{
				lvItem = SelectedItems[0];
				item = GetItem(lvItem);
			}
			return item;
		}
		// get a currently selected item
		public object GetSelectedItem()
		{
			ListViewItem lvItem;
			return GetSelectedItem(out lvItem);
		}
		public void SelectItem(object item, bool clearSelection)
		{
			BeginUpdate();
			try
			{
				// Clearing and selecting inside one BeginUpdate block avoids repainting between
				// the steps.
				if (clearSelection)
					SelectedItems.Clear();
				ListViewItem lvItem = GetLvItem(item);
				if (lvItem != null)
					lvItem.Selected = true;
			}
			finally
			{
				EndUpdate();
			}
		}
		public void SelectItems(System.Collections.ICollection items, bool clearSelection)
		{
			BeginUpdate();
			try
			{
				if (clearSelection)
					SelectedItems.Clear();
				if (items != null)
				{
					foreach (object item in items)
					{
						ListViewItem lvItem = GetLvItem(item);
						if (lvItem != null)
							lvItem.Selected = true;
					}
				}
			}
			finally
			{
				EndUpdate();
			}
		}
		
		protected void UpdateItem(ListViewItem lvItem)
		{
			if (lvItem != null)
			{
				if (lvItem.Tag == null)
					throw new Exception("Internal error: item is null");
				if (_UpdateItemDelegate == null)
					throw new Exception("Internal error: _UpdateItemDelegate is null");
				// insert empty subitems (this sucks bad)
				int cnt = Columns.Count;
				while (lvItem.SubItems.Count < cnt)
					lvItem.SubItems.Add((string)null);
				while (lvItem.SubItems.Count > cnt)
					lvItem.SubItems.RemoveAt(lvItem.SubItems.Count-1);
				_UpdateItemDelegate(this, lvItem, lvItem.Tag);
			}
		}
		protected object GetItemKey(object item)
		{
			if (item == null)
				throw new ArgumentException("item");
			if (_GetItemKeyDelegate == null)
				throw new Exception("Internal error: _GetItemKeyDelegate is null");
			object key = _GetItemKeyDelegate(this, item);
			if (key == null)
				throw new Exception("User code error: _GetItemKeyDelegate returned null");
			return key;
		}
		// Do not fire events while populating list
		// 
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// Selection changes caused by SetItems do not reach the client's handlers.
			if (_InSetItems == 0)
				base.OnSelectedIndexChanged(e);
		}
		protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
		{
			if (_InSetItems == 0)
				base.OnItemSelectionChanged(e);
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.FullRowSelect = true;
			this.HideSelection = false;
			this.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.UpdatableListView_ColumnClick);
			this.ResumeLayout(false);
		}
		#endregion
		//
		// Sorting code
		//
 		private void UpdatableListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Header clicks sort only when sorting is enabled and a compare callback exists. The
			// first click sorts ascending and later clicks on the same column flip the order.
			if (_SortEnabled && _Sorter.CompareItemsDelegate != null)
			{
				if (_Sorter.SortOrder == SortOrder.None)
					SortBy(Columns[e.Column], SortOrder.Ascending);
				else
					SortBy(Columns[e.Column]);
			}
		}
	}
}
