/*
 * Shows a modal error dialog with a short description on top and an expandable details area below.
 * Opening or closing the details resizes the form and updates the toggle button and details panel
 * together. Static ShowError helpers create, show and dispose a dialog in one call, and the
 * form-level Copy button puts both texts on the clipboard.
 */
using System;
using System.Windows.Forms;


namespace TalriTia.UI {
  public partial class DlgException : Form {
    // Protected static fields

    protected static string _DefaultTitle = "Application error";

    // Protected fields

    protected bool _ShowDetails;

    /// <summary>
    /// Cleared after the first Activated event so that OK is focused only once, not every time the
    /// window is reactivated.
    /// </summary>
    protected bool _FirstActivation = true;


    // Constructors

    public DlgException() {
      InitializeComponent();
      // The dialog always starts with the details collapsed.
      ShowDetails(false);
    }


    protected void UpdateControls() {
      BuDetails.Text = _ShowDetails ? "Hide &details <<<" : "Show &details >>>";
      // Disabling the panel keeps the hidden details box from receiving focus or input.
      PaClient.Enabled = _ShowDetails;
    }


    protected void ShowDetails(bool show) {
      // h is the frame and caption height plus the top and bottom panels. With the designer sizes
      // (100 and 23) and a frame of N pixels, the collapsed height is N+123 and the expanded
      // height is N+373.
      int h = Height - ClientSize.Height + PaTop.Height + PaBottom.Height;
      if (show) 
        Height = h + 250;
      else Height = h;
      _ShowDetails = show;
      UpdateControls();
    }


    protected void ToggleDetails() {
      ShowDetails(!_ShowDetails);
    }


    public DialogResult ShowDialog(IWin32Window owner, string descr, string title, Exception e) {
      // A null title falls back to the shared default title.
      Text = title == null ? _DefaultTitle : title;

      if (e != null) {
        TbDescr.Text = string.Format("{0}\r\n\r\nMessage: {1}", descr, e.Message);
        TbDetails.Text = string.Format("Details: {1}", e.Message, e.ToString());
      } else {
        TbDescr.Text = descr;
        TbDetails.Text = "No error datails available";
      }

      return ShowDialog(owner);
    }


    public DialogResult ShowDialog(IWin32Window owner, string descr, Exception e) {
      return ShowDialog(owner, descr, null, e);
    }


    public static DialogResult ShowError(IWin32Window owner, string descr, string title, Exception e) {
      // The using block disposes the form after the modal call returns.
      using (var dlg = new DlgException())
        return dlg.ShowDialog(owner, descr, title, e);
    }


    public static DialogResult ShowError(IWin32Window owner, string descr, Exception e) {
      using (var dlg = new DlgException())
        return dlg.ShowDialog(owner, descr, e);
    }


    // Private methods

    private void BuDetails_Click(object sender, EventArgs e) {
      ToggleDetails();
    }


    private void BuCopy_Click(object sender, EventArgs e) {
      Clipboard.SetData(DataFormats.Text, string.Format("Description: {0}\r\n\r\n{1}", TbDescr.Text, TbDetails.Text));
    }


    private void BuOk_Click(object sender, EventArgs e) {
      DialogResult = DialogResult.OK;
    }


    private void DlgException_Activated(object sender, EventArgs e) {
      if (_FirstActivation) {
        BuOk.Focus();
        _FirstActivation = false;
      }
    }
  }
}
