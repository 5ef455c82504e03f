/*
 * Callback signatures used with CsListView. The Get delegates return cell data through out
 * parameters for an item index and a column, such as text, a check state with its text, a combo
 * box list with the selected index, or a progress value with its maximum. The Set delegates carry
 * a change for that cell back, and the remaining delegates report selection.
 */
using System.Windows.Forms;

namespace TalriTia.UI
{
	public delegate void CsListViewGetCheckBoxDelegate(CsListView sender, int itemIndex, IColInfo colInfo, out CheckState checkState, out string text);
	public delegate void CsListViewGetComboBoxDelegate(CsListView sender, int itemIndex, IColInfo colInfo, out int selectedIndex, out string[] list);
	public delegate void CsListViewGetProgressDelegate(CsListView sender, int itemIndex, IColInfo colInfo, out int val, out int maxVal);
	public delegate void CsListViewGetRadioButtonDelegate(CsListView sender, int itemIndex, IColInfo colInfo, out CheckState checkState, out string text);
	/// <summary>
	/// The handler fills in the settable members of the IRowInfo it is given instead of returning a
	/// value.
	/// </summary>
	public delegate void CsListViewGetRowInfoDelegate(CsListView sender, IRowInfo rowInfo);
	public delegate void CsListViewGetTextDelegate(CsListView sender, int itemIndex, IColInfo colInfo, out string text);
	public delegate void CsListViewItemSelectedDelegate(CsListView sender, int itemIndex);
	public delegate void CsListViewSelectionChanged(CsListView sender);
	public delegate void CsListViewSetCheckBoxDelegate(CsListView sender, int itemIndex, IColInfo colInfo);
	/// <summary>
	/// Unlike the check box and radio button setters, this one also passes the chosen index.
	/// </summary>
	public delegate void CsListViewSetComboBoxDelegate(CsListView sender, int itemIndex, IColInfo colInfo, int selectedIndex);
	public delegate void CsListViewSetRadioButtonDelegate(CsListView sender, int itemIndex, IColInfo colInfo);
}
