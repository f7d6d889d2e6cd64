// Written from its callers (for the drawing objects DrawingObject.cs/.SetHeightValue/.Handle2 and the drawing writer
// SheetXmlWriter6.WriteSheetData): the shape list's owner, workbook and sheet (ShapeCollection.cs) under the hashed names these callers
// give them, and the list operations of the same hashed names told apart by their arguments (as PropertySet2's axqi/axqh).
internal partial class ShapeCollection
{
    // The owner of the list: a chart (SheetContext) when the shapes sit in a chart; callers cast it so.
    internal object tro() => Parent;

    // The shapes sit in a chart (DrawingObject.SetHeightValue: chart-sheet placement in 1/4000 of the view).
    internal bool trq() => IsInChart;

    internal WorkbookContext trr() => Workbook;

    internal Worksheet2 trs() => Sheet;

    // Header/footer pictures (the list of a PageSetup2): their shapes carry no client anchor, so ModelSerializer does
    // not count one in a shape's size.
    internal bool tru() => IsInPageSetup;

    // The shape at a position (DrawingObject z-order, the writers' and readers' walks over the list).
    internal DrawingObject trj(int index) => this[index];

    // The list's part relations as held (null when none was made; PictureCache, ContentIndex test for it).
    internal System.Collections.ArrayList trj() => GetRelations();

    // A check box by cell, offset in cell and size (Shapes2.AddRegion, whose items are VisibilityController).
    internal VisibilityController trj(int row, int rowOffset, int column, int columnOffset, int height, int width) => AddCheckBox(row, rowOffset, column, columnOffset, height, width);

    // A new shape joins the list and gets the next free id unless it has one (the readers set ZOrder first; the
    // writers read ZOrder back after the call).
    internal void trq(DrawingObject shape) => Register(shape);

    // Moving a shape in the z-order (DrawingObject.cs): taken out of the list at its old position (and put back at the new
    // one by trk, whose overloads are not settled yet), without unregistering it.
    internal void trq(int index) => RemoveEntryAt(index);

    // A text box by cell, offset in cell and size (SheetXmlReader4, ItemCollection3).
    internal SheetRecord3 tro(int row, int rowOffset, int column, int columnOffset, int height, int width) => AddTextBox(row, rowOffset, column, columnOffset, height, width);
}
