/*
 * Private helpers for a cell range: they turn address bounds into 1-based indexes, read and write
 * the range's formula, resolve special negative index codes, find a cell's data validation, drop
 * cached range data, set single-cell borders, group or ungroup outline rows and columns, and fill
 * cells. Grouping runs from GroupCells, which picks row or column settings and an item factory, to
 * GroupRange, which marks the summary item, widens the bounds through TryExpandBounds and then
 * hides or reveals items. Ranges use 1-based Row and Column, while the records written here store
 * 0-based positions.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Interface;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsRange
    {
        #region Methods

        #region Parse cell address

        /// <summary>
        /// Gives one bound of an address as a 1-based index. Null gives the book's maximum count
        /// and empty gives the range's own Row or Column. A bracketed value is an offset from that,
        /// so "[2]" on row 5 gives 7, while a plain "3" gives 3.
        /// </summary>
        private int ParseBoundIndex(string address, bool isRow)
        {
            if (address == null)
                return isRow ? m_book.MaxRowCount : m_book.MaxColumnCount;

            int iLength = address.Length;
            if (iLength == 0)
                return isRow ? Row : Column;

            bool isRelative = false;
            // Square brackets mark a relative value and are stripped, so "[-1]" becomes "-1".
            if (address[0] == '[' && address[iLength - 1] == ']')
            {
                address = address.Substring(1, iLength - 2);
                isRelative = true;
            }

            double dValue;
            // NumberStyles.Integer allows a sign and surrounding white space but no decimal point,
            // and the null provider means the current culture is used.
            if (!double.TryParse(address, NumberStyles.Integer, null, out dValue))
                throw new ApplicationException("Column out of range.");

            // The range check comes before the cast because converting an out-of-range double to
            // int gives an unspecified result.
            if ((dValue < int.MinValue) || (dValue > int.MaxValue))
                throw new ApplicationException("Column out of range.");

            int iValue = (int)dValue;
            if (!isRelative)
                return iValue;

            return iValue + (isRow ? Row : Column);
        }

        #endregion

        #region ParseValue methods

        /// <summary>
        /// Returns the formula text the whole range shares, or null. A single cell yields its
        /// formula record's text. A larger range takes the top-left cell's text and compares it
        /// with every cell, and any mismatch gives null.
        /// </summary>
        private string GetDisplayText(bool isUseR1C1)
        {
            if (CellType != TCellType.Formula && !IsSingleCell)
                return null;

            string formula = null;

            if (IsSingleCell)
            {
                FormulaRecord record = Record as FormulaRecord;
                if (record == null)
                    return formula;
                // A FormulaRecord that the worksheet does not report through HasFormula gives
                // null.
                if (!worksheet.HasFormula(record))
                    return formula;
                formula = FormatFormula(record, isUseR1C1);
                return formula;
            }

            // One accessor is reused and moved to each cell in turn.
            CellAccessor accessor = new CellAccessor(Application, worksheet);
            accessor.ResetRowColumn(Row, Column);
            formula = accessor.GetDisplayText(isUseR1C1);
            if (formula == null)
                return formula;

            // The scan starts at the top-left cell again, so its first comparison is with itself.
            // The break leaves only the inner loop, but once formula is null it stays null for the
            // rest of the scan.
            int lastRow = LastRow;
            for (int row = Row; row <= lastRow; row++)
            {
                int lastColumn = LastColumn;
                for (int column = Column; column <= lastColumn; column++)
                {
                    accessor.ResetRowColumn(row, column);
                    string current = accessor.GetDisplayText(isUseR1C1);
                    if (formula != current)
                    {
                        formula = null;
                        break;
                    }
                }
            }

            return formula;
        }

        /// <summary>
        /// Sets one array formula over the whole range. It strips the prefix, parses the text
        /// against the range's top-left cell and writes a single ArrayFormulaRecord that spans the
        /// range. Null or empty text throws before anything is changed.
        /// </summary>
        private void SetFormula3(string strFormula, bool isR1C1)
        {
            if (strFormula == null)
                throw new ArgumentNullException("strFormula");

            int nLen = strFormula.Length;
            if (nLen == 0)
                throw new ArgumentException("You are trying to set empty string as formula.");

            if (strFormula.StartsWith("R1C1|") && strFormula[nLen - 1] == '}')
            {
                strFormula = strFormula.Substring(2, nLen - 3);
            }
            else if (strFormula[0] == '=')
            {
                // A leading '=' is dropped, so "=SUM(A1:B2)" is parsed as "SUM(A1:B2)".
                strFormula = strFormula.Substring(1, nLen - 1);
            }

            ApplyFormulaArrays();
            // The parse is marked as top-level and inside an array, and R1C1 notation is added
            // only when asked for.
            ParseFormulaOptions options = ParseFormulaOptions.RootLevel | ParseFormulaOptions.InArray;

            if (isR1C1)
                options |= ParseFormulaOptions.UseR1C1;

            // Row - 1 and Column - 1 pass the 0-based top-left cell, which relative references are
            // resolved against.
            Ptg[] ptgs = m_book.FormulaUtil.ParseFormulaWithOptions(strFormula, worksheet as IWorksheet, null, 0, null, options, Row - 1, Column - 1);

            ArrayFormulaRecord array = (ArrayFormulaRecord)RecordFactory.CreateRecord(TBIFFRecord.Array);
            array.SetFormulaTokens(ptgs);
            array.SetIsVolatile(true);
            // The bounds go from 1-based to 0-based, so range B2:C3 stores rows 1 to 2 and columns
            // 1 to 2.
            array.SetFirstRow(FirstRow - 1);
            array.SetFirstColumn(FirstColumn - 1);
            array.SetLastRow(LastRow - 1);
            array.SetLastColumn(LastColumn - 1);
            WriteFormulaRecord(array);
        }

        [CLSCompliant(false)]
        internal void WriteFormulaRecord(ArrayFormulaRecord array)
        {
            WriteFormulaRecord(array, -1);
        }

        /// <summary>
        /// Stores the cell's 0-based top row in FirstValue and its 0-based left column in Priority.
        /// Only a setStyle of -1 also copies ExtendedFormatIndex into ShortValue, and any other
        /// value leaves ShortValue as it was.
        /// </summary>
        private void WriteRangeRecord(ChartCoordinateRecordBase record, XlsRange cell, int setStyle)
        {
            record.FirstValue = cell.FirstRow - 1;
            record.Priority = cell.FirstColumn - 1;

            if (setStyle == -1)
                record.ShortValue = cell.ExtendedFormatIndex;
        }

        #endregion

        #endregion

        #region Range stuff

        /// <summary>
        /// Maps special codes: -4 gives the lowest used row within the given columns, -3 the
        /// highest, -2 the book's maximum row count and -1 the first row. Any other value,
        /// including other negatives, is returned unchanged.
        /// </summary>
        private int ClampRowIndex(int row, int firstColumn, int lastColumn)
        {
            switch (row)
            {
                case -4:
                    return worksheet.CellRecords.GetMinimumRowIndex(firstColumn, lastColumn);
                case -3:
                    return worksheet.CellRecords.GetMaximumRowIndex(firstColumn, lastColumn);
                case -2:
                    return m_book.MaxRowCount;
                case -1:
                    return 1;
                default:
                    return row;
            }
        }

        /// <summary>
        /// Works like ClampRowIndex for columns. -4 and -3 look up the lowest and highest used
        /// column within the given rows, -2 gives the book's maximum column count and -1 gives 1.
        /// </summary>
        private int ClampColumnIndex(int column, int firstRow, int lastRow)
        {
            switch (column)
            {
                case -4:
                    return worksheet.CellRecords.GetMinimumColumnIndex(firstRow, lastRow);
                case -3:
                    return worksheet.CellRecords.GetMaximumColumnIndex(firstRow, lastRow);
                case -2:
                    return m_book.MaxColumnCount;
                case -1:
                    return 1;
                default:
                    return column;
            }
        }

        #endregion

        #region Data Validation List

        /// <summary>
        /// Works only for a single-cell range. The lookup key packs the left column and top row,
        /// column first.
        /// </summary>
        private XlsValidation FindValidation()
        {
            if (!IsSingleCell)
                throw new ApplicationException("Could only gets from single cell ranges.");
            XlsDataValidationTable table = worksheet.DVTable;
            long l = CellKeyHelper.GetCellCoordinates(m_iLeftColumn, m_iTopRow);
            return table.FindDataValidation(l);
        }

        #endregion

        #region Partial clear method

        /// <summary>
        /// Drops the cached cell list, style, validation and rich text and clears cellsInfilled.
        /// The range's position fields are not changed.
        /// </summary>
        public void PartialClear()
        {
            cellRanges = null;
            m_style = null;
            cellsInfilled = false;
            m_dataValidation = null;
            m_rtfString = null;
        }

        #endregion

        #region SetBBorder

        /// <summary>
        /// Sets border format for the corresponding cell
        /// </summary>
        /// <param name="borderIndex">Index of border.</param>
        /// <param name="borderLine">Style of border.</param>
        /// <param name="borderColor">Color of border in palette.</param>
        protected void SetBorderToSingleCell(
            BordersLineType borderIndex,
            LineStyleType borderLine,
            ExcelColors borderColor)
        {
            if (!IsSingleCell)
                throw new NotSupportedException("This function work for single cell only.");

            // The border is picked by index, then its line style and palette color are set.
            IBorder border = Borders[borderIndex];

            border.LineStyle = borderLine;
            border.KnownColor = borderColor;
        }

        #endregion

        #region Grouping

        /// <summary>
        /// Rows use the row span, the maximum row count, IsSummaryRowBelow and GetRowInfo. Columns
        /// use the column span, the maximum column count, IsSummaryColumnRight and
        /// GetOrCreateColumnInfo.
        /// </summary>
        private void GroupCells(GroupByType groupType, bool isGroup, ExpandCollapseFlags expandFlag)
        {
            int nFirst, nLast, nMax;
            bool bSummaryBelow;
            RangeFactory indexator;

            if (groupType == GroupByType.ByRows)
            {
                nFirst = this.Row;
                nLast = this.LastRow;
                nMax = this.m_book.MaxRowCount;

                bSummaryBelow = this.worksheet.PageSetup.IsSummaryRowBelow;

                indexator = GetRowInfo;
            }
            else
            {
                nFirst = this.Column;
                nLast = this.LastColumn;
                nMax = this.m_book.MaxColumnCount;
                bSummaryBelow = this.worksheet.PageSetup.IsSummaryColumnRight;

                indexator = GetOrCreateColumnInfo;
            }

            GroupRange(isGroup, nFirst, nLast, nMax, bSummaryBelow, indexator, expandFlag);
        }

        /// <summary>
        /// The summary item sits just after the span when the summary is below or right, and just
        /// before it otherwise. For rows 3 to 5 with the summary below, row 6 gets
        /// SetCollapsed(isGroup). This is skipped when the summary index falls outside 1 to dwMax.
        /// </summary>
        private void GroupRange(bool isGroup, int dwFirst, int dwLast, int dwMax, bool bSummaryBelow, RangeFactory func, ExpandCollapseFlags expandFlag)
        {
            bool isIncludeSubgroups = ((expandFlag & ExpandCollapseFlags.IncludeSubgroups) != 0);

            int nSummary = bSummaryBelow ? dwLast + 1 : dwFirst - 1;
            if (nSummary <= dwMax && nSummary > 0)
            {
                func(nSummary).SetCollapsed(isGroup);
            }

            int nFirst = dwFirst;
            int nLast = dwLast;
            // TryExpandBounds works on copies, so dwFirst and dwLast keep the original span for
            // the hiding or showing below.
            bool isEnclosed = TryExpandBounds(ref nFirst, ref nLast, dwMax, func);

            // When the span is not enclosed and ExpandParent is set, the parent span is grouped
            // the same way. Only ExpandParent is passed on, so IncludeSubgroups does not reach
            // parent levels.
            if (!isEnclosed && (expandFlag & ExpandCollapseFlags.ExpandParent) != 0)
            {
                isEnclosed = true;
                GroupRange(isGroup, nFirst, nLast, dwMax, bSummaryBelow, func, ExpandCollapseFlags.ExpandParent);
            }

            // Grouping hides every item in the original span whether or not it is enclosed.
            if (isGroup)
            {
                ApplyToRange(dwFirst, dwLast, func, true);
                return;
            }

            // Ungrouping reveals items only when the span is enclosed.
            if (isEnclosed)
                ApplyToRangeRecursive(dwFirst, dwLast, func, isIncludeSubgroups, bSummaryBelow);
        }

        private void ApplyToRange(int dwFirst, int dwLast, RangeFactory func, bool isHidden)
        {
            for (int i = dwFirst; i <= dwLast; i++)
            {
                IOutlineItem item = func(i);
                item.SetHidden(isHidden);
            }
        }

        /// <summary>
        /// With IncludeSubgroups, every item is shown. Otherwise the walk starts at the summary
        /// end, going backward when the summary is below. Items that are not collapsed are shown. A
        /// collapsed item followed by a deeper level is shown, but the deeper block is skipped and
        /// stays hidden. A collapsed item with no deeper neighbour is expanded and shown.
        /// </summary>
        private void ApplyToRangeRecursive(int dwFirst, int dwLast, RangeFactory func, bool isIncludeSubgroups, bool bSummaryBelow)
        {
            if (isIncludeSubgroups)
            {
                ApplyToRange(dwFirst, dwLast, func, false);
                return;
            }

            int iStep;
            if (bSummaryBelow)
            {
                SwapIndexes(ref dwFirst, ref dwLast);
                iStep = -1;
            }
            else
            {
                iStep = 1;
            }

            // nEnd is one step past the last index, so the != test works in both directions. A
            // swapped span 5 to 3 with step -1 visits 5, 4 and 3 and stops at 2.
            int nEnd = dwLast + iStep;
            for (int nCurrent = dwFirst; nCurrent != nEnd; nCurrent += iStep)
            {
                IOutlineItem item = func(nCurrent);
                if (!item.GetCollapsed())
                {
                    item.SetHidden(false);
                    continue;
                }

                IOutlineItem next = func(nCurrent + iStep);
                if (item.GetOutlineLevel() < next.GetOutlineLevel())
                {
                    // nCurrent jumps to the last index of the deeper block, and the loop's step
                    // then moves past it. Passing int.MaxValue as the limit means only index zero
                    // bounds the search.
                    nCurrent = FindOutlineEdgeBounded(nCurrent + iStep, iStep, int.MaxValue, func, next.GetOutlineLevel());
                    item.SetHidden(false);
                }
                else
                {
                    item.SetCollapsed(false);
                    item.SetHidden(false);
                }
            }
        }

        private void SwapIndexes(ref int first, ref int second)
        {
            int temp = second;
            second = first;
            first = temp;
        }

        /// <summary>
        /// A level of 1 or less counts as enclosed and nothing changes. Otherwise it finds the
        /// nearest shallower item on each side, and a missing side (-1) counts as level 0 and
        /// returns true unchanged. If both sides exist, both bounds widen to the run at or above
        /// the lesser level. The result says whether that run holds a visible item at the new first
        /// item's level.
        /// </summary>
        private bool TryExpandBounds(ref int dwFirst, ref int dwLast, int dwMax, RangeFactory func)
        {
            IOutlineItem firstItem = func(dwFirst);
            int dwLevel = firstItem.GetOutlineLevel();
            if (dwLevel <= 1)
                return true;

            int nResult = FindOutlineEdge(dwFirst, -1, dwMax, func);
            int nResult2 = FindOutlineEdge(dwLast, 1, dwMax, func);

            int dwFirstLevel = nResult > 0 ? func(nResult).GetOutlineLevel() : 0;
            int dwLastLevel = nResult2 > 0 ? func(nResult2).GetOutlineLevel() : 0;

            int dwLesserLevel = Math.Min(dwFirstLevel, dwLastLevel);
            if (dwLesserLevel == 0)
                return true;

            int nNewFirst = FindOutlineEdgeBounded(dwFirst, -1, dwMax, func, dwLesserLevel);
            int nNewLast = FindOutlineEdgeBounded(dwLast, 1, dwMax, func, dwLesserLevel);
            int dwNewLevel = func(nNewFirst).GetOutlineLevel();

            dwFirst = nNewFirst;
            dwLast = nNewLast;
            return FindVisibleBoundary(dwFirst, dwLast, func, dwNewLevel) != -1;
        }

        /// <summary>
        /// Scans outward from the next index within 1 to dwMax and returns the first index whose
        /// level is lower than the start item's level, or -1 if none is found.
        /// </summary>
        private int FindOutlineEdge(int dwIndex, int iSign, int dwMax, RangeFactory func)
        {
            int dwLevel = func(dwIndex).GetOutlineLevel();
            int nResult = -1;

            for (int i = dwIndex + iSign; i > 0 && i <= dwMax; i += iSign)
            {
                IOutlineItem item = func(i);
                if (item.GetOutlineLevel() < dwLevel)
                {
                    nResult = i;
                    break;
                }
            }

            return nResult;
        }

        /// <summary>
        /// Steps until the index leaves 1 to dwMax or the level drops below dwLevel, and returns
        /// the last index before the stop. With levels 2, 2, 2, 1 at 4 to 7, starting at 4 with
        /// sign +1 and dwLevel 2, it stops at 7 and returns 6.
        /// </summary>
        private int FindOutlineEdgeBounded(int dwIndex, int iSign, int dwMax, RangeFactory func, int dwLevel)
        {
            int nCurrent = dwIndex;
            IOutlineItem item;
            do
            {
                nCurrent += iSign;
                item = func(nCurrent);
            }
            while (nCurrent > 0 && nCurrent <= dwMax && item.GetOutlineLevel() >= dwLevel);

            return nCurrent - iSign;
        }

        /// <summary>
        /// Returns the first index in dwFirst to dwLast whose level equals dwLevel and which is not
        /// hidden, or -1 if there is none.
        /// </summary>
        private int FindVisibleBoundary(int dwFirst, int dwLast, RangeFactory func, int dwLevel)
        {
            int nResult = -1;
            for (int i = dwFirst; i <= dwLast; i++)
            {
                IOutlineItem item = func(i);
                if (item.GetOutlineLevel() != dwLevel)
                    continue;
                if (item.GetHidden())
                    continue;

                nResult = i;
                break;
            }
            return nResult;
        }

        #endregion

        #region Fill

        /// <summary>
        /// Uses a solid pattern with a black pattern color.
        /// </summary>
        private void FillRange(ExcelColors color, int firstRow, int lastRow, int firstColumn, int lastColumn)
        {
            FillRangeWithPattern(color, firstRow, lastRow, firstColumn, lastColumn, ExcelColors.Black, ExcelPatternType.Solid);
        }

        /// <summary>
        /// Covers every cell in the inclusive rectangle, moving one accessor from cell to cell and
        /// setting each cell's pattern, fill color and pattern color.
        /// </summary>
        private void FillRangeWithPattern(ExcelColors color, int firstRow, int lastRow, int firstColumn, int lastColumn, ExcelColors patternColor, ExcelPatternType pattern)
        {
            CellAccessor accessor = new CellAccessor(Application, this.Worksheet);
            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    accessor.ResetRowColumn(row, column);
                    IStyle style = accessor.Style;
                    style.FillPattern = pattern;
                    style.KnownColor = color;
                    style.PatternKnownColor = patternColor;
                }
            }
        }

        #endregion
    }
}
