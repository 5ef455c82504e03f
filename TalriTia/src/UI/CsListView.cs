/*
 * Draws an owner-painted, virtual list of rows and columns that holds no item data itself: each
 * cell's text, check state, combo entries or progress value comes from the public callback
 * delegates on every measure and paint. DrawList paints the column header row, an optional filter
 * row and then item rows starting at the item given by SbVert, and it stores each row's offset and
 * height in _VisibleRows. Hit testing (CellByPoint, then SetMouseCell) reads that cached geometry
 * together with the column offsets from CalcWidth and the per-cell object rectangles that the
 * Draw*Cell methods record. Mouse presses on check boxes, radio buttons and combo boxes are turned
 * into Set* callbacks. The vertical scroll bar counts items, while the horizontal one counts
 * pixels of the scrolling columns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace TalriTia.UI {
   public partial class CsListView : UserControl {

      #region Constants

      /// <summary>
      /// Row height used for any cell without word wrap or vertical text; DrawRow adds the cell's
      /// top and bottom margins to it.
      /// </summary>
      public const int rowMinHeight = 14;
      public const int rowMaxHeight = 70;

      #endregion

      #region Structures

      /*----------------- MouseInfo -------------------------
       * Объекты, на которых может быть расположен курсор мыши:
       *    - весь список - RowHit == false
       *    - заголовок таблицы - RowType == RowType.ColHeader
       *    - строка фильтра - RowType == RowType.Filter
       *    - та или иная ячейка в строке списка - RowType == RowType.Row
       * MouseInfo описывает эти варианты.
       */
      protected struct MouseInfo {

         /// <summary>
         /// Pointer position in PaList client coordinates; (-1, -1) after Clear.
         /// </summary>
         public Point Location;
         /// <summary>
         /// True only when the pointer lies inside the band of a header, filter or item row; the
         /// other fields are not meaningful for a row when it is false.
         /// </summary>
         public bool RowHit;
         public RowType RowType;
         /// <summary>
         /// Index into _VisibleRows, counted from the first painted item row, not the item index;
         /// DrawList compares it with its visible-row counter to choose the hover highlight.
         /// </summary>
         public int RowIndex;
         /// <summary>
         /// For item rows this is the cached _VisibleRows entry; for header and filter rows it is
         /// the shared _ColHeaderRowInfo or _FilterRowInfo object.
         /// </summary>
         public RowInfo RowInfo;
         public bool ColHit;
         public int ColIndex;
         /// <summary>
         /// True when the pointer is inside the rectangle that the cell's drawn object (check box,
         /// radio button, combo button, sort arrow, progress bar) occupied at the last paint.
         /// </summary>
         public bool InCellObject;

         /// <summary>
         /// Resets to a "pointing at nothing" state using -1 sentinels, so that a real row 0,
         /// column 0 or point (0, 0) is never mistaken for a default value.
         /// </summary>
         public void Clear() {
            Location = new Point( -1, -1 );
            RowHit = false;
            RowType = (RowType)( -1 );
            RowIndex = -1;
            RowInfo = null;
            ColHit = false;
            ColIndex = -1;
            InCellObject = false;
         }

         /// <summary>
         /// Tells whether this state points at the given cell. Item rows must also match by item
         /// index through RowInfo; the header and filter rows exist only once, so for them type and
         /// column are enough. Example: IsCell(RowType.Row, 5, 2) is true only while the pointer is
         /// over column 2 of the row that shows item 5.
         /// </summary>
         public bool IsCell( RowType rowType, int itemIndex, int colIndex ) {
            bool result = false;
            if ( RowHit && ColHit && ColIndex == colIndex && RowType == rowType ) {
               if ( RowType == RowType.Row ) {
                  result = RowInfo != null && RowInfo.ItemIndex == itemIndex;
               }
               else {
                  result = true;
               }
            }
            return result;
         }

         /// <summary>
         /// Both states must carry a RowInfo, so two cleared states never count as the same cell;
         /// header and filter hits compare equal through their shared ItemIndex of -1.
         /// </summary>
         public bool IsSameCell( MouseInfo mi ) {
            return RowHit == mi.RowHit &&
               RowType == mi.RowType &&
               RowInfo != null && mi.RowInfo != null && RowInfo.ItemIndex == mi.RowInfo.ItemIndex &&
               ColHit == mi.ColHit &&
               ColIndex == mi.ColIndex;
         }

         /// <summary>
         /// Same cell and both positions on the cell's object; used to decide whether a press and
         /// the current pointer, or a press and a release, concern the same check box or radio
         /// button.
         /// </summary>
         public bool IsSameObject( MouseInfo mi ) {
            return IsSameCell( mi ) && InCellObject && mi.InCellObject;
         }

      }

      #endregion

      #region Callbacks

      /// <summary>
      /// Data source for the list. Each protected wrapper below throws an Exception when its
      /// delegate is null, so every callback that the configured column types need must be assigned
      /// before the first paint or click reaches it.
      /// </summary>
      public CsListViewGetRowInfoDelegate GetRowInfoCallback;
      public CsListViewGetTextDelegate GetTextCallback;
      public CsListViewGetCheckBoxDelegate GetCheckBoxCallback;
      public CsListViewSetCheckBoxDelegate SetCheckBoxCallback;
      public CsListViewGetRadioButtonDelegate GetRadioButtonCallback;
      public CsListViewSetRadioButtonDelegate SetRadioButtonCallback;
      public CsListViewGetComboBoxDelegate GetComboBoxCallback;
      public CsListViewSetComboBoxDelegate SetComboBoxCallback;
      public CsListViewGetProgressDelegate GetProgressCallabck;

      #endregion

      #region C# Events

      /*---------------- ListMouseCaptureChanged --------------
       *
       */
      private EventHandler _ListMouseCaptureChanged = null;
      /// <summary>
      /// Custom accessors store the handlers in _ListMouseCaptureChanged, which
      /// OnListMouseCaptureChanged raises whenever PaList's mouse capture changes.
      /// </summary>
      public event EventHandler ListMouseCaptureChanged {
         add {
            _ListMouseCaptureChanged += value;
         }
         remove {
            _ListMouseCaptureChanged -= value;
         }
      }

      #endregion

      #region Properties

      /*---------------- HeaderVisible ------------------------
       *
       */
      public bool HeaderVisible {
         get { return PaHeader.Visible; }
         // The header's height is counted by DoLayout only while it is visible.
         set { PaHeader.Visible = value; }
      }

      /*---------------- ColHeaderVisible ---------------------
       *
       */
      public bool ColHeaderVisible {
         get { return _ColHeaderVisible; }
         // Invalidate only queues a repaint, so it may run before the field changes; the next
         // DrawList reads the new value, remeasures the header height and relays out if the height
         // changed.
         set {
            if ( value != _ColHeaderVisible ) {
               PaList.Invalidate();
               _ColHeaderVisible = value;
            }
         }
      }

      /*---------------- FilterVisible ------------------------
       *
       */
      public bool FilterVisible {
         get { return _FilterVisible; }
         set {
            // Same pattern as ColHeaderVisible: the next paint rebuilds or drops _FilterRowInfo
            // and moves the item rows.
            if ( value != _FilterVisible ) {
               PaList.Invalidate();
               _FilterVisible = value;
            }
         }
      }

      /*---------------- ItemCount ----------------------------
       *
       */
      public int ItemCount {
         get { return _ItemCount; }
         set {
            // Recomputes the vertical scroll range and pulls the position back into it. Example:
            // with 100 items scrolled to 50, setting 10 limits the top position to item 9 and
            // repaints through SbVert_Scroll.
            _ItemCount = value;
            UpdateVScrollBar();
         }
      }

      /*---------------- ColFixed -----------------------------
       *
       */
      public int ColFixed {
         get { return _ColFixed; }
         set {
            // Number of leading columns that stay in place while the others scroll horizontally;
            // it is read by CalcWidth, DrawRow and ColByPoint, and nothing is recalculated or
            // repainted here.
            _ColFixed = value;
         }
      }

      /*---------------- Palette ------------------------------
       *
       */

      protected Size _PaHeaderSize = new Size( -1, -1 );
      /// <summary>
      /// Colors and font of the rounded title band painted by PaHeader_Paint.
      /// </summary>
      protected Color _HeaderBackColor = Color.Black;
      protected Color _HeaderForeColor = Color.White;
      protected Font _HeaderFont = new Font( FontFamily.GenericSansSerif, 10 );

      /// <summary>
      /// Default palette for every column whose own Palette is null (see GetPalette).
      /// </summary>
      protected Palette _Palette = new Palette();
      public Palette Palette {
         get { return _Palette; }
         set { _Palette = value; }
      }

      protected bool _ColHeaderVisible = true;

      /// <summary>
      /// Horizontal lines go between item rows, vertical lines between columns, each _GridThickness
      /// pixels wide.
      /// </summary>
      protected bool _GridHoriz = true;
      protected bool _GridVert = true;
      protected int _GridThickness = 1;

      /// <summary>
      /// Thicker separator drawn after the fixed columns and below the header and filter rows.
      /// </summary>
      protected bool _GridFixed = true;
      protected int _GridFixedThickness = 3;

      /// <summary>
      /// Color of the brush DrawList creates for all grid lines.
      /// </summary>
      protected Color _GridColor = Color.Gray;

      protected bool _FilterVisible = false;

      /*---------------- ListMouseCapture ---------------------
       *
       */
      public bool ListMouseCapture {
         // Gives callers direct access to the inner list panel's capture; changing it raises
         // ListMouseCaptureChanged through PaList_MouseCaptureChanged.
         get { return PaList.Capture; }
         set { PaList.Capture = value; }
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// The designer creates the child controls and wires most events; MouseWheel is hooked up
      /// here. Both mouse states are cleared so they start at the -1 sentinels rather than struct
      /// defaults, otherwise a first click at (0, 0) would match the default Location and skip the
      /// hit test in PaList_MouseDown.
      /// </summary>
      public CsListView() {
         InitializeComponent();
         _Mouse.Clear();
         _MouseDown.Clear();
         PaList.MouseWheel += new MouseEventHandler( PaList_MouseWheel );
      }

      /*---------------- AddColumn ---------------------
       * Добавляет в список новый столбец
       * Параметр:
       *    ci - объект, описывающий новый столбец.
       *       Если указатель == null, будет создан новый объект ColInfo и 
       *       добавлен в список столбцов.
       * Результат:
       *    Добавленный столбец (с, возможно, изменённым значением Index).
       */
      public IColInfo AddColumn( ColInfo ci ) {
         // A null argument adds a new default column.
         if ( ci == null ) {
            ci = new ColInfo();
         }
         // An index that is negative or past the end appends the column.
         if ( ci.Index < 0 || ci.Index > _Columns.Count ) {
            ci.Index = _Columns.Count;
         }
         // Inserting in the middle shifts the Index of every column at or after the position, so
         // Index keeps matching the list position. Example: with columns at 0, 1, 2, inserting at
         // 1 turns the old 1 and 2 into 2 and 3. No repaint is requested here; UpdateList does
         // that.
         if ( ci.Index < _Columns.Count ) {
            for ( int i = 0; i < _Columns.Count; i++ ) {
               ColInfo ciAO = _Columns[i];
               if ( ciAO.Index >= ci.Index ) {
                  ciAO.Index++;
               }
            }
         }
         _Columns.Insert( ci.Index, ci );
         return ci;
      }

      /*---------------- UpdateRow ----------------------------
       *
       */
      public void UpdateRow( RowType rowType, int itemIndex ) {
         // Invalidates only the band that the given row occupied at the last paint, across the
         // full panel width; nothing is drawn directly.
         switch ( rowType ) {
            case RowType.ColHeader:
               if ( _ColHeaderRowInfo != null ) {
                  PaList.Invalidate( new Rectangle( 0, _ColHeaderRowInfo.Ofs,
                     PaList.ClientSize.Width, _ColHeaderRowInfo.Height ) );
               }
               break;
            case RowType.Filter:
               if ( _FilterRowInfo != null ) {
                  PaList.Invalidate( new Rectangle( 0, _FilterRowInfo.Ofs,
                     PaList.ClientSize.Width, _FilterRowInfo.Height ) );
               }
               break;
            case RowType.Row:
               // Items that are not among the rows painted last time have no band, so nothing is
               // invalidated for them.
               int vi = ItemIndexToVisibleIndex( itemIndex );
               if ( vi >= 0 ) {
                  RowInfo ri = _VisibleRows[ vi ];
                  // A negative offset or zero height means the row has not been placed or measured
                  // yet.
                  if ( ri.Ofs >= 0 && ri.Height > 0 ) {
                     PaList.Invalidate( new Rectangle( 0, ri.Ofs,
                        PaList.ClientSize.Width, ri.Height ) );
                  }
               }
               break;
            default:
               break;
         }
      }

      /*---------------- UpdateRow ----------------------------
       *
       */
      public void UpdateRow( int itemIndex ) {
         // Shortcut for an item row.
         UpdateRow( RowType.Row, itemIndex );
      }

      /*---------------- UpdateList ---------------------------
       *
       */
      public void UpdateList() {
         // Whole-panel repaint, for example after the data behind the callbacks changed.
         PaList.Invalidate();
      }

      #endregion

      #region Protected Methods

      /*---------------- GetRowInfo ---------------------------
       *
       */
      protected void GetRowInfo( RowInfo rowInfo ) {
         // Lets the owner fill in per-row attributes (height reuse, palette, enabled state) before
         // an item row is painted; DrawList calls it only for rows that will be drawn.
         if ( GetRowInfoCallback == null ) {
            throw new Exception( "GetItemInfoCallback is null" );
         }
         GetRowInfoCallback( this, rowInfo );
      }

      /*---------------- GetText ------------------------------
       *
       */
      protected void GetText( int itemIndex, ColInfo colInfo, out string text ) {
         // Returns the text of one cell through the callback; used for both measuring and drawing.
         if ( GetTextCallback == null ) {
            throw new Exception( "GetTextCallback is null" );
         }
         GetTextCallback( this, itemIndex, colInfo, out text );
      }

      /*---------------- GetCheckBox --------------------------
       *
       */
      protected void GetCheckBox( int itemIndex, ColInfo colInfo, out CheckState checkState, out string text ) {
         // Supplies the check state and caption of a check box cell.
         if ( GetCheckBoxCallback == null ) {
            throw new Exception( "GetCheckBoxCallback is null" );
         }
         GetCheckBoxCallback( this, itemIndex, colInfo, out checkState, out text );
      }

      /*---------------- SetCheckBox --------------------------
       *
       */
      protected void SetCheckBox( int itemIndex, ColInfo colInfo ) {
         // Called on mouse up over the same check box that was pressed; the callback is expected
         // to change the value itself, the control only reports the click.
         if ( SetCheckBoxCallback == null ) {
            throw new Exception( "SetCheckBoxCallback is null" );
         }
         SetCheckBoxCallback( this, itemIndex, colInfo );
      }

      /*---------------- GetRadioButton -----------------------
       *
       */
      protected void GetRadioButton( int itemIndex, ColInfo colInfo, out CheckState checkState, out string text ) {
         // Supplies the state and caption of a radio button cell.
         if ( GetRadioButtonCallback == null ) {
            throw new Exception( "GetRadioButtonCallback is null" );
         }
         GetRadioButtonCallback( this, itemIndex, colInfo, out checkState, out text );
      }

      /*---------------- SetRadioButton -----------------------
       *
       */
      protected void SetRadioButton( int itemIndex, ColInfo colInfo ) {
         // Called like SetCheckBox when a radio button is clicked.
         if ( SetRadioButtonCallback == null ) {
            throw new Exception( "SetRadioButtonCallback is null" );
         }
         SetRadioButtonCallback( this, itemIndex, colInfo );
      }

      /*---------------- GetComboBox --------------------------
       *
       */
      protected void GetComboBox( int itemIndex, ColInfo colInfo, out int selectedIndex, out string[] list ) {
         // Supplies the entries of a combo cell and which one is selected; a negative or
         // out-of-range index shows no text.
         if ( GetComboBoxCallback == null ) {
            throw new Exception( "GetComboBoxCallback is null" );
         }
         GetComboBoxCallback( this, itemIndex, colInfo, out selectedIndex, out list );
      }

      /*---------------- SetComboBox --------------------------
       *
       */
      protected void SetComboBox( int itemIndex, ColInfo colInfo, int selectedIndex ) {
         // Reports the entry chosen from the drop-down menu opened by ShowCombo.
         if ( SetComboBoxCallback == null ) {
            throw new Exception( "SetComboBoxCallback is null" );
         }
         SetComboBoxCallback( this, itemIndex, colInfo, selectedIndex );
      }

      /*---------------- GetProgress --------------------------
       *
       */
      protected void GetProgress( int itemIndex, ColInfo colInfo, out int val, out int maxVal ) {
         // Supplies the current and maximum value of a progress cell.
         if ( GetProgressCallabck == null ) {
            throw new Exception( "GetProgressCallabck is null" );
         }
         GetProgressCallabck( this, itemIndex, colInfo, out val, out maxVal );
      }

      /*---------------- OnListMouseCaptureChanged ------------
       * Слушатели:
       * Продублируем событие 
       */
      protected void OnListMouseCaptureChanged( object sender, EventArgs e ) {
         // Forwards the inner panel's sender and arguments unchanged to the subscribers.
         if ( _ListMouseCaptureChanged != null ) {
            _ListMouseCaptureChanged( sender, e );
         }
      }

      /*---------------- GetPalette ---------------------------
       * Возвращает палитру для указанного столбца.
       * Определяет, задана ли палитра для ЭТОГО столбца. Если нет - возвращает указатель
       * `на палитру, описанную в самом контроле (поле _Palette), если есть, возвращает
       * указатель на собственную палитру столбца.
       * Параметры:
       *    colInfo - столбец, для которого надо получить палитру
       * Результат: указатель на палитру
       */
      protected Palette GetPalette( IColInfo colInfo ) {
         // Example: a column whose Palette is null, or a null column, uses the control's _Palette;
         // a column with its own Palette uses that one.
         if ( colInfo == null || colInfo.Palette == null ) {
            return _Palette;
         }
         else {
            return colInfo.Palette;
         }
      }

      /*---------------- CheckStateToCheckBoxState ------------
       * Function calculates mixed application defined CheckState
       * and system CheckBoxState.
       * Parameters:
       *    enabled - is this control enabled?
       *    hover - is mouse cursor is hovering on the control?
       *    pressed - is mouse button pressed on the control?
       *    state - current control state (not related to state in visual style)
       * Result: current visual style state related to given control state
       */
      protected CheckBoxState CheckStateToCheckBoxState( bool enabled, bool hover, bool pressed,
         CheckState state ) {
         // Precedence is disabled, then pressed, then hover, then normal. Example: enabled,
         // hovered and pressed with Checked gives CheckedPressed because pressed is tested first.
         // A CheckState outside the three handled values leaves UncheckedNormal.
         CheckBoxState result = CheckBoxState.UncheckedNormal;
         if ( enabled ) {
            if ( pressed ) {
               switch ( state ) {
                  case CheckState.Unchecked: result = CheckBoxState.UncheckedPressed; break;
                  case CheckState.Indeterminate: result = CheckBoxState.MixedPressed; break;
                  case CheckState.Checked: result = CheckBoxState.CheckedPressed; break;
               }
            }
            else if ( hover ) {
               switch ( state ) {
                  case CheckState.Unchecked: result = CheckBoxState.UncheckedHot; break;
                  case CheckState.Indeterminate: result = CheckBoxState.MixedHot; break;
                  case CheckState.Checked: result = CheckBoxState.CheckedHot; break;
               }
            }
            else {
               switch ( state ) {
                  case CheckState.Unchecked: result = CheckBoxState.UncheckedNormal; break;
                  case CheckState.Indeterminate: result = CheckBoxState.MixedNormal; break;
                  case CheckState.Checked: result = CheckBoxState.CheckedNormal; break;
               }
            }
         }
         else {
            switch ( state ) {
               case CheckState.Unchecked:
                  result = CheckBoxState.UncheckedDisabled;
                  break;
               case CheckState.Indeterminate:
                  result = CheckBoxState.MixedDisabled;
                  break;
               case CheckState.Checked:
                  result = CheckBoxState.CheckedDisabled;
                  break;
            }
         }
         return result;
      }
      /*---------------- GetComboBoxState ---------------------
       * Вычисляет состояние комбобокса
       */
      protected ComboBoxState GetComboBoxState( bool enabled, bool hover, bool pressed ) {
         // Same precedence as the check box mapping: disabled wins, then pressed, then hot.
         ComboBoxState result = ComboBoxState.Normal;
         if ( enabled ) {
            if ( pressed ) {
               result = ComboBoxState.Pressed;
            }
            else if ( hover ) {
               result = ComboBoxState.Hot;
            }
            else {
               result = ComboBoxState.Normal;
            }
         }
         else {
            result = ComboBoxState.Disabled;
         }
         return result;
      }

      /*---------------- CheckStateToRadioButtonState ---------
       * Function calculates mixed application defined CheckState
       * and system RadioButtonState.
       * Parameters:
       *    enabled - is this control enabled?
       *    hover - is mouse cursor is hovering on the control?
       *    pressed - is mouse button pressed on the control?
       *    state - current control state (not related to state in visual style)
       * Result: current visual style state related to given control state
       */
      private RadioButtonState CheckStateToRadioButtonState( bool enabled, bool hover, bool pressed,
         CheckState state ) {
         // Radio buttons have no mixed look, so Indeterminate is shown as checked in every state.
         RadioButtonState result = RadioButtonState.UncheckedNormal;
         if ( enabled ) {
            if ( pressed ) {
               switch ( state ) {
                  case CheckState.Unchecked: result = RadioButtonState.UncheckedPressed; break;
                  case CheckState.Checked:
                  case CheckState.Indeterminate: result = RadioButtonState.CheckedPressed; break;
               }
            }
            else if ( hover ) {
               switch ( state ) {
                  case CheckState.Unchecked: result = RadioButtonState.UncheckedHot; break;
                  case CheckState.Checked:
                  case CheckState.Indeterminate: result = RadioButtonState.CheckedHot; break;
               }
            }
            else {
               switch ( state ) {
                  case CheckState.Unchecked: result = RadioButtonState.UncheckedNormal; break;
                  case CheckState.Checked:
                  case CheckState.Indeterminate: result = RadioButtonState.CheckedNormal; break;
               }
            }
         }
         else {
            switch ( state ) {
               case CheckState.Unchecked:
                  result = RadioButtonState.UncheckedDisabled;
                  break;
               case CheckState.Checked:
               case CheckState.Indeterminate:
                  result = RadioButtonState.CheckedDisabled;
                  break;
            }
         }
         return result;
      }

      /*-------------------------------- DoLayout---------------
       * Производит раскладку компонент
       */
      protected void DoLayout() {
         // Places the children: the header across the top, the list below it, the vertical bar on
         // the right starting below the header and the fixed rows, and the horizontal bar along
         // the bottom. Example: 214x190 client, visible header 18 high, both bars 17 wide/high and
         // visible, fixed rows 20: PaList gets (0,18,197,155), SbVert (197,38,17,135), SbHoriz
         // (0,173,197,17).
         int w = ClientRectangle.Width;
         int h = ClientRectangle.Height;
         int sbVertWidth = SbVert.Width;
         int sbHorizHeight = SbHoriz.Height;
         int headerHeight = PaHeader.Visible? PaHeader.Height : 0;
         int listWidth = w;
         if ( SbVert.Visible ) {
            listWidth -= sbVertWidth;
         }
         int listOffset = SbHoriz.Visible? sbHorizHeight : 0;
      //
      // header
         PaHeader.SetBounds( 0, 0, w, PaHeader.Height );
      //
      // scroll bars
         SbVert.SetBounds( w - sbVertWidth, headerHeight + _FixedRowsHeight, sbVertWidth, h - headerHeight - listOffset - _FixedRowsHeight );
         SbHoriz.SetBounds( 0, h - sbHorizHeight, w-sbVertWidth, sbHorizHeight );
      //
      // list
         PaList.SetBounds( 0, headerHeight, listWidth, h - headerHeight - listOffset );
      }

      /*---------------- CalcWidth ----------------------------
       *
       */
      protected void CalcWidth() {
         // Computes each column's Ofs in PaList coordinates and the two total widths. Fixed
         // columns start at 0 and ignore scrolling; the others start after the fixed separator,
         // shifted left by SbHoriz.Value. A grid gap follows every visible column except the last
         // fixed one and the last one overall. Hidden columns get an Ofs but add no width.
         _ColFixedWidth = 0;
         _ColWidth = 0;
         int gridThickness = _GridVert ? _GridThickness : 0;
         int w = 0;
         int colCount = _Columns.Count;
         int j = 0;
         for ( ; j < _ColFixed && j < colCount; j++ ) {
            ColInfo ci = _Columns[ j ];
            ci.Ofs = w;
            if ( ci.Visible ) {
               w += ci.Width;
               if ( j != _ColFixed - 1 ) {  // не последний фиксированный столбец
                  w += gridThickness;
               }
            }
         }
         // The fixed separator is added only when at least one fixed column was walked.
         if ( _GridFixed && j > 0 ) {
            w += _GridFixedThickness;
         }
         // Example: fixed columns 50 and 60, grid 1, separator 3: offsets 0 and 51, _ColFixedWidth
         // = 50+1+60+3 = 114.
         _ColFixedWidth = w;
         // Scrolling columns start left of the separator by the scroll position. Example: widths
         // 100 and 80 at SbHoriz.Value 30 get offsets 84 and 185.
         w -= SbHoriz.Value;
         for ( ; j < colCount; j++ ) {
            ColInfo ci = _Columns[ j ];
            ci.Ofs = w;
            if ( ci.Visible ) {
               w += ci.Width;
               if ( j != colCount - 1 ) {  // не последний столбец
                  w += gridThickness;
               }
            }
         }
         // Adds the scroll position back so _ColWidth is the full scrolling width regardless of
         // position; in the example 265 - 114 + 30 = 181 = 100 + 1 + 80.
         _ColWidth = w - _ColFixedWidth + SbHoriz.Value;
      }

      /*---------------- UpdateHScrollPos ---------------------
       * Устанавливает позицию ползунка в нужное значение
       */
      protected void UpdateHScrollPos( int val ) {
         // Setting Value from code does not raise the ScrollBar's Scroll event, so the handler is
         // called by hand to move the painted content along with the thumb. The value is first
         // limited to the bar's range.
         if ( SbHoriz.Value != val ) {
            SbHoriz.Value = Helpers.RangeLimit( val, SbHoriz.Minimum, SbHoriz.Maximum );
            SbHoriz_Scroll( SbHoriz, new ScrollEventArgs( ScrollEventType.ThumbPosition,
               val, SbHoriz.Value, ScrollOrientation.HorizontalScroll ) );
         }
      }

      /*---------------- UpdateHScrollBar ---------------------
       * Проверяет, корректно ли установлены свойства полосы прокрутки и 
       * приводит их в соответствие с текущим содержимым
       */
      protected void UpdateHScrollBar() {
         // Sizes the horizontal bar in pixels: m is how far the content overflows the list, and
         // LargeChange is the visible width of the scrolling area.
         int w = PaList.Width;
         int ofs = SbHoriz.Value;
         int m = Math.Max( 0, _ColFixedWidth + _ColWidth - w );
         int largeChange = Math.Max( 1, w - _ColFixedWidth );
         // A WinForms scroll bar can only reach Maximum - LargeChange + 1, so this makes m the
         // largest position. Example: list 200 wide, fixed 114, scrolling 181: m = 95, LargeChange
         // 86, Maximum 180, and 180 - 86 + 1 = 95.
         SbHoriz.Maximum = m + largeChange - 1;
         SbHoriz.LargeChange = largeChange;
         SbHoriz.SmallChange = Math.Min( SbHoriz.LargeChange, 50 );
         bool needsScrollbar = _ColFixedWidth + _ColWidth > w;
         // Showing or hiding the bar runs DoLayout through SbHoriz_VisibleChanged, which may
         // resize PaList and re-enter this method through PaList_SizeChanged.
         SbHoriz.Visible = needsScrollbar;
         // A shrinking overflow pulls the position back so the last column stays at the right
         // edge.
         if ( ofs > m ) {
            ofs = m;
         }
         UpdateHScrollPos( ofs );
      }

      /*---------------- UpdateVScrollPos ---------------------
       * Устанавливает позицию ползунка в нужное значение
       */
      protected void UpdateVScrollPos( int val ) {
         if ( SbVert.Value != val ) {
            SbVert.Value = Helpers.RangeLimit( val, SbVert.Minimum, SbVert.Maximum );
            SbVert_Scroll( SbVert, new ScrollEventArgs( ScrollEventType.ThumbPosition,
               val, SbVert.Value, ScrollOrientation.VerticalScroll ) );
         }
      }

      /*---------------- UpdateVScrollBar ---------------------
       * Проверяет, корректно ли установлены свойства полосы прокрутки и 
       * приводит их в соответствие с текущим содержимым
       */
      protected void UpdateVScrollBar() {
         // The vertical bar counts items: the largest position m is the last item index, so the
         // last item can be scrolled to the top. Example: 100 items with the default LargeChange
         // of 10 gives Maximum 108 and a reachable top item of 99. With no items m is 0.
         int ofs = SbVert.Value;
         int m = Math.Max( 0, _ItemCount - 1 );
         SbVert.Maximum = m + SbVert.LargeChange - 1;
         if ( ofs > m ) {
            ofs = m;
         }
         UpdateVScrollPos( ofs );
      }

      /*---------------- ComboItemClick -----------------------
       *
       */
      protected void ComboItemClick( object sender, EventArgs e ) {
         // Finds the clicked entry's position by scanning the menu items by reference; -1 means
         // the sender was not found.
         ToolStripItem tsi = (ToolStripItem)sender;
         int index = 0;
         foreach ( ToolStripItem tsiAO in _ComboControl.Items ) {
            if ( tsiAO == tsi ) break;
            index++;
         }
         if ( index == _ComboControl.Items.Count ) {
            index = -1;
         }
         System.Diagnostics.Trace.WriteLine( String.Format( "ComboItem {0}", index ) );
         // A found entry is reported through SetComboBox and the row is repainted to show the new
         // value; the menu state is reset in every case afterwards.
         if ( index >= 0 ) {
            SetComboBox( _ComboItemIndex, _ComboColInfo, index );
            UpdateRow( _ComboItemIndex );
         }
         _ComboControl = null;
         _ComboColInfo = null;
         _ComboItemIndex = -1;
      }

      /*---------------- ShowCombo ----------------------------
       * Вызывает ComboControl
       */
      protected void ShowCombo( MouseInfo mouseInfo ) {
         // Opens a drop-down menu of the combo's entries. The item index for the callback comes
         // from _MouseDown and the position from mouseInfo; PaList_MouseDown passes _MouseDown, so
         // both name the same row.
         ColInfo ci = _Columns[ mouseInfo.ColIndex ];
         int selectedIndex = 0;
         string[] lines = null;
         GetComboBox( _MouseDown.RowInfo.ItemIndex, ci, out selectedIndex, out lines );
         // With a null or empty entry list no menu is shown and no combo state is stored.
         if ( lines != null && lines.Length > 0 ) {
            _ComboColInfo = ci;
            _ComboItemIndex = mouseInfo.RowInfo.ItemIndex;
            // The menu's top-left corner is the column's left edge at the row's bottom, converted
            // to screen coordinates for Show.
            Point p = new Point( ci.Ofs, mouseInfo.RowInfo.Ofs + mouseInfo.RowInfo.Height );
            p = PaList.PointToScreen( p );
            // A new menu is built on every open; ComboItemClick maps the clicked item back to its
            // position in this menu.
            _ComboControl = new ContextMenuStrip();
            _ComboControl.ShowCheckMargin = false;
            _ComboControl.ShowImageMargin = false;
            _ComboControl.ShowItemToolTips = false;
            foreach ( string s in lines ) {
               ToolStripItem tsi = new ToolStripMenuItem();
               tsi.Text = s;
               tsi.Click += new EventHandler( ComboItemClick );
               _ComboControl.Items.Add( tsi );
            }
            _ComboControl.Show( p );
         }
      }

      /*---------------- EraseBg ------------------------------
       * Function erases BACKGROUND rectangle parts USING GIVEN brush excluding given foreground rectangle
       * Parameters:
       *    clientArea - BACKGROUND rectangle
       *    fg - rectangle to leave alone
       *    g - drawing surface
       *    b - brush to draw with
       */
      protected void EraseBg( Graphics g, Brush b, Rectangle fg, Rectangle clientArea ) {
         // Fills up to four bands of clientArea around fg: a full-width band above it, strips left
         // and right of it at its height, and a full-width band below it. Example: clientArea
         // (0,0,200,150), fg (0,0,180,100) fills only (180,0,20,100) and (0,100,200,50).
         if ( fg.Top > clientArea.Top ) {
            Rectangle r = new Rectangle( clientArea.Left, clientArea.Top, clientArea.Width, fg.Top - clientArea.Top );
            g.FillRectangle( b, r );
         }
         if ( fg.Height > 0 ) {
            if ( fg.Left > clientArea.Left ) {
               Rectangle r = new Rectangle( clientArea.Left, fg.Top, fg.Left - clientArea.Left, fg.Height );
               g.FillRectangle( b, r );
            }
            if ( fg.Right < clientArea.Right ) {
               Rectangle r = new Rectangle( fg.Right, fg.Top, clientArea.Right - fg.Right, fg.Height );
               g.FillRectangle( b, r );
            }
         }
         if ( fg.Bottom < clientArea.Bottom ) {
            Rectangle r = new Rectangle( clientArea.Left, fg.Bottom, clientArea.Width, clientArea.Bottom - fg.Bottom );
            g.FillRectangle( b, r );
         }
      }

      /*---------------- SplitString --------------------------
       * Function splits given string into given number of lines.
       * Parameters:
       *    s - string to split
       *    rows - number of lines to split
       * Result: array of string parts. Null if s is null or empty or rows <= 0.
       */
      protected string[] SplitString( string s, int rows ) {
         // Splits the trimmed text at whitespace into chunks of at least about len/rows
         // characters; words are never broken, so the result may hold fewer or more pieces than
         // rows. Example: "aaa bb cccc" with rows 2 gives rowLen 6 and the pieces "aaa bb" and
         // "cccc".
         string[] result = null;
         if ( !String.IsNullOrEmpty( s ) && rows > 0 ) {
            s = s.Trim();
            List<string> sl = new List<string>();
            int len = s.Length;
            int rowLen = ( len + rows - 1 ) / rows;
            int n2 = -1;
            int n1 = 0;
            while ( true ) {
               // Each chunk grows word by word until it reaches the target end n3, so a long word
               // can overrun it.
               int n3 = n2 + rowLen;
               if ( n3 > len ) n3 = len;
               while ( n2 < n3 ) {
                  n2++;
                  while ( n2 < len && !Char.IsWhiteSpace( s[ n2 ] ) ) n2++;
               }
               // No progress means the end of the string was reached.
               if ( n2 > n1 ) {
                  sl.Add( s.Substring( n1, n2 - n1 ).Trim() );
                  n1 = n2;
               }
               else {
                  break;
               }
            }
            if ( sl.Count > 0 ) {
               result = new string[ sl.Count ];
               sl.CopyTo( result );
            }
         }
         return result;
      }

      /// <summary>
      /// Shared renderer that draws the sort arrow, check box, radio button, combo button and
      /// progress bar, and reports their sizes used for layout and hit tests.
      /// </summary>
      ControlRenderer _ControlRenderer = new ControlRenderer();

      /*---------------- DrawVertText -----------------
       * Function measures or draws given text with the assumption, that
       * the drawing surface is rotated and translated. Thanks to that we don't
       * need to pay special attention to text alignment.
       * Parameters:
       *    g - drawing surface
       *    r - rectangle to draw text into
       *    palette - colors' storage
       *    pp - what text should be drawn for?
       *    cellInfo - cell drawing attributes
       *    measure - measure the rectangle of text, not draw
       *    s - string to draw
       *    Result: required text width
       */
      protected int DrawVertText( Graphics g, bool measure,
         Rectangle r, Palette palette, PalettePtr pp, CellInfo cellInfo,
         string s ) {
         // Width and height are swapped so the rectangle describes the text area in the rotated
         // frame, where text runs along the cell's height.
         int w2 = 0;
         int w = r.Width;
         r.Width = r.Height;
         r.Height = w;
         // Measuring returns the space the text needs along the unrotated height: with word wrap,
         // the number of lines that fit across the cell's width is used to split the text and the
         // widest line plus top and bottom margins wins; without wrap, the single-line length is
         // returned.
         if ( measure ) {
            if ( cellInfo.WordWrap ) {
               int h = cellInfo.Font.Height;
               int rows = ( r.Height + h - 1 ) / h;
               string[] strings = SplitString( s, rows );
               if ( strings != null ) {
                  foreach ( string x in strings ) {
                     SizeF sf = g.MeasureString( x, cellInfo.Font );
                     int ix = (int)Math.Ceiling( sf.Width ) +
                        cellInfo.Margins.Top + cellInfo.Margins.Bottom;
                     if ( ix > w2 ) {
                        w2 = ix;
                     }
                  }
               }
            }
            else {
               w2 =
               (int)Math.Ceiling( g.MeasureString( s, cellInfo.Font ).Width );
            }
         }
         else {
            // The current transform is saved and restored at the end so later cells draw
            // unrotated.
            Matrix m = g.Transform;
            // A -90 degree rotation makes the text read bottom to top; the translation moves the
            // swapped rectangle back over the cell.
            g.RotateTransform( -90 );
            g.TranslateTransform( -r.Right - r.Top,
               r.Right - r.Top - r.Width );
            using ( Brush tb = new SolidBrush(
               palette.GetColor( pp, PaletteElement.Fore )
               )
            ) {
               // In the rotated frame the cell's vertical alignment acts horizontally and vice
               // versa, with near and far swapped on one axis, so the format's alignments are
               // exchanged before drawing.
               StringFormat format = cellInfo.GetStringFormat();
               StringAlignment sa = format.LineAlignment;
               format.LineAlignment = format.Alignment;
               switch ( sa ) {
                  case StringAlignment.Near:
                     sa = StringAlignment.Far;
                     break;
                  case StringAlignment.Far:
                     sa = StringAlignment.Near;
                     break;
               }
               format.Alignment = sa;
               g.DrawString( s, cellInfo.Font, tb, r, format );
            }
            g.Transform = m;
         }
         return w2;
      }

      /*----------------DrawText-----------------------
       * Function measures or draws given text.
       * Parameters:
       *    g - drawing surface
       *    pp - what is being drawed
       *    measure - if false, drawes, if true, only measures.
       *    r - draw or measure in this rectangle.
       *    palette - color table
       *    cellInfo - text position, wordwrap and margins
       *    s - string to draw or measure
       * Result
       *    if measure == true, required text height else undefined
       */
      protected int DrawText( Graphics g, bool measure,
         Rectangle r, Palette palette, PalettePtr pp,
         CellInfo cellInfo,
         String s ) {
         // Null or empty text draws nothing and measures as 0.
         int h = 0;
         if ( !String.IsNullOrEmpty( s ) ) {
            StringFormat format = cellInfo.GetStringFormat();
            if ( cellInfo.VerticalText ) {
               h = DrawVertText( g, measure,
                  r, palette, pp, cellInfo, s );
            }
            else {
               if ( measure ) {
                  // The measurement is limited to the rectangle's size, so word wrap at the given
                  // width is reflected in the height; margins are added on top.
                  h = (int)Math.Ceiling( g.MeasureString( s,
                     cellInfo.Font, r.Size, format ).Height ) +
                     cellInfo.Margins.Top + cellInfo.Margins.Bottom;
               }
               else {
                  using ( Brush tb = new SolidBrush(
                     palette.GetColor( pp, PaletteElement.Fore ) ) ) {
                     g.DrawString( s, cellInfo.Font, tb, r, format );
                  }
               }
            }
         }
         return h;
      }

      /*---------------- DrawColHeaderCell --------------------
       * Function draws cell in table header.
       * Parameters:
       *    g - drawing surface
       *    measure - if true, only measures the required cell height
       *    r - drawing rectangle
       *    colInfo - information about the column
       *    palette - color table
       *    pp - current palette element
       *    objectRect - rectangle of the object (e.g. sort arrow)
       * Result
       *    Required cell height
       */
      protected int DrawColHeaderCell( Graphics g, bool measure,
         Rectangle r, ColInfo colInfo, Palette palette, PalettePtr pp,
         ref Rectangle objectRect
         ) {
         // The text area is the cell minus its margins, laid out relative to the cell.
         Margins mg = colInfo.HeaderInfo.Margins;
         Rectangle r1 = new Rectangle( 0, 0,
            r.Width, r.Height );
         r1 = Rectangles.ApplyMargins( mg, r1 );
         // A sort marker reserves 11 pixels plus the right margin at the right for the
         // 9-pixel-wide arrow.
         if ( colInfo.SortMarker != SortOrder.None ) {
            r1.Width -= 11 + mg.Right;
         }
         Rectangles.LayoutRectangle( ref r1, System.Drawing.ContentAlignment.MiddleLeft,
            r, mg );
         if ( !measure ) {
            using ( Brush b = new SolidBrush(
               GetPalette( colInfo ).GetColor( pp, PaletteElement.Back ) ) ) {
               g.FillRectangle( b, r );
            }
            // The arrow sits at the right, vertically centered, in the column's foreground color.
            if ( colInfo.SortMarker != SortOrder.None ) {
               Rectangle r2 = new Rectangle( 0, 0, 9, 13 );
               Rectangles.LayoutRectangle( ref r2, System.Drawing.ContentAlignment.MiddleRight,
                  r, mg );
               _ControlRenderer.DrawSortArrow(
                  g, r2, colInfo.SortMarker, SortArrowStyle.Fill,
                  palette.GetColor( pp, PaletteElement.Fore ) );
               // The object rectangle is stored relative to the cell's top-left corner;
               // SetMouseCell adds the column and row offsets back for hit tests.
               objectRect = r2;
               objectRect.Offset( -r.Left, -r.Top );
            }
         }
         // The height is at least 13 pixels, the arrow's height, plus the header margins.
         return Math.Max(
            DrawText( g, measure, r1, palette, pp, colInfo.HeaderInfo, colInfo.Text ),
            13
            ) + mg.Top + mg.Bottom;
      }

      /*---------------- DrawFilterCell -----------------------
     * Function draws filter cell (below header).
     * Parameters:
     *    g - drawing surface
     *    measure - if true, only measures the required cell height
     *    r - drawing rectangle
     *    colInfo - information about the column
     *    palette - color table
     *    pp - current palette element
     *    objectRect - NOT USED
     * Result
     *    Required cell height
     */
      protected int DrawFilterCell( Graphics g, bool measure,
       Rectangle r, ColInfo colInfo, Palette palette, PalettePtr pp,
       ref Rectangle objectRect    // NOT USED AT THE MOMENT
       ) {
         // Filter cells always report 20 pixels and draw their background with an orange cross.
         const int filterHeight = 20;
         if ( !measure ) {
            using ( Brush b = new SolidBrush(
               GetPalette( colInfo ).GetColor( pp, PaletteElement.Back ) ) ) {
               g.FillRectangle( b, r );
            }
            // Shrinking by one pixel makes the diagonals end on the last pixel inside the cell.
            r.Width -= 1;
            r.Height -= 1;
            g.DrawLine( Pens.Orange, r.Left, r.Top, r.Right, r.Bottom );
            g.DrawLine( Pens.Orange, r.Right, r.Top, r.Left, r.Bottom );
         }
         return filterHeight;
      }

      /*---------------- DrawTextCell -------------------------
       * Function draws cell with a text.
       * Parameters:
       *    g - drawing surface
       *    measure - if true, only measures the required cell height
       *    r - drawing rectangle
       *    palette - color table
       *    pp - current palette element
       *    cellInfo - cell drawing attributes
       *    s - text
       *    objectRect - NOT USED
       * Result
       *    Required cell height
       */
      protected int DrawTextCell( Graphics g, bool measure,
         Rectangle r, Palette palette, PalettePtr pp, CellInfo cellInfo,
         string s, ref Rectangle objectRect  // NOT USED!
         ) {
         // The whole cell, margins included, gets the background; the text goes into the rectangle
         // inside the margins.
         if ( !measure ) {
            using ( Brush b = new SolidBrush(
               palette.GetColor( pp, PaletteElement.Back ) ) ) {
               g.FillRectangle( b, r );
            }
         }
         Rectangle r1 = Rectangles.ApplyMargins( cellInfo.Margins, r );
         return DrawText( g, measure,
            r1, palette, pp, cellInfo, s );
      }

      /*---------------- DrawCheckCell ------------------------
       * 
       */
      protected int DrawCheckCell( Graphics g, bool measure,
         Rectangle r, Palette palette, PalettePtr pp,
         CellInfo cellInfo, bool enabled,
         bool hover, bool pressed, CheckState checkState, string s,
         ref Rectangle objectRect
         ) {
         // With a caption, a centered alignment becomes near so the box sits left of the text;
         // without a caption the box stays centered.
         StringAlignment alignH, alignV;
         Helpers.ContentToStringAlignment( cellInfo.TextAlign, out alignH, out alignV );
         if ( alignH == StringAlignment.Center && !String.IsNullOrEmpty( s ) ) {
            alignH = StringAlignment.Near;
         }
         Rectangle r2 = Rectangles.ApplyMargins( cellInfo.Margins, r );
         Rectangle r3;
         r3 = new Rectangle();
         r3.Size = _ControlRenderer.GetCheckBoxSize();
         // The box is placed inside the margin rectangle by the cell's alignment; the caption
         // loses the box width plus a 2-pixel gap and moves right when the box is on the left.
         Rectangles.LayoutRectangle( ref r3, alignH, alignV, r2, null );
         r2.Width -= ( r3.Width + 2 );
         if ( alignH == StringAlignment.Near ) {
            r2.Offset( r3.Width + 2, 0 );
         }
         if ( !measure ) {
            using ( Brush b = new SolidBrush(
               palette.GetColor( pp, PaletteElement.Back ) ) ) {
               g.FillRectangle( b, r );
            }
            // ищем состояния
            CheckBoxState cbs = CheckStateToCheckBoxState( enabled, hover, pressed, checkState );
            // The stored object rectangle, relative to the cell, is what SetMouseCell tests to
            // decide hover and press on the box.
            _ControlRenderer.DrawCheckBox( g, r3.Location, cbs );
            objectRect = r3;
            objectRect.Offset( -r.Left, -r.Top );
         }
         // Height is the larger of the caption and the box plus margins, so an empty caption still
         // reserves room for the box.
         return Math.Max( DrawText( g, measure, r2, palette, pp, cellInfo, s ),
            r3.Size.Height + cellInfo.Margins.Top + cellInfo.Margins.Bottom );
      }

      /*---------------- DrawRadioCell ------------------------
       * 
       */
      protected int DrawRadioCell( Graphics g, bool measure,
         Rectangle r, Palette palette, PalettePtr pp,
         CellInfo cellInfo, bool enabled,
         bool hover, bool pressed, CheckState checkState, string s,
         ref Rectangle objectRect
         ) {
         // Same layout as DrawCheckCell, using the radio button's size and the radio state
         // mapping.
         StringAlignment alignH, alignV;
         Helpers.ContentToStringAlignment(
            cellInfo.TextAlign, out alignH, out alignV );
         if ( alignH == StringAlignment.Center && !String.IsNullOrEmpty( s ) ) {
            alignH = StringAlignment.Near;
         }
         Rectangle r2 = Rectangles.ApplyMargins( cellInfo.Margins, r );
         Rectangle r3;
         r3 = new Rectangle();
         r3.Size = _ControlRenderer.GetRadioButtonSize();
         Rectangles.LayoutRectangle( ref r3, alignH, alignV, r2, null );
         r2.Width -= ( r3.Width + 2 );
         if ( alignH == StringAlignment.Near ) {
            r2.Offset( r3.Width + 2, 0 );
         }
         if ( !measure ) {
            using ( Brush b = new SolidBrush(
               palette.GetColor( pp, PaletteElement.Back ) ) ) {
               g.FillRectangle( b, r );
            }
            // ищем состояния
            RadioButtonState rbs = CheckStateToRadioButtonState( enabled, hover, pressed, checkState );
            _ControlRenderer.DrawRadioButton( g, r3.Location, rbs );
            objectRect = r3;
            objectRect.Offset( -r.Left, -r.Top );
         }
         return Math.Max( DrawText( g, measure, r2, palette, pp, cellInfo, s ),
            r3.Size.Height + cellInfo.Margins.Top + cellInfo.Margins.Bottom );
      }

      /*---------------- DrawComboCell ------------------------
       * 
       */
      protected int DrawComboCell( Graphics g, bool measure,
         Rectangle r, Palette palette, PalettePtr pp,
         CellInfo cellInfo, bool enabled,
         bool hover, bool pressed, int selected, string[] s,
         ref Rectangle objectRect
         ) {
         // The drop button always sits at the far, right side with the cell's vertical alignment;
         // the text area loses its width plus 2 pixels.
         Rectangle r2 = Rectangles.ApplyMargins( cellInfo.Margins, r );
         StringAlignment alignH, alignV;
         Helpers.ContentToStringAlignment( cellInfo.TextAlign, out alignH, out alignV );
         Rectangle r3 = new Rectangle( new Point( 0, 0 ),
            _ControlRenderer.GetComboBoxSize() );
         Rectangles.LayoutRectangle( ref r3, StringAlignment.Far, alignV, r2, null );
         r2.Width -= ( r3.Width + 2 );
         if ( !measure ) {
            using ( Brush b = new SolidBrush(
               palette.GetColor( pp, PaletteElement.Back ) ) ) {
               g.FillRectangle( b, r );
            }
            _ControlRenderer.DrawComboBox( g, r3.Location, GetComboBoxState( enabled, hover, pressed ) );
            objectRect = r3;
            objectRect.Offset( -r.Left, -r.Top );
         }
         // A null list or a selection outside it shows no text. Example: selected 3 with three
         // entries yields null, so the height becomes the button height plus margins.
         string ss = ( s == null || selected < 0 || selected >= s.Length ) ? null : s[ selected ];
         return Math.Max(
            DrawText( g, measure, r2, palette, pp, cellInfo, ss ),
            r3.Height + cellInfo.Margins.Top + cellInfo.Margins.Bottom
            );
      }

      /*---------------- DrawProgressCell ---------------------
       * 
       */
      protected int DrawProgressCell( Graphics g, bool measure,
         Rectangle r, Palette palette, PalettePtr pp,
         CellInfo cellInfo, int val, int max,
         ref Rectangle objectRect
         ) {
         // The 12-pixel bar is placed inside the margins by the cell's alignment; measuring does
         // not read the values.
         if ( !measure ) {
            using ( Brush b = new SolidBrush(
               palette.GetColor( pp, PaletteElement.Back ) ) ) {
               g.FillRectangle( b, r );
            }
            Rectangle r2 = Rectangles.ApplyMargins( cellInfo.Margins, r );
            Rectangle r3 = new Rectangle( r2.Location, r2.Size );
            r3.Height = 12;
            Rectangles.LayoutRectangle( ref r3, cellInfo.TextAlign, r2, null );
            _ControlRenderer.DrawProgressBar( g, r3, val, max );
            objectRect = r3;
            objectRect.Offset( -r.Left, -r.Top );
         }
         // Constant height, whatever the values.
         return 12 + cellInfo.Margins.Top + cellInfo.Margins.Bottom;
      }

      /*---------------- DrawCell -----------------------------
       * Function draws cell in the table
       * Parameters:
       *    g - drawing surface
       *    measure - if true, only measures the required cell height
       *    rowInfo - row of the cell (header, filter or item row)
       *    colInfo, colIndex - column of the cell
       *    pp - which cell should be drawn (which color from color table)
       *    r - drawing rectangle
       */
      protected int DrawCell( Graphics g, bool measure, RowInfo rowInfo,
         ColInfo colInfo, int colIndex,
         PalettePtr pp, Rectangle r,
          ref Rectangle objectRect
         ) {
         // Picks the drawing routine by row type, and for item rows by column type. Item cells
         // fetch their data through the callbacks on every call, including measure passes. A
         // column type not handled leaves the height at 0.
         int h = 0;
         CellInfo ci = null;
         Palette palette = GetPalette( colInfo );
         switch ( rowInfo.Type ) {
            case RowType.ColHeader:
               h = DrawColHeaderCell( g, measure, r, colInfo,
                  palette, pp, ref objectRect );
               break;
            case RowType.Filter:
               h = DrawFilterCell( g, measure, r, colInfo,
                  palette, pp, ref objectRect );
               break;
            case RowType.Row:
               // Item rows use the column's cell attributes; the header uses HeaderInfo inside
               // DrawColHeaderCell.
               ci = colInfo.CellInfo;
               switch ( colInfo.Type ) {
                  case ColContentType.Text:
                     string s;
                     GetText( rowInfo.ItemIndex, colInfo, out s );
                     h = DrawTextCell( g, measure, r,
                        palette, pp, ci,
                        s, ref objectRect );
                     break;
                  case ColContentType.CheckBox:
                     CheckState cbcs; string cbs;
                     GetCheckBox( rowInfo.ItemIndex, colInfo, out cbcs, out cbs );
                     // The hover argument is true while the pointer is on this cell's object. The
                     // pressed argument is true only while the press started on this object and
                     // the pointer is still on it, so dragging off removes the pressed look.
                     h = DrawCheckCell( g, measure, r,
                        palette, pp, ci,
                        rowInfo.Enabled && ci.Enabled,
                        _Mouse.IsCell( rowInfo.Type, rowInfo.ItemIndex, colIndex ) && _Mouse.InCellObject,
                        _MouseDown.IsCell( rowInfo.Type, rowInfo.ItemIndex, colIndex ) && _MouseDown.IsSameObject( _Mouse ),
                        cbcs, cbs, ref objectRect );
                     break;
                  case ColContentType.RadioButton:
                     CheckState rbcs; string rbs;
                     GetRadioButton( rowInfo.ItemIndex, colInfo, out rbcs, out rbs );
                     h = DrawRadioCell( g, measure, r,
                        palette, pp, ci,
                        rowInfo.Enabled && ci.Enabled,
                        _Mouse.IsCell( rowInfo.Type, rowInfo.ItemIndex, colIndex ) && _Mouse.InCellObject,
                        _MouseDown.IsCell( rowInfo.Type, rowInfo.ItemIndex, colIndex ) && _MouseDown.IsSameObject( _Mouse ),
                        rbcs, rbs, ref objectRect );
                     break;
                  case ColContentType.ComboBox:
                     int cbSelectedIndex;
                     string[] cbsl;
                     GetComboBox( rowInfo.ItemIndex, colInfo, out cbSelectedIndex, out cbsl );
                     h = DrawComboCell( g, measure, r,
                        palette, pp, ci,
                        rowInfo.Enabled && ci.Enabled,
                        _Mouse.IsCell( rowInfo.Type, rowInfo.ItemIndex, colIndex ) && _Mouse.InCellObject,
                        _MouseDown.IsCell( rowInfo.Type, rowInfo.ItemIndex, colIndex ) && _MouseDown.IsSameObject( _Mouse ),
                        cbSelectedIndex, cbsl, ref objectRect );
                     break;
                  case ColContentType.Progress:
                     int val, maxVal;
                     GetProgress( rowInfo.ItemIndex, colInfo, out val, out maxVal );
                     h = DrawProgressCell( g, measure, r,
                        palette, pp, ci,
                        val, maxVal, ref objectRect );
                     break;
               }
               break;
            default:
               throw new Exception( "Unhandled RowType in DrawCell" );
         }
         return h;
      }

      /*---------------- DrawRow ------------------------------
       * Функция рисует ячейки одной строки таблицы.
       * Параметры:
       *    g - рисующий
       *    gridBrush - кисть для линий сетки
       *    measure - только расчёт требуемой высоты
       *    rowInfo - параметры строки
       *    r - рисовать в прямоугольнике. Если r.Height < 0, перед отрисовкой
       *       вычисляется высота ячеек.
       *    pp - какая это строка (определяет цвет)
       * Возращает: высота одной строки
       */
      protected int DrawRow( Graphics g, Brush gridBrush, bool measure, RowInfo rowInfo,
         Rectangle r, PalettePtr pp ) {
         // The incoming clip is saved because the scrolling part below narrows it; the finally
         // block restores it.
         RectangleF clipRect = g.ClipBounds;

         int maxCellHeight = 0;
         try {
            int offset = 0;
            Rectangle r2 = Rectangle.Empty;
            // Measuring runs when asked or when the row height is unknown (r.Height < 0). Wrapping
            // and vertical-text cells are measured at the column width with their MaxHeight as
            // limit; the others use rowMinHeight plus margins. The row height is the tallest cell.
            // Example: margins 2 and 2 give 18, and a wrapping cell measuring 40 raises the row to
            // 40.
            if ( measure || r.Height < 0 ) {
               for ( int i = 0; i < _Columns.Count; i++ ) {
                  ColInfo colInfo = _Columns[ i ];
                  if ( _MeasureInvisibleCols || colInfo.Visible ) {
                     CellInfo ci = ( rowInfo.Type == RowType.ColHeader )?
                        colInfo.HeaderInfo: colInfo.CellInfo;
                     int cellHeight = 0;
                     if ( ci.WordWrap || ci.VerticalText ) {
                        r2.Width = colInfo.Width;
                        r2.Height = ( rowInfo.Type == RowType.ColHeader )?
                           colInfo.HeaderInfo.MaxHeight: colInfo.CellInfo.MaxHeight;
                        // A MaxHeight of 0 or less means no limit.
                        if ( r2.Height <= 0 ) { // undefined
                           r2.Height = Int32.MaxValue;
                        }
                        Rectangle dummyRect = new Rectangle();
                        cellHeight = DrawCell( g, true, rowInfo, colInfo, i, pp, r2,
                           ref dummyRect );
                     }
                     else {
                        cellHeight = rowMinHeight + ci.Margins.Top + ci.Margins.Bottom;
                     }
                     if ( cellHeight > maxCellHeight ) {
                        maxCellHeight = cellHeight;
                     }
                  }
               }
               // г) высота всей строки
               r.Height = maxCellHeight;
            }
            else {
               // A known height is kept, so the cells are drawn at it and it is returned.
               maxCellHeight = r.Height;
            }
            // Fixed cells start at x = 0 and are drawn without extra clipping; cells outside the
            // painted span are skipped but still advance the offset. Each drawn cell stores its
            // object rectangle in rowInfo.CellsObject at its column index.
            if ( !measure ) {
               // else сама отрисовка
               r2 = new Rectangle( 0, r.Top, PaList.ClientRectangle.Width, maxCellHeight );
               // 1) выводим фиксированные клеточки
               int i2 = 0;
               ColInfo colInfo2;
               for ( ; i2 < _ColFixed; i2++ ) {
                  colInfo2 = _Columns[ i2 ];
                  if ( colInfo2.Visible ) {
                     r2 = new Rectangle( offset, r.Top, colInfo2.Width, maxCellHeight );
                     if ( r2.Right > r.Left && r2.Left < r.Right ) {
                        DrawCell( g, false, rowInfo, colInfo2, i2, pp, r2,
                           ref rowInfo.CellsObject[ i2 ] );
                     }
                     offset += colInfo2.Width;
                     if ( offset >= r.Right ) { // X-координата превысила видимую часть клиентской области
                        break;
                     }
                     if ( _GridVert ) {
                        int newOffset = offset + _GridThickness;
                        if ( offset < r.Right && newOffset > r.Left ) {
                           g.FillRectangle( gridBrush,
                              new Rectangle( offset, r.Top, _GridThickness, r.Height ) );
                        }
                        offset = newOffset;
                     }
                  }
               }
               // 1a) фиксированные столбцы зафиксированы
               if ( _GridFixed && i2 == _ColFixed && offset < r.Right && offset + _GridFixedThickness > r.Left ) {
                  g.FillRectangle( gridBrush, new Rectangle( offset, r.Top, _GridFixedThickness, r.Height ) );
               }
               // 2) выводим прокручивающиеся клеточки
               r2 = new Rectangle( _ColFixedWidth, r.Top,
                  PaList.ClientRectangle.Width - _ColFixedWidth, maxCellHeight );
               // Clipping to the area right of the fixed columns keeps scrolled cells from
               // painting over them.
               g.SetClip( r2 );
               // Cells that end at or left of the fixed boundary, or of the clip's left edge, are
               // skipped.
               int xMax = Math.Max( _ColFixedWidth, r.Left );
               // Scrolling columns start at the fixed width shifted left by the scroll position,
               // as in CalcWidth.
               offset = _ColFixedWidth - SbHoriz.Value;
               for ( i2 = _ColFixed; i2 < _Columns.Count; i2++ ) {
                  colInfo2 = _Columns[ i2 ];
                  if ( colInfo2.Visible ) {
                     r2 = new Rectangle( offset, r.Top, colInfo2.Width, maxCellHeight );
                     if ( r2.Right > xMax && r2.Left < r.Right ) {
                        DrawCell( g, false, rowInfo, colInfo2, i2, pp, r2, ref rowInfo.CellsObject[ i2 ] );
                     }
                     offset += colInfo2.Width;
                     if ( offset > r.Right ) { // X-координата превысила видимую часть клиентской области
                        break;
                     }
                     if ( _GridVert ) {
                        int newOffset = offset + _GridThickness;
                        if ( offset < r.Right && newOffset > r.Left ) {
                           g.FillRectangle( gridBrush, new Rectangle( offset, r.Top, _GridThickness, r.Height ) );
                        }
                        offset = newOffset;
                     }
                  }
               }   // 2) выводим прокручивающиеся клеточки
            }
         }
         finally {
            if ( !measure ) {
                  g.SetClip( clipRect );
            }
         }
         return maxCellHeight;
      }

      /*---------------- DrawList -----------------------------
       *
       */
      protected void DrawList( Graphics g, Rectangle clipRect ) {
         // Paints in this order: column header, grid line, filter row, fixed separator, then item
         // rows, then background past the content. Heights found while painting can change
         // offsets; when they do, the affected area is invalidated and a later paint uses the new
         // values. Trace lines log each pass and its duration.
         Trace.WriteLine( String.Format( "DrawList: clipRect = {0} ({1})",
            clipRect, _DrawRound++ ) );
         DateTime debTime = System.DateTime.Now;
         // Column offsets are refreshed first so cells and hit tests use the current horizontal
         // scroll position.
         CalcWidth();
         int w = PaList.ClientSize.Width;
         int h = PaList.ClientSize.Height;
         bool hChanged = false;
         bool fhChanged = false;
         using ( Brush gridBrush = new SolidBrush( _GridColor ) ) {
            //
            // 01) отображаем заголовок
            if ( clipRect.Top <= _ColHeaderHeight ) {
               int height = 0;
               if ( _ColHeaderVisible ) {
                  if ( _ColHeaderRowInfo == null ) {
                     _ColHeaderRowInfo = new RowInfo( -1, RowType.ColHeader );
                  }
                  _ColHeaderRowInfo.SetColCount( _Columns.Count );
                  // A height of -1 makes DrawRow measure the header before drawing it.
                  Rectangle rect = new Rectangle(
                     clipRect.Left, 0, clipRect.Width, -1 );
                  height = DrawRow(
                     g, gridBrush, false, _ColHeaderRowInfo,
                     rect,
                     new PalettePtr( PaletteIndex.Header, PaletteField.Normal,
                        PaletteHighlight.Normal ) );
                  _ColHeaderRowInfo.Ofs = 0;
                  _ColHeaderRowInfo.Height = height;
               }
               else {
                  _ColHeaderRowInfo = null;
               }
               // A changed header height moves everything below it, so the whole list is repainted
               // and item rows are not drawn at stale offsets in this pass.
               if ( height != _ColHeaderHeight ) {
                  _ColHeaderHeight = height;
                  hChanged = true;
                  PaList.Invalidate();
               }
            }
            //
            // 02) горизонтальная черта
            int offset = _ColHeaderHeight;
            // This line only separates a visible header from a visible filter row.
            if ( _GridHoriz && _ColHeaderVisible && _FilterVisible ) {
               if ( offset < clipRect.Bottom && offset + _GridThickness > clipRect.Top ) {
                  g.FillRectangle( gridBrush, clipRect.Left, offset, clipRect.Width, _GridThickness );
               }
               offset += _GridThickness;
            }
            //
            // 03) фильтр
            if ( offset + Math.Max( _FilterHeight, 1 ) > clipRect.Top && offset < clipRect.Bottom ) {
               int height2 = 0;
               if ( _FilterVisible ) {
                  if ( _FilterRowInfo == null ) {
                     _FilterRowInfo = new RowInfo( -1, RowType.Filter );
                  }
                  _FilterRowInfo.SetColCount( _Columns.Count );
                  Rectangle rect = new Rectangle(
                     clipRect.Left, offset, clipRect.Width, -1 );
                  height2 = DrawRow(
                     g, gridBrush, false, _FilterRowInfo,
                     rect,
                     new PalettePtr( PaletteIndex.Cell, PaletteField.Normal,
                        PaletteHighlight.Normal ) );
                  _FilterRowInfo.Ofs = offset;
                  _FilterRowInfo.Height = height2;
               }
               else {
                  _FilterRowInfo = null;
               }
               // A changed filter height repaints everything below the header.
               if ( height2 != _FilterHeight ) {
                  _FilterHeight = height2;
                  hChanged = true;
                  PaList.Invalidate( // весь список перерисовывается
                     new Rectangle( 0, _ColHeaderHeight, w, h - _ColHeaderHeight )
                     );
               }
            }
            offset += _FilterHeight;
            //
            // 04) фиксированная черта
            if ( _GridFixed ) {
               // The separator below the fixed rows exists only when at least one of them is
               // shown.
               if ( _ColHeaderVisible || _FilterVisible ) {
                  if ( offset + _GridFixedThickness > clipRect.Top && offset < clipRect.Bottom ) {
                     g.FillRectangle( gridBrush, clipRect.Left, offset, clipRect.Width, _GridFixedThickness );
                  }
                  offset += _GridFixedThickness;
               }
            }
            //
            // 05) высота всех фиксированных строк
            if ( offset != _FixedRowsHeight ) {
               fhChanged = true;
            }
            _FixedRowsHeight = offset;
            //
            // 06) отображаем строки
            if ( !hChanged ) {
               offset = _FixedRowsHeight;
               int listWidth = _ColFixedWidth + _ColWidth - SbHoriz.Value;
               // Cached heights belong to the items they were measured for; when the first cached
               // row is not the item at the scroll position, the cache no longer matches and is
               // dropped.
               if ( ( _VisibleRows[ 0 ] != null ) && _VisibleRows[ 0 ].ItemIndex != SbVert.Value ) {
                  _VisibleRows.Clear();
               }
               int itemIdx = SbVert.Value;
               int vrIdx = 0;
               // Rows past the last one painted now, or all of them when no item is left, are gone.
               _VisibleRows.Count = 0;
               while ( itemIdx < _ItemCount ) {
                  RowInfo cachedRowInfo = _VisibleRows[ vrIdx ];
                  // Each row is rebuilt from the cache entry for its slot, which may be null, and
                  // then given its item, offset and column count.
                  RowInfo rowInfo = new RowInfo( cachedRowInfo );
                  rowInfo.ItemIndex = itemIdx;
                  rowInfo.Ofs = offset;
                  rowInfo.SetColCount( _Columns.Count );
                  PalettePtr pp = new PalettePtr();
                  Rectangle rect = new Rectangle( clipRect.Left, offset, clipRect.Width, -1 );
                  // A cached height lets the row be placed without measuring.
                  if ( rowInfo != null && rowInfo.Height >= 0 ) {
                     rect.Height = rowInfo.Height;
                  }
                  bool needsDraw = rect.Bottom > clipRect.Top && rect.Top < clipRect.Bottom;
                  // Rows above the clip with unknown height are only measured, so the rows below
                  // them get correct offsets.
                  if ( !needsDraw && rowInfo.Height < 0 ) {
                     rowInfo.Height = DrawRow( g, gridBrush, true, rowInfo, rect, pp );
                     rect.Height = rowInfo.Height;
                     needsDraw = rect.Bottom > clipRect.Top;
                  }
                  if ( needsDraw ) {
                     // Changed is set before the callback; if the callback leaves it set, the
                     // cached height is discarded and DrawRow measures again.
                     rowInfo.Changed = true;
                     GetRowInfo( rowInfo );
                     if ( rowInfo.Changed ) {
                        rowInfo.Height = -1;
                     }
                     rect.Height = rowInfo.Height;
                     pp.Index = rowInfo.PaletteIndex;
                     // Disabled rows use the gray palette field.
                     pp.Field = (int)( rowInfo.Enabled ? PaletteField.Normal : PaletteField.Gray );
                     // Only the enabled row under the pointer is highlighted; every other row is
                     // drawn without. _Mouse.RowIndex is a visible-row
                     // index, so it is compared with vrIdx.
                     pp.Highlight = (int)( ( rowInfo.Enabled &&
                        _Mouse.RowHit && vrIdx == _Mouse.RowIndex ) ?
                        PaletteHighlight.Hover : PaletteHighlight.Gray );
                     rowInfo.Height = DrawRow( g, gridBrush, false, rowInfo, rect, pp );
                  }
                  _VisibleRows[ vrIdx ] = rowInfo;
                  _VisibleRows.Count = vrIdx + 1;
                  // A row whose height differs from its cached value moves every row below it, so
                  // the rest of the panel is invalidated once.
                  if ( !hChanged && ( cachedRowInfo != null ) && ( cachedRowInfo.Height != rowInfo.Height ) ) {
                     PaList.Invalidate(
                        new Rectangle( 0, offset, w, h - offset )
                        );
                     hChanged = true;
                  }
                  offset += rowInfo.Height;
                  // Rows stop at the bottom of the panel; the last one may be cut off.
                  if ( offset >= PaList.ClientSize.Height ) {
                     break;
                  }
                  // Horizontal grid lines span only the width of the content.
                  if ( _GridHoriz ) {
                     g.FillRectangle( gridBrush, new Rectangle( 0, offset, listWidth, _GridThickness ) );
                     offset += _GridThickness;
                  }
                  // next item
                  itemIdx++;
                  vrIdx++;
               }
               // удаляем остатки
               _VisibleRows.Clear( _VisibleRows.Count );
               // стираем остатки прямоугольника
               using ( Brush backgroundpBrush = new SolidBrush(
                  Parent.BackColor ) ) {
                  // Everything outside the painted content rectangle is filled with the parent's
                  // background color.
                  EraseBg( g, backgroundpBrush, new Rectangle( 0, 0, listWidth, offset ), ClientRectangle );
               }
            }
         }
         // Layout runs after painting when the header, filter or fixed-row height changed.
         if ( hChanged || fhChanged ) {
            DoLayout();
         }
         // Rows may have moved under a pointer that did not move, so hover is recomputed from the
         // current cursor position.
         Point m = PaList.PointToClient( Cursor.Position );
         if ( PaList.ClientRectangle.Contains( m ) ) {
            PaList_MouseMove( null, new MouseEventArgs( MouseButtons.None, 0, m.X, m.Y, 0 ) );
         }
         Trace.WriteLine( String.Format( "DrawList: total time = {0:0.000}",
            (System.DateTime.Now - debTime).TotalSeconds
            ) );
      }

      /*---------------- ScrollUp -----------------------------
       * Прокручивает список на rows строк вверх
       */
      protected void ScrollUp( int rows ) {
         // The hover state is cleared first because the rows under the pointer change.
         SetMouseCell( new Point( -1, -1 ), false, (RowType)( -1 ), -1, false, -1 );
         int headerOffset = _FixedRowsHeight;
         Rectangle r = new Rectangle( 0, headerOffset,
            PaList.ClientSize.Width,
            PaList.ClientSize.Height - headerOffset );
         // The buffer moves up by the offset of the row that becomes the first one, taken from the
         // last paint. Example: fixed rows 38 high, rows 20 high with 1-pixel grid: row 2 starts
         // at 80, so scrolling two rows moves the area up by 42. With too few painted rows the
         // area is simply repainted.
         if ( _VisibleRows.Count > rows ) {
            int delta = _VisibleRows[ rows ].Ofs - headerOffset;
            PaList.ScrollBuffer( r, new Point( 0, -delta ), true );
         }
         else {
            PaList.Invalidate( r );
         }
      }

      /*---------------- ScrollDown ---------------------------
       * Прокручивает список на rows строк вниз
       */
      protected void ScrollDown( int rows ) {
         // Scrolling toward the top repaints the whole list.
         PaList.Invalidate();
      }

      /*---------------- ScrollHoriz --------------------------
       * 
       */
      protected void ScrollHoriz( int delta ) {
         // Only the scrolling columns' area, right of _ColFixedWidth, is moved; the fixed columns
         // stay in place.
         Rectangle r = Rectangles.ByExtents( _ColFixedWidth, 0,
            PaList.Size.Width, PaList.ClientSize.Height );
         PaList.ScrollBuffer( r, new Point( delta, 0 ), true );
      }

      /*-------------- SetMouseCell --------------------------
       *
       */
      protected void SetMouseCell( Point mouseLocation, bool rowHit, RowType rowType,
         int rowIndex, bool colHit, int colIndex ) {
         // Stores the new pointer state and repaints every row whose look depends on it: object
         // leave and enter, item row leave and enter, header and filter row leave and enter. The
         // old values are read first because the fields are overwritten below.
         RowType oldRowType = _Mouse.RowType;
         bool oldRow = _Mouse.RowHit;
         int oldItemIndex = _Mouse.RowInfo == null? -1: _Mouse.RowInfo.ItemIndex;
         RowInfo newRowInfo = null;
         if ( rowHit ) {
            switch ( rowType ) {
               case RowType.ColHeader:
                  newRowInfo = _ColHeaderRowInfo;
                  break;
               case RowType.Filter:
                  newRowInfo = _FilterRowInfo;
                  break;
               case RowType.Row:
                  // The visible-row index must lie within the rows painted last time; otherwise
                  // there is no row object.
                  newRowInfo = ( rowIndex < _VisibleRows.Count && rowIndex >= 0 )?
                     _VisibleRows[ rowIndex ]: null;
                  break;
               default:
                  break;
            }
         }
         int newItemIndex = newRowInfo != null? newRowInfo.ItemIndex : -1;
         bool oldInCellObject = _Mouse.InCellObject;
         ColInfo oldColInfo = _Mouse.ColHit && _Mouse.ColIndex >= 0 && _Mouse.ColIndex < _Columns.Count ?
            _Columns[ _Mouse.ColIndex ] : null;
         ColInfo newColInfo = colHit && colIndex >= 0 && colIndex < _Columns.Count ?
            _Columns[ colIndex ] : null;
         _Mouse.Location = mouseLocation;
         _Mouse.RowHit = rowHit;
         _Mouse.RowType = rowType;
         _Mouse.RowIndex = rowIndex;
         _Mouse.RowInfo = newRowInfo;
         _Mouse.ColHit = colHit;
         _Mouse.ColIndex = colIndex;
         // The cell's stored object rectangle is relative to the cell, so it is moved by the
         // column offset and the row offset into panel coordinates. Example: a box at (4,3,13,13)
         // in a column at 114 and a row at 80 becomes (118,83,13,13), and a pointer at (120,90) is
         // on it.
         if ( newRowInfo != null && newColInfo != null && newColInfo.Index < newRowInfo.CellsObject.Length ) {
            Rectangle r = newRowInfo.CellsObject[ newColInfo.Index ];
            r.Offset( newColInfo.Ofs, newRowInfo.Ofs );
            _Mouse.InCellObject = r.Contains( mouseLocation );
         }
         else {
            _Mouse.InCellObject = false;
         }
         // new mouse position is assigned.

         if ( oldRow && oldItemIndex >= 0 && oldColInfo != null ) {
            // Leaving an object repaints the row to drop its hot look; when the item also changed,
            // the row-leave step below repaints the old row.
            if ( oldInCellObject && !( _Mouse.InCellObject && rowHit && oldItemIndex == newItemIndex &&
               newColInfo != null && oldColInfo.Index == newColInfo.Index ) ) {
               Trace.WriteLine( String.Format( "MouseObjectLeave itemIndex = {0}, colIndex = {1}",
                  newItemIndex, oldColInfo.Index )
                  );
               UpdateRow( newItemIndex );
            }
         }
         // The old item row is repainted to drop its hover highlight.
         if ( oldItemIndex != newItemIndex && oldItemIndex >= 0 ) {
            UpdateRow( oldItemIndex );
            Trace.WriteLine( String.Format( "MouseRowLeave {0}", oldItemIndex ) );
         }

         // The header and filter rows are repainted when the pointer leaves them or changes row
         // type.
         if ( !rowHit || oldRowType != rowType ) {
            if ( oldRow ) {
               switch ( oldRowType ) {
                  case RowType.ColHeader:
                     UpdateRow( RowType.ColHeader, -1 );
                     Trace.WriteLine( "MouseRowColHeaderLeave" );
                     break;
                  case RowType.Filter:
                     UpdateRow( RowType.Filter, -1 );
                     Trace.WriteLine( "MouseRowFilterLeave" );
                     break;
               }
            }
         }
         if ( oldColInfo != newColInfo && oldColInfo != null ) {
            Trace.WriteLine( String.Format( "MouseColLeave {0}", oldColInfo.Index ) );
         }
         // Entering the header or filter row repaints it.
         if ( !oldRow || oldRowType != rowType ) {
            if ( rowHit ) {
               switch ( rowType ) {
                  case RowType.ColHeader:
                     Trace.WriteLine( "MouseRowColHeaderEnter" );
                     UpdateRow( RowType.ColHeader, -1 );
                     break;
                  case RowType.Filter:
                     Trace.WriteLine( "MouseRowFilterEnter" );
                     UpdateRow( RowType.Filter, -1 );
                     break;
               }
            }
         }
         if ( oldItemIndex != newItemIndex && newItemIndex >= 0 ) {
            Trace.WriteLine( String.Format( "MouseRowEnter {0}", newItemIndex ) );
            UpdateRow( newItemIndex );
         }
         if ( oldColInfo != newColInfo && newColInfo != null ) {
            Trace.WriteLine( String.Format( "MouseColEnter {0}", newColInfo.Index ) );
         }

         // Entering an object repaints the row to show its hot look, unless the pointer was
         // already on the same object.
         if ( rowHit && newItemIndex >= 0 && newColInfo != null && newColInfo.Index >= 0 && _Mouse.InCellObject ) {
            if ( !oldInCellObject || oldItemIndex != newItemIndex ||
               oldColInfo == null || oldColInfo.Index != newColInfo.Index ) {
               Trace.WriteLine( String.Format( "MouseObjectEnter itemIndex = {0}, colIndex = {1}",
                  newItemIndex, newColInfo.Index )
                  );
               UpdateRow( newItemIndex );
            }
         }
      }

      /*---------------- ItemIndexToVisibleIndex --------------
       *
       */
      protected int ItemIndexToVisibleIndex( int itemIndex ) {
         // Linear search over the rows painted last time; negative item indexes and items not
         // painted give -1.
         int result = -1;
         if ( itemIndex >= 0 ) {
            int count = _VisibleRows.Count;
            for ( int i = 0; i < count; i++ ) {
               if ( _VisibleRows[ i ].ItemIndex == itemIndex ) {
                  result = i;
                  break;
               }
            }
         }
         return result;
      }

      /*---------------- PointToVisibleIndex ------------------
       * 
       */
      protected int PointToVisibleIndex( Point p ) {
         int result = -1;
         if ( p.X >= 0 && p.X < PaList.ClientSize.Width ) {
            int n = _VisibleRows.Count;
            for ( int i = 0; i < n; i++ ) {
               RowInfo ri = _VisibleRows[ i ];
               if ( ri != null && ri.ContainsY( p.Y ) ) {
                  result = i;
                  break;
               }
            }
         }
         return result;
      }

      /*---------------- ColByPoint ---------------------------
       * 
       */
      protected bool ColByPoint( int x, out int colIndex ) {
         // Searches the fixed columns when x lies in the fixed area, otherwise the scrolling ones.
         // Returns true only inside a visible column. On a miss colIndex names the column just
         // before the gap, or the last column of the searched range when x is past its end.
         // Example: scrolling columns at 84 (width 100) and 185, x = 184 falls on the grid gap and
         // gives the first of them with false.
         bool result = false;
         int endIndex = ( x < _ColFixedWidth? _ColFixed: _Columns.Count );
         for ( colIndex = ( x < _ColFixedWidth? 0: _ColFixed ); colIndex < endIndex; colIndex++ ) {
            ColInfo ci = _Columns[ colIndex ];
            if ( ci.Visible ) {
               if ( x < ci.Ofs ) {
                  colIndex--;
                  break;
               }
               else {
                  if ( x < ( ci.Ofs + ci.Width ) ) {
                     result = true;
                     break;
                  }
               }
            }
         }
         if ( colIndex == endIndex ) {
            colIndex--;
         }
         return result;
      }

      /*---------------- RowByPoint ---------------------------
       * 
       */
      protected bool RowByPoint( int y, out int rowIndex ) {
         // Same scheme for painted item rows: a hit returns true; a point above the first row
         // gives -1, one between rows the row above, and one below all rows the last row, all with
         // false.
         bool result = false;
         int count = _VisibleRows.Count;
         for ( rowIndex = 0; rowIndex < count; rowIndex++ ) {
            RowInfo ri = _VisibleRows[ rowIndex ];
            if ( y < ri.Ofs ) {
               rowIndex--;
               break;
            }
            else {
               if ( y < ( ri.Ofs + ri.Height ) ) {
                  result = true;
                  break;
               }
            }
         }
         if ( rowIndex == count ) {
            rowIndex--;
         }
         return result;
      }

      /*---------------- CellByPoint --------------------------
       *
       */
      protected void CellByPoint( Point p,
         out RowType rowType, out bool rowHit, out int rowIndex,
         out bool colHit, out int colIndex, out Rectangle cellObject ) {
         // Starts from the "nothing hit" state; only points left of the content's right edge are
         // tested.
         rowType = (RowType)( -1 );
         rowHit = false;
         rowIndex = -1;
         colHit = false;
         colIndex = -1;
         cellObject = Rectangle.Empty;

         // The content's right edge never lies left of the fixed columns.
         int clientWidth = Math.Max( _ColFixedWidth, _ColFixedWidth + _ColWidth - SbHoriz.Value );

         if ( p.X < clientWidth ) {
            colHit = ColByPoint( p.X, out colIndex );
            if ( p.Y >= 0 ) {
               // Inside the fixed band the header row, the gap before the filter, the filter row
               // and the space below it are told apart. Gaps report a row type without a hit.
               if ( p.Y < _FixedRowsHeight ) {
                  if ( _ColHeaderRowInfo != null &&
                     p.Y < _ColHeaderRowInfo.Ofs ) {
                     rowType = (RowType)( -1 );
                     return;
                  }
                  if ( _ColHeaderRowInfo != null &&
                     p.Y < _ColHeaderRowInfo.Ofs + _ColHeaderRowInfo.Height ) {
                     rowType = RowType.ColHeader;
                     if ( colHit ) {
                        // colHit guarantees a valid column index for the object array.
                        cellObject = _ColHeaderRowInfo.CellsObject[ colIndex ];
                     }
                     rowHit = true;
                     return;
                  }
                  if ( _FilterRowInfo != null ) {
                     if ( p.Y < _FilterRowInfo.Ofs ) {
                        rowType = RowType.ColHeader;
                        return;
                     }
                     rowType = RowType.Filter;
                     rowHit = ( p.Y < _FilterRowInfo.Ofs + _FilterRowInfo.Height );
                     if ( rowHit ) {
                        if ( colHit ) {
                           cellObject = _FilterRowInfo.CellsObject[ colIndex ];
                           return;
                        }
                     }
                  }
                  else {
                     rowType = RowType.Filter;
                     return;
                  }
               }
               else {
                  // Below the fixed band the point is matched against the painted item rows.
                  rowType = RowType.Row;
                  rowHit = RowByPoint( p.Y, out rowIndex );
               }
            }
         }
      }

      #endregion

      #region Event Handlers

      /*---------------- CsListView_Layout --------------------
       *
       */
      private void CsListView_Layout( object sender, LayoutEventArgs e ) {
         DoLayout();
      }

      /*---------------- PaHeader_SizeChanged -----------------
       * Перерисовывает изменившуюся часть заголовка
       */
      private void PaHeader_SizeChanged( object sender, EventArgs e ) {
         // A height change repaints the whole header. A width change repaints only from where the
         // right rounded corner was. Example: height 18, width 209 to 250: x = 191, so
         // (191,0,59,18) is repainted.
         if ( PaHeader.Size.Height != _PaHeaderSize.Height ) {
            PaHeader.Invalidate();
         }
         else if ( PaHeader.Size.Width != _PaHeaderSize.Width ) {
            int h = PaHeader.ClientRectangle.Height;
            int x = Math.Min( PaHeader.ClientRectangle.Width, _PaHeaderSize.Width ) - h;
            Rectangle r = new Rectangle( x, 0, PaHeader.Size.Width - x, PaHeader.Size.Height );
            PaHeader.Invalidate( r );
         }
         _PaHeaderSize = PaHeader.Size;
      }

      /*---------------- PaHeader_Paint -----------------------
       * Рисует заголовок со скруглёнными верхними углами
       */
      private void PaHeader_Paint( object sender, PaintEventArgs e ) {
         // Paints a band with rounded top corners. Each corner is a square of the band's height
         // filled with the control's back color, overlaid by a quarter pie of radius h in the
         // header color. Example: width 209, height 18 gives the left pie in (0,0,36,36) from 180
         // to 270 degrees, the middle band (18,0,173,18), and the right pie in (173,0,36,36) from
         // 270 degrees.
         Graphics g = e.Graphics;
         int w = PaHeader.ClientRectangle.Width;
         int h = PaHeader.ClientRectangle.Height;
         using ( Brush headerBrush = new SolidBrush( _HeaderBackColor ) ) {
            using ( Brush backBrush = new SolidBrush( BackColor ) ) {
               g.FillRectangle( backBrush, 0, 0, h, h );
               Rectangle pieRect = new Rectangle( 0, 0, h * 2, h * 2 );
               g.FillPie( headerBrush, pieRect, 180, 90 );
               Rectangle textRect = new Rectangle( h, 0, w - 2 * h, h );
               g.FillRectangle( headerBrush, textRect );
               // The caption is inset 4 pixels horizontally and 2 vertically inside the middle
               // band.
               textRect.Inflate( -4, -2 );
               using ( Brush textBrush = new SolidBrush( _HeaderForeColor ) ) {
                  g.DrawString( Text, _HeaderFont, textBrush, textRect );
               }
               g.FillRectangle( backBrush, w - h, 0, h, h );
               pieRect.Offset( w - 2 * h, 0 );
               g.FillPie( headerBrush, pieRect, 270, 90 );
            }
         }
      }

      /*---------------- PaList_SizeChanged -------------------
       *
       */
      private void PaList_SizeChanged( object sender, EventArgs e ) {
         // CalcWidth runs first because UpdateHScrollBar reads the widths it produces.
         CalcWidth();
         UpdateHScrollBar();
         UpdateVScrollBar();
      }

      /*---------------- PaList_Paint -------------------------
       *
       */
      private void PaList_Paint( object sender, PaintEventArgs e ) {
         DrawList( e.Graphics, e.ClipRectangle );
      }

      /*---------------- PaList_MouseWheel --------------------
       *
       */
      private void PaList_MouseWheel( object sender, MouseEventArgs e ) {
         // One wheel notch of MouseWheelScrollDelta moves MouseWheelScrollLines items; rolling
         // away from the user (positive Delta) scrolls toward the top. Example: Delta 120 with 3
         // lines gives -3. Integer division turns deltas smaller than one notch into 0.
         int delta = -e.Delta / SystemInformation.MouseWheelScrollDelta * SystemInformation.MouseWheelScrollLines;
         UpdateVScrollPos( Helpers.RangeLimit( SbVert.Value + delta, SbVert.Minimum, SbVert.Maximum ) );
      }

      private void PaList_MouseEnter( object sender, EventArgs e ) {
      }

      /*---------------- PaList_MouseLeave --------------------
       *
       */
      private void PaList_MouseLeave( object sender, EventArgs e ) {
         // Leaving the panel clears the hover state and repaints what was highlighted.
         SetMouseCell( new Point( -1, -1 ), false, (RowType)( -1 ), -1, false, -1 );
      }

      /*---------------- PaList_MouseMove ---------------------
       *
       */
      private void PaList_MouseMove( object sender, MouseEventArgs e ) {
         RowType rowType;
         bool rowHit;
         int rowIndex;
         bool colHit;
         int colIndex;
         Rectangle cellObject;
         // The hit test result feeds SetMouseCell, which also handles the repaints.
         CellByPoint( e.Location, out rowType, out rowHit, out rowIndex, out colHit, out colIndex, out cellObject );
         SetMouseCell( e.Location, rowHit, rowType, rowIndex, colHit, colIndex );
      }

      /*---------------- PaList_MouseDown ---------------------
       *
       */
      private void PaList_MouseDown( object sender, MouseEventArgs e ) {
         // Makes sure _Mouse describes the click position even when no move event preceded the
         // press.
         if ( e.Location != _Mouse.Location ) {
            PaList_MouseMove( sender, e );
         }
         // MouseInfo is a struct, so this is a snapshot of the hover state at the press, and later
         // moves do not change it.
         _MouseDown = _Mouse;
         bool capture = false;
         bool update = false;
         // Check boxes and radio buttons only record the press here; their value changes on mouse
         // up. Capture makes that mouse up arrive even if it happens outside the list. Objects in
         // the header (the sort arrow) belong to no item.
         if ( _MouseDown.InCellObject && _MouseDown.RowType == RowType.Row ) {
            // InCellObject can only be true with a valid column, so the column index is in range.
            ColInfo ci = _Columns[ _MouseDown.ColIndex ];
            if ( _MouseDown.RowInfo.Enabled && ci.CellInfo.Enabled ) {
               switch ( ci.Type ) {
                  case ColContentType.CheckBox:
                  case ColContentType.RadioButton:
                     capture = true;
                     update = true;
                     break;
                  case ColContentType.ComboBox:
                     capture = false;
                     update = true;
                     // The combo menu opens on press; capture stays off so the menu can take the
                     // mouse.
                     ShowCombo( _MouseDown );
                     break;
               }
            }
         }
         if ( capture ) {
            PaList.Capture = true;
         }
         // Repaints the row to show the pressed look.
         if ( update && _MouseDown.RowInfo != null ) {
            UpdateRow( _MouseDown.RowType, _MouseDown.RowInfo.ItemIndex );
         }
      }

      /*---------------- PaList_MouseUp -----------------------
       *
       */
      private void PaList_MouseUp( object sender, MouseEventArgs e ) {
         // Capture is released and the pressed row repainted. The value changes only when the
         // pointer, as last recorded in _Mouse rather than e, is still on the pressed item-row
         // object.
         PaList.Capture = false;
         if ( _MouseDown.RowInfo != null ) {
            UpdateRow( _MouseDown.RowType, _MouseDown.RowInfo.ItemIndex );
         }
         if ( _Mouse.IsSameObject( _MouseDown ) && _MouseDown.RowType == RowType.Row ) {
            ColInfo ci = _Columns[ _MouseDown.ColIndex ];
            switch ( ci.Type ) {
               case ColContentType.CheckBox:
                  SetCheckBox( _MouseDown.RowInfo.ItemIndex, ci );
                  break;
               case ColContentType.RadioButton:
                  SetRadioButton( _MouseDown.RowInfo.ItemIndex, ci );
                  break;
            }
         }
         // The press ends here, so no later move shows a pressed look.
         _MouseDown.Clear();
      }

      /*---------------- PaList_MouseCaptureChanged -----------
       *
       */
      private void PaList_MouseCaptureChanged( object sender, EventArgs e ) {
         // Any change of capture is treated as a release, which ends a press cleanly, and is then
         // reported to subscribers.
         PaList_MouseUp( sender, new MouseEventArgs( MouseButtons.None, 0, -1, -1, 0 ) );
         OnListMouseCaptureChanged( sender, e );
      }

      private void PaList_MouseClick( object sender, MouseEventArgs e ) {
      }

      private void PaList_MouseDoubleClick( object sender, MouseEventArgs e ) {
      }

      /*---------------- SbHoriz_Scroll -----------------------
       *
       */
      private void SbHoriz_Scroll( object sender, ScrollEventArgs e ) {
         // _ScrollPos holds the position the content is drawn at; the content moves by the
         // difference. Example: 0 to 30 moves the scrolling columns 30 pixels left.
         if ( e.NewValue != _ScrollPos.X ) {
            ScrollHoriz( _ScrollPos.X - e.NewValue );
            _ScrollPos.X = e.NewValue;
         }
      }

      /*---------------- SbVert_Scroll ------------------------
       *
       */
      private void SbVert_Scroll( object sender, ScrollEventArgs e ) {
         // Positions count items; a smaller value scrolls toward the first item, a larger one
         // moves rows up by the difference.
         if ( e.NewValue != _ScrollPos.Y ) {
            if ( e.NewValue < _ScrollPos.Y ) {
               ScrollDown( _ScrollPos.Y - e.NewValue );
            }
            else {
               ScrollUp( e.NewValue - _ScrollPos.Y );
            }
            _ScrollPos.Y = e.NewValue;
         }
      }

      private void SbHoriz_VisibleChanged( object sender, EventArgs e ) {
         // A scroll bar appearing or disappearing changes the list panel's size.
         DoLayout();
      }

      private void SbVert_VisibleChanged( object sender, EventArgs e ) {
         // Same as for the horizontal bar.
         DoLayout();
      }

      #endregion

      #region Private Variables

      /*----------- _ScrollPos ------
       *
       */
      private Point _ScrollPos = new Point( 0, 0 );

      #endregion

      #region Protected Variables

      /*-------------- _Columns -------------
       *
       */
      protected List<ColInfo> _Columns = new List<ColInfo>();

      /*-------------- _SelectedIndexes ----
       * Номера выбранных элементов
       */
      protected List<int> _SelectedIndexes = new List<int>();

      /*-------------- _FocusItem ----------
       * Номер последнего выбранного элемента
       */
      protected int _FocusItem = -1;

      /*-------- _VisibleRows -------------
       * Содержит информацию о видимых строках
       */
      protected CsListViewVisibleRows _VisibleRows =
         new CsListViewVisibleRows();

      /*----------- _LastVisibleIndex ------
       * Последний обработанный видимый
       * индекс (-1 - обработанных не было)
       */
      protected int _LastVisibleIndex = -1;

      /*------------ _LastColIndex ---------
       * Последний обработанный индекс столбца
       */
      protected int _LastColIndex = -1;

      #endregion

      /*----------- _DrawRound -----
       * Debugging purposes only
       */
      protected int _DrawRound = 0;

      protected List<int> _ItemIndexes = new List<int>();
      /// <summary>
      /// Number of items the callbacks serve; set through ItemCount so the vertical bar follows.
      /// </summary>
      protected int _ItemCount = 0;
      /// <summary>
      /// When true, hidden columns also count when a row's height is measured.
      /// </summary>
      protected bool _MeasureInvisibleCols = false;

      /// <summary>
      /// Item whose combo menu is open; -1 when none is open.
      /// </summary>
      protected int _ComboItemIndex = -1;

      #region Variables

      /// <summary>
      /// Header height measured at the last paint; 0 while the header row is hidden.
      /// </summary>
      protected int _ColHeaderHeight = 0;
      /// <summary>
      /// Shared row object of the header, kept for hit tests and its stored object rectangles; null
      /// while hidden.
      /// </summary>
      protected RowInfo _ColHeaderRowInfo = null;
      protected int _FilterHeight = 0;
      /// <summary>
      /// Shared row object of the filter row; null while hidden.
      /// </summary>
      protected RowInfo _FilterRowInfo = null;
      /// <summary>
      /// Y offset where item rows begin: header, separating line, filter and fixed separator
      /// together; SbVert starts below it.
      /// </summary>
      protected int _FixedRowsHeight = 0;
      protected int _ColFixed = 0;
      /// <summary>
      /// Width of the fixed columns including the fixed separator, from CalcWidth.
      /// </summary>
      protected int _ColFixedWidth = 0;
      /// <summary>
      /// Full width of the scrolling columns, independent of the scroll position.
      /// </summary>
      protected int _ColWidth = 0;

      /// <summary>
      /// Current hover state, updated by SetMouseCell.
      /// </summary>
      private MouseInfo _Mouse;
      /// <summary>
      /// Copy of the hover state taken at the last press; cleared on release.
      /// </summary>
      private MouseInfo _MouseDown;

      /// <summary>
      /// Menu opened by ShowCombo, together with the column of the combo it belongs to.
      /// </summary>
      protected ContextMenuStrip _ComboControl = null;
      protected ColInfo _ComboColInfo = null;

      #endregion

   }
}
