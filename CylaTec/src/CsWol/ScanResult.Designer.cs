namespace CsWol
{
    partial class ScanResult
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScanResult));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unseleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.invertSelectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this._add_Cheked = new System.Windows.Forms.Button();
            this._btn_Cancel = new System.Windows.Forms.Button();
            this._btn_ResolveNames = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.addDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.hostNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mACDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ipListDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sourceInterfaceDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.hostStateCompleteDataGridItemBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._btn_Cancel_LookUp = new System.Windows.Forms.Button();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.hostStateCompleteDataGridItemBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectAllToolStripMenuItem,
            this.unseleToolStripMenuItem,
            this.toolStripMenuItem1,
            this.invertSelectionToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(155, 76);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.selectAllToolStripMenuItem.Text = "Select all";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // unseleToolStripMenuItem
            // 
            this.unseleToolStripMenuItem.Name = "unseleToolStripMenuItem";
            this.unseleToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.unseleToolStripMenuItem.Text = "Unselect all";
            this.unseleToolStripMenuItem.Click += new System.EventHandler(this.unseleToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(151, 6);
            // 
            // invertSelectionToolStripMenuItem
            // 
            this.invertSelectionToolStripMenuItem.Name = "invertSelectionToolStripMenuItem";
            this.invertSelectionToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.invertSelectionToolStripMenuItem.Text = "Invert selection";
            this.invertSelectionToolStripMenuItem.Click += new System.EventHandler(this.invertSelectionToolStripMenuItem_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "computer.png");
            this.imageList1.Images.SetKeyName(1, "host_on.png");
            this.imageList1.Images.SetKeyName(2, "host_off.png");
            // 
            // _add_Cheked
            // 
            this._add_Cheked.Location = new System.Drawing.Point(393, 435);
            this._add_Cheked.Name = "_add_Cheked";
            this._add_Cheked.Size = new System.Drawing.Size(84, 23);
            this._add_Cheked.TabIndex = 3;
            this._add_Cheked.Text = "Add cheked";
            this._add_Cheked.UseVisualStyleBackColor = true;
            this._add_Cheked.Click += new System.EventHandler(this._add_Cheked_Click);
            // 
            // _btn_Cancel
            // 
            this._btn_Cancel.CausesValidation = false;
            this._btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btn_Cancel.Location = new System.Drawing.Point(483, 435);
            this._btn_Cancel.Name = "_btn_Cancel";
            this._btn_Cancel.Size = new System.Drawing.Size(84, 23);
            this._btn_Cancel.TabIndex = 4;
            this._btn_Cancel.Text = "Cancel";
            this._btn_Cancel.UseVisualStyleBackColor = true;
            // 
            // _btn_ResolveNames
            // 
            this._btn_ResolveNames.CausesValidation = false;
            this._btn_ResolveNames.Location = new System.Drawing.Point(12, 435);
            this._btn_ResolveNames.Name = "_btn_ResolveNames";
            this._btn_ResolveNames.Size = new System.Drawing.Size(134, 23);
            this._btn_ResolveNames.TabIndex = 1;
            this._btn_ResolveNames.Text = "DNS lookup";
            this._btn_ResolveNames.UseVisualStyleBackColor = true;
            this._btn_ResolveNames.Click += new System.EventHandler(this._btn_ResolveNames_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.addDataGridViewCheckBoxColumn,
            this.hostNameDataGridViewTextBoxColumn,
            this.mACDataGridViewTextBoxColumn,
            this.ipListDataGridViewTextBoxColumn,
            this.sourceInterfaceDataGridViewTextBoxColumn});
            this.dataGridView1.ContextMenuStrip = this.contextMenuStrip1;
            this.dataGridView1.DataSource = this.hostStateCompleteDataGridItemBindingSource;
            this.dataGridView1.Location = new System.Drawing.Point(12, 12);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(555, 417);
            this.dataGridView1.TabIndex = 0;
            // 
            // addDataGridViewCheckBoxColumn
            // 
            this.addDataGridViewCheckBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.addDataGridViewCheckBoxColumn.DataPropertyName = "Add";
            this.addDataGridViewCheckBoxColumn.HeaderText = "Add";
            this.addDataGridViewCheckBoxColumn.Name = "addDataGridViewCheckBoxColumn";
            this.addDataGridViewCheckBoxColumn.Width = 34;
            // 
            // hostNameDataGridViewTextBoxColumn
            // 
            this.hostNameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.hostNameDataGridViewTextBoxColumn.DataPropertyName = "HostName";
            this.hostNameDataGridViewTextBoxColumn.HeaderText = "Host name";
            this.hostNameDataGridViewTextBoxColumn.Name = "hostNameDataGridViewTextBoxColumn";
            this.hostNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // mACDataGridViewTextBoxColumn
            // 
            this.mACDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.mACDataGridViewTextBoxColumn.DataPropertyName = "MAC";
            this.mACDataGridViewTextBoxColumn.HeaderText = "MAC address";
            this.mACDataGridViewTextBoxColumn.Name = "mACDataGridViewTextBoxColumn";
            this.mACDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // ipListDataGridViewTextBoxColumn
            // 
            this.ipListDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ipListDataGridViewTextBoxColumn.DataPropertyName = "IpList";
            this.ipListDataGridViewTextBoxColumn.HeaderText = "Ip list";
            this.ipListDataGridViewTextBoxColumn.Name = "ipListDataGridViewTextBoxColumn";
            this.ipListDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // sourceInterfaceDataGridViewTextBoxColumn
            // 
            this.sourceInterfaceDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.sourceInterfaceDataGridViewTextBoxColumn.DataPropertyName = "SourceInterface";
            this.sourceInterfaceDataGridViewTextBoxColumn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sourceInterfaceDataGridViewTextBoxColumn.HeaderText = "Source interface";
            this.sourceInterfaceDataGridViewTextBoxColumn.Name = "sourceInterfaceDataGridViewTextBoxColumn";
            this.sourceInterfaceDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.sourceInterfaceDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // hostStateCompleteDataGridItemBindingSource
            // 
            this.hostStateCompleteDataGridItemBindingSource.DataSource = typeof(CsWol.HostStateCompleteDataGridItem);
            // 
            // _btn_Cancel_LookUp
            // 
            this._btn_Cancel_LookUp.Enabled = false;
            this._btn_Cancel_LookUp.Location = new System.Drawing.Point(152, 435);
            this._btn_Cancel_LookUp.Name = "_btn_Cancel_LookUp";
            this._btn_Cancel_LookUp.Size = new System.Drawing.Size(134, 23);
            this._btn_Cancel_LookUp.TabIndex = 2;
            this._btn_Cancel_LookUp.Text = "Cancel DNS lookup";
            this._btn_Cancel_LookUp.UseVisualStyleBackColor = true;
            this._btn_Cancel_LookUp.Click += new System.EventHandler(this._btn_Cancel_LookUp_Click);
            // 
            // ScanResult
            // 
            this.AcceptButton = this._add_Cheked;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.CancelButton = this._btn_Cancel;
            this.ClientSize = new System.Drawing.Size(583, 466);
            this.ControlBox = false;
            this.Controls.Add(this._btn_Cancel_LookUp);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this._btn_ResolveNames);
            this.Controls.Add(this._add_Cheked);
            this.Controls.Add(this._btn_Cancel);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScanResult";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Host detection";
            this.Load += new System.EventHandler(this.ScanResult_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hostStateCompleteDataGridItemBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Button _add_Cheked;
        private System.Windows.Forms.Button _btn_Cancel;
        private System.Windows.Forms.Button _btn_ResolveNames;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.BindingSource hostStateCompleteDataGridItemBindingSource;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unseleToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem invertSelectionToolStripMenuItem;
        private System.Windows.Forms.DataGridViewCheckBoxColumn addDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn hostNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn mACDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ipListDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn sourceInterfaceDataGridViewTextBoxColumn;
        private System.Windows.Forms.Button _btn_Cancel_LookUp;
    }
}
