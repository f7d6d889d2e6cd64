/*
 * Gives a rectangular block of worksheet cells, held as inclusive first and last row and column
 * bounds, a typed view: A1 and R1C1 address strings, boolean and date values, column width and
 * outline level, cell counts and displayed text. Most members call ValidateState first and then
 * read or write the owning worksheet one cell at a time. The multi-cell setters shown walk every
 * row and column with a single accessor object, moved by ResetRowColumn, so each cell goes through
 * the single-cell setter path. Several multi-cell getters return a shared value only when all
 * cells agree, and a sentinel such as -1 or MinValue otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Linq;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Represents range of cells.
    /// </summary>
    public partial class XlsRange : IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
    {
        #region Memebers
        /// <summary>
        /// Number format codes in spreadsheet format syntax, where "@" is the text format and
        /// "General" leaves the value unformatted.
        /// </summary>
        internal const string DateFormatCode = "mm/dd/yyyy";
        internal const string TimeFormatCode = "h:mm:ss";
        internal const string DecimalFormatCode = "0.00";
        internal const string TextFormatCode = "@";
        internal const string GeneralFormatCode = "General";
        /// <summary>
        /// The doubled braces are escapes, so string.Format with this pattern wraps its argument in
        /// literal braces: "x" becomes "{x}".
        /// </summary>
        internal const string BracedPlaceholderFormat = "{{{0}}}";
        private const string SingleCellOnlyMessage = "This method should be called for single cells only.";
        internal const string NormalStyleName = "Normal";
        internal const int MaxFormatDepth = 15;
        /// <summary>
        /// Hidden cells are left out unless a caller asks otherwise.
        /// </summary>
        private const bool DefaultIncludeHidden = false;
        // Line feed and tab of a cell text (a text with a line feed is shown wrapped).
        internal const char LF = '\n';
        internal const char TAB = '\t';
        private const string SpaceSeparator = " ";
        /// <summary>
        /// The dollar sign marks an absolute row or column in an A1 reference, as in "$B$3".
        /// </summary>
        private const char AbsoluteMarker = '$';
        private const char ColumnMarker = 'C';
        private const char RowMarker = 'R';
        private const char OpenBracketChar = '[';
        private const char CloseBracketChar = ']';
        /// <summary>
        /// Builds an R1C1 reference from a row and a column: row 3 and column 5 give "R3C5".
        /// </summary>
        private const string R1C1Template = "R{0}C{1}";
        private const long DateTimeEpochTicks = 31241376000000000L;
        private const int LeapYearOffset = 61;
        private const int ZeroIndex = 0;
        private const int SeparatorCodeA = 43;
        private const int SeparatorCodeB = 44;
        private const int SpaceCharCode = 32;
        private const int NoneIndex = -1;

        /// <summary>
        /// The table holds a single entry, Blank.
        /// </summary>
        private static readonly TCellType[] CellTypeTable = new TCellType[] {
            TCellType.Blank};

        /// <summary>
        /// Eleven auto-format flags covering grid lines and the interior.
        /// </summary>
        private static readonly AutoFormatType[] AutoFormatTypes = new AutoFormatType[] 
        {AutoFormatType.GridAround, AutoFormatType.GridBottom, AutoFormatType.GridDiagNegative, 
          AutoFormatType.GridDiagPositive, AutoFormatType.GridHorizontal, AutoFormatType.GridInside, 
            AutoFormatType.GridLeft, AutoFormatType.GridRight,AutoFormatType.GridTop,
               AutoFormatType.GridVertical, AutoFormatType.Interior};

        /// <summary>
        /// Nine auto-format flags that all concern the font, whatever the field name suggests.
        /// </summary>
        private static readonly AutoFormatType[] AccountingFormats = new AutoFormatType[] 
        {AutoFormatType.FontBackground, AutoFormatType.FontBold, AutoFormatType.FontColor,
           AutoFormatType.FontDiacritic, AutoFormatType.FontFullSize, AutoFormatType.FontItalic,
           AutoFormatType.FontName, AutoFormatType.FontShading, AutoFormatType.FontSize};

        /// <summary>
        /// Computed once when the type initializes: 2958465 days converted to 100-nanosecond ticks
        /// (24*60*60*1000*10000 ticks per day), minus the ticks of a date parsed with the current
        /// culture's format info at that moment.
        /// </summary>
        private static readonly long BaseDateTicks = 2958465L * 24L * 60L * 60L * 1000L * 10000L
           - DateTime.Parse("01/01/1753", DateTimeFormatInfo.CurrentInfo).Ticks;

        /// <summary>
        /// Line styles ordered from thinnest to thickest: Hair, Thin, Medium, Thick.
        /// </summary>
        private static readonly LineStyleType[] BorderStyles = new LineStyleType[] 
        {
            LineStyleType.Hair,
            LineStyleType.Thin,
            LineStyleType.Medium,
            LineStyleType.Thick
        };

        private XlsWorksheet worksheet = null;
        /// <summary>
        /// -1 marks a bound that has not been set yet; both ends of each bound are counted as part
        /// of the range, as Count shows.
        /// </summary>
        protected XlsWorkbook m_book = null;
        protected int m_iLeftColumn = -1, m_iRightColumn = -1,
          m_iTopRow = -1, m_iBottomRow = -1;

        private bool isFormulaDirty = false;
        private bool isStyleDirty = false;
        private bool isValueDirty = false;

        /// <summary>
        /// Filled lazily by InfillCells the first time Cells is read.
        /// </summary>
        private List<CellRange> cellRanges = null;
        private List<CellRange> auxCells = null;
        private List<CellRange> combinedCellStore = null;

        protected CellBaseStyle m_style = null;

        //Flag determines it is necessary to fill the cells collecions by cell datas.
        private bool cellsInfilled = false;

        protected XlsValidationWrapper m_dataValidation = null;
        protected IRTFWrapper m_rtfString = null;

        private char[] charBuffer;
        private string[] addressParts;
        private string[] defaultLabels;
        private Validation pendingValidation;
        #endregion

        /// <summary>
        /// Joins the sheet's quoted name, a separator string and the local A1 address of the range.
        /// </summary>
        public string RangeAddress
        {
            get
            {
                ValidateState();
                return worksheet.QuotedName + RecordTableEnumerator.b("", 4) + RangeAddressLocal;
            }
        }

        public string RangeAddressLocal
        {
            get
            {
                ValidateState();
                // The four corner bounds are turned into a local A1 address with no sheet name.
                return CellKeyHelper.GetAddressLocal(FirstRow, FirstColumn, LastRow, LastColumn);
            }
        }

        public string RangeR1C1Address
        {
            get
            {
                ValidateState();
                return worksheet.QuotedName + RecordTableEnumerator.b("", 17) + RangeR1C1AddressLocal;
            }
        }

        public string RangeR1C1AddressLocal
        {
            get
            {
                ValidateState();
                // The first cell is always formatted; a second part with a separator and the
                // bottom-right corner is added only when the range spans more than one cell.
                string address = string.Format(RecordTableEnumerator.b("", 8), Row, Column);
                if (!IsSingleCell)
                {
                    address = address + RecordTableEnumerator.b("", 8) + string.Format(RecordTableEnumerator.b("", 8), LastRow, LastColumn);
                }
                return address;
            }
        }

        /// <summary>
        /// True only when every cell reads true; the scan stops at the first false cell, so a
        /// single false cell makes the whole range false.
        /// </summary>
        public bool BooleanValue
        {
            get
            {
                ValidateState();
                int lastRow = LastRow;
                for (int row = Row; row <= lastRow; row++)
                {
                    int lastColumn = LastColumn;
                    for (int column = Column; column <= lastColumn; column++)
                    {
                        if (!worksheet.GetBoolean(row, column))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            set
            {
                ValidateState();
                // Called before any cell is written, on both the single-cell and the multi-cell
                // path.
                ApplyFormulaArrays();
                if (IsSingleCell)
                {
                    // The old and new value are recorded only when the value actually changes, but
                    // the value is stored and SetChanged runs in every case.
                    if (BooleanValue != value)
                    {
                        SetCellValue(BooleanValue, value, this);
                    }
                    SetBoolean(value);
                    SetChanged();
                    return;
                }
                // One accessor is reused for all cells; each assignment runs that cell's own
                // single-cell setter, including its change recording.
                CellAccessor cell = new CellAccessor(Application, worksheet);
                for (int row = FirstRow; row <= LastRow; row++)
                {
                    for (int column = FirstColumn; column <= LastColumn; column++)
                    {
                        cell.ResetRowColumn(row, column);
                        cell.BooleanValue = value;
                    }
                }
            }
        }

        public IBorders Borders
        {
            get
            {
                ValidateState();
                return Style.Borders;
            }
        }

        /// <summary>
        /// The cell list is filled at most once, guarded by the fill flag; ToArray hands callers a
        /// new array, so changing it does not touch the internal list.
        /// </summary>
        public CellRange[] Cells
        {
            get
            {
                ValidateState();
                if (cellRanges == null && !cellsInfilled)
                {
                    InfillCells();
                }
                if (cellRanges == null)
                {
                    // Reached when filling ran but produced no list.
                    throw new ArgumentNullException();
                }
                return cellRanges.ToArray();
            }
        }

        public int Column
        {
            get
            {
                ValidateState();
                return FirstColumn;
            }
        }

        /// <summary>
        /// A single column reads the outline level of its column record, or 0 when the column has
        /// no record. For several columns each column's level is read through the cell in the first
        /// row, and -1 is returned as soon as one differs: levels 1, 1, 2 give -1.
        /// </summary>
        public int ColumnGroupLevel
        {
            get
            {
                ValidateState();
                int firstColumn = FirstColumn;
                int lastColumn = LastColumn;
                int level;
                if (firstColumn == lastColumn)
                {
                    ColumnInfoRecord columnInfo = worksheet.ColumnInformation[firstColumn];
                    level = columnInfo != null ? columnInfo.GetOutlineLevel() : 0;
                }
                else
                {
                    int row = FirstRow;
                    level = this[row, firstColumn].ColumnGroupLevel;
                    for (int column = firstColumn + 1; column <= lastColumn; column++)
                    {
                        if (level != this[row, column].ColumnGroupLevel)
                        {
                            return -1;
                        }
                    }
                }
                return level;
            }
        }

        /// <summary>
        /// Uses the raw column fields directly; double.MinValue is the answer when any column's
        /// width differs from the first one.
        /// </summary>
        public double ColumnWidth
        {
            get
            {
                ValidateState();
                double width = double.MinValue;
                if (m_iLeftColumn == m_iRightColumn)
                {
                    width = worksheet.GetColumnWidth(m_iLeftColumn);
                }
                else
                {
                    width = worksheet.GetColumnWidth(m_iLeftColumn);
                    for (int column = m_iLeftColumn + 1; column <= m_iRightColumn; column++)
                    {
                        if (width != worksheet.GetColumnWidth(column))
                        {
                            width = double.MinValue;
                            break;
                        }
                    }
                }
                return width;
            }
            set
            {
                ValidateState();
                // Widths from 0 to 255 inclusive are accepted: 255 passes, 255.5 throws, and
                // nothing is written for an out-of-range value.
                if (value < 0d || value > 255d)
                {
                    throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
                }
                int lastColumn = LastColumn;
                for (int column = FirstColumn; column <= lastColumn; column++)
                {
                    worksheet.SetColumnWidth(column, value);
                }
            }
        }

        public int Count
        {
            get
            {
                ValidateState();
                // Columns times rows, both inclusive: rows 2 to 4 and columns 1 to 3 give 3 * 3 =
                // 9.
                return (LastColumn - FirstColumn + 1) * (LastRow - FirstRow + 1);
            }
        }

        /// <summary>
        /// A single cell asks FindValidation; a multi-cell range is true only when every cell has
        /// validation, and the loop visits every cell even after the first one without it.
        /// </summary>
        public bool HasDataValidation
        {
            get
            {
                bool result;
                if (IsSingleCell)
                {
                    result = FindValidation() != null;
                }
                else
                {
                    result = true;
                    IMigrantRange cell = new MigratedRange(AppImplementation, worksheet);
                    for (int row = m_iTopRow; row <= m_iBottomRow; row++)
                    {
                        for (int column = m_iLeftColumn; column <= m_iRightColumn; column++)
                        {
                            cell.ResetRowColumn(row, column);
                            if (!cell.HasDataValidation)
                            {
                                result = false;
                            }
                        }
                    }
                }
                return result;
            }
        }

        public int ColumnCount
        {
            get
            {
                ValidateState();
                return LastColumn - FirstColumn + 1;
            }
        }

        public int RowCount
        {
            get
            {
                ValidateState();
                return LastRow - FirstRow + 1;
            }
        }

        public bool HasConditionFormats
        {
            get
            {
                bool result;
                if (IsSingleCell)
                {
                    // A single cell looks its rectangles up in the worksheet's conditional
                    // formats; a larger range needs every cell to report conditional formatting.
                    result = worksheet.ConditionalFormats.Find(GetRectangles()) != null;
                }
                else
                {
                    result = true;
                    CellAccessor cell = new CellAccessor(Application, worksheet);
                    for (int row = m_iTopRow; row <= m_iBottomRow; row++)
                    {
                        for (int column = m_iLeftColumn; column <= m_iRightColumn; column++)
                        {
                            cell.ResetRowColumn(row, column);
                            if (!cell.HasConditionFormats)
                            {
                                result = false;
                            }
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// The top-left number decides the path: a negative number, or one whose format type is not
        /// date-time, is read instead as the cell's text through Convert.ToDateTime, which throws
        /// on text it cannot parse. Otherwise every cell must hold the same number under a
        /// date-time format, and any NaN or mismatch gives DateTime.MinValue.
        /// </summary>
        public DateTime DateTimeValue
        {
            get
            {
                ValidateState();
                double number = worksheet.GetNumber(Row, Column);
                if (number < 0d || InnerNumberFormat.GetFormatType(number) != CellFormatType.DateTime)
                {
                    string text = worksheet.GetText(Row, Column);
                    return Convert.ToDateTime(text);
                }
                if (double.IsNaN(number) || InnerNumberFormat.GetFormatType(number) != CellFormatType.DateTime)
                {
                    return DateTime.MinValue;
                }
                int lastRow = LastRow;
                for (int row = Row; row <= lastRow; row++)
                {
                    int lastColumn = LastColumn;
                    for (int column = Column; column <= lastColumn; column++)
                    {
                        double cellNumber = worksheet.GetNumber(row, column);
                        if (double.IsNaN(cellNumber) || number != cellNumber
                            || InnerNumberFormat.GetFormatType(cellNumber) != CellFormatType.DateTime)
                        {
                            return DateTime.MinValue;
                        }
                    }
                }
                // Only reached when all cells agree, so the top-left number stands for the whole
                // range.
                return UtilityMethods.DoubleToDate(number);
            }
            set
            {
                ValidateState();
                // For a single cell the format type is set to date-time before the old value is
                // read, then the change is recorded, the value stored and SetChanged called;
                // unlike BooleanValue, ApplyFormulaArrays runs here only on the multi-cell path.
                if (IsSingleCell)
                {
                    FormatType = CellFormatType.DateTime;
                    DateTime oldValue = DateTimeValue;
                    SetCellValue(oldValue, value, this);
                    SetDateTime(value);
                    SetChanged();
                    return;
                }
                ApplyFormulaArrays();
                CellAccessor cell = new CellAccessor(Application, worksheet);
                for (int row = FirstRow; row <= LastRow; row++)
                {
                    for (int column = FirstColumn; column <= LastColumn; column++)
                    {
                        cell.ResetRowColumn(row, column);
                        cell.DateTimeValue = value;
                    }
                }
            }
        }

        public string DisplayedText
        {
            get
            {
                // Shares the NumberText logic, so both properties always return the same string.
                return NumberText;
            }
        }

        /// <summary>
        /// Non-numeric cells are formatted from their display string. A formula with no numeric
        /// result on a sheet without calculation returns its cached result in order of preference:
        /// a boolean in upper case ("TRUE"), an error, a string, or an empty string.
        /// </summary>
        public string NumberText
        {
            get
            {
                string text = string.Empty;
                if (!ContainsNumber)
                {
                    text = InnerNumberFormat.FormatValue(GetDisplayString());
                    return text;
                }

                bool hasErrorValue = HasFormulaErrorValue;
                string errorValue = FormulaErrorValue;
                if (HasFormula && double.IsNaN(FormulaNumberValue) && !((XlsWorksheet)Worksheet).HasSheetCalculation)
                {
                    if (HasFormulaBoolValue)
                    {
                        return FormulaBoolValue.ToString().ToUpper();
                    }
                    if (HasFormulaErrorValue)
                    {
                        return FormulaErrorValue;
                    }
                    if (HasFormulaStringValue)
                    {
                        return FormulaStringValue;
                    }
                    return text;
                }

                // With sheet calculation on, the evaluated result replaces the stored number for
                // formula and array-formula cells; TryParse sets the number to 0 when that text is
                // not numeric.
                double number = GetNumber();
                if (((XlsWorksheet)Worksheet).HasSheetCalculation && (HasFormula || HasFormulaArray))
                {
                    double.TryParse(EnvalutedValue, out number);
                }
                // A NaN number with an error result shows the error text; the error values were
                // read before the number was replaced.
                if (double.IsNaN(number) && hasErrorValue)
                {
                    return errorValue;
                }

                var numberFormat = InnerNumberFormat;
                text = null;
                // When the sheet hides zeros and the zero format is Number or General, the display
                // string is used instead of formatting the zero.
                if (number == 0d && !worksheet.IsDisplayZeros)
                {
                    CellFormatType formatType = numberFormat.GetFormatType(0d);
                    if (formatType == CellFormatType.Number || formatType == CellFormatType.General)
                    {
                        text = GetDisplayString();
                    }
                }
                if (text == null && !double.IsNaN(number))
                {
                    text = numberFormat.FormatValue(number);
                }

                // Only a date-time format that also passes IsAllowedName goes on to the date
                // rendering below; everything else returns the formatted text.
                if (InnerNumberFormat.GetFormatType(number) != CellFormatType.DateTime || !IsAllowedName(InnerNumberFormat))
                {
                    return text;
                }

                // The culture is rebuilt from the current thread's culture name;
                // DateTime.FromOADate throws when the number is outside the range it accepts.
                string cultureName = Thread.CurrentThread.CurrentCulture.Name;
                CultureInfo culture = new CultureInfo(cultureName);
                DateTime date = DateTime.FromOADate(number);
                // Date formats use the culture's default date string; other date-time formats are
                // rendered through a format spec looked up from the format string and padded to
                // width 0.
                if (numberFormat.IsDateFormat(number))
                {
                    return date.ToString(culture);
                }
                FormatContext context = new FormatContext(default(CellKind));
                StyledText formatted = context.FindSpec(numberFormat.FormatString(), false)
                    .Create(new ParseSettings(), number);
                return formatted.PadToWidth(0, true);
            }
        }
    }    
}
