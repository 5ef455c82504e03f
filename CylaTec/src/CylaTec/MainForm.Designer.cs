namespace CylaTec
{
    partial class MainForm
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._strip_Add = new System.Windows.Forms.ToolStripMenuItem();
            this._strip_Change = new System.Windows.Forms.ToolStripMenuItem();
            this._strip_Delete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this._strip_WakeUp = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this._tool_Settings = new System.Windows.Forms.ToolStripLabel();
            this._tool_NetworkScan = new System.Windows.Forms.ToolStripLabel();
            this._tool_Refresh = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._labCurrentSubnet = new System.Windows.Forms.ToolStripLabel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this._statusAdd = new System.Windows.Forms.ToolStripStatusLabel();
            this._statusChange = new System.Windows.Forms.ToolStripStatusLabel();
            this._statusDelete = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this._statusWake = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this._hostList = new CsWol.HostListView();
            this.contextMenuStrip1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._strip_Add,
            this._strip_Change,
            this._strip_Delete,
            this.toolStripMenuItem1,
            this._strip_WakeUp});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(160, 98);
            // 
            // _strip_Add
            // 
            this._strip_Add.Image = global::CylaTec.Properties.Resources.plus_16;
            this._strip_Add.Name = "_strip_Add";
            this._strip_Add.Size = new System.Drawing.Size(159, 22);
            this._strip_Add.Text = "Add host...";
            this._strip_Add.Click += new System.EventHandler(this._strip_Add_Click);
            // 
            // _strip_Change
            // 
            this._strip_Change.Image = global::CylaTec.Properties.Resources.change_16;
            this._strip_Change.Name = "_strip_Change";
            this._strip_Change.Size = new System.Drawing.Size(159, 22);
            this._strip_Change.Text = "Change host...";
            this._strip_Change.Click += new System.EventHandler(this._strip_Change_Click);
            // 
            // _strip_Delete
            // 
            this._strip_Delete.Image = global::CylaTec.Properties.Resources.minus_16;
            this._strip_Delete.Name = "_strip_Delete";
            this._strip_Delete.Size = new System.Drawing.Size(159, 22);
            this._strip_Delete.Text = "Delete host(s)";
            this._strip_Delete.Click += new System.EventHandler(this._strip_Delete_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(156, 6);
            // 
            // _strip_WakeUp
            // 
            this._strip_WakeUp.Image = global::CylaTec.Properties.Resources.wake_16;
            this._strip_WakeUp.Name = "_strip_WakeUp";
            this._strip_WakeUp.Size = new System.Drawing.Size(159, 22);
            this._strip_WakeUp.Text = "Wake up host(s)";
            this._strip_WakeUp.Click += new System.EventHandler(this._strip_WakeUp_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "host_ind.png");
            this.imageList1.Images.SetKeyName(1, "host_on.png");
            this.imageList1.Images.SetKeyName(2, "host_off.png");
            // 
            // linkLabel1
            // 
            this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel1.Location = new System.Drawing.Point(713, 44);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(101, 13);
            this.linkLabel1.TabIndex = 2;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "www.vendor.example";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Controls.Add(this.pictureBox2);
            this.panel3.Controls.Add(this.linkLabel1);
            this.panel3.Controls.Add(this.pictureBox1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(827, 63);
            this.panel3.TabIndex = 12;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox2.Image = global::CylaTec.Properties.Resources.def_logo_galrevo;
            this.pictureBox2.Location = new System.Drawing.Point(624, 11);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(190, 30);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 4;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::CylaTec.Properties.Resources.def_logo_cylatec;
            this.pictureBox1.Location = new System.Drawing.Point(12, 11);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 39);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tool_Settings,
            this._tool_NetworkScan,
            this._tool_Refresh,
            this.toolStripSeparator2,
            this._labCurrentSubnet});
            this.toolStrip1.Location = new System.Drawing.Point(0, 63);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(827, 27);
            this.toolStrip1.TabIndex = 13;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // _tool_Settings
            // 
            this._tool_Settings.Image = global::CylaTec.Properties.Resources.settings;
            this._tool_Settings.IsLink = true;
            this._tool_Settings.Name = "_tool_Settings";
            this._tool_Settings.Size = new System.Drawing.Size(73, 24);
            this._tool_Settings.Text = "Settings";
            this._tool_Settings.Click += new System.EventHandler(this._tool_Settings_Click);
            // 
            // _tool_NetworkScan
            // 
            this._tool_NetworkScan.Image = ((System.Drawing.Image)(resources.GetObject("_tool_NetworkScan.Image")));
            this._tool_NetworkScan.IsLink = true;
            this._tool_NetworkScan.Name = "_tool_NetworkScan";
            this._tool_NetworkScan.Size = new System.Drawing.Size(107, 24);
            this._tool_NetworkScan.Text = "Host detection";
            this._tool_NetworkScan.Click += new System.EventHandler(this._tool_NetworkScan_Click);
            // 
            // _tool_Refresh
            // 
            this._tool_Refresh.Image = global::CylaTec.Properties.Resources.refresh;
            this._tool_Refresh.IsLink = true;
            this._tool_Refresh.Name = "_tool_Refresh";
            this._tool_Refresh.Size = new System.Drawing.Size(70, 24);
            this._tool_Refresh.Text = "Refresh";
            this._tool_Refresh.Click += new System.EventHandler(this._tool_Refresh_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 27);
            // 
            // _labCurrentSubnet
            // 
            this._labCurrentSubnet.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this._labCurrentSubnet.Name = "_labCurrentSubnet";
            this._labCurrentSubnet.Size = new System.Drawing.Size(110, 24);
            this._labCurrentSubnet.Text = "Current subnet: N/A";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._statusAdd,
            this._statusChange,
            this._statusDelete,
            this.toolStripStatusLabel1,
            this._statusWake});
            this.statusStrip1.Location = new System.Drawing.Point(0, 426);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(827, 29);
            this.statusStrip1.TabIndex = 14;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // _statusAdd
            // 
            this._statusAdd.Image = global::CylaTec.Properties.Resources.plus;
            this._statusAdd.IsLink = true;
            this._statusAdd.Name = "_statusAdd";
            this._statusAdd.Size = new System.Drawing.Size(61, 24);
            this._statusAdd.Text = "Add...";
            this._statusAdd.Click += new System.EventHandler(this._statusAdd_Click);
            // 
            // _statusChange
            // 
            this._statusChange.Enabled = false;
            this._statusChange.Image = global::CylaTec.Properties.Resources.change;
            this._statusChange.IsLink = true;
            this._statusChange.Name = "_statusChange";
            this._statusChange.Size = new System.Drawing.Size(80, 24);
            this._statusChange.Text = "Change...";
            this._statusChange.Click += new System.EventHandler(this._statusChange_Click);
            // 
            // _statusDelete
            // 
            this._statusDelete.Enabled = false;
            this._statusDelete.Image = global::CylaTec.Properties.Resources.minus;
            this._statusDelete.IsLink = true;
            this._statusDelete.Name = "_statusDelete";
            this._statusDelete.Size = new System.Drawing.Size(64, 24);
            this._statusDelete.Text = "Delete";
            this._statusDelete.Click += new System.EventHandler(this._statusDelete_Click);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(530, 24);
            this.toolStripStatusLabel1.Spring = true;
            // 
            // _statusWake
            // 
            this._statusWake.Enabled = false;
            this._statusWake.Image = global::CylaTec.Properties.Resources.wake;
            this._statusWake.IsLink = true;
            this._statusWake.Name = "_statusWake";
            this._statusWake.Size = new System.Drawing.Size(77, 24);
            this._statusWake.Text = "Wake up";
            this._statusWake.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._statusWake.Click += new System.EventHandler(this._statusWake_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._hostList);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 90);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(827, 336);
            this.panel1.TabIndex = 15;
            // 
            // _hostList
            // 
            this._hostList.ContextMenuStrip = this.contextMenuStrip1;
            this._hostList.CurrentSubNet = null;
            this._hostList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._hostList.FullRowSelect = true;
            this._hostList.GridLines = true;
            this._hostList.HideSelection = false;
            this._hostList.Location = new System.Drawing.Point(0, 0);
            this._hostList.Name = "_hostList";
            this._hostList.Size = new System.Drawing.Size(827, 336);
            this._hostList.SmallImageList = this.imageList1;
            this._hostList.SortEnabled = true;
            this._hostList.TabIndex = 0;
            this._hostList.UseCompatibleStateImageBehavior = false;
            this._hostList.View = System.Windows.Forms.View.Details;
            this._hostList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._hostList_MouseDoubleClick);
            this._hostList.SelectedIndexChanged += new System.EventHandler(this._hostList_SelectedIndexChanged);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(827, 455);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.panel3);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(843, 491);
            this.Name = "MainForm";
            this.Text = "CylaTec - GalreVo Wake on Lan freeware edition";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private CsWol.HostListView _hostList;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem _strip_Add;
        private System.Windows.Forms.ToolStripMenuItem _strip_Delete;
        private System.Windows.Forms.ToolStripMenuItem _strip_Change;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem _strip_WakeUp;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripLabel _tool_Settings;
        private System.Windows.Forms.ToolStripLabel _tool_NetworkScan;
        private System.Windows.Forms.ToolStripLabel _tool_Refresh;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripStatusLabel _statusAdd;
        private System.Windows.Forms.ToolStripStatusLabel _statusChange;
        private System.Windows.Forms.ToolStripStatusLabel _statusDelete;
        private System.Windows.Forms.ToolStripStatusLabel _statusWake;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripLabel _labCurrentSubnet;
    }
}
