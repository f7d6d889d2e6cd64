/*
 * Supplies range-wide accessors for formulas, cached formula results, numbers, number formats,
 * alignment, indent, errors, grouping and the range's lower-right bounds. Most getters call
 * ValidateState and then scan every cell from Row/Column to LastRow/LastColumn, returning a shared
 * value only when all cells agree and a sentinel (null, NaN, DateTime.MinValue, General,
 * int.MinValue or false) otherwise. Setters write a single cell directly through Style or the
 * worksheet, and for larger ranges repeat the write per cell through a reused CellAccessor or
 * single-cell sub-ranges. The LastRow and LastColumn setters check book limits and raise change
 * notifications only when the bound actually moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Interface;

namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Class representing part of Excel worksheet.
    /// </summary>
    public partial class XlsRange : IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
    {
        #region Properties

        /// <summary>
        /// Gets or sets formula converted into <see cref="DateTime"/> value.
        /// <seealso cref="IXLSRange.NumberFormat"/>.
        /// </summary>
        public DateTime FormulaDateTime
        {
            // Reads the first cell's cached formula number and returns DateTime.MinValue if it is
            // NaN, not date-formatted, or not shared by every cell. For example, A1:A2 both
            // holding 45000 with a date format give that date, while A2 holding 45001 gives
            // MinValue. The range's own InnerNumberFormat classifies each cell's value, not a
            // per-cell format.
            get
            {
                ValidateState();
                double value = worksheet.GetFormulaNumberValue(Row, Column);

                if (double.IsNaN(value))
                    return DateTime.MinValue;

                if (InnerNumberFormat.GetFormatType(value) != CellFormatType.DateTime)
                    return DateTime.MinValue;

                for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                {
                    for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        double cellValue = worksheet.GetFormulaNumberValue(row, column);

                        if (double.IsNaN(cellValue))
                            return DateTime.MinValue;

                        if (value != cellValue)
                            return DateTime.MinValue;

                        if (InnerNumberFormat.GetFormatType(cellValue) != CellFormatType.DateTime)
                            return DateTime.MinValue;
                    }
                }

                return UtilityMethods.DoubleToDate(value);
            }
            // A single cell must already hold a formula; its format type becomes DateTime and only
            // the cached numeric result is replaced, so the formula text is kept.
            set
            {
                ValidateState();

                if (IsSingleCell)
                {
                    if (CellType == XlsRange.TCellType.Formula)
                    {
                        FormatType = CellFormatType.DateTime;
                        worksheet.SetFormulaNumberValue(Row, Column, value.ToOADate());
                        return;
                    }

                    // A single cell without a formula is rejected here rather than being turned
                    // into a plain date value.
                    throw new NotSupportedException();
                }

                // One accessor is moved across the range with ResetRowColumn instead of being
                // created per cell. Nothing is rolled back, so if one cell's write throws, cells
                // already visited keep the new value.
                CellAccessor cell = new CellAccessor(Application, worksheet);

                for (int row = FirstRow; row <= LastRow; row++)
                {
                    for (int column = FirstColumn; column <= LastColumn; column++)
                    {
                        cell.ResetRowColumn(row, column);
                        cell.FormulaDateTime = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets formula value for current selection in R1C1 format.
        /// </summary>
        /// <remarks>
        /// If the property is called on multi-selection, the common formula of all cells
        /// is returned, or null if the cells differ.
        /// </remarks>
        /// <seealso cref="IXLSRange.Formula"/>
        public string FormulaR1C1
        {
            // For a multi-cell range the first cell's formula is the candidate, and a null
            // candidate is returned at once.
            get
            {
                ValidateState();
                string formula = null;

                if (!IsSingleCell)
                {
                    CellAccessor cell = new CellAccessor(Application, worksheet);
                    cell.ResetRowColumn(Row, Column);
                    formula = cell.FormulaR1C1;

                    if (formula != null)
                    {
                        for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                        {
                            for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                            {
                                cell.ResetRowColumn(row, column);
                                string current = cell.FormulaR1C1;

                                // The break only leaves the inner loop; later rows compare against
                                // null, which cannot make the result non-null again, so any
                                // mismatch yields null.
                                if (formula != current)
                                {
                                    formula = null;
                                    break;
                                }
                            }
                        }
                    }

                    return formula;
                }

                // A single cell inside an array formula reports the array's text; string.Format
                // turns a null array text into an empty string.
                if (HasFormulaArray)
                    return string.Format("{0}", FormulaArrayR1C1);

                return worksheet.GetFormula(Row, Column, true);
            }
            // Unlike the getter, this setter skips ValidateState and writes straight to the
            // bounding fields. An empty string reaches value[0] and throws
            // IndexOutOfRangeException. One leading '=' is dropped before storing.
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                if (value[0] == '=')
                    value = value.Substring(1);

                for (int row = m_iTopRow; row <= m_iBottomRow; row++)
                {
                    for (int column = m_iLeftColumn; column <= m_iRightColumn; column++)
                    {
                        // The same R1C1 text goes to every cell, so relative references such as
                        // R[-1]C keep the same offset from each cell instead of pointing at one
                        // fixed cell.
                        worksheet.SetFormula(row, column, value, true);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets formula value for current selection as an array in R1C1 format.
        /// </summary>
        /// <seealso cref="IXLSRange.Formula"/>
        public string FormulaArrayR1C1
        {
            get
            {
                ValidateState();
                return GetDisplayText(true);
            }
            set
            {
                ValidateState();
                SetFormula3(value, true);
            }
        }

        /// <summary>
        /// Returns true if every cell in range contains a formula.
        /// </summary>
        public bool HasFormula
        {
            // Stops at the first cell whose type is not Formula, so true means every cell in the
            // rectangle holds a formula; a single-cell range checks just that cell.
            get
            {
                ValidateState();

                for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                {
                    for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        XlsWorksheet.TRangeValueType type = worksheet.GetCellType(row, column, false);

                        if (type != XlsWorksheet.TRangeValueType.Formula)
                            return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Gets true if every cell in range contains formula array.
        /// </summary>
        public bool HasFormulaArray
        {
            // True only when each cell has an array formula record; the FormulaR1C1 getter relies
            // on this for a single cell.
            get
            {
                ValidateState();

                for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                {
                    for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        if (!worksheet.HasArrayFormulaRecord(row, column))
                            return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Gets or sets alignment for current selection.
        /// If set, horizontal alignment is applied to each cell in selection.
        /// Returns <see cref="HorizontalAlignType.General"/> value if the property is called on multi-selection.
        /// </summary>
        public HorizontalAlignType HorizontalAlignment
        {
            // Multi-cell ranges always report General without looking at the cells, so General
            // does not show whether the cells share an alignment.
            get
            {
                ValidateState();

                if (IsSingleCell)
                    return Style.HorizontalAlignment;

                return HorizontalAlignType.General;
            }
            // A single cell writes its style directly; larger ranges set each cell through a
            // reused accessor.
            set
            {
                ValidateState();

                if (IsSingleCell)
                {
                    Style.HorizontalAlignment = value;
                    return;
                }

                CellAccessor cell = new CellAccessor(Application, worksheet);

                for (int row = FirstRow; row <= LastRow; row++)
                {
                    for (int column = FirstColumn; column <= LastColumn; column++)
                    {
                        cell.ResetRowColumn(row, column);
                        cell.HorizontalAlignment = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets hyperlink list for current range.
        /// </summary>
        public IHyperLinks Hyperlinks
        {
            // No ValidateState here. The cast assumes the worksheet's collection is
            // XlsHyperLinksCollection and throws InvalidCastException for any other
            // implementation; the collection then picks the links that belong to this range.
            get
            {
                XlsHyperLinksCollection links = (XlsHyperLinksCollection)worksheet.HyperLinks;
                return links.GetRangeHyperlinks(this);
            }
        }

        /// <summary>
        /// Gets or sets left indent level for current range.
        /// </summary>
        public int IndentLevel
        {
            // int.MinValue is the multi-cell sentinel and is returned without reading any cell.
            get
            {
                ValidateState();

                if (IsSingleCell)
                    return Style.IndentLevel;

                return int.MinValue;
            }
            set
            {
                ValidateState();

                if (IsSingleCell)
                {
                    // Only the single-cell path narrows to ushort; in an unchecked context -1
                    // becomes 65535. The multi-cell path passes the int unchanged to each
                    // accessor.
                    Style.IndentLevel = (ushort)value;
                    return;
                }

                CellAccessor cell = new CellAccessor(Application, worksheet);

                for (int row = FirstRow; row <= LastRow; row++)
                {
                    for (int column = FirstColumn; column <= LastColumn; column++)
                    {
                        cell.ResetRowColumn(row, column);
                        cell.IndentLevel = value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns value indicating whether every cell in this range contains an error.
        /// </summary>
        public bool HasError
        {
            // Same scan as HasFormula but for the Error type; one non-error cell makes the result
            // false.
            get
            {
                ValidateState();

                for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                {
                    for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        XlsWorksheet.TRangeValueType type = worksheet.GetCellType(row, column, false);

                        if (type != XlsWorksheet.TRangeValueType.Error)
                            return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Gets true if every column in range is grouped.
        /// </summary>
        public bool IsGroupedByColumn
        {
            // For one column the column information record decides: no record means not grouped,
            // and any nonzero outline level means grouped.
            get
            {
                ValidateState();
                int firstColumn = FirstColumn;
                int lastColumn = LastColumn;

                if (firstColumn == lastColumn)
                {
                    ColumnInfoRecord columnInfo = worksheet.ColumnInformation[firstColumn];

                    if (columnInfo == null)
                        return false;

                    return columnInfo.GetOutlineLevel() != 0;
                }

                int firstRow = FirstRow;

                // Wider ranges test each column through a single-cell sub-range on the first row,
                // which lands in the single-column branch; for C1:E5 columns C, D and E are
                // checked once each.
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    if (!this[firstRow, column].IsGroupedByColumn)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets true if every row in range is grouped.
        /// </summary>
        public bool IsGroupedByRow
        {
            // Mirrors IsGroupedByColumn: one row reads its row record, where a missing record
            // means not grouped and a nonzero outline level means grouped.
            get
            {
                ValidateState();
                int firstRow = FirstRow;
                int lastRow = LastRow;

                if (firstRow == lastRow)
                {
                    IOutlineItem rowInfo = worksheet.GetRow(firstRow);

                    if (rowInfo == null)
                        return false;

                    return rowInfo.GetOutlineLevel() != 0;
                }

                int firstColumn = FirstColumn;

                // Each row is tested through a single-cell sub-range in the first column, so each
                // check takes the single-row branch.
                for (int row = firstRow; row <= lastRow; row++)
                {
                    if (!this[row, firstColumn].IsGroupedByRow)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets or sets last column of the range.
        /// </summary>
        public int LastColumn
        {
            // Returns the field without ValidateState, unlike Row.
            [DebuggerStepThrough]
            get 
            { 
                return m_iRightColumn;
            }
            // Values run from 1 to the book's column limit; assigning the current value does
            // nothing and raises no OnLastColumnChanged.
            set
            {
                if (value < 1 || value > m_book.MaxColumnCount)
                    throw new ArgumentOutOfRangeException("value");

                if (value != LastColumn)
                {
                    m_iRightColumn = value;
                    OnLastColumnChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets last row of the range.
        /// </summary>
        public int LastRow
        {
            [DebuggerStepThrough]
            get
            {
                return m_iBottomRow;
            }
            // Valid values run from 1 to the book's row limit. OnLastRowChanged fires only when
            // the bottom row really changes.
            set
            {
                if (value < 1 || value > m_book.MaxRowCount)
                    throw new ArgumentOutOfRangeException("value");

                if (value != LastRow)
                {
                    m_iBottomRow = value;
                    OnLastRowChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets numeric value of a range.
        /// </summary>
        /// <remarks>
        /// Returns double.NaN if range doesn't 
        /// contain numeric value.
        /// </remarks>
        public double NumberValue
        {
            // A NaN in the first cell is returned at once. Otherwise any cell with a different
            // number, including a non-numeric cell whose NaN never equals value, makes the result
            // NaN.
            get
            {
                ValidateState();
                double value = worksheet.GetNumber(Row, Column);

                if (double.IsNaN(value))
                    return value;

                for (int row = Row, lastRow = LastRow; row <= lastRow; row++)
                {
                    for (int column = Column, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        if (value != worksheet.GetNumber(row, column))
                            return double.NaN;
                    }
                }

                return value;
            }
            set
            {
                ValidateState();

                if (IsSingleCell)
                {
                    if (BitConverter.DoubleToInt64Bits(value) == BitConverter.DoubleToInt64Bits(0d))
                        value = 0d;

                    // NaN never equals a number, so a cell without a number is always written; an
                    // equal value skips SetCellValue, but the number format and change flag are
                    // still applied.
                    double oldValue = NumberValue;

                    if (oldValue != value)
                        SetCellValue(oldValue, value, this);

                    ApplyNumberFormat(value);
                    SetChanged();
                    return;
                }

                // ApplyFormulaArrays runs once before the per-cell loop. Each cell is then set
                // through a single-cell sub-range, which goes through the single-cell path above.
                ApplyFormulaArrays();

                for (int row = FirstRow, lastRow = LastRow; row <= lastRow; row++)
                {
                    for (int column = FirstColumn, lastColumn = LastColumn; column <= lastColumn; column++)
                    {
                        this[row, column].NumberValue = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets number format.
        /// </summary>
        public string NumberFormat
        {
            // A single cell returns its own format text; a larger range asks CellKeyHelper for a
            // format common to CellsList.
            get
            {
                ValidateState();

                if (IsSingleCell)
                    return GetNumberFormatText();

                return CellKeyHelper.GetCommonNumberFormat(CellsList);
            }
            // Only the single-cell path calls SetChanged here; in the loop each accessor handles
            // its own cell.
            set
            {
                ValidateState();

                if (IsSingleCell)
                {
                    Style.NumberFormat = value;
                    SetChanged();
                    return;
                }

                CellAccessor cell = new CellAccessor(Application, worksheet);

                for (int row = FirstRow; row <= LastRow; row++)
                {
                    for (int column = FirstColumn; column <= LastColumn; column++)
                    {
                        cell.ResetRowColumn(row, column);
                        cell.NumberFormat = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets first row of the range.
        /// </summary>
        public int Row
        {
            // Same value as FirstRow, but ValidateState runs first, so reading Row on a range in
            // an invalid state fails where LastRow would not.
            get 
            {
                ValidateState();
                return FirstRow;
            }
        }
        #endregion
    }
}
