namespace TalriTia.UI {
   partial class CsListView {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose( bool disposing ) {
         if ( disposing && ( components != null ) ) {
            components.Dispose();
         }
         base.Dispose( disposing );
      }

      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
         this.SbHoriz = new System.Windows.Forms.HScrollBar();
         this.SbVert = new System.Windows.Forms.VScrollBar();
         this.PaHeader = new TalriTia.UI.SolidPanel();
         this.PaList = new TalriTia.UI.BufPanel();
         this.SuspendLayout();
         // 
         // SbHoriz
         // 
         this.SbHoriz.LargeChange = 1;
         this.SbHoriz.Location = new System.Drawing.Point( 4, 158 );
         this.SbHoriz.Name = "SbHoriz";
         this.SbHoriz.Size = new System.Drawing.Size( 189, 17 );
         this.SbHoriz.TabIndex = 0;
         this.SbHoriz.VisibleChanged += new System.EventHandler( this.SbHoriz_VisibleChanged );
         this.SbHoriz.Scroll += new System.Windows.Forms.ScrollEventHandler( this.SbHoriz_Scroll );
         // 
         // SbVert
         // 
         this.SbVert.Location = new System.Drawing.Point( 196, 30 );
         this.SbVert.Name = "SbVert";
         this.SbVert.Size = new System.Drawing.Size( 17, 99 );
         this.SbVert.TabIndex = 1;
         this.SbVert.VisibleChanged += new System.EventHandler( this.SbVert_VisibleChanged );
         this.SbVert.Scroll += new System.Windows.Forms.ScrollEventHandler( this.SbVert_Scroll );
         // 
         // PaHeader
         // 
         this.PaHeader.Location = new System.Drawing.Point( 4, 4 );
         this.PaHeader.Name = "PaHeader";
         this.PaHeader.Size = new System.Drawing.Size( 209, 18 );
         this.PaHeader.TabIndex = 2;
         this.PaHeader.Paint += new System.Windows.Forms.PaintEventHandler( this.PaHeader_Paint );
         this.PaHeader.SizeChanged += new System.EventHandler( this.PaHeader_SizeChanged );
         // 
         // PaList
         // 
         this.PaList.Location = new System.Drawing.Point( 4, 30 );
         this.PaList.Name = "PaList";
         this.PaList.Size = new System.Drawing.Size( 189, 99 );
         this.PaList.TabIndex = 3;
         this.PaList.MouseDown += new System.Windows.Forms.MouseEventHandler( this.PaList_MouseDown );
         this.PaList.MouseMove += new System.Windows.Forms.MouseEventHandler( this.PaList_MouseMove );
         this.PaList.MouseCaptureChanged += new System.EventHandler( this.PaList_MouseCaptureChanged );
         this.PaList.MouseClick += new System.Windows.Forms.MouseEventHandler( this.PaList_MouseClick );
         this.PaList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler( this.PaList_MouseDoubleClick );
         this.PaList.MouseEnter += new System.EventHandler( this.PaList_MouseEnter );
         this.PaList.Paint += new System.Windows.Forms.PaintEventHandler( this.PaList_Paint );
         this.PaList.MouseLeave += new System.EventHandler( this.PaList_MouseLeave );
         this.PaList.MouseUp += new System.Windows.Forms.MouseEventHandler( this.PaList_MouseUp );
         this.PaList.SizeChanged += new System.EventHandler( this.PaList_SizeChanged );
         // 
         // CsListView
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add( this.PaHeader );
         this.Controls.Add( this.PaList );
         this.Controls.Add( this.SbVert );
         this.Controls.Add( this.SbHoriz );
         this.Name = "CsListView";
         this.Size = new System.Drawing.Size( 214, 190 );
         this.Layout += new System.Windows.Forms.LayoutEventHandler( this.CsListView_Layout );
         this.ResumeLayout( false );

      }

      #endregion

      private System.Windows.Forms.HScrollBar SbHoriz;
      private System.Windows.Forms.VScrollBar SbVert;
      private SolidPanel PaHeader;
      private BufPanel PaList;
   }
}
