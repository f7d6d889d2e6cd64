// Class held by no folder, written from its callers: the range a 3-D reference token returns when its
// sheet reference points into another workbook (Area3DPtg, Reference3dToken.GetRange: the external sheet and the
// 1-based bounds; Area3dToken and Ref3dPtg, out, name it too), the chart series readers and writers (ChartParser.ReadSerieChildren/.ReadSerieReference
// set, ChartXmlWriter.WriteSeriesCell and ChartSeriesXmlWriter.11 read the kind of cached data the series holds: IsNumReference/
// IsStringReference/IsMultiReference, as XlsRange's) and the pivot cache writer (PivotCacheWriter2: the bounds, its
// cells, the sheet and so the external book's file). The external sheet (XlsExternWorksheet) holds no cells in this
// library, so the range and its cells read as blank; the range cannot be edited or formatted (those members throw).
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class ExternalRange : IXLSRange, ICombinedRange
{
    private readonly XlsExternWorksheet m_sheet;
    private int m_row;
    private int m_column;
    private int m_lastRow;
    private int m_lastColumn;

    public ExternalRange(XlsExternWorksheet sheet, int row, int column)
        : this(sheet, row, column, row, column)
    {
    }

    public ExternalRange(XlsExternWorksheet sheet, int row, int column, int lastRow, int lastColumn)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        m_sheet = sheet;
        m_row = row;
        m_column = column;
        m_lastRow = lastRow;
        m_lastColumn = lastColumn;
        Refresh();
    }

    // The kind of cached series data the chart part names for this reference (c:numRef, c:strRef, c:multiLvlStrRef).
    internal bool IsNumReference { get; set; }

    internal bool IsStringReference { get; set; }

    internal bool IsMultiReference { get; set; }

    internal XlsExternWorksheet GetWorksheet()
    {
        return m_sheet;
    }

    // Puts the bounds in order (first row and column before the last ones).
    internal void Refresh()
    {
        if (m_row > m_lastRow)
        {
            int row = m_row;
            m_row = m_lastRow;
            m_lastRow = row;
        }
        if (m_column > m_lastColumn)
        {
            int column = m_column;
            m_column = m_lastColumn;
            m_lastColumn = column;
        }
    }

    internal IXLSRange GetCell(int row, int column)
    {
        return new ExternalRange(m_sheet, row, column);
    }

    private bool IsSingleCell
    {
        get { return m_row == m_lastRow && m_column == m_lastColumn; }
    }

    private static NotSupportedException ReadOnlyRange()
    {
        return new NotSupportedException();
    }

    #region IXLSRange

    public IXLSRange this[int row, int column, int lastRow, int lastColumn]
    {
        get { return new ExternalRange(m_sheet, row, column, lastRow, lastColumn); }
    }

    public IXLSRange this[int row, int column]
    {
        get { return GetCell(row, column); }
        set { throw ReadOnlyRange(); }
    }

    public IXLSRange this[string address]
    {
        get { throw ReadOnlyRange(); }
    }

    public IXLSRange this[string address, bool isR1C1]
    {
        get { throw ReadOnlyRange(); }
    }

    public void BorderAround(LineStyleType lineStyle, ExcelColors borderColor)
    {
        throw ReadOnlyRange();
    }

    public void BorderInside(LineStyleType lineStyle, ExcelColors borderColor)
    {
        throw ReadOnlyRange();
    }

    public IXLSRange Merge(IXLSRange range)
    {
        throw ReadOnlyRange();
    }

    public void Merge()
    {
        throw ReadOnlyRange();
    }

    public void AutoFitColumns()
    {
        throw ReadOnlyRange();
    }

    public void AutoFitRows()
    {
        throw ReadOnlyRange();
    }

    public bool BooleanValue
    {
        get { return false; }
        set { throw ReadOnlyRange(); }
    }

    public IBorders Borders
    {
        get { throw ReadOnlyRange(); }
    }

    public BuiltInStyles? BuiltInStyle
    {
        get { return null; }
        set { throw ReadOnlyRange(); }
    }

    public MellaRio.CellRange[] Cells
    {
        get { throw ReadOnlyRange(); }
    }

    public string CellStyleName
    {
        get { return null; }
        set { throw ReadOnlyRange(); }
    }

    public int Column
    {
        get { return m_column; }
    }

    public int ColumnGroupLevel
    {
        get { return 0; }
    }

    public IXLSRange[] Columns
    {
        get
        {
            IXLSRange[] columns = new IXLSRange[m_lastColumn - m_column + 1];
            for (int i = 0; i < columns.Length; i++)
                columns[i] = new ExternalRange(m_sheet, m_row, m_column + i, m_lastRow, m_column + i);
            return columns;
        }
    }

    public double ColumnWidth
    {
        get { throw ReadOnlyRange(); }
        set { throw ReadOnlyRange(); }
    }

    public ICommentShape Comment
    {
        get { return null; }
    }

    public ConditionalFormats ConditionalFormats
    {
        get { throw ReadOnlyRange(); }
    }

    public int Count
    {
        get { return (m_lastRow - m_row + 1) * (m_lastColumn - m_column + 1); }
    }

    public Validation DataValidation
    {
        get { throw ReadOnlyRange(); }
    }

    public DateTime DateTimeValue
    {
        get { return DateTime.MinValue; }
        set { throw ReadOnlyRange(); }
    }

    public IXLSRange EndCell
    {
        get { return GetCell(m_lastRow, m_lastColumn); }
    }

    public IXLSRange EntireColumn
    {
        get { throw ReadOnlyRange(); }
    }

    public IXLSRange EntireRow
    {
        get { throw ReadOnlyRange(); }
    }

    public string EnvalutedValue
    {
        get { return string.Empty; }
    }

    public string ErrorValue
    {
        get { return null; }
        set { throw ReadOnlyRange(); }
    }

    public string Formula
    {
        get { return null; }
        set { throw ReadOnlyRange(); }
    }

    public string FormulaArray
    {
        get { return null; }
        set { throw ReadOnlyRange(); }
    }

    public string FormulaArrayR1C1
    {
        get { return null; }
        set { throw ReadOnlyRange(); }
    }

    public bool FormulaBoolValue
    {
        get { return false; }
        set { throw ReadOnlyRange(); }
    }

    public DateTime FormulaDateTime
    {
        get { return DateTime.MinValue; }
        set { throw ReadOnlyRange(); }
    }

    public string FormulaErrorValue
    {
        get { return null; }
        set { throw ReadOnlyRange(); }
    }

    public double FormulaNumberValue
    {
        get { return double.NaN; }
        set { throw ReadOnlyRange(); }
    }

    public string FormulaR1C1
    {
        get { return null; }
        set { throw ReadOnlyRange(); }
    }

    public string FormulaStringValue
    {
        get { return null; }
        set { throw ReadOnlyRange(); }
    }

    public bool HasBoolean { get { return false; } }

    public bool HasDataValidation { get { return false; } }

    public bool HasDateTime { get { return false; } }

    public bool HasError { get { return false; } }

    public bool HasExternalFormula { get { return false; } }

    public bool HasFormula { get { return false; } }

    public bool HasFormulaArray { get { return false; } }

    public bool HasFormulaBoolValue { get { return false; } }

    public bool HasFormulaDateTime { get { return false; } }

    public bool HasFormulaErrorValue { get { return false; } }

    public bool HasFormulaNumberValue { get { return false; } }

    public bool HasFormulaStringValue { get { return false; } }

    public bool HasMerged { get { return false; } }

    public bool HasNumber { get { return false; } }

    public bool HasRichText { get { return false; } }

    public bool HasString { get { return false; } }

    public bool HasStyle { get { return false; } }

    public HorizontalAlignType HorizontalAlignment
    {
        get { throw ReadOnlyRange(); }
        set { throw ReadOnlyRange(); }
    }

    public IHyperLinks Hyperlinks
    {
        get { throw ReadOnlyRange(); }
    }

    public IgnoreErrorType IgnoreErrorOptions
    {
        get { throw ReadOnlyRange(); }
        set { throw ReadOnlyRange(); }
    }

    public int IndentLevel
    {
        get { return 0; }
        set { throw ReadOnlyRange(); }
    }

    public bool IsBlank { get { return true; } }

    public bool IsFormulaHidden
    {
        get { return false; }
        set { throw ReadOnlyRange(); }
    }

    public bool IsGroupedByColumn { get { return false; } }

    public bool IsGroupedByRow { get { return false; } }

    public bool IsInitialized { get { return true; } }

    public bool? IsStringsPreserved
    {
        get { return null; }
        set { throw ReadOnlyRange(); }
    }

    public bool IsWrapText
    {
        get { return false; }
        set { throw ReadOnlyRange(); }
    }

    public int LastColumn
    {
        get { return m_lastColumn; }
        set { m_lastColumn = value; }
    }

    public int LastRow
    {
        get { return m_lastRow; }
        set { m_lastRow = value; }
    }

    public IXLSRange MergeArea
    {
        get { return null; }
    }

    public string NumberFormat
    {
        get { throw ReadOnlyRange(); }
        set { throw ReadOnlyRange(); }
    }

    public string NumberText
    {
        get { return string.Empty; }
    }

    public double NumberValue
    {
        get { return double.NaN; }
        set { throw ReadOnlyRange(); }
    }

    // The sheet-qualified addresses name the book by its number among the linked files, as the workbook names an
    // external sheet when it saves (XlsWorkbook.BuildExternSheetName): [n]Sheet!A1:B2 (ECMA-376 Part 1, 18.17.2).
    public string RangeAddress
    {
        get { return ExternalSheetPrefix + RangeAddressLocal; }
    }

    public string RangeAddressLocal
    {
        get { return CellKeyHelper.GetAddressLocal(m_row, m_column, m_lastRow, m_lastColumn); }
    }

    public string RangeGlobalAddress
    {
        get { return RangeAddress; }
    }

    public string RangeR1C1Address
    {
        get { return ExternalSheetPrefix + RangeR1C1AddressLocal; }
    }

    public string RangeR1C1AddressLocal
    {
        get
        {
            string address = RelativeRefPtg.RowPrefix + m_row + RelativeRefPtg.ColumnPrefix + m_column;
            if (!IsSingleCell)
                address = address + ":" + RelativeRefPtg.RowPrefix + m_lastRow + RelativeRefPtg.ColumnPrefix + m_lastColumn;
            return address;
        }
    }

    private string ExternalSheetPrefix
    {
        get
        {
            XlsExternWorkbook book = m_sheet.Workbook;
            int number = book.Index + 1;
            XlsWorkbook parent = book.Workbook;
            if (parent != null)
            {
                for (int i = book.Index - 1; i >= 0; i--)
                {
                    XlsExternWorkbook other = parent.ExternWorkbooks[i];
                    if (other.IsInternalReference || string.IsNullOrEmpty(other.URL))
                        number--;
                }
            }
            string name = "[" + number + "]" + m_sheet.Name;
            bool plain = m_sheet.Name.Length > 0 && !char.IsDigit(m_sheet.Name[0]);
            foreach (char c in m_sheet.Name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
                {
                    plain = false;
                    break;
                }
            }
            if (!plain)
                name = "'" + name.Replace("'", "''") + "'";
            return name + "!";
        }
    }

    public IRichTextString RichText
    {
        get { return null; }
    }

    public int Row
    {
        get { return m_row; }
    }

    public int RowGroupLevel
    {
        get { return 0; }
    }

    public double RowHeight
    {
        get { throw ReadOnlyRange(); }
        set { throw ReadOnlyRange(); }
    }

    public IXLSRange[] Rows
    {
        get
        {
            IXLSRange[] rows = new IXLSRange[m_lastRow - m_row + 1];
            for (int i = 0; i < rows.Length; i++)
                rows[i] = new ExternalRange(m_sheet, m_row + i, m_column, m_row + i, m_lastColumn);
            return rows;
        }
    }

    public IStyle Style
    {
        get { throw ReadOnlyRange(); }
        set { throw ReadOnlyRange(); }
    }

    public string Text
    {
        get { return string.Empty; }
        set { throw ReadOnlyRange(); }
    }

    public TimeSpan TimeSpanValue
    {
        get { return TimeSpan.Zero; }
        set { throw ReadOnlyRange(); }
    }

    public string Value
    {
        get { return string.Empty; }
        set { throw ReadOnlyRange(); }
    }

    public object Value2
    {
        get { return null; }
        set { throw ReadOnlyRange(); }
    }

    public VerticalAlignType VerticalAlignment
    {
        get { throw ReadOnlyRange(); }
        set { throw ReadOnlyRange(); }
    }

    // An external sheet is not a sheet of this workbook.
    public IWorksheet Worksheet
    {
        get { return null; }
    }

    #endregion

    #region ICombinedRange

    public Rectangle[] GetRectangles()
    {
        return new Rectangle[] { Rectangle.FromLTRB(m_column - 1, m_row - 1, m_lastColumn - 1, m_lastRow - 1) };
    }

    public string WorksheetName
    {
        get { return m_sheet.Name; }
    }

    public string RangeGlobalAddress2007
    {
        get { return RangeGlobalAddress; }
    }

    public int CellsCount
    {
        get { return Count; }
    }

    // Another parent keeps the reference to the same external sheet.
    public IXLSRange Clone(object parent, Dictionary<string, string> rangeNames, XlsWorkbook book)
    {
        ExternalRange result = new ExternalRange(m_sheet, m_row, m_column, m_lastRow, m_lastColumn);
        result.IsNumReference = IsNumReference;
        result.IsStringReference = IsStringReference;
        result.IsMultiReference = IsMultiReference;
        return result;
    }

    #endregion
}
