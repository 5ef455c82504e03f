using System;
using System.Windows.Forms;

namespace TalriTia.UI {
  partial class DlgException {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.PaTop = new System.Windows.Forms.Panel();
      this.TbDescr = new System.Windows.Forms.TextBox();
      this.LbDescr = new System.Windows.Forms.Label();
      this.PaBottom = new System.Windows.Forms.Panel();
      this.BuOk = new System.Windows.Forms.Button();
      this.BuCopy = new System.Windows.Forms.Button();
      this.BuDetails = new System.Windows.Forms.Button();
      this.PaClient = new System.Windows.Forms.Panel();
      this.TbDetails = new System.Windows.Forms.TextBox();
      this.PaTop.SuspendLayout();
      this.PaBottom.SuspendLayout();
      this.PaClient.SuspendLayout();
      this.SuspendLayout();
      // 
      // PaTop
      // 
      this.PaTop.Controls.Add(this.TbDescr);
      this.PaTop.Controls.Add(this.LbDescr);
      this.PaTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.PaTop.Location = new System.Drawing.Point(0, 0);
      this.PaTop.Name = "PaTop";
      this.PaTop.Size = new System.Drawing.Size(506, 100);
      this.PaTop.TabIndex = 0;
      // 
      // TbDescr
      // 
      this.TbDescr.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.TbDescr.Location = new System.Drawing.Point(72, 8);
      this.TbDescr.Multiline = true;
      this.TbDescr.Name = "TbDescr";
      this.TbDescr.ReadOnly = true;
      this.TbDescr.Size = new System.Drawing.Size(430, 88);
      this.TbDescr.TabIndex = 1;
      // 
      // LbDescr
      // 
      this.LbDescr.AutoSize = true;
      this.LbDescr.Location = new System.Drawing.Point(3, 10);
      this.LbDescr.Name = "LbDescr";
      this.LbDescr.Size = new System.Drawing.Size(63, 13);
      this.LbDescr.TabIndex = 0;
      this.LbDescr.Text = "Description:";
      // 
      // PaBottom
      // 
      this.PaBottom.Controls.Add(this.BuOk);
      this.PaBottom.Controls.Add(this.BuCopy);
      this.PaBottom.Controls.Add(this.BuDetails);
      this.PaBottom.Dock = System.Windows.Forms.DockStyle.Top;
      this.PaBottom.Location = new System.Drawing.Point(0, 100);
      this.PaBottom.Name = "PaBottom";
      this.PaBottom.Size = new System.Drawing.Size(506, 23);
      this.PaBottom.TabIndex = 1;
      // 
      // BuOk
      // 
      this.BuOk.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.BuOk.Location = new System.Drawing.Point(216, 0);
      this.BuOk.Name = "BuOk";
      this.BuOk.Size = new System.Drawing.Size(75, 23);
      this.BuOk.TabIndex = 1;
      this.BuOk.Text = "OK";
      this.BuOk.UseVisualStyleBackColor = true;
      this.BuOk.Click += new System.EventHandler(this.BuOk_Click);
      // 
      // BuCopy
      // 
      this.BuCopy.Location = new System.Drawing.Point(2, 0);
      this.BuCopy.Name = "BuCopy";
      this.BuCopy.Size = new System.Drawing.Size(109, 23);
      this.BuCopy.TabIndex = 0;
      this.BuCopy.Text = "&Copy to clipboard";
      this.BuCopy.UseVisualStyleBackColor = true;
      this.BuCopy.Click += new System.EventHandler(this.BuCopy_Click);
      // 
      // BuDetails
      // 
      this.BuDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.BuDetails.Location = new System.Drawing.Point(399, 0);
      this.BuDetails.Name = "BuDetails";
      this.BuDetails.Size = new System.Drawing.Size(104, 23);
      this.BuDetails.TabIndex = 2;
      this.BuDetails.Text = "<details>";
      this.BuDetails.UseVisualStyleBackColor = true;
      this.BuDetails.Click += new System.EventHandler(this.BuDetails_Click);
      // 
      // PaClient
      // 
      this.PaClient.Controls.Add(this.TbDetails);
      this.PaClient.Dock = System.Windows.Forms.DockStyle.Fill;
      this.PaClient.Location = new System.Drawing.Point(0, 123);
      this.PaClient.Name = "PaClient";
      this.PaClient.Size = new System.Drawing.Size(506, 153);
      this.PaClient.TabIndex = 2;
      // 
      // TbDetails
      // 
      this.TbDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.TbDetails.Location = new System.Drawing.Point(4, 4);
      this.TbDetails.Multiline = true;
      this.TbDetails.Name = "TbDetails";
      this.TbDetails.ReadOnly = true;
      this.TbDetails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.TbDetails.Size = new System.Drawing.Size(499, 146);
      this.TbDetails.TabIndex = 0;
      // 
      // DlgException
      // 
      this.AcceptButton = this.BuOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(506, 276);
      this.Controls.Add(this.PaClient);
      this.Controls.Add(this.PaBottom);
      this.Controls.Add(this.PaTop);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(400, 155);
      this.Name = "DlgException";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Activated += new System.EventHandler(this.DlgException_Activated);
      this.PaTop.ResumeLayout(false);
      this.PaTop.PerformLayout();
      this.PaBottom.ResumeLayout(false);
      this.PaClient.ResumeLayout(false);
      this.PaClient.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Panel PaTop;
    private System.Windows.Forms.Label LbDescr;
    private System.Windows.Forms.Panel PaBottom;
    private System.Windows.Forms.Button BuDetails;
    private System.Windows.Forms.Panel PaClient;
    private System.Windows.Forms.TextBox TbDescr;
    private System.Windows.Forms.Button BuCopy;
    private System.Windows.Forms.TextBox TbDetails;
    private System.Windows.Forms.Button BuOk;
  }
}
