// Written from its callers: the workbook's two drawing groups (MS-XLS MsoDrawingGroup), each a
// ChunkSet. SheetDrawingGroup() is the group of the sheets' shapes (Worksheet2.Sorting, RecordReader, SpreadsheetWriter2, ImageRenderer.HasUnsupportedShape,
// CellStyleReader.ReadShapes), made on first use; FindSheetDrawingGroup() reads it without making it (SpreadsheetWriter2.prepareShapes). ris() is
// the group of the header/footer pictures (PageSetup2, RecordParser4.ReadContinueRecord), kind HeaderFooter as
// RecordParser4.ReadContinueRecord.ReadDrawingGroup tells them apart.
internal partial class WorkbookContext
{
    private ChunkSet sheetDrawingGroup;
    private ChunkSet headerFooterDrawingGroup;

    internal ChunkSet SheetDrawingGroup()
    {
        if (sheetDrawingGroup == null)
        {
            sheetDrawingGroup = new ChunkSet(this, NumberKind.None);
        }
        return sheetDrawingGroup;
    }

    internal ChunkSet FindSheetDrawingGroup()
    {
        return sheetDrawingGroup;
    }

    internal ChunkSet ris()
    {
        if (headerFooterDrawingGroup == null)
        {
            headerFooterDrawingGroup = new ChunkSet(this, NumberKind.HeaderFooter);
        }
        return headerFooterDrawingGroup;
    }
}
