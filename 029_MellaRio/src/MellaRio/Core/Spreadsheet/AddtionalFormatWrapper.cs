/*
 * Wraps one extended-format record of a workbook (m_format) and exposes its fill, colors,
 * alignment, protection, number format, borders and font as style properties. SetFormatIndex binds
 * the wrapper to a record from the workbook's extended-format collection and points a single font
 * wrapper at the matching font; until it runs, m_format is null. Setters compare with the current
 * value first, then write the record inside a BeginUpdate/EndUpdate pair, and the EndUpdate
 * override flags the workbook as changed once BeginCallsCount is back to zero. Color setters pass
 * through ApplyPatternChanges, which turns a None or Gradient fill into Solid, and number-format
 * setters raise NumberFormatChanged. The font and interior wrappers report their edits back
 * through handlers that write into the same record.
 */
using System;
using System.Drawing;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet
{
    public class AddtionalFormatWrapper :
        CommonWrapper, IInternalAddtionalFormat, IExtendIndex, IStyle, ICloneParent
    {
        #region Fields
        /// <summary>
        /// Font wrapper returned by Font. It is created once in SetFormatIndex and afterwards only
        /// re-pointed, so it subscribes to InnerFont_AfterChange once per wrapper instance.
        /// </summary>
        protected FontWrapper m_font;
        bool m_savedByOldVersion;
        int[] m_savedData;
        /// <summary>
        /// Owning workbook. It is the source of extended formats, fonts and styles and the target
        /// of SetChanged; SetParents and Clone replace it from a parent chain.
        /// </summary>
        protected XlsWorkbook m_book;
        /// <summary>
        /// The record behind every format property. It is null until SetFormatIndex runs, and both
        /// SetFormatIndex and InnerInterior_AfterChange replace it as a whole.
        /// </summary>
        private ExtendedFormat2 m_format;
        /// <summary>
        /// Built lazily by Borders; Clone clears it so the copy builds its own collection.
        /// </summary>
        private XlsBordersCollection m_border;
        /// <summary>
        /// Built lazily by Interior over the record bound at that moment; Clone clears it.
        /// </summary>
        private XlsInterior m_interior;
        private bool[] m_includedFlags;
        private string m_posAdditionalData;
        /// <summary>
        /// Raised only when NumberFormatIndex, NumberFormat or NumberFormatLocal actually change,
        /// after their update block has closed.
        /// </summary>
        internal event EventHandler NumberFormatChanged;

        #endregion
        #region Constructors

        /// <summary>
        /// Stores the workbook only. m_format stays null, so SetFormatIndex has to run before any
        /// property that reads or writes the record.
        /// </summary>
        public AddtionalFormatWrapper(XlsWorkbook book)
        {
            m_book = book;
        }

        public AddtionalFormatWrapper(XlsWorkbook book, int iXFIndex)
            : this(book)
        {
            // Binds to the record at iXFIndex at once, so an instance built this way is usable
            // straight away.
            SetFormatIndex(iXFIndex);
        }
        #endregion
        #region IInternalAddtionalFormat Interface Members

        /// <summary>
        /// this method set interior color to correct values if fill pattern was set to none
        /// </summary>
        internal void ApplyPatternChanges()
        {
            // Only None and Gradient are rewritten; all other patterns stay as they are. Example:
            // setting PatternColor on a record whose pattern is Gradient changes the pattern to
            // Solid and clears the gradient, so the color is shown as a plain fill.
            switch (m_format.FillPattern)
            {
                #region ExcelPatternType

                case ExcelPatternType.None:
                case ExcelPatternType.Gradient:
                    m_format.FillPattern = ExcelPatternType.Solid;
                    // Clears the gradient through SetFillGradient so the record keeps only the
                    // Solid fill.
                    m_format.SetFillGradient(null);

                    break;
            }
            #endregion
        }

        /// <summary>
        /// SetNewFormatIndex
        /// </summary>
        /// <param name="index"></param>
        public void SetFormatIndex(int index)
        {
            // The reload is skipped when the wrapper is already bound to this index, which keeps
            // the record and font wrapper. With m_format null, the first call always loads.
            if (m_format == null || m_format.GetExtendedIndex() != index)
            {
                // The record is taken from the workbook's extended-format collection by position
                // through GetAt.
                m_format = m_book.InnerExtFormats.GetAt(index);
                // The index from GetFormatIndex selects the font in InnerFonts. The as-cast gives
                // null if that entry is not an XlsFont.
                int iFont = m_format.GetFormatIndex();
                XlsFont xlsFont = m_book.InnerFonts[iFont] as XlsFont;

                // The font wrapper is created and subscribed only on the first bind. Later binds
                // only swap the wrapped font, so the handler is attached once.
                if (m_font == null)
                {
                    m_font = new ExcelFontWrapper();
                    m_font.AfterChangeEvent += this.InnerFont_AfterChange;
                }
                m_font.Wrapped = xlsFont;
            }
        }
        #endregion
        #region Internal April 2007
        /// <summary>
        /// this method update inner font after something is changed with internal font
        /// </summary>
        public void UpdateFont()
        {
            // Re-points the font wrapper at the record's Font. The explicit cast throws
            // InvalidCastException if that object is not an XlsFont.
            m_font.Wrapped = (XlsFont)m_format.Font;
        }
        #endregion
        #region Methods

        protected virtual void SetParents(object parent)
        {
            const int OffsetID = 0x13;
            // Searches up from parent for an XlsWorkbook and overwrites m_book. If none is found,
            // m_book is left null and ArgumentNullException is thrown.
            m_book = XlsObject.FindParent(parent, typeof(XlsWorkbook)) as XlsWorkbook;
            if (m_book == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("信俻㸶䐸䨺秼", OffsetID),
                    RecordTableEnumerator.b("信俻㸶䐸䨺秼", OffsetID));
            }
        }

        protected void SetChanged()
        {
            // Change tracking lives on the workbook; this wrapper keeps no dirty flag of its own.
            m_book.SetChanged();
        }
        #endregion

        #region Handlers
        private void InnerFont_AfterChange(object sender, EventArgs e)
        {
            // Routes the font wrapper's index through the FontIndex setter. A different index is
            // therefore written inside an update pair and flags the workbook like any other
            // setter.
            FontIndex = m_font.FontIndex;
        }

        private void InnerInterior_AfterChange(object sender, EventArgs e)
        {
            // After the interior's fill changes, the record it returns becomes this wrapper's
            // record. The update pair lets EndUpdate flag the workbook.
            BeginUpdate();

            m_format = m_interior.GetFillFormat();

            EndUpdate();
        }

        protected void OnNumberFormatChange()
        {

            // Nothing is raised when there are no subscribers.
            if (NumberFormatChanged != null)
                NumberFormatChanged(this, EventArgs.Empty);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the book.
        /// </summary>
        /// <value>The book.</value>
        public XlsWorkbook Workbook
        {
            get { return m_book; }
        }
        /// <summary>
        /// The setter writes the pattern directly without calling ApplyPatternChanges, so None or
        /// Gradient can be assigned here.
        /// </summary>
        public ExcelPatternType FillPattern
        {
            get
            {
                BeforeRead();
                return m_format.FillPattern;
            }
            set
            {
                // The getter read in this comparison also runs BeforeRead. An equal value skips
                // the update pair, so the workbook is not flagged; the other setters follow the
                // same rule.
                if (FillPattern != value)
                {
                    BeginUpdate();

                    m_format.FillPattern = value;

                    EndUpdate();
                }
            }
        }
        public int ExtendedFormatIndex
        {
            get
            {
                BeforeRead();
                // The same GetExtendedIndex that SetFormatIndex compares against and that Clone
                // passes on.
                return m_format.GetExtendedIndex();
            }
        }
        public ExcelColors BackgroundKnownColor
        {
            get
            {
                BeforeRead();
                return m_format.GetPatternKnownColor();
            }
            set
            {
                if (BackgroundKnownColor != value)
                {
                    BeginUpdate();

                    // Written through SetPatternKnownColor, the counterpart of the getter's
                    // GetPatternKnownColor. ApplyPatternChanges then forces a None or Gradient
                    // fill to Solid.
                    m_format.SetPatternKnownColor(value);
                    ApplyPatternChanges();

                    EndUpdate();
                }

            }
        }
        public Color BackgroundColor
        {
            get
            {
                BeforeRead();
                return m_format.GetColorValue();
            }
            set
            {
                if (BackgroundColor != value)
                {
                    BeginUpdate();

                    // Written through SetColorValue, the counterpart of the getter's
                    // GetColorValue.
                    m_format.SetColorValue(value);
                    ApplyPatternChanges();

                    EndUpdate();
                }
            }
        }
        public ExcelColors ForegroundKnownColor
        {
            get
            {
                BeforeRead();
                return m_format.GetKnownColorValue();
            }
            set
            {
                if (ForegroundKnownColor != value)
                {
                    BeginUpdate();

                    // Known foreground color is read and written through GetKnownColorValue and
                    // SetKnownColorValue on the record.
                    m_format.SetKnownColorValue(value);
                    ApplyPatternChanges();

                    EndUpdate();
                }
            }
        }
        public Color ForegroundColor
        {
            get
            {
                BeforeRead();
                return m_format.GetDefaultColorValue();
            }
            set
            {
                if (ForegroundColor != value)
                {
                    BeginUpdate();

                    // Foreground color is read and written through GetDefaultColorValue and
                    // SetDefaultColorValue.
                    m_format.SetDefaultColorValue(value);
                    ApplyPatternChanges();

                    EndUpdate();
                }
            }
        }
        public int NumberFormatIndex
        {
            get
            {
                BeforeRead();
                return m_format.NumberFormatIndex;
            }
            set
            {
                if (NumberFormatIndex != value)
                {
                    BeginUpdate();

                    m_format.NumberFormatIndex = value;

                    EndUpdate();
                    // The event fires after EndUpdate, so handlers run once the update block has
                    // closed.
                    OnNumberFormatChange();
                }


            }
        }
        public HorizontalAlignType HorizontalAlignment
        {
            get
            {
                BeforeRead();
                return m_format.HorizontalAlignment;
            }
            set
            {
                if (HorizontalAlignment != value)
                {
                    BeginUpdate();

                    m_format.HorizontalAlignment = value;

                    EndUpdate();
                }
            }
        }
        /// <summary>
        /// Each Include flag maps to a single record flag of the same name, and toggling one
        /// changes only that flag.
        /// </summary>
        public bool IncludeAlignment
        {
            get
            {
                BeforeRead();
                return m_format.IncludeAlignment;
            }
            set
            {
                if (IncludeAlignment != value)
                {
                    BeginUpdate();

                    m_format.IncludeAlignment = value;

                    EndUpdate();
                }
            }
        }
        public bool IncludeBorder
        {
            get
            {
                BeforeRead();
                return m_format.IncludeBorder;
            }
            set
            {
                if (IncludeBorder != value)
                {
                    BeginUpdate();

                    m_format.IncludeBorder = value;

                    EndUpdate();
                }
            }
        }

        public bool IncludeFont
        {
            get
            {
                BeforeRead();
                return m_format.IncludeFont;
            }
            set
            {
                if (IncludeFont != value)
                {
                    BeginUpdate();

                    m_format.IncludeFont = value;

                    EndUpdate();
                }
            }
        }
        public bool IncludeNumberFormat
        {

            get
            {
                BeforeRead();
                return m_format.IncludeNumberFormat;
            }
            set
            {
                if (IncludeNumberFormat != value)
                {
                    BeginUpdate();

                    m_format.IncludeNumberFormat = value;

                    EndUpdate();
                }
            }
        }
        public bool IncludePatterns
        {
            get
            {
                BeforeRead();
                return m_format.IncludePatterns;
            }
            set
            {
                if (IncludePatterns != value)
                {
                    BeginUpdate();

                    m_format.IncludePatterns = value;

                    EndUpdate();
                }
            }
        }
        public bool IncludeProtection
        {
            get
            {
                BeforeRead();
                return m_format.IncludeProtection;
            }
            set
            {
                if (IncludeProtection != value)
                {
                    BeginUpdate();

                    m_format.IncludeProtection = value;

                    EndUpdate();
                }
            }
        }
        public int IndentLevel
        {
            get
            {
                BeforeRead();
                return m_format.IndentLevel;
            }
            // No range check is made here; the value goes straight to the record's IndentLevel.
            set
            {
                if (IndentLevel != value)
                {
                    BeginUpdate();

                    m_format.IndentLevel = value;

                    EndUpdate();
                }
            }
        }
        public bool FormulaHidden
        {
            get
            {
                BeforeRead();
                return m_format.FormulaHidden;
            }
            set
            {
                if (FormulaHidden != value)
                {
                    BeginUpdate();

                    m_format.FormulaHidden = value;

                    EndUpdate();
                }
            }
        }
        public bool Locked
        {
            get
            {
                BeforeRead();
                return m_format.Locked;
            }
            set
            {
                if (Locked != value)
                {
                    BeginUpdate();

                    m_format.Locked = value;

                    EndUpdate();
                }
            }
        }
        public bool JustifyLast
        {
            get
            {
                BeforeRead();
                return m_format.JustifyLast;
            }
            set
            {
                if (JustifyLast != value)
                {
                    BeginUpdate();

                    m_format.JustifyLast = value;

                    EndUpdate();
                }
            }
        }
        public string NumberFormat
        {
            get
            {
                BeforeRead();
                return m_format.NumberFormat;
            }
            set
            {
                if (NumberFormat != value)
                {
                    BeginUpdate();

                    m_format.NumberFormat = value;

                    EndUpdate();
                    // NumberFormatChanged follows only a real change, after the update pair.
                    OnNumberFormatChange();
                }
            }
        }
        public string NumberFormatLocal
        {
            get
            {
                BeforeRead();
                // Backed by the record's NumberFormatLocal; a change also raises
                // NumberFormatChanged.
                return m_format.NumberFormatLocal;
            }
            set
            {
                if (NumberFormatLocal != value)
                {
                    BeginUpdate();

                    m_format.NumberFormatLocal = value;

                    EndUpdate();
                    OnNumberFormatChange();
                }
            }
        }
        /// <summary>
        /// Returns the record's settings object. This wrapper has no setter for it and raises no
        /// event for it.
        /// </summary>
        public INumberFormat NumberFormatSettings
        {
            get
            {
                BeforeRead();
                return m_format.NumberFormatSettings;
            }
        }
        public ReadingOrderType ReadingOrder
        {
            get
            {
                BeforeRead();
                return m_format.ReadingOrder;
            }
            set
            {
                if (ReadingOrder != value)
                {
                    BeginUpdate();

                    m_format.ReadingOrder = value;

                    EndUpdate();
                }

            }
        }
        public int Rotation
        {
            get
            {
                BeforeRead();
                return m_format.Rotation;
            }
            set
            {
                if (Rotation != value)
                {
                    BeginUpdate();

                    m_format.Rotation = value;

                    EndUpdate();
                }
            }
        }
        public bool ShrinkToFit
        {
            get
            {
                BeforeRead();
                return m_format.ShrinkToFit;
            }
            set
            {
                if (ShrinkToFit != value)
                {
                    BeginUpdate();

                    m_format.ShrinkToFit = value;

                    EndUpdate();
                }
            }
        }
        public VerticalAlignType VerticalAlignment
        {
            get
            {
                BeforeRead();
                return m_format.VerticalAlignment;
            }
            set
            {
                if (VerticalAlignment != value)
                {
                    BeginUpdate();

                    m_format.VerticalAlignment = value;

                    EndUpdate();
                }
            }
        }
        public bool WrapText
        {
            get
            {
                BeforeRead();
                return m_format.WrapText;
            }
            set
            {
                if (WrapText != value)
                {
                    BeginUpdate();

                    m_format.WrapText = value;

                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Gets font.
        /// </summary>
        public IFont Font
        {
            get
            {
                BeforeRead();
                // Returns the same wrapper object on every call; SetFormatIndex re-points it
                // instead of replacing it.
                return m_font;
            }
        }

        /// <summary>
        /// Gets borders of the range.
        /// </summary>
        public IBorders Borders
        {
            get
            {
                BeforeRead();
                // Built on first use from ReservedHandle, which must be an ExcelObjectFactory or
                // the cast throws. This wrapper is passed as both of the last two arguments.
                if (m_border == null)
                    m_border = new LineBorderCollection((ExcelObjectFactory)ReservedHandle, this, this);
                return m_border;
            }
        }

        /// <summary>
        /// Allows or determines if apostrophe as first symbol of range value is definition of text formatting. 
        /// </summary>
        public bool IsFirstSymbolApostrophe
        {
            get
            {
                BeforeRead();
                // The apostrophe prefix is held in the record's IsFirstSymbolApostrophe flag.
                return m_format.IsFirstSymbolApostrophe;
            }
            set
            {
                if (IsFirstSymbolApostrophe != value)
                {
                    BeginUpdate();

                    m_format.IsFirstSymbolApostrophe = value;

                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// gets\sets pattern color
        /// </summary>
        public ExcelColors PatternKnownColor
        {
            get
            {
                return m_format.PatternKnownColor;
            }
            set
            {
                // The setter also proceeds when the fill is Gradient, even if the color is
                // unchanged. So assigning the current color still replaces a gradient with a Solid
                // fill.
                if (PatternKnownColor != value || FillPattern == ExcelPatternType.Gradient)
                {
                    BeginUpdate();

                    m_format.PatternKnownColor = value;
                    ApplyPatternChanges();

                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// gets\sets pattern color
        /// </summary>
        public Color PatternColor
        {
            get
            {
                BeforeRead();
                // Backed by the record's PatternColor.
                return m_format.PatternColor;
            }
            set
            {
                if (PatternColor != value)
                {
                    BeginUpdate();

                    m_format.PatternColor = value;
                    ApplyPatternChanges();

                    EndUpdate();
                }
            }
        }


        public ExcelColors KnownColor
        {
            get
            {
                BeforeRead();
                return m_format.KnownColor;
            }
            set
            {
                // The setter also proceeds on a Gradient fill, so re-assigning the same color
                // converts the fill to Solid through ApplyPatternChanges.
                if (FillPattern == ExcelPatternType.Gradient || KnownColor != value)
                {
                    BeginUpdate();

                    m_format.KnownColor = value;
                    ApplyPatternChanges();

                    EndUpdate();
                }
            }
        }

        public Color Color
        {
            get
            {
                BeforeRead();
                return m_format.Color;
            }
            set
            {
                if (Color != value)
                {
                    BeginUpdate();

                    m_format.Color = value;
                    ApplyPatternChanges();

                    EndUpdate();
                }
            }
        }

        public IInterior Interior
        {
            get
            {
                // Created lazily over the record bound at that moment. InnerInterior_AfterChange
                // is registered through AddChanged only on creation.
                if (m_interior == null)
                {
                    m_interior = new XlsInterior(m_format);
                    m_interior.AddChanged(InnerInterior_AfterChange);
                }
                BeforeRead();
                return m_interior;
            }
        }
        public bool IsModified
        {
            get
            {
                BeforeRead();
                return m_format.IsModified;
            }
        }

        public int FontIndex
        {
            get
            {
                BeforeRead();
                // The font index is kept through the record's GetFormatIndex and SetFormatIndex.
                // The setter does not re-point m_font.
                return m_format.GetFormatIndex();
            }
            set
            {
                if (FontIndex != value)
                {
                    BeginUpdate();

                    m_format.SetFormatIndex(value);

                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Gets underlayer Xls record.
        /// </summary>
        internal ExtendedFormat2 Wrapped
        {
            get
            {
                // Hands out the live record itself. Writes made through it do not pass through
                // BeginUpdate/EndUpdate.
                BeforeRead(); return m_format;
            }
        }

        /// <summary>
        /// gets bottom border color
        /// </summary>
        public OColor BottomBorderColor
        {
            // The border colors are read-only here; only the line styles have setters.
            get
            {
                BeforeRead();
                return m_format.BottomBorderColor;
            }

        }

        /// <summary>
        /// gets top border line color
        /// </summary>
        public OColor TopBorderColor
        {
            get
            {
                BeforeRead();
                return m_format.TopBorderColor;
            }

        }

        /// <summary>
        /// gets left border line color
        /// </summary>
        public virtual OColor LeftBorderColor
        {
            get
            {
                BeforeRead();
                return m_format.LeftBorderColor;
            }

        }

        /// <summary>
        /// gets right border line color
        /// </summary>
        public virtual OColor RightBorderColor
        {
            get
            {
                BeforeRead();
                return m_format.RightBorderColor;
            }
        }


        /// <summary>
        /// gets diagonal border line color
        /// </summary>
        public OColor DiagonalBorderColor
        {
            get
            {
                BeforeRead();
                return m_format.DiagonalBorderColor;
            }

        }

        /// <summary>
        /// Left border's linestyle
        /// </summary>
        public virtual LineStyleType LeftBorderLineStyle
        {
            // Like the other side line styles and the left and right colors, this property is
            // virtual, so a subclass may override it.
            get
            {
                BeforeRead();
                return m_format.LeftBorderLineStyle;
            }
            set
            {
                if (LeftBorderLineStyle != value)
                {
                    BeginUpdate();

                    m_format.LeftBorderLineStyle = value;

                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Right border's linestyle
        /// </summary>
        public virtual LineStyleType RightBorderLineStyle
        {
            get
            {
                BeforeRead();
                return m_format.RightBorderLineStyle;
            }
            set
            {
                if (RightBorderLineStyle != value)
                {
                    BeginUpdate();

                    m_format.RightBorderLineStyle = value;

                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Top border's linestyle (cell border)
        /// </summary>
        public virtual LineStyleType TopBorderLineStyle
        {
            get
            {
                BeforeRead();
                return m_format.TopBorderLineStyle;
            }
            set
            {
                if (TopBorderLineStyle != value)
                {
                    BeginUpdate();

                    m_format.TopBorderLineStyle = value;

                    EndUpdate();
                }
            }
        }


        /// <summary>
        /// Bottom border's linestyle
        /// </summary>

        public virtual LineStyleType BottomBorderLineStyle
        {
            get
            {
                BeforeRead();
                return m_format.BottomBorderLineStyle;
            }
            set
            {
                if (BottomBorderLineStyle != value)
                {
                    BeginUpdate();

                    m_format.BottomBorderLineStyle = value;

                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Gets DiagonalUp cell border
        /// </summary>
        public LineStyleType DiagonalUpBorderLineStyle
        {
            get
            {
                BeforeRead();
                return m_format.DiagonalUpBorderLineStyle;
            }
            set
            {
                // changed records whether BeginUpdate has already run, so at most one update pair
                // covers both writes. Example: the style differs and the diagonal is hidden. The
                // first branch opens the update and stores the style; the second only sets
                // DiagonalUpVisible; a single EndUpdate closes the pair.
                bool changed = false;
                if (DiagonalUpBorderLineStyle != value)
                {
                    BeginUpdate();
                    m_format.DiagonalUpBorderLineStyle = value;
                    changed = true;
                }
                // A non-None style also makes the diagonal visible. Assigning None never hides it;
                // hiding is left to DiagonalUpVisible.
                if (!m_format.DiagonalUpVisible && value != LineStyleType.None)
                {
                    if (!changed)
                        BeginUpdate();
                    m_format.DiagonalUpVisible = true;
                    changed = true;
                }
                if (changed)
                    EndUpdate();
            }
        }

        /// <summary>
        /// Gets DiagonalDown cell border
        /// </summary>
        public LineStyleType DiagonalDownBorderLineStyle
        {
            get
            {
                BeforeRead();
                return m_format.DiagonalDownBorderLineStyle;
            }
            set
            {
                // Uses the same single-update-pair scheme as the up diagonal: a non-None style
                // also turns DiagonalDownVisible on.
                bool changed = false;
                if (DiagonalDownBorderLineStyle != value)
                {
                    BeginUpdate();
                    m_format.DiagonalDownBorderLineStyle = value;
                    changed = true;
                }
                if (!m_format.DiagonalDownVisible && value != LineStyleType.None)
                {
                    if (!changed)
                        BeginUpdate();
                    m_format.DiagonalDownVisible = true;
                    changed = true;
                }
                if (changed)
                    EndUpdate();
            }
        }

        /// <summary>
        /// Gets if DiagonalUp show
        /// </summary>
        public bool DiagonalUpVisible
        {
            get
            {
                BeforeRead();
                return m_format.DiagonalUpVisible;
            }
            set
            {
                if (DiagonalUpVisible != value)
                {
                    BeginUpdate();

                    m_format.DiagonalUpVisible = value;

                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Gets if DiagonalDown show
        /// </summary>
        public bool DiagonalDownVisible
        {
            get
            {
                BeforeRead();
                return m_format.DiagonalDownVisible;
            }
            set
            {
                if (DiagonalDownVisible != value)
                {
                    BeginUpdate();

                    m_format.DiagonalDownVisible = value;

                    EndUpdate();
                }
            }
        }
        internal IApplicationContext ReservedHandle
        {
            // Application context taken from the record; Borders casts it when it builds the
            // collection.
            get { return m_format.ReservedHandle; }
        }

        public object Parent
        {
            // The record's parent, which is not necessarily m_book.
            get { return m_format.Parent; }
        }

        public bool BuiltIn
        {
            get
            {
                // Resolved through InitXF to the style linked to the record.
                IStyle style = InitXF();
                return style.BuiltIn;
            }
        }

        public string Name
        {
            get
            {

                BeforeRead();
                ExtendedFormatRecord xf = m_format.GetFormatRecord();
                // The record's parent index identifies the style this format belongs to.
                int iXFIndex = xf.GetParentIndex();
                XlsStyle style = m_book.InnerStyles.GetByXFIndex(iXFIndex);
                // When no style owns that index, a style found by a key from
                // RecordTableEnumerator.b is used instead, and the record's XF index is rewritten
                // to point at it. Reading Name can therefore change the record. The ushort cast
                // keeps only the low 16 bits of the style index.
                if (style == null)
                {
                    style = m_book.InnerStyles[RecordTableEnumerator.b("", 18)] as XlsStyle;
                    m_format.SetRecordXfIndex((ushort)style.Index);
                }
                return style.Name;
            }
        }

        public bool IsInitialized
        {
            get
            {
                BeforeRead();
                // Compares this format with the style named by the first entry of
                // DEF_DEFAULT_STYLES in the workbook's Styles and returns the negation of
                // CompareStyles.
                string DefaultStyle = XlsStyle.DEF_DEFAULT_STYLES[0];
                return !XlsStylesCollection.CompareStyles(this, m_book.Styles[DefaultStyle]);
            }
        }
        #endregion
        #region Overriden Methods
        /// <summary>
        /// Adds nothing to the base call; it pairs with the EndUpdate override below.
        /// </summary>
        public override void BeginUpdate()
        {

            base.BeginUpdate();
        }
        public override void EndUpdate()
        {
            base.EndUpdate();

            // The workbook is flagged only when BeginCallsCount is zero after the base call, so
            // nested pairs leave the flagging to the outermost EndUpdate.
            if (BeginCallsCount == 0)
                SetChanged();
        }




        #endregion

        #region ICloneable interface members

        public override object Clone(object parent)
        {
            AddtionalFormatWrapper newWrapper = (AddtionalFormatWrapper)base.Clone(parent);
            // The clone takes its workbook from the new parent, which may differ from the source's
            // workbook.
            newWrapper.m_book = XlsObject.FindParent(parent, typeof(XlsWorkbook)) as XlsWorkbook;

            // If no workbook is found up the parent chain, ArgumentOutOfRangeException is thrown.
            if (newWrapper.m_book == null)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("۝蔟⨡帣푥䈧崩尫䀭刯崱", 0x0E),
                     RecordTableEnumerator.b("۝蔟⨡帣푥䈧崩尫䀭刯崱", 0x0E));
            // Cached border, record, interior and font references are cleared so the clone builds
            // its own. SetFormatIndex then binds it, in the clone's workbook, to the record at the
            // source's extended index. With m_format null the load always happens, and with m_font
            // null a new font wrapper is created and subscribed.
            newWrapper.m_border = null;
            newWrapper.m_format = null;
            newWrapper.m_interior = null;
            newWrapper.m_font = null;
            newWrapper.SetFormatIndex(m_format.GetExtendedIndex());
            return newWrapper;
        }
        #endregion

        #region Reading

        /// <summary>
        /// Empty hook called by most getters, and therefore inside most setters' comparisons. A
        /// subclass can override it to bring the record up to date before reads.
        /// </summary>
        protected virtual void BeforeRead()
        {
        }

        /// <summary>
        /// Gets the style linked to the extended format.
        /// </summary>

        private IStyle InitXF()
        {
            int iXfIndex;
            // A shared record points at its style through the record XF index; otherwise
            // GetExtendedIndex is used. Example: a non-shared record at extended index 20 looks up
            // the style whose XF index is 20.
            if (m_format.IsExtendedFormatShared())
                iXfIndex = m_format.GetRecordXfIndex();
            else
                iXfIndex = m_format.GetExtendedIndex();

            // Whatever GetByXFIndex returns is passed back as is; Name shows that this lookup can
            // come back null.
            IStyle style = m_book.InnerStyles.GetByXFIndex(iXfIndex);

            return style;
        }

        #endregion
    }
}
