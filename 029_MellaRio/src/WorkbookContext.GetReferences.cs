// Rest of WorkbookContext (src/WorkbookContext.cs), from its callers: held members under the names the sheet copier and the .xls writer give them, the reset before a read, the OLE size range.
internal partial class WorkbookContext
{
    // The reference table (EXTERNSHEET XTI entries, rgr()) as the sheet copier names it when it maps references to the
    // copied sheet.
    internal SheetReferenceTable GetReferences()
    {
        return rgr();
    }

    // The .xls and .xlsb readers call it before they read the workbook globals: the linked-book list, the own book's
    // index in it and the reference table are filled again from the file (SUPBOOK: rge(index), EXTERNSHEET in file order).
    internal void rge()
    {
        hyperlinks.Clear();
        internalBookIndex = -1;
        rgr().Clear();
    }

    // The range of the workbook shown in an embedding document (OLESIZE), as the .xlsb reader reads it (rfz) and the
    // .xls writer writes it out when set (boxed: null when the file had none).
    private object oleSize;

    internal void rfz(RangeBounds bounds)
    {
        oleSize = bounds;
    }

    internal object RangeBounds()
    {
        return oleSize;
    }

    // The default cell format (XF 15, rhx()) as the .xlsb and XML style readers set it from the file's Normal style;
    // the standard font is measured again from it.
    internal void rfz(CellFormat7 format)
    {
        rhv().SetRecordAt(15, format);
        rih();
    }

    // The header/footer pictures' drawing group (ris()) as the .xls writer reads it: null when none was made.
    internal ChunkSet Drawings()
    {
        return headerFooterDrawingGroup;
    }

    // The active and the first visible tab (rgt(), rhw()) as the .xls writer keeps the active tab within ten tabs of
    // the first shown before it writes the WINDOW1 record.
    internal int UpperIndex()
    {
        return rgt();
    }

    internal int LowerIndex()
    {
        return rhw();
    }

    internal void SetIndexOffset(int index)
    {
        SetFirstVisibleTab(index);
    }
}
