/*
 * Answers questions about a cell range on a worksheet and applies a few settings to it:
 * number-only, string-only and external-formula checks, comments, rich text, merge state, styles,
 * text wrapping, ignored-error options, addresses and array formulas. The scanning properties walk
 * the range row by row and column by column, ask the worksheet about each cell, and return false
 * at the first cell that fails. Merge and ignored-error lookups turn the range's 1-based row and
 * column numbers into 0-based rectangles before querying the worksheet's collections. Comment,
 * RichText and CellsList build their backing objects on first read, so reading them can change
 * state.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsRange : IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
    {
        #region Is all numbers-related

        /// <summary>
        /// Indicates whether this range has numbers only.
        /// </summary>
        public bool IsAllNumber
        {
            get
            {
                int iLastColumn = 1, iColumn = 2;
                double number = 3;
                CellFormatType format = CellFormatType.Text;

                ValidateState();

                int iStart = Row, iEnd = LastRow;
                for (; iStart <= iEnd; ++iStart)
                    for (iColumn = Column, iLastColumn = LastColumn;
                         iColumn <= iLastColumn; ++iColumn)
                    {
                        // A NaN result marks a cell with no number, and control falls through to
                        // the false return below.
                        number = worksheet.GetNumber(iStart, iColumn);
                        if (!double.IsNaN(number))
                        {
                            format = InnerNumberFormat.GetFormatType(number);

                            // A zero under General format is classified by the format type that 1
                            // would get, so the check does not depend on how zero is formatted.
                            if (format == CellFormatType.General && number == 0)
                                format = InnerNumberFormat.GetFormatType(1);

                            // Numbers whose format type is DateTime do not count as plain numbers;
                            // any other format type moves on to the next cell.
                            if (format != CellFormatType.DateTime)
                            {
                                continue;
                            }
                        }

                        // Reached for a cell with no number or with a DateTime-formatted number.
                        return false;
                    }

                // True when every scanned cell held a non-date number, and also when the row loop
                // does not run at all.
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Indicates whether given spreadsheet range contains string only.
        /// </summary>
        public bool HasString
        {
            get
            {
                int iLastColumn = 1, iColumn = 2;

                XlsWorksheet.TRangeValueType type = XlsWorksheet.TRangeValueType.String;

                ValidateState();

                int iStart = Row, iEnd = LastRow;
                for (; iStart <= iEnd; ++iStart)
                    for (iColumn = Column, iLastColumn = LastColumn;
                         iColumn <= iLastColumn; ++iColumn)
                    {
                        type = worksheet.GetCellType(iStart, iColumn, false);

                        // The first cell whose reported type is not String ends the scan with
                        // false.
                        if (type != XlsWorksheet.TRangeValueType.String)
                        {
                            return false;
                        }
                    }

                return true;
            }
        }

        public ICommentShape Comment
        {
            get
            {
                // For a single cell, reading this property calls AddComment when the cell has
                // none, so it also adds a comment; use HasComment to test without creating one.
                // Ranges of several cells are handed to the host's GetRangeComment.
                ValidateState();

                if (IsSingleCell)
                {
                    if (worksheet.InnerComments[FirstRow, FirstColumn] == null)
                        AddComment();

                    return worksheet.InnerComments[FirstRow, FirstColumn];
                }

                return AppImplementation.GetRangeComment(this);
            }
        }

        public bool HasComment
        {
            get
            {
                // Only the top-left cell is checked; this getter neither validates state nor
                // creates a comment.
                return worksheet.InnerComments[FirstRow, FirstColumn] != null;
            }
        }

        public IRichTextString RichText
        {
            get
            {
                ValidateState();
                // The rich text string is built once and cached in m_rtfString, so later reads
                // return the same object.
                if (m_rtfString == null)
                    CreateRichTextString();
                return m_rtfString;
            }
        }

        public bool HasRichText
        {
            get
            {
                ValidateState();
                // Because of short-circuit evaluation, RichText, which may create the cached
                // string, is read only for a single cell that HasString reports as text.
                return IsSingleCell && HasString && RichText.IsFormatted;
            }
        }

        public bool HasMerged
        {
            get
            {
                ValidateState();
                MergeCellsRecord.CellRange2 firstRegion;
                // A zero-size rectangle at the 0-based position of the top-left cell; for example,
                // column 2, row 3 gives Rectangle(1, 2, 0, 0).
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(FirstColumn - 1, FirstRow - 1, 0, 0);

                if (IsSingleCell)
                {
                    firstRegion = worksheet.MergeCells.LookupRecord(rect);
                    return firstRegion != null;
                }

                // For a larger range, the top-left and bottom-right corners must resolve to the
                // same merged region. This only proves both corners lie in one region; the region
                // may extend past the range.
                System.Drawing.Rectangle rect1 = new System.Drawing.Rectangle(LastColumn - 1, LastRow - 1, 0, 0);
                firstRegion = worksheet.MergeCells.LookupRecord(rect);
                MergeCellsRecord.CellRange2 secondRegion = worksheet.MergeCells.LookupRecord(rect1);

                if (firstRegion == null)
                    return false;

                return firstRegion.Equals(secondRegion);
            }
        }

        public bool IsInitialized
        {
            get
            {
                ValidateState();
                // A cell counts as initialized when it has content or a non-default format.
                return !IsBlank || HasStyle;
            }
        }

        public bool HasStyle
        {
            get
            {
                ValidateState();
                // The format index counts only when it is nonzero and differs from the workbook
                // default. For example, with DefaultXFIndex 15, an index of 15 gives false and 20
                // gives true. A style object that reports itself initialized wins regardless of
                // the index.
                bool hasStyle = m_style != null && m_style.IsInitialized;
                int index = ExtendedFormatIndex;
                bool result = (index != 0) ? (index != m_book.DefaultXFIndex) : false;

                if (hasStyle)
                    return true;

                return result;
            }
        }

        public bool IsWrapText
        {
            get
            {
                ValidateState();
                // For several cells, IsWrapTextForAll reads CellsList, which may fill the cell
                // list first.
                return IsSingleCell ? GetWrapText() : CellKeyHelper.IsWrapTextForAll(CellsList);
            }
            set
            {
                ValidateState();
                if (!IsSingleCell)
                {
                    // One accessor is reused and moved to each cell with ResetRowColumn, so the
                    // whole rectangle is updated cell by cell without a range object per cell.
                    CellAccessor clearedRange = new CellAccessor(Application, worksheet);
                    for (var row = FirstRow; row <= LastRow; ++row)
                        for (var col = FirstColumn; col <= LastColumn; ++col)
                        {
                            clearedRange.ResetRowColumn(row, col);
                            clearedRange.IsWrapText = value;
                        }
                }
                else
                    Style.WrapText = value;

                // Marks the range as changed after either path.
                SetChanged();
            }
        }

        public IgnoreErrorType IgnoreErrorOptions
        {
            get
            {
                IgnoreErrorCollection indicators = worksheet.ErrorIndicators;
                // The range's rectangles must match an entry in the worksheet's error indicators;
                // if no entry matches, the result is None.
                Rectangle[] rect = GetRectangles();
                IgnoredErrorRanges res = indicators.FindByRectangles(rect);
                return res == null ? IgnoreErrorType.None : res.GetIgnoreOptions();
            }
            set
            {
                IgnoreErrorCollection indicators = worksheet.ErrorIndicators;
                // Coordinates are 0-based and the right and bottom edges are inclusive, so a
                // single cell has zero width. For example, A1:C2 gives FromLTRB(0, 0, 2, 1).
                Rectangle region = Rectangle.FromLTRB(Column - 1, Row - 1, LastColumn - 1, LastRow - 1);
                // None passes the region to ApplyRectangles and returns before any entry is added.
                if (value == IgnoreErrorType.None)
                {
                    indicators.ApplyRectangles(new Rectangle[] { region });
                    return;
                }

                // Any other value creates an entry for the region, which AddOrMerge adds or
                // combines with existing entries.
                IgnoredErrorRanges error = new IgnoredErrorRanges(region, value);
                indicators.AddOrMerge(error);

            }
        }

        #region Internal properties

        public bool HasExternalFormula
        {
            get
            {
                // True only when every cell in the range reports an external formula; the first
                // cell that does not returns false. This getter does not call ValidateState.
                int iStart = Row, iEnd = LastRow;
                int iEndX = 0, iStartX = 0;

                for (; iStart <= iEnd; ++iStart)
                    for (iStartX = Column, iEndX = LastColumn;
                         iStartX <= iEndX; ++iStartX)
                    {
                        if (!worksheet.IsExternalFormula(iStart, iStartX))
                        {
                            return false;
                        }
                    }
                return true;
            }
        }

        public bool? IsStringsPreserved
        {
            get
            {
                // The nullable value, both read and written, is handled entirely by the worksheet
                // for this range.
                return worksheet.GetStringsPreserved(this);
            }

            set
            {
                worksheet.SetStringsPreserved(this, value);
            }
        }

        #endregion

        #region Internal Implementation

        internal IApplicationContext Application
        {
            get
            {
                return worksheet.ReservedHandle;
            }
        }

        public object Parent
        {
            get
            {
                return worksheet;
            }
        }

        private AppHost AppImplementation
        {
            get
            {
                // Throws InvalidCastException if the worksheet's implementation is not an AppHost.
                return (AppHost)worksheet.AppImplementation;
            }
        }

        public string RangeGlobalAddress
        {
            get
            {
                // The quoted sheet name is joined to the local address with "!", for example a
                // QuotedName followed by "!A1:B2".
                string rangeAddressGlobal = worksheet.QuotedName + "!" + RangeGlobalAddressWithoutSheetName;

                return rangeAddressGlobal;
            }
        }

        public string RangeGlobalAddressWithoutSheetName
        {
            get
            {
                string rangeAddressGlobal = string.Empty;
                // Arguments go column first, then row. A single cell returns just this address,
                // with no ":" part.
                String first = CellKeyHelper.GetCellAddress(FirstColumn, FirstRow);
                if (IsSingleCell)
                    return rangeAddressGlobal + first;

                String last = CellKeyHelper.GetCellAddress(LastColumn, LastRow);
                rangeAddressGlobal += first + ":" + last;

                return rangeAddressGlobal;
            }
        }

        internal List<CellRange> CellsList
        {
            get
            {
                ValidateState();

                // The list is filled at most once: when cellsInfilled is already set, no refill is
                // tried. A list that is still null after that makes the getter throw
                // ArgumentNullException.
                if (cellRanges == null)
                    if (!cellsInfilled)
                        InfillCells();

                if (cellRanges == null)
                    throw new ArgumentNullException();

                return cellRanges;
            }
        }

        protected internal bool IsSingleCell
        {
            get
            {
                // A range is a single cell only when both its column bounds and its row bounds are
                // equal.
                return m_iLeftColumn == m_iRightColumn && m_iTopRow == m_iBottomRow;
            }
        }

        protected internal int FirstRow
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return m_iTopRow; }

            set
            {
                // Rows are 1-based and limited by the workbook's MaxRowCount. Assigning the
                // current value skips OnFirstRowChanged.
                if (value < 1 || value > m_book.MaxRowCount)
                    throw new ArgumentOutOfRangeException("Row");

                if (value != FirstRow)
                {
                    m_iTopRow = value;
                    OnFirstRowChanged();
                }
            }
        }

        protected internal int FirstColumn
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return m_iLeftColumn; }

            set
            {
                // Columns follow the same 1-based rule, up to MaxColumnCount, and a changed value
                // calls OnFirstColumnChanged.
                if (value < 1 || value > m_book.MaxColumnCount)
                    throw new ArgumentOutOfRangeException("Column");

                if (value != FirstColumn)
                {
                    m_iLeftColumn = value;
                    OnFirstColumnChanged();
                }
            }
        }

        protected internal string InnerCellName
        {
            get
            {
                // Only a single cell has a name; a larger range gives null.
                if (IsSingleCell)
                    return CellKeyHelper.GetCellName(FirstColumn, FirstRow);

                return null;
            }
        }

        protected internal long CellIndex
        {
            get
            {
                // Only a single cell has a key; a larger range gives -1.
                if (IsSingleCell)
                    return CellKeyHelper.GetCellKey(FirstColumn, FirstRow);

                return -1;
            }
        }

        internal TCellType CellType
        {
            get
            {
                // The record's type code is read as the cell type; a cell with no record counts as
                // Blank.
                if (Record != null)
                    return (TCellType)Record.TypeCode;

                return TCellType.Blank;
            }
        }
        /// <summary>
        /// Style extended format index.
        /// </summary>
        [CLSCompliant(false)]
        protected internal UInt16 StyleXFIndex
        {
            get
            {
                // Order of precedence: a range of several cells gives the default index; otherwise
                // the style object's index, then the record's stored value, then the default.
                if (!IsSingleCell)
                    return (UInt16)m_book.DefaultXFIndex;

                if (m_style != null)
                    return (ushort)m_style.Wrapped.GetIndex();

                if (Record != null)
                    return ((ChartCoordinateRecordBase)Record).ShortValue;

                return (ushort)m_book.DefaultXFIndex;
            }
        }

        [CLSCompliant(false)]
        public UInt16 ExtendedFormatIndex
        {
            get
            {
                // Always reads the top-left cell, whatever the range's size, while the setter
                // accepts only a single cell.
                return (UInt16)worksheet.GetXFIndex(m_iTopRow, m_iLeftColumn);
            }

            set
            {
                if (!IsSingleCell)
                    throw new ArgumentException("This operation supported only for single cell range.");

                SetExtendedFormatIndex(value);
            }
        }

        internal MulRkRecord.RkEntry RKSubRecord
        {
            get
            {
                // The entry pairs the cell's format index with the RK record's decoded value
                // encoded back into RK form.
                if (CellType != TCellType.RK)
                    throw new ArgumentException("Single xls cell is only RK type cell and RK subrecords.");

                return new MulRkRecord.RkEntry(StyleXFIndex, RkRecord.EncodeRk(((RkRecord)Record).DecodedValue));
            }
        }

        protected internal XlsWorkbook Workbook
        {
            get { return m_book; }
        }

        // The merged region holding the whole range, or null.
        public IXLSRange MergeArea
        {
            get
            {
                ValidateState();
                // The region's 0-based bounds are shifted back to 1-based for the indexer; for
                // example, top 0, left 0, bottom 1, right 2 gives this[1, 1, 2, 3].
                MergeCellsRecord.CellRange2 region = ParentMergeRegion;
                if (region == null)
                    return null;

                return this[region.GetTop() + 1, region.GetLeft() + 1, region.GetBottom() + 1, region.GetRight() + 1];
            }
        }

        private MergeCellsRecord.CellRange2 ParentMergeRegion
        {
            get
            {
                Rectangle rect = new Rectangle(FirstColumn - 1, FirstRow - 1, 0, 0);
                if (IsSingleCell)
                    return worksheet.MergeCells.LookupRecord(rect);

                Rectangle rect1 = new Rectangle(LastColumn - 1, LastRow - 1, 0, 0);
                MergeCellsRecord.CellRange2 firstRegion = worksheet.MergeCells.LookupRecord(rect);
                MergeCellsRecord.CellRange2 secondRegion = worksheet.MergeCells.LookupRecord(rect1);

                // The region is returned only when AreEqual reports that both corner lookups
                // agree.
                if (MergeCellsRecord.CellRange2.AreEqual(firstRegion, secondRegion))
                    return firstRegion;

                return null;
            }
        }

        protected internal XlsWorksheet InnerWorksheet
        {
            get { return worksheet; }
        }
        #endregion

        internal BiffRecordRaw Record
        {
            get
            {
                // The cell record is always looked up, and stored, at the top-left cell of the
                // range.
                return (BiffRecordRaw)worksheet.CellRecords.GetCellRecord(FirstRow, FirstColumn);
            }

            set
            {
                worksheet.CellRecords.SetCellRecord(FirstRow, FirstColumn, (BiffRecord3)value);
            }
        }

        internal Dictionary<ArrayFormulaRecord, object> FormulaArrays
        {
            get
            {
                Dictionary<ArrayFormulaRecord, object> arr = null;
                Dictionary<long, object> arrIndexes = null;

                // A single cell gives null when it has no array formula, and a one-entry
                // dictionary when it has one; a larger range always gets a dictionary, which may
                // be empty.
                if (IsSingleCell)
                {
                    ArrayFormulaRecord range = worksheet.CellRecords.GetArrayRecord(m_iTopRow, m_iLeftColumn);
                    if (range == null)
                        return arr;

                    arr = new Dictionary<ArrayFormulaRecord, object>();
                    arr[range] = null;
                    return arr;
                }

                arr = new Dictionary<ArrayFormulaRecord, object>();
                arrIndexes = new Dictionary<long, object>();

                XlsCellRecordCollection cells = worksheet.CellRecords;

                int firstRow = FirstRow, lastRow = LastRow;

                int start, end;
                for (; firstRow <= lastRow; ++firstRow)
                {
                    for (start = FirstColumn, end = LastColumn;
                         start <= end; ++start)
                    {
                        ArrayFormulaRecord range = cells.GetArrayRecord(firstRow, start);

                        if (range == null)
                            continue;

                        // Entries are deduplicated by the array formula's anchor cell. For
                        // example, a formula over A1:B2 is found at all four cells but added once.
                        long key = CellKeyHelper.GetCellKey(range.GetFirstColumn(), range.GetFirstRow());

                        if (arrIndexes.ContainsKey(key))
                            continue;

                        arr[range] = null;
                        arrIndexes.Add(key, null);
                    }
                }
                arrIndexes.Clear();

                return arr;
            }
        }

        internal bool AreFormulaArraysNotSeparated
        {
            get
            {
                return this.CollectCellRecords(null);
            }
        }
    }
}
