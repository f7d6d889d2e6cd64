// Written from its callers (for the cell, range, record and part writers): the names under which they
// reach the sheet's workbook and drawing shapes (SheetContext.cs). jso() and GetWorkbook() forward to jsn()
// (Workbook.GetWorkbook()): jso() is the one the range copy calls before acyi() where SheetDataWriter.11 calls
// Workbook.rdq().acyi() on that same workbook (rdq() is the workbook itself), and GetWorkbook() is what FontFormat,
// EncoderSelector and GradientFill take (a Workbook2).
internal partial class SheetContext
{
    internal Workbook2 jso() => jsn();

    internal Workbook2 GetWorkbook() => jsn();

    // The drawing shapes of the sheet: juv() the list made on first use (Shapes), juw() and GetStyles() the list or null
    // (PeekShapes()); the callers test juw()/GetStyles() for null before they go through juv(), as the chart's own
    // puc()/pud() and DrawingObjects()/DrawingList() pair do (another SheetContext partial).
    internal ShapeCollection juv() => Shapes;

    internal ShapeCollection juw() => PeekShapes();

    internal ShapeCollection GetStyles() => PeekShapes();
}
