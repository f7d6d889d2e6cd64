// Written from its caller: SpreadsheetWriter2.prepareShapes keeps a copy of the sheets' drawing
// group (SheetDrawingGroup()) when there was one before the save (FindSheetDrawingGroup() != null); at the end of the save it puts that copy's blocks back,
// or, when there was none, drops the group the save made (rfo((ChunkSet) null)) so FindSheetDrawingGroup() reads null again as before.
internal partial class WorkbookContext
{
    internal void rfo(ChunkSet group)
    {
        sheetDrawingGroup = group;
    }
}
