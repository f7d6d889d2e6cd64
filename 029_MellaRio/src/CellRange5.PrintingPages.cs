// Written from its callers: the page layout builder (PageLayoutBuilder.cs) builds CellRange5 from a RangeBounds and from
// four bounds, as the left-out CellRange5.cs's constructors do (rows in firstColumn/lastColumn, columns in firstRow/lastRow,
// see the other CellRange5 partial), and filters its pages by ConverterSetting.PrintingPage (PrintingPageType).
internal partial struct CellRange5
{
    public CellRange5(RangeBounds bounds)
    {
        firstColumn = bounds.FirstX;
        firstRow = bounds.FirstY;
        lastColumn = bounds.LastX;
        lastRow = bounds.LastY;
    }

    public CellRange5(int startRow, int startCol, int endRow, int endCol)
    {
        firstColumn = startRow;
        firstRow = startCol;
        lastColumn = endRow;
        lastRow = endCol;
    }
}

namespace MellaRio.Core.Converter.Exporting.EMF
{
    // Which pages a conversion keeps (ConverterSetting.PrintingPage): 0 keeps every page, as the page layout builders
    // (PageLayoutBuilder.HasPageContent, its twin PageLayoutEngine.IsPageNeeded) read it.
    internal enum PrintingPageType
    {
        Default = 0,
        IgnoreBlank,
        IgnoreStyle
    }
}
