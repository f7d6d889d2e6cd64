/*
 * Resolves one-based row and column bounds, creates the BIFF cell record for the range's top-left
 * cell, and turns formula tokens back into text. It also shifts content below or to the right of
 * the range back onto the range's start, and parses typed text into boolean, error or date values.
 * It also parses R1C1-style references such as "R2C3:R5C7" into sub-ranges. Many helpers act only
 * on the top-left cell (m_iTopRow, m_iLeftColumn). Most helpers go through the shared worksheet
 * and m_book fields, which SetParent rebinds together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.PivotTables;

namespace MellaRio.Core.Spreadsheet
{
	/// <summary>
	/// Represent a range of cells
	/// </summary>
    public partial class XlsRange : IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
    {
        #region Methods
        /// <summary>
        /// Checks if range is in alloed bounds.
        /// </summary>
        /// <param name="row">One-based row</param>
        /// <param name="column">One-based column</param>
        protected void CheckRange(int row, int column)
        {
            // Rows and columns are one-based, so 0 and negatives are rejected, and the upper
            // limits come from the owning workbook. The exceptions carry no parameter name, so
            // callers cannot tell which bound failed.
            if (row < 1)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (row > m_book.MaxRowCount)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (column < 1)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (column > m_book.MaxColumnCount)
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        protected IWorksheet FindWorksheet(string sheetName)
        {
            IWorksheet worksheet;
            // A missing sheet comes back from the Worksheets indexer as null and is turned into an
            // exception here, so callers never receive null.
            worksheet = m_book.Worksheets[sheetName];
            if (worksheet == null)
            {
                throw new ArgumentOutOfRangeException("sheetName");
            }
            return worksheet;
        }

        public void ReparseFormulaString()
        {
            // Only a single cell holding a formula is reparsed. Any other range returns silently.
            if (!IsSingleCell)
            {
                return;
            }
            if (CellType != TCellType.Formula)
            {
                return;
            }
            try
            {
                // The formula is rebuilt by assigning its own current text back through
                // SetFormula.
                SetFormula(Formula);
            }
            catch (FormulaArgumentException)
            {
                // While the workbook is loading, a bad formula argument is not fatal: the range is
                // registered with m_book.AddRecord and loading continues. Outside loading the
                // exception propagates.
                if (!m_book.Loading)
                {
                    throw;
                }
                m_book.AddRecord(this);
            }
        }

        private void CopyRangeBelow(CopyRangeOptions options)
        {
            // The source block runs from the row after this range down to the sheet's last
            // allocated row, within this range's columns. For example, with rows 3–5 and the last
            // allocated row 10, rows 6–10 are copied so they start at row 3.
            int firstRow = LastRow + 1;
            int firstColumn = FirstColumn;
            int lastRow = worksheet.AllocatedRange.LastRow;
            int lastColumn = LastColumn;
            // If nothing is allocated below the range, there is nothing to move.
            if (firstRow > lastRow)
            {
                return;
            }
            IXLSRange rDstAddr = worksheet.AllocatedRange[FirstRow, FirstColumn];
            IXLSRange rRange2 = worksheet.AllocatedRange[firstRow, firstColumn, lastRow, lastColumn];
            worksheet.CopyRangeInternal(rDstAddr, rRange2, options, true);
        }

        private void CopyRangeRight(CopyRangeOptions options)
        {
            int firstRow = FirstRow;
            // Mirrors CopyRangeBelow horizontally. For columns 2–4 with the last allocated column
            // 9, columns 5–9 over this range's rows are copied to start at column 2.
            int firstColumn = LastColumn + 1;
            int lastRow = LastRow;
            int allocatedColumn = worksheet.AllocatedRange.LastColumn;
            if (firstColumn > allocatedColumn)
            {
                return;
            }
            IXLSRange range = worksheet.AllocatedRange[FirstRow, FirstColumn];
            IXLSRange rRange2 = worksheet.AllocatedRange[firstRow, firstColumn, lastRow, allocatedColumn];
            worksheet.CopyRangeInternal(range, rRange2, options, false);
        }

        private string GetSharedString(LabelSstRecord record)
        {
            int index = record.GetSstIndex();
            // The label record stores only an index into the workbook's shared string table, and
            // the text is read from the rich string found there.
            return RichTextString2.ToStringValue(m_book.InnerSST.GetRichString(index));
        }

        private string GetFormula(FormulaRecord record)
        {
            return FormatFormula(record, false);
        }

        private string FormatFormula(FormulaRecord record, bool isR1C1)
        {
            string str = null;
            try
            {
                FormulaUtil formulaUtil = m_book.FormulaUtil;
                // An array formula record is looked up at position (FirstValue + 1, Priority + 1)
                // taken from the formula record. When one exists, its tokens and its own first row
                // and column are used instead of the cell's.
                ArrayFormulaRecord arrayRecord = worksheet.CellRecords.GetArrayRecord(record.FirstValue + 1, record.Priority + 1);
                if (arrayRecord == null)
                {
                    record.Bit0Flag = true;
                    record.Bit1Flag = true;
                    // Tokens are rendered relative to the cell's zero-based position, hence Row -
                    // 1 and Column - 1.
                    str = formulaUtil.ToFormulaString(record.Tokens(), Row - 1, Column - 1, isR1C1, false);
                }
                else
                {
                    str = formulaUtil.ToFormulaString(arrayRecord.GetTokens(), arrayRecord.GetFirstRow(), arrayRecord.GetFirstColumn(), isR1C1, false);
                }
                // The returned text always starts with the equal sign when formatting succeeds.
                return Constants.EqualSign + str;
            }
            catch (FormulaArgumentException)
            {
                if (!m_book.Loading)
                {
                    throw;
                }
                // During loading, a failed conversion registers the range and falls through to
                // return null, so callers must accept a null formula string.
                m_book.AddRecord(this);
            }
            return null;
        }

        public void SetRowHeight(double rowHeight, bool bIsBadFontHeight)
        {
            // Accepted heights are 0 to 409.5 inclusive. The message mentions only the upper
            // limit.
            if (rowHeight < 0.0 || rowHeight > 409.5)
            {
                throw new ArgumentOutOfRangeException("rowHeight", "Height cannot be greater than 409.5!");
            }
            int firstRow = FirstRow;
            int lastRow = LastRow;
            // With span = LastRow - FirstRow, the first branch runs when 2 × span ≤ MaxRowCount or
            // the range does not end on the sheet's last row. Rows FirstRow..LastRow then get the
            // height.
            if ((LastRow - FirstRow) <= m_book.MaxRowCount - (LastRow - FirstRow) || LastRow != m_book.MaxRowCount)
            {
                worksheet.CustomHeight = false;
            }
            else
            {
                // Otherwise the range is large and reaches the bottom of the sheet. The loop then
                // covers rows 1..FirstRow-1 instead, and the worksheet is flagged zero-height and
                // custom-height. With MaxRowCount 1048576 and a range 10..1048576, rows 1–9 are
                // set.
                firstRow = 1;
                lastRow = FirstRow - 1;
                worksheet.IsZeroHeight = true;
                worksheet.CustomHeight = true;
            }
            for (int row = firstRow; row <= lastRow; row++)
            {
                worksheet.SetRowHeightInternal(row, rowHeight, bIsBadFontHeight, MeasureUnits.Point, true);
            }
        }

        protected void CreateRichTextString()
        {
            // A single cell gets a rich string bound to its own coordinates, while a multi-cell
            // range gets an array wrapper over the whole range.
            if (IsSingleCell)
            {
                m_rtfString = new RangeRichTextString(Application, worksheet, m_iTopRow, m_iLeftColumn);
            }
            else
            {
                m_rtfString = new RTFStringArray(Application, worksheet, this);
            }
        }

        private object GetValueObject()
        {
            // The checks run in a fixed order of boolean, number and date-time, so a cell
            // reporting a number returns it before any date test. If no check matches, the result
            // is null.
            if (HasBoolean)
            {
                return BooleanValue;
            }
            if (HasNumber)
            {
                return NumberValue;
            }
            if (!HasDateTime)
            {
                return null;
            }
            CellNumberFormat numberFormat = InnerNumberFormat;
            if (numberFormat.IsDateFormat(NumberValue))
            {
                return TimeSpanValue;
            }
            return DateTimeValue;
        }

        private bool TryParseSpecialValue(string value)
        {
            // True and False are matched against bool.TrueString and FalseString ignoring case.
            // Text that is neither, and is not a known error name, returns false and leaves the
            // cell unchanged.
            if (string.Compare(value, bool.TrueString, StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                BooleanValue = true;
                return true;
            }
            if (string.Compare(value, bool.FalseString, StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                BooleanValue = false;
                return true;
            }
            // Error names are recognised only when they are keys of FormulaUtil.ErrorNameToCode,
            // and the match follows that dictionary's comparer.
            if (!FormulaUtil.ErrorNameToCode.ContainsKey(value))
            {
                return false;
            }
            ErrorValue = value;
            return true;
        }

        /// <summary>
        /// Sets a index for LabelSST record.
        /// </summary>
        /// <param name="index">Index of row from mounted SST.</param>
        protected internal void SetLabelSSTIndex(int index)
        {
            // An index of -1 means "no string": the cell becomes blank, and no new record is
            // created if it is already blank.
            if (index == -1)
            {
                if (CellType != TCellType.Blank)
                {
                    Record = CreateRecord(TBIFFRecord.Blank);
                }
                return;
            }
            // Any other index must address an existing entry of the shared string table, in the
            // range 0 to Count - 1.
            if (index < 0 || index >= m_book.InnerSST.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            // The new record is created for the top-left cell and only takes effect when assigned
            // to Record.
            LabelSstRecord tsst = (LabelSstRecord)CreateRecord(TBIFFRecord.LabelSST);
            tsst.SetSstIndex(index);
            Record = tsst;
        }

        private void ApplyFormulaArrays()
        {
            Dictionary<ArrayFormulaRecord, object> formulaArrays = FormulaArrays;
            if (formulaArrays == null)
            {
                return;
            }
            if (formulaArrays.Count == 0)
            {
                return;
            }
            Dictionary<ArrayFormulaRecord, object>.KeyCollection chain = formulaArrays.Keys;
            // Every array formula touching this range must lie entirely inside it, otherwise the
            // array formulas are not applied and a RangeException is raised.
            if (!ContainsAll(chain))
            {
                throw new RangeException("Some formulas with shared array are missing.");
            }
            worksheet.ApplyArrayFormulas(chain, false);
        }

        public void SetDataValidation(XlsValidation dv)
        {
            if (dv == null)
            {
                throw new ArgumentNullException("dv");
            }
            // The supplied validation is passed to the application factory together with this
            // range, and the result becomes the range's validation.
            m_dataValidation = AppImplementation.CreateValidation(this, dv);
        }

        private void SetBlankRecord()
        {
            // Unlike CreateRecord, CreateAndSetRecord also stores the new record in the
            // worksheet's cell records at the top-left cell.
            Record = CreateAndSetRecord(TBIFFRecord.Blank);
        }

        protected internal void AddComment(ICommentShape comment)
        {
            if (comment == null)
            {
                throw new ArgumentNullException("Comment");
            }
            // A fresh comment is added to this range and then filled from the given one. The
            // argument must be an XlsComment, or the cast throws.
            XlsComment comment2 = (XlsComment)AddComment();
            comment2.CopyFrom((XlsComment)comment, null);
        }

        protected internal void SetParent(XlsWorksheet parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            // Rebinding to the current parent is skipped. Otherwise the worksheet and workbook
            // fields are changed together so they stay consistent.
            if (Parent == parent)
            {
                return;
            }
            worksheet = parent;
            m_book = parent.ParentWorkbook;
        }

        public void UpdateNamedRange(int[] newIndexs)
        {
            // Only formula cells are updated. Because this check comes first, a null index array
            // on a non-formula cell returns without error.
            FormulaRecord record = Record as FormulaRecord;
            if (record == null)
            {
                return;
            }
            if (newIndexs == null)
            {
                throw new ArgumentNullException("newIndexs");
            }
            Ptg[] tokens = record.Tokens();
            // Tokens are written back only when ApplyTokens reports that it changed them.
            if (m_book.FormulaUtil.ApplyTokens(tokens, newIndexs))
            {
                record.Tokens(tokens);
            }
        }

        private BiffRecordRaw CreateAndSetRecord(TBIFFRecord recordType)
        {
            BiffRecordRaw recordGeneric = CreateRecord(recordType);
            worksheet.CellRecords.SetCellRecord(m_iTopRow, m_iLeftColumn, (BiffRecord3)recordGeneric);
            return recordGeneric;
        }

        private BiffRecordRaw CreateRecord(TBIFFRecord recordType)
        {
            return worksheet.CreateCellRecord(recordType, m_iTopRow, m_iLeftColumn);
        }

        /// <summary>
        /// Changes the first and last coordinate of the range.
        /// </summary>
        /// <param name="startRow">Indicates index for the first row of the range.</param>
        /// <param name="startColumn">Indicates index for the first column of the range.</param>
        /// <param name="endRow">Indicates index for the last row of the range.</param>
        /// <param name="endColumn">Indicates index for the last column of the range.</param>
        public void UpdateRange(int startRow, int startColumn, int endRow, int endColumn)
        {
            // The four bounds are assigned without validation, and ResetCells runs afterwards so
            // cached cells reflect the new bounds.
            FirstRow = startRow;
            FirstColumn = startColumn;
            LastRow = endRow;
            LastColumn = endColumn;
            ResetCells();
        }
        #endregion
        #region Properties
        protected internal bool ContainsNumber
        {
            get
            {
                TCellType cellType = CellType;
                if (cellType == TCellType.Formula)
                {
                    // A formula counts as numeric only when it has no string result.
                    return FormulaStringValue == null;
                }
                if (cellType == TCellType.Number)
                {
                    return true;
                }
                if (cellType == TCellType.RK)
                {
                    return true;
                }
                return false;
            }
        }

        private bool TryParseDateTime(string value, out DateTime dateTime)
        {
            // Date detection can be switched off per workbook, in which case parsing is never
            // attempted and MinValue is returned.
            if (!m_book.DetectDateTimeInValue)
            {
                dateTime = DateTime.MinValue;
                return false;
            }
            // DateTime.TryParse uses the current culture, so accepted formats depend on the
            // machine's settings.
            return DateTime.TryParse(value, out dateTime);
        }
        #endregion
        #region IRange members

        private IXLSRange ParseRange(string name)
        {
            string[] rgstrCells;
            int iCountCells;
            Rectangle rRect;
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (name.Length == 0)
            {
                throw new ArgumentException("Name can't be emptystring.");
            }
            char[] separator = new char[] { ':' };
            // A name splits into at most two cell references separated by ':'.
            rgstrCells = name.Split(separator);
            iCountCells = rgstrCells.Length;
            if (iCountCells > 2)
            {
                throw new ArgumentOutOfRangeException("reference");
            }
            // The rectangle starts as the whole sheet. The first reference narrows it and the
            // second extends it. For "R2C3:R5C7" the first part gives Y=2, X=3 with zero size, and
            // the second gives Height=3 and Width=4, so Bottom=5, Right=7 and the result is
            // this[2,3,5,7].
            rRect = Rectangle.FromLTRB(1, 1, m_book.MaxColumnCount, m_book.MaxRowCount);
            rRect = ParseCellReference(rgstrCells[0], rRect, true);
            if (iCountCells == 2)
            {
                rRect = ParseCellReference(rgstrCells[1], rRect, false);
            }
            // Because Bottom = Y + Height and Right = X + Width, a lone "R2" yields rows 2–2
            // across all columns, and a lone "C3" yields column 3 across all rows.
            return this[rRect.Top, rRect.Left, rRect.Bottom, rRect.Right];
        }

        private Rectangle ParseCellReference(string reference, Rectangle rect, bool isFirst)
        {
            if (reference == null)
            {
                throw new ArgumentNullException("reference");
            }
            if (reference.Length == 0)
            {
                throw new ArgumentOutOfRangeException("reference");
            }
            // The column part is whatever follows the first 'C', and the row part is whatever lies
            // between a leading 'R' and that 'C' or the end. For "R2C3", columnIndex is 2, so
            // rowString is "2" and columnString is "3".
            int columnIndex = reference.IndexOf('C');
            bool hasRow = reference[0] == 'R';
            bool hasColumn = columnIndex != -1;
            if (!hasRow && !hasColumn)
            {
                throw new ArgumentOutOfRangeException("reference", "reference");
            }
            string columnString = hasColumn ? reference.Substring(columnIndex + 1) : null;
            int rowEnd = hasColumn ? columnIndex : reference.Length;
            string rowString = hasRow ? reference.Substring(1, rowEnd - 1) : null;
            int bottomRow = ParseBoundIndex(rowString, true);
            int rightColumn = ParseBoundIndex(columnString, false);
            // A first reference sets the start and collapses the size to zero. A second reference
            // keeps the start and sets the size as a difference, so any part it omits keeps its
            // earlier extent.
            if (hasRow)
            {
                if (isFirst)
                {
                    rect.Y = bottomRow;
                    rect.Height = 0;
                }
                else
                {
                    rect.Height = bottomRow - rect.Y;
                }
            }
            if (hasColumn)
            {
                if (isFirst)
                {
                    rect.X = rightColumn;
                    rect.Width = 0;
                }
                else
                {
                    rect.Width = rightColumn - rect.X;
                }
            }
            return rect;
        }
        #endregion
    }
}
