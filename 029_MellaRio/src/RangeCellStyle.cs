/*
 * Style for a cell range that keeps the range handed to either constructor and exposes the
 * inherited borders, font and workbook through wrapper properties; the border and font getters
 * build a new wrapper on each read.
 */
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core.Spreadsheet;

internal class RangeCellStyle : CellBaseStyle
{
    private XlsRange range;

    public RangeCellStyle(MellaRio.CellRange cellRange) : base(cellRange)
    {
        range = cellRange;
    }

    public RangeCellStyle(XlsRange cellRange, int index) : base(cellRange, index)
    {
        range = cellRange;
    }

    public BordersCollection CellBorders
    {
        get
        {
            // Two reads give two distinct wrapper objects, so comparing them by reference never
            // matches.
            return new BordersCollection(Borders);
        }
    }

    public XlsFontStyle CellFont
    {
        get
        {
            return new XlsFontStyle(Font);
        }
    }

    public MellaRio.Workbook ParentWorkbook
    {
        get
        {
            return Workbook.InnerWorkBook;
        }
    }
}
