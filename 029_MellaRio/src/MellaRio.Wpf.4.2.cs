using MellaRio;
using MellaRio.Collections;
using MellaRio.Core.Spreadsheet;

internal class RangeCellStyle : CellBaseStyle
{
    private XlsRange range;

    public RangeCellStyle(CellRange cellRange) : base(cellRange)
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
            return new BordersCollection(Borders);
        }
    }

    public ExcelFont CellFont
    {
        get
        {
            return new ExcelFont(Font);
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
