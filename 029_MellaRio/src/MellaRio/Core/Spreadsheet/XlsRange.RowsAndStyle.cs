/*
 * Exposes the row and column layout, style, text and value of a spreadsheet range, and every
 * property first calls ValidateState. Getters on a single cell read the worksheet directly; on a
 * larger range they compare every cell and return a marker value (-1, double.MinValue, null or
 * TimeSpan.MinValue) when the cells differ. Setters on a larger range reuse one CellAccessor, move
 * it to each cell with ResetRowColumn and assign the property there. Single-cell setters save the
 * cell type, change the format or value, raise OnValueChanged, restore the type with ApplyCellType
 * and call SetChanged.
 */
using System;
using System.Collections.Generic;

using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsRange : IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
    {
        #region Properties - Public

        #region Rows\Columns
        /// <summary>
        /// Outline level shared by every row in the range, or -1 when any two rows differ.
        /// </summary>
        public int RowGroupLevel
            {
            get
                {
                ValidateState();
                int leftRow = FirstRow;
                int row = LastRow;

                // A single row passes leftRow - 1 to FindCell, and a row with no outline item
                // reports level 0.
                if (leftRow == row)
                    {
                    IOutlineItem thisRow = WorksheetHelper.FindCell(worksheet, leftRow - 1, false);
                    if (thisRow != null)
                        return thisRow.GetOutlineLevel();

                    return 0;
                    }

                int column = FirstColumn;
                // Each row's level is read through this[i, FirstColumn], a one-cell range that
                // takes the single-row path above; for example, rows 3 to 5 with levels 1, 1 and 2
                // give -1.
                int rowLevel = this[leftRow, column].RowGroupLevel;
                for (int i = leftRow + 1; i <= row; i++)
                    {
                    if (rowLevel != this[i, column].RowGroupLevel)
                        return -1;
                    }

                return rowLevel;
                }
            }

        /// <summary>
        /// Row height shared by all rows, or double.MinValue when the heights differ.
        /// </summary>
        public double RowHeight
            {
            get 
                {
                ValidateState();
                double height = double.MinValue;
                if (m_iTopRow == m_iBottomRow)
                    height = worksheet.GetRowHeight(Row);
                else
                    {
                    height = worksheet.GetRowHeight(m_iTopRow);
                    // Rows are compared with the top row's height, and the loop stops at the first
                    // mismatch; for example, heights 15, 15 and 20 on rows 2 to 4 give
                    // double.MinValue at row 4.
                    for (int row = m_iTopRow + 1; row <= m_iBottomRow; row++)
                        {
                        if (height != worksheet.GetRowHeight(row))
                            {
                            height = double.MinValue;
                            break;
                            }
                        }
                    }
                return height;
                }
            set
                {
                ValidateState();
                SetRowHeight(value, true);
                }
            }

        /// <summary>
        /// One range per row, each spanning FirstColumn to LastColumn and taken from
        /// worksheet.AllocatedRange.
        /// </summary>
        public IXLSRange[] Rows
            {
            get
                {
                ValidateState();
                int nLastRow = LastRow;
                int nLastColumn = LastColumn;
                int nFirstRow = FirstRow;
                int nFirstColumn = FirstColumn;

                int nCount = 0;
                // If FirstColumn, LastColumn or LastRow is 0, the count stays 0 and an empty array
                // is returned; otherwise rows 2 to 5 give four entries, with row 2 at index 0.
                if (nFirstColumn != 0 && nLastColumn != 0 && nLastRow != 0)
                    nCount = nLastRow - nFirstRow + 1;

                IXLSRange[] arrRet = new IXLSRange[nCount];
                if (nCount <= 0)
                    return arrRet;

                for (int row = nFirstRow; row <= nLastRow; row++)
                    arrRet[row - nFirstRow] = worksheet.AllocatedRange[row, nFirstColumn, row, nLastColumn];

                return arrRet;
                }
            }

        /// <summary>
        /// One range per column, each spanning FirstRow to LastRow; the result is empty when
        /// FirstColumn is 0 or beyond the workbook's MaxColumnCount.
        /// </summary>
        public IXLSRange[] Columns
            {
            get
                {
                ValidateState();
                if (FirstColumn == 0)
                    return new IXLSRange[0];

                if (FirstColumn > m_book.MaxColumnCount)
                    return new IXLSRange[0];

                IXLSRange[] arrRet = new IXLSRange[LastColumn - FirstColumn + 1];
                for (int column = FirstColumn; column <= LastColumn; column++)
                    arrRet[column - FirstColumn] = worksheet.AllocatedRange[FirstRow, column, LastRow, column];

                return arrRet;
                }
            }

        #endregion
        
        #region Styles
        public IStyle Style
            {
            get
                {
                ValidateState();
                // A larger range gets a style backed by a StyleArrayWrapper over this range, while
                // a single cell creates m_style once and wraps it in a new CellStyle on each read.
                if (!IsSingleCell)
                    return new CellStyle(new StyleArrayWrapper(this));

                if (m_style == null)
                    CreateStyle();

                return new CellStyle(m_style);
                }
            set
                {
                ValidateState();
                if (!IsSingleCell)
                    {
                    // For a larger range, the style is assigned to each cell in turn, so each cell
                    // runs the single-cell path below.
                    var range = new CellAccessor(Application, worksheet);
                    for (int row = FirstRow; row <= LastRow; row++)
                        for (int column = FirstColumn; column <= LastColumn; column++)
                        {
                            range.ResetRowColumn(row, column);
                            range.Style = value;
                        }
                    return;
                    }

                SetChanged();
                // The cell type is saved before the format index changes so that ApplyCellType can
                // restore it at the end.
                TCellType rangeType = CellType;
                ushort ixfe;

                // The format index is taken, in this order, from a wrapped additional format, from
                // the fill format of a CellStyle's XlsInterior, or from the workbook style with
                // the given name; a null value uses the first name in DEF_DEFAULT_STYLES.
                if (value is AddtionalFormatWrapper)
                    ixfe = (ushort)((AddtionalFormatWrapper)value).Wrapped.GetExtendedFormatIndex();
                else if (value is CellStyle && value.Interior is XlsInterior && ((XlsInterior)value.Interior).GetFillFormat() != null)
                    ixfe = (ushort)((XlsInterior)value.Interior).GetFillFormat().GetExtendedFormatIndex();
                else
                    {
                    string cellStyle = value == null ? XlsStyle.DEF_DEFAULT_STYLES[0] : value.Name;

                    XlsStyle style = (XlsStyle)m_book.Styles[cellStyle];

                    ixfe = (ushort)style.Wrapped.GetExtendedFormatIndex();
                    }

                ExtendedFormatIndex = ixfe;
                BiffRecordRaw record = Record;
                // When there is no record, or the record is a formula, the current value is raised
                // again with the same old and new value, so listeners see the cell under its new
                // format.
                if (record == null || record.TypeCode == TBIFFRecord.Formula)
                    {
                    string strValue = Value;
                    OnValueChanged(strValue, strValue);
                    }

                ApplyCellType(rangeType);
                }
            }

        public string CellStyleName
            {
            get
                {
                ValidateState();
                // A larger range reports the common style name that CellKeyHelper derives from
                // CellsList.
                if (IsSingleCell)
                    return GetStyleName();
                else
                    return CellKeyHelper.GetCommonStyleName(CellsList);
                }
            set
                {
                ValidateState();
                if (!IsSingleCell)
                    {
                    var range = new CellAccessor(Application, worksheet);
                    for (int row = FirstRow; row <= LastRow; row++)
                        for (int column = FirstColumn; column <= LastColumn; column++)
                        {
                            range.ResetRowColumn(row, column);
                            range.CellStyleName = value;
                        }
                    return;
                    }

                TCellType cellType = CellType;

                // The named style is found or created first; then the unchanged value is raised
                // again, the saved cell type is restored and the range is marked changed.
                FindOrCreateStyle(value);
                string strValue = Value;
                OnValueChanged(strValue, strValue);
                ApplyCellType(cellType);
                SetChanged();
                }
            }

        public BuiltInStyles? BuiltInStyle
            {
            get
                {
                string style = CellStyleName;
                // The name's position in DEF_DEFAULT_STYLES is cast to the enum, so a name that is
                // not in the array gives -1 and never null.
                return (BuiltInStyles)Array.IndexOf(XlsStyle.DEF_DEFAULT_STYLES, style);
                }
            set
                {
                // The value must be non-null, because Value is read to index DEF_DEFAULT_STYLES.
                string style = XlsStyle.DEF_DEFAULT_STYLES[(int)value.Value];
                CellStyleName = style;
                }
            }
        #endregion

        #endregion

        #region Properties - Internal General

        #region Core

        public string Text
            {
            get
                {
                ValidateState();
                // Text is null if the first cell has none or if any cell in the range differs from
                // it; the loop starts at Row and Column, so the first cell is checked again.
                string text = worksheet.GetText(Row, Column);
                if (text == null)
                    return null;

                for (int row = Row; row <= LastRow; row++)
                    for (int column = Column; column <= LastColumn; column++)
                        {
                        if (text != worksheet.GetText(row, column))
                            return null;
                        }

                // Vertically justified cells get a line feed added in front of the text.
                if (ExtendedFormat.IsVerticalJustify())
                    text = text.Insert(0, XlsRange.LF + "");
                return text;
                }
            set
                {
                ValidateState();
                if (value == null)
                    {
                    throw new System.ArgumentNullException("value");
                    }

                // ApplyFormulaArrays runs before any cell is written, on both the single-cell and
                // multi-cell paths.
                ApplyFormulaArrays();

                if (!IsSingleCell)
                    {
                    var range = new CellAccessor(Application, worksheet);
                    for (int row = FirstRow; row <= LastRow; row++)
                        for (int column = FirstColumn; column <= LastColumn; column++)
                        {
                            range.ResetRowColumn(row, column);
                            range.Text = value;
                        }
                    }
                else if (value.Length == 0)
                    {
                    Value = value;
                    }
                else
                    {
                    if (Text != value)
                        SetCellValue(Text, value, this);

                    // The change is reported with the unstripped text, and the leading apostrophe
                    // is removed only from the text stored in the rich-text string.
                    value = StripLeadingApostrophe(value);

                    if (m_rtfString == null)
                        CreateRichTextString();

                    // BeginUpdate and EndUpdate bracket the text, the number format and the
                    // formatting reset, so the rich-text string is updated as one change; the
                    // format "@" marks the cell as text.
                    m_rtfString.BeginUpdate();
                    m_rtfString.Text = value;
                    string numberFormat = NumberFormat;
                    if (numberFormat != "@")
                        NumberFormat = "@";
                    m_rtfString.ClearFormatting();
                    m_rtfString.EndUpdate();
                    SetChanged();
                    }

                // Text that contains a line feed followed by a tab turns on wrapping, and wrapping
                // is never turned off here.
                if (!IsWrapText && value.Contains(string.Concat((char)XlsRange.LF, (char)XlsRange.TAB)))
                    IsWrapText = true;
                }
            }

        #endregion

        #region Other...

        /// <summary>
        /// Returns TimeSpan.MinValue when a cell is not a number (NaN), is not date-time formatted,
        /// or differs from the first cell; otherwise the shared number counts as days, so 0.5 gives
        /// 12 hours.
        /// </summary>
        public TimeSpan TimeSpanValue
            {
            get
                {
                ValidateState();
                double dValue1 = worksheet.GetNumber(Row, Column);
                if (double.IsNaN(dValue1))
                    return TimeSpan.MinValue;
                if (InnerNumberFormat.GetFormatType(dValue1) != CellFormatType.DateTime)
                    return TimeSpan.MinValue;

                for (int row = Row; row <= LastRow; row++)
                    for (int column = Column; column <= LastColumn; column++)
                        {
                        double dValue2 = worksheet.GetNumber(row, column);
                        if (double.IsNaN(dValue2))
                            return TimeSpan.MinValue;
                        if (dValue1 != dValue2)
                            return TimeSpan.MinValue;
                        if (InnerNumberFormat.GetFormatType(dValue2) != CellFormatType.DateTime)
                            return TimeSpan.MinValue;
                        }

                return TimeSpan.FromDays(dValue1);
                }
            set
                {
                ValidateState();
                if (IsSingleCell)
                    {
                    // The format is set to DateTime before the old value is read, because the
                    // getter returns TimeSpan.MinValue for cells that are not date-time formatted.
                    FormatType = CellFormatType.DateTime;
                    TimeSpan timeSpanOld = TimeSpanValue;

                    if (timeSpanOld != value)
                        SetCellValue(timeSpanOld, value, this);
                    }
                else
                    {
                    ApplyFormulaArrays();
                    var range = new CellAccessor(Application, worksheet);
                    for (int row = FirstRow; row <= LastRow; row++)
                        for (int column = FirstColumn; column <= LastColumn; column++)
                        {
                            range.ResetRowColumn(row, column);
                            range.TimeSpanValue = value;
                        }
                    // The multi-cell path returns here, since each per-cell assignment already ran
                    // SetTimeSpan and SetChanged.
                    return;
                    }

                SetTimeSpan(value);
                SetChanged();
                }
            }

        public string Value
                {
            get
                {
                ValidateState();
                if (!IsSingleCell)
                    {
                    // One accessor moves across the range from Row and Column; the first mismatch
                    // with the first cell's value returns null.
                    var range = new CellAccessor(Application, worksheet);
                    range.ResetRowColumn(Row, Column);
                    string val = range.Value;

                    for (int row = Row; row <= LastRow; row++)
                        for (int column = Column; column <= LastColumn; column++)
                            {
                            range.ResetRowColumn(row, column);
                            string value = range.Value;
                            if (val != value)
                                return null;
                            }

                    return val;
                    }
                else
                    return worksheet.GetCellValue(this, false);
                }
            set
                {
                ValidateState();
                ApplyFormulaArrays();
                if (IsSingleCell)
                    {
                    string strOldValue = Value;
                    // On a single cell, OnValueChanged is raised only when the new value differs
                    // from the old one, so assigning the same value does nothing.
                    if (value != strOldValue)
                        OnValueChanged(strOldValue, value);
                    }
                else
                    {
                    var range = new CellAccessor(Application, worksheet);
                    for (int row = FirstRow; row <= LastRow; row++)
                        for (int column = FirstColumn; column <= LastColumn; column++)
                        {
                            range.ResetRowColumn(row, column);
                            range.Value = value;
                        }
                    }

                //Set true for text with wrap on new line
                if (!IsWrapText && value != null && value.Contains(XlsRange.LF + ""))
                    IsWrapText = true;
                }
            }
        #endregion

        #endregion
        }
    }
