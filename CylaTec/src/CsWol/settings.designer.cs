using System.Windows.Forms;

namespace CsWol
{
    partial class Settings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button _btn_Cancel;
        private System.Windows.Forms.Button _btn_Ok;
        private System.Windows.Forms.TextBox _subnetMask;
        private System.Windows.Forms.Button _btn_Add;
        private System.Windows.Forms.Button _btn_Change;
        private System.Windows.Forms.Button _btn_Remove;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private CsWol.SubnetMaskListView _subnet_List;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem _context_Change;
        private System.Windows.Forms.ToolStripMenuItem _contextRemove;
        private System.Windows.Forms.Button _btn_Enable;
        private CheckBox m_PingUnreachableCheck;
        private NumericUpDown m_TimeUnreachable;
        private Label m_LabMinutes;
        private GroupBox groupBox1;
        private GroupBox groupBox2;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Settings));
            this._btn_Cancel = new System.Windows.Forms.Button();
            this._btn_Ok = new System.Windows.Forms.Button();
            this._subnetMask = new System.Windows.Forms.TextBox();
            this._btn_Add = new System.Windows.Forms.Button();
            this._btn_Change = new System.Windows.Forms.Button();
            this._btn_Remove = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._context_Change = new System.Windows.Forms.ToolStripMenuItem();
            this._contextRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this._btn_Enable = new System.Windows.Forms.Button();
            this.m_PingUnreachableCheck = new System.Windows.Forms.CheckBox();
            this.m_TimeUnreachable = new System.Windows.Forms.NumericUpDown();
            this.m_LabMinutes = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._subnet_List = new CsWol.SubnetMaskListView(this.components);
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_TimeUnreachable)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btn_Cancel
            // 
            this._btn_Cancel.CausesValidation = false;
            this._btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btn_Cancel.Location = new System.Drawing.Point(397, 365);
            this._btn_Cancel.Name = "_btn_Cancel";
            this._btn_Cancel.Size = new System.Drawing.Size(75, 23);
            this._btn_Cancel.TabIndex = 10;
            this._btn_Cancel.Text = "&Cancel";
            this._btn_Cancel.UseVisualStyleBackColor = true;
            // 
            // _btn_Ok
            // 
            this._btn_Ok.CausesValidation = false;
            this._btn_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btn_Ok.Location = new System.Drawing.Point(316, 365);
            this._btn_Ok.Name = "_btn_Ok";
            this._btn_Ok.Size = new System.Drawing.Size(75, 23);
            this._btn_Ok.TabIndex = 9;
            this._btn_Ok.Text = "&Ok";
            this._btn_Ok.UseVisualStyleBackColor = true;
            this._btn_Ok.Click += new System.EventHandler(this._btn_Ok_Click);
            // 
            // _subnetMask
            // 
            this._subnetMask.Location = new System.Drawing.Point(9, 36);
            this._subnetMask.Name = "_subnetMask";
            this._subnetMask.Size = new System.Drawing.Size(84, 22);
            this._subnetMask.TabIndex = 3;
            // 
            // _btn_Add
            // 
            this._btn_Add.Location = new System.Drawing.Point(126, 34);
            this._btn_Add.Name = "_btn_Add";
            this._btn_Add.Size = new System.Drawing.Size(75, 23);
            this._btn_Add.TabIndex = 4;
            this._btn_Add.Text = "&Add";
            this._btn_Add.UseVisualStyleBackColor = true;
            this._btn_Add.Click += new System.EventHandler(this._btn_Add_Click);
            // 
            // _btn_Change
            // 
            this._btn_Change.Location = new System.Drawing.Point(207, 34);
            this._btn_Change.Name = "_btn_Change";
            this._btn_Change.Size = new System.Drawing.Size(75, 23);
            this._btn_Change.TabIndex = 5;
            this._btn_Change.Text = "C&hange";
            this._btn_Change.UseVisualStyleBackColor = true;
            this._btn_Change.Click += new System.EventHandler(this._btn_Change_Click);
            // 
            // _btn_Remove
            // 
            this._btn_Remove.CausesValidation = false;
            this._btn_Remove.Location = new System.Drawing.Point(288, 34);
            this._btn_Remove.Name = "_btn_Remove";
            this._btn_Remove.Size = new System.Drawing.Size(75, 23);
            this._btn_Remove.TabIndex = 6;
            this._btn_Remove.Text = "&Remove";
            this._btn_Remove.UseVisualStyleBackColor = true;
            this._btn_Remove.Click += new System.EventHandler(this._btn_Remove_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(278, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Enter valid IP then click add button to add a IP range";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(99, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(23, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "/24";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._context_Change,
            this._contextRemove});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(118, 48);
            // 
            // _context_Change
            // 
            this._context_Change.Name = "_context_Change";
            this._context_Change.Size = new System.Drawing.Size(117, 22);
            this._context_Change.Text = "Change";
            this._context_Change.Click += new System.EventHandler(this._context_Change_Click);
            // 
            // _contextRemove
            // 
            this._contextRemove.Name = "_contextRemove";
            this._contextRemove.Size = new System.Drawing.Size(117, 22);
            this._contextRemove.Text = "Remove";
            this._contextRemove.Click += new System.EventHandler(this._contextRemove_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "network.png");
            // 
            // _btn_Enable
            // 
            this._btn_Enable.Location = new System.Drawing.Point(369, 34);
            this._btn_Enable.Name = "_btn_Enable";
            this._btn_Enable.Size = new System.Drawing.Size(75, 23);
            this._btn_Enable.TabIndex = 7;
            this._btn_Enable.Text = "&Enable";
            this._btn_Enable.UseVisualStyleBackColor = true;
            this._btn_Enable.Click += new System.EventHandler(this._btn_Enable_Click);
            // 
            // m_PingUnreachableCheck
            // 
            this.m_PingUnreachableCheck.AutoSize = true;
            this.m_PingUnreachableCheck.Location = new System.Drawing.Point(9, 21);
            this.m_PingUnreachableCheck.Name = "m_PingUnreachableCheck";
            this.m_PingUnreachableCheck.Size = new System.Drawing.Size(176, 17);
            this.m_PingUnreachableCheck.TabIndex = 11;
            this.m_PingUnreachableCheck.Text = "Ping unreachable hosts every";
            this.m_PingUnreachableCheck.UseVisualStyleBackColor = true;
            this.m_PingUnreachableCheck.CheckedChanged += new System.EventHandler(this.m_PingUnreachableCheck_CheckedChanged);
            // 
            // m_TimeUnreachable
            // 
            this.m_TimeUnreachable.Location = new System.Drawing.Point(191, 20);
            this.m_TimeUnreachable.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.m_TimeUnreachable.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_TimeUnreachable.Name = "m_TimeUnreachable";
            this.m_TimeUnreachable.Size = new System.Drawing.Size(56, 22);
            this.m_TimeUnreachable.TabIndex = 12;
            this.m_TimeUnreachable.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // m_LabMinutes
            // 
            this.m_LabMinutes.AutoSize = true;
            this.m_LabMinutes.Location = new System.Drawing.Point(253, 22);
            this.m_LabMinutes.Name = "m_LabMinutes";
            this.m_LabMinutes.Size = new System.Drawing.Size(48, 13);
            this.m_LabMinutes.TabIndex = 13;
            this.m_LabMinutes.Text = "minutes";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_PingUnreachableCheck);
            this.groupBox1.Controls.Add(this.m_LabMinutes);
            this.groupBox1.Controls.Add(this.m_TimeUnreachable);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(460, 52);
            this.groupBox1.TabIndex = 14;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Unreachable hosts";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this._subnetMask);
            this.groupBox2.Controls.Add(this._btn_Add);
            this.groupBox2.Controls.Add(this._btn_Change);
            this.groupBox2.Controls.Add(this._subnet_List);
            this.groupBox2.Controls.Add(this._btn_Remove);
            this.groupBox2.Controls.Add(this._btn_Enable);
            this.groupBox2.Location = new System.Drawing.Point(12, 70);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(460, 289);
            this.groupBox2.TabIndex = 15;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Subnets settings";
            // 
            // _subnet_List
            // 
            this._subnet_List.ContextMenuStrip = this.contextMenuStrip1;
            this._subnet_List.FullRowSelect = true;
            this._subnet_List.GridLines = true;
            this._subnet_List.HideSelection = false;
            this._subnet_List.Location = new System.Drawing.Point(9, 64);
            this._subnet_List.Name = "_subnet_List";
            this._subnet_List.Size = new System.Drawing.Size(435, 214);
            this._subnet_List.SmallImageList = this.imageList1;
            this._subnet_List.SortEnabled = true;
            this._subnet_List.TabIndex = 8;
            this._subnet_List.UseCompatibleStateImageBehavior = false;
            this._subnet_List.View = System.Windows.Forms.View.Details;
            this._subnet_List.SelectedIndexChanged += new System.EventHandler(this._subnet_List_SelectedIndexChanged);
            // 
            // Settings
            // 
            this.AcceptButton = this._btn_Ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.CancelButton = this._btn_Cancel;
            this.ClientSize = new System.Drawing.Size(485, 399);
            this.ControlBox = false;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this._btn_Ok);
            this.Controls.Add(this._btn_Cancel);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Settings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_TimeUnreachable)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
