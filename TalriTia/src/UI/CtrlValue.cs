/*
 * Edits one value whose type is chosen at run time, by hosting one editor child per type. Enums
 * and booleans get a drop-down ComboBox; chars, strings and Guids get a TextBox; integer, Decimal,
 * Single and Double values get a NumericUpDown; dates get a DateTimePicker. SetData builds or
 * reuses the editor for the type, fills it and shows only that editor, while GetValue reads the
 * editor for the stored type back into that type. Edits in any editor raise ValueChanged, and
 * layout stretches every child to full width, centred vertically.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TalriTia.UI
{
    public class CtrlValue : UserControl
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Each editor is created once per value type, then wired, added to Controls and kept here,
        /// so a later SetData with the same type refills the same control instead of building
        /// another.
        /// </summary>
        protected Dictionary<Type, Control> _TypeControls = new Dictionary<Type, Control>();

        protected Type _Type;
        /// <summary>
        /// Holds the value given to SetData and is not updated by edits; GetValue reads the editor
        /// instead.
        /// </summary>
        protected Object _Value;
        protected Int32 _Length;
        protected Int32 _Precision;
        protected String _DateTimeFormat;
        protected const String _BoolTrue = "True";
        protected const String _BoolFalse = "False";

        public Type Type { get { return _Type; } }
        public Object Value { get { return _Value; } }
        public Int32 Length { get { return _Length; } }
        public Int32 Precision { get { return _Precision; } }
        public String DateTimeFormat { get { return _DateTimeFormat; } }

        public event System.EventHandler ValueChanged;

        public CtrlValue()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The fields are stored before any check, so an unsupported type still replaces them
        /// before the exception. A null type builds nothing, and ShowControl(null) then hides every
        /// child.
        /// </summary>
        public void SetData(Type t, Object value, Int32 len, Int32 precision, String dateTimeFormat)
        {
            Control ctrl = null;

            _Type = t;
            _Value = value;
            _Length = len;
            _Precision = precision;
            _DateTimeFormat = dateTimeFormat;

            if (t != null)
            {
                // A miss already leaves ctrl null, and a hit carries the existing editor into the
                // Build methods, which refill it rather than create one.
                Boolean reused = _TypeControls.TryGetValue(t, out ctrl);
                if (!reused)
                    ctrl = null;

                // The runtime type must match exactly: an Int32 value passed with t as Int64
                // counts as invalid and shows 0. Null or invalid input gives defaults: empty text,
                // no enum selection, False, 0 or the current time.
                bool valid = value != null && value.GetType() == t;

                if (t.IsEnum)
                {
                    String[] values = Enum.GetNames(t);
                    // Enum values are shown and later parsed by member name.
                    BuildEnumCtrl(ref ctrl, values, valid ? value.ToString() : null);
                }
                else if (t == typeof(Char))
                    BuildStringCtrl(ref ctrl, valid ? ((Char)value).ToString() : null, 1);
                else if (t == typeof(String))
                    BuildStringCtrl(ref ctrl, valid ? (String)value : null, len);
                else if (t == typeof(Boolean))
                    BuildBoolCtrl(ref ctrl, valid ? (Boolean)value : false);
                else if (t == typeof(Byte))
                    BuildOrdinalCtrl(ref ctrl, valid ? (Byte)value : (Byte)0, Byte.MinValue, Byte.MaxValue);
                else if (t == typeof(SByte))
                    BuildOrdinalCtrl(ref ctrl, valid ? (SByte)value : (SByte)0, SByte.MinValue, SByte.MaxValue);
                else if (t == typeof(Int16))
                    BuildOrdinalCtrl(ref ctrl, valid ? (Int16)value : (Int16)0, Int16.MinValue, Int16.MaxValue);
                else if (t == typeof(UInt16))
                    BuildOrdinalCtrl(ref ctrl, valid ? (UInt16)value : (UInt16)0, UInt16.MinValue, UInt16.MaxValue);
                else if (t == typeof(Int32))
                    BuildOrdinalCtrl(ref ctrl, valid ? (Int32)value : 0, Int32.MinValue, Int32.MaxValue);
                else if (t == typeof(UInt32))
                    BuildOrdinalCtrl(ref ctrl, valid ? (UInt32)value : 0, UInt32.MinValue, UInt32.MaxValue);
                else if (t == typeof(Int64))
                    BuildOrdinalCtrl(ref ctrl, valid ? (Int64)value : (Int64)0, Int64.MinValue, Int64.MaxValue);
                else if (t == typeof(UInt64))
                    BuildOrdinalCtrl(ref ctrl, valid ? (UInt64)value : (UInt64)0, UInt64.MinValue, UInt64.MaxValue);
                else if (t == typeof(Decimal))
                    BuildOrdinalCtrl(ref ctrl, valid ? (Decimal)value : 0, Decimal.MinValue, Decimal.MaxValue);
                else if (t == typeof(Single))
                    BuildOrdinalCtrl(ref ctrl, valid ? (Decimal)(Single)value : 0, Decimal.MinValue, Decimal.MaxValue);
                else if (t == typeof(Double))
                    BuildOrdinalCtrl(ref ctrl, valid ? (Decimal)(Double)value : 0, Decimal.MinValue, Decimal.MaxValue);
                else if (t == typeof(System.DateTime))
                    BuildDateTimeCtrl(ref ctrl, valid ? (System.DateTime)value : DateTime.Now, dateTimeFormat);
                else if (t == typeof(System.Guid))
                    BuildStringCtrl(ref ctrl, valid ? value.ToString() : null, 38);

                // Only a newly built editor is registered and wired; a reused one already carries
                // its event handler.
                if (ctrl != null)
                {
                    if (!reused)
                    {
                        // Hidden so it cannot show alongside the current editor before ShowControl
                        // picks it.
                        ctrl.Visible = false; //Will appear later
                        _TypeControls.Add(t, ctrl);
                        if (ctrl is ComboBox)
                            ((ComboBox)ctrl).SelectedValueChanged += new EventHandler(CtrlValue_SelectedValueChanged);
                        else if (ctrl is TextBox)
                            ((TextBox)ctrl).TextChanged += new EventHandler(CtrlValue_SelectedValueChanged);
                        else if (ctrl is NumericUpDown)
                            ((NumericUpDown)ctrl).ValueChanged += new EventHandler(CtrlValue_SelectedValueChanged);
                        else if (ctrl is DateTimePicker)
                            ((DateTimePicker)ctrl).ValueChanged += new EventHandler(CtrlValue_SelectedValueChanged);
                        else
                            throw new Exception("Internal error: unhandled Control type");

                        // Added as a child only after it is wired, so it is shown and laid out
                        // with the others.
                        Controls.Add(ctrl);
                    }
                }
                else
                    throw new Exception("Internal error: unsupported Type");
            }

            // Runs for new and reused editors alike, making the chosen one the only visible child.
            ShowControl(ctrl);
        }

        public void SetData(Type t, Object value)
        {
            SetData(t, value, 0, 0, null);
        }

        /// <summary>
        /// Returns null when no type is set or no editor exists for it. The editor type is assumed
        /// from the same type test that built it in SetData.
        /// </summary>
        public Object GetValue()
        {
            Object value = null;
            Control ctrl;

            if (_Type != null && _TypeControls.TryGetValue(_Type, out ctrl))
            {
                if (_Type.IsEnum)
                {
                    String s = (String)((ComboBox)ctrl).SelectedItem;
                    value = Enum.Parse(_Type, s);
                }
                else if (_Type == typeof(Char))
                {
                    String s = ((TextBox)ctrl).Text;
                    // An empty box gives the NUL character.
                    value = String.IsNullOrEmpty(s) ? '\0' : s[0];
                }
                else if (_Type == typeof(String))
                {
                    String s = ((TextBox)ctrl).Text;
                    // An empty box gives null, not an empty string.
                    value = String.IsNullOrEmpty(s) ? null : s;
                }
                else if (_Type == typeof(Boolean))
                    value = String.Compare((String)((ComboBox)ctrl).SelectedItem, _BoolTrue) == 0;
                else if (_Type == typeof(SByte))
                    value = (SByte)((NumericUpDown)ctrl).Value;
                else if (_Type == typeof(Byte))
                    value = (Byte)((NumericUpDown)ctrl).Value;
                else if (_Type == typeof(Int16))
                    value = (Int16)((NumericUpDown)ctrl).Value;
                else if (_Type == typeof(UInt16))
                    value = (UInt16)((NumericUpDown)ctrl).Value;
                else if (_Type == typeof(Int32))
                    value = (Int32)((NumericUpDown)ctrl).Value;
                else if (_Type == typeof(UInt32))
                    value = (UInt32)((NumericUpDown)ctrl).Value;
                else if (_Type == typeof(Int64))
                    value = (Int64)((NumericUpDown)ctrl).Value;
                else if (_Type == typeof(UInt64))
                    value = (UInt64)((NumericUpDown)ctrl).Value;
                else if (_Type == typeof(Decimal))
                    value = ((NumericUpDown)ctrl).Value;
                else if (_Type == typeof(Single))
                    value = (Single)((NumericUpDown)ctrl).Value;
                else if (_Type == typeof(Double))
                    value = (Double)((NumericUpDown)ctrl).Value;
                else if (_Type == typeof(DateTime))
                    value = ((DateTimePicker)ctrl).Value;
                else if (_Type == typeof(Guid))
                {
                    String s = ((TextBox)ctrl).Text;
                    // Empty text gives Guid.Empty; text that is not a valid Guid makes the Guid
                    // constructor throw FormatException.
                    value = String.IsNullOrEmpty(s) ? Guid.Empty : new Guid(s);
                }
            }

            return value;
        }

        /// <summary>
        /// Visibility is the only switch; hidden editors stay in Controls and keep their contents.
        /// </summary>
        protected void ShowControl(Control ctrl)
        {
            foreach (Control c in Controls)
                c.Visible = (ctrl == c);
        }

        /// <summary>
        /// Items are rebuilt on every call. Clearing them drops the selection, so a null or empty
        /// selValue leaves nothing selected.
        /// </summary>
        protected void BuildEnumCtrl(ref Control ctrl, String[] values, String selValue)
        {
            // A reused editor for an enum type is always the ComboBox built here, so the cast
            // holds.
            ComboBox combo = (ComboBox)ctrl;

            if (ctrl == null)
            {
                ctrl = combo = new ComboBox();
                combo.DropDownStyle = ComboBoxStyle.DropDownList;
            }

            combo.BeginUpdate();
            combo.Items.Clear();
            if (values != null)
            {
                foreach (String s in values)
                    combo.Items.Add(s);
            }
            if (!String.IsNullOrEmpty(selValue))
                combo.SelectedItem = selValue;
            combo.EndUpdate();
        }

        /// <summary>
        /// Each assignment that changes Text raises TextChanged, which on an already wired box
        /// forwards to ValueChanged.
        /// </summary>
        protected void BuildStringCtrl(ref Control ctrl, String value, Int32 maxLen)
        {
            if (ctrl == null)
                ctrl = new TextBox();
            ((TextBox)ctrl).Text = null;
            ((TextBox)ctrl).MaxLength = maxLen;
            ((TextBox)ctrl).Text = value;
        }

        /// <summary>
        /// Items are added only on creation; index 0 is "True" and index 1 is "False".
        /// </summary>
        protected void BuildBoolCtrl(ref Control ctrl, Boolean value)
        {
            ComboBox combo = (ComboBox)ctrl;

            if (ctrl == null)
            {
                ctrl = combo = new ComboBox();
                combo.DropDownStyle = ComboBoxStyle.DropDownList;
                combo.Items.Add(_BoolTrue);
                combo.Items.Add(_BoolFalse);
            }

            combo.SelectedIndex = value ? 0 : 1;
        }

        /// <summary>
        /// Every numeric type passes as Decimal together with its own range as bounds. Bounds are
        /// set before Value because NumericUpDown rejects a value outside its current range: a new
        /// control starts at 0 to 100, so setting a Byte value of 200 first would throw.
        /// </summary>
        protected void BuildOrdinalCtrl(ref Control ctrl, Decimal value, Decimal min, Decimal max)
        {
            if (ctrl == null)
            {
                ctrl = new NumericUpDown();
                ((NumericUpDown)ctrl).TextAlign = HorizontalAlignment.Right;
            }
            ((NumericUpDown)ctrl).Minimum = min;
            ((NumericUpDown)ctrl).Maximum = max;
            ((NumericUpDown)ctrl).Value = value;
        }

        /// <summary>
        /// A non-empty format switches to custom display; otherwise the short date format is used,
        /// dropping any earlier custom format on a reused picker.
        /// </summary>
        protected void BuildDateTimeCtrl(ref Control ctrl, System.DateTime dt, String dateTimeFormat)
        {
            if (ctrl == null)
                ctrl = new DateTimePicker();
            ((DateTimePicker)ctrl).Value = dt;
            if (!String.IsNullOrEmpty(dateTimeFormat))
            {
                ((DateTimePicker)ctrl).CustomFormat = dateTimeFormat;
                ((DateTimePicker)ctrl).Format = DateTimePickerFormat.Custom;
            }
            else
            {
                ((DateTimePicker)ctrl).Format = DateTimePickerFormat.Short;
            }
        }

        /// <summary>
        /// Editors from the cache are children in Controls, so base disposal reaches them as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Connects the Layout event, the only place where children get their bounds.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CtrlValue";
            this.Size = new System.Drawing.Size(182, 43);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.CtrlValue_Layout);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Every child is sized, visible or not, so a later switch needs no new layout pass.
        /// </summary>
        private void CtrlValue_Layout(object sender, LayoutEventArgs e)
        {
            int top;

            foreach(Control ctrl in Controls)
            {
                // Integer division centres the child: with a height of 43 and a child 20 high, top
                // = 23 / 2 = 11.
                top = (Height - ctrl.Height) / 2;
                ctrl.SetBounds(0, top, Width, ctrl.Height);
            }
        }

        /// <summary>
        /// One handler serves every editor event kind, so all edits reach the same ValueChanged
        /// event.
        /// </summary>
        private void CtrlValue_SelectedValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }

        /// <summary>
        /// The event is raised with this control as sender, whatever editor caused it; with no
        /// subscribers nothing happens.
        /// </summary>
        protected void OnValueChanged()
        {
            if (ValueChanged != null)
                ValueChanged(this, new EventArgs());
        }
    }
}
