using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalriTia.UI {
   /// <summary>
   /// Modal dialog with one captioned text box per caption. Fields are keyed by lower-cased caption
   /// and show in caption order.
   /// </summary>
   public class DlgFields: Form {
      // -- Types --
      protected class FieldList : System.Collections.Generic.SortedDictionary<string, Control> {}
      // -- Fields --
      protected FieldList _Fields;
      protected string[] _FieldsOrder;
      protected Control _FocusField;
      // -- Designer --
      private System.ComponentModel.IContainer components;
      private Panel PaBottom;
      private Button BuCancel;
      private Button BuOk;

      public DlgFields() {
         InitializeComponent();
      }

      /// <summary>
      ///  Prepare a set of text fields with given labels.
      ///  Must be called before displaying the dlg.
      /// </summary>
      /// <param name="labelWidth"> The width of the labels column </param>
      /// <param name="fieldWidth"> The width of the field column </param>
      /// <param name="labels"> At least 1 required </param>
      public void SetFields( int labelWidth, int fieldWidth, params string[] labels) {
         if( labels == null || labels.Length == 0) {
            throw new ArgumentException("labels");
         }

         // The margin goes around both columns. labelTop and fieldTop are the running tops of the
         // label row and the text box row.
         const int margin = 4;
         int labelTop = 6;
         int fieldTop = 4;

         _Fields = new FieldList();
         _FieldsOrder = new string[ labels.Length];

         int fieldIndex = 0;
         foreach( string l in labels) {
            Label lab = new Label();
            lab.Text = l;
            lab.SetBounds( margin, labelTop, labelWidth, lab.Height);
            Controls.Add( lab);
            TextBox f = new TextBox();
            f.SetBounds( labelWidth + 2 * margin, fieldTop, fieldWidth, f.Height);
            // Keys are lower-cased here and in GetField, so lookups ignore case. Two captions
            // equal except for case share one key, and the later text box takes the entry.
            string ls = l.ToLower();
            _Fields[ ls] = f;
            Controls.Add( f);
            _FieldsOrder[ fieldIndex] = ls;
            // Only the first text box created becomes the focus target.
            if( _FocusField == null) {
               _FocusField = f;
            }
            labelTop += f.Height + 4;
            fieldTop += f.Height + 4;
            fieldIndex++;
         }
         // Width is three margins plus both columns. For example, 80 + 3 * 4 + 200 = 292. Height
         // adds the button panel below the last row.
         SetClientSizeCore( labelWidth + 3 * margin + fieldWidth, fieldTop + PaBottom.Height);
      }

      /// <summary>
      ///  Sets all values of prepared fields.
      /// </summary>
      /// <param name="values"> See Remarks </param>
      /// <remarks>
      ///  If values==null, or value.Length==0, all fields will
      ///  be set to the empty text. Otherwise, the values
      ///  are used one by one. If values has less elements than
      ///  there are prepared fields, the fields without a value
      ///  will be erased. If prepared fields are less than
      ///  values, the tail of values is ignored.
      /// </remarks>
      public void SetValues( params string[] values) {
         // A null array counts as zero values, so every field is cleared.
         int vn = values != null ? values.Length : 0;
         // Requires SetFields to have run first. Fields are filled in caption order through
         // _FieldsOrder.
         for( int fn = _Fields.Count, fi = 0; fi < fn; fi++) {
            if( fi < vn) {
               _Fields[ _FieldsOrder[ fi]].Text = values[ fi];
            }
            else {
               _Fields[ _FieldsOrder[ fi]].Text = null;
            }
         }
      }

      /// <summary>
      ///  Get contents of a field.
      /// </summary>
      public string GetField( string name) {
         // An unknown name throws KeyNotFoundException.
         return _Fields[ name.ToLower()].Text;
      }

      private void BuOk_Click(object sender, EventArgs e) {
         DialogResult = DialogResult.OK;
      }

      /// <summary>
      /// Activated fires every time the dialog becomes active, so focus returns to the first field
      /// each time.
      /// </summary>
      private void DlgFields_Activated(object sender, EventArgs e) {
         Control focusField = _FocusField;
         if( focusField != null) {
            focusField.Focus();
         }
      }

      protected override void Dispose( bool disposing) {
         if( disposing && components != null) {
            components.Dispose();
         }
         base.Dispose( disposing);
      }

      private void InitializeComponent() {
         PaBottom = new Panel();
         BuCancel = new Button();
         BuOk = new Button();
         PaBottom.SuspendLayout();
         SuspendLayout();
         //
         // PaBottom
         //
         PaBottom.Controls.Add( BuCancel);
         PaBottom.Controls.Add( BuOk);
         PaBottom.Dock = DockStyle.Bottom;
         PaBottom.Location = new Point( 0, 51);
         PaBottom.Name = "PaBottom";
         PaBottom.Size = new Size( 316, 30);
         PaBottom.TabIndex = 0;
         //
         // BuCancel
         //
         BuCancel.Anchor = AnchorStyles.Top;
         BuCancel.DialogResult = DialogResult.Cancel;
         BuCancel.Location = new Point( 161, 3);
         BuCancel.Name = "BuCancel";
         BuCancel.Size = new Size( 75, 23);
         BuCancel.TabIndex = 1;
         BuCancel.Text = "Cancel";
         BuCancel.UseVisualStyleBackColor = true;
         //
         // BuOk
         //
         BuOk.Anchor = AnchorStyles.Top;
         BuOk.Location = new Point( 80, 3);
         BuOk.Name = "BuOk";
         BuOk.Size = new Size( 75, 23);
         BuOk.TabIndex = 0;
         BuOk.Text = "OK";
         BuOk.UseVisualStyleBackColor = true;
         BuOk.Click += new EventHandler( BuOk_Click);
         //
         // DlgFields
         //
         AcceptButton = BuOk;
         AutoScaleDimensions = new SizeF( 6F, 13F);
         AutoScaleMode = AutoScaleMode.Font;
         CancelButton = BuCancel;
         ClientSize = new Size( 316, 81);
         Controls.Add( PaBottom);
         FormBorderStyle = FormBorderStyle.FixedDialog;
         MaximizeBox = false;
         MinimizeBox = false;
         Name = "DlgFields";
         ShowInTaskbar = false;
         StartPosition = FormStartPosition.CenterParent;
         Activated += new EventHandler( DlgFields_Activated);
         PaBottom.ResumeLayout( false);
         ResumeLayout( false);
      }
   }
}
