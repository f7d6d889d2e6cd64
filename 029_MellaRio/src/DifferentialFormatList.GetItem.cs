// Written from its callers (for WorkbookContext.rgy()/DifferentialFormats()): the workbook's differential
// formats (DXF), the list conditional formats (dxfId: WorksheetReader6.ReadRecordTree, RecordParser), pivot formats (SxDXF, record 244:
// WorkbookRecordParser -> SheetCursor.Locate, SheetRecordWriter.EmitAnnotation, SheetCursor.Next), table style elements
// (SheetRegion) and colour filters (CellStyle10) index; the .xlsx styles reader (WorksheetReader3.ReadDxfs) and the .xlsb
// styles reader (SheetRecordReader) append them in file order.
using System.Collections;

internal partial class DifferentialFormatList : CollectionBase
{
    private WorkbookContext workbook;

    internal DifferentialFormatList(WorkbookContext workbook)
    {
        this.workbook = workbook;
    }

    internal CellFormat7 this[int index]
    {
        get { return (CellFormat7)InnerList[index]; }
    }

    // The format at an index.
    internal CellFormat7 adrv(int index)
    {
        return this[index];
    }

    internal CellFormat7 GetItem(int index)
    {
        return this[index];
    }

    // The append of a read format: its place in the list is the index the file refers to it by.
    internal int adrv(CellFormat7 format)
    {
        InnerList.Add(format);
        return Count - 1;
    }

    internal int Add(CellFormat7 format)
    {
        return adrv(format);
    }

    // The index of an equal format (CellFormat7.Equals compares the style as MatchesStyle), else of a copy bound to this
    // workbook, added at the end (as CellFormatRecords.UpsertRecord adds a cell format).
    internal int adrw(CellFormat7 format)
    {
        int index = InnerList.IndexOf(format);
        if (index >= 0)
        {
            return index;
        }
        CellFormat7 added = new CellFormat7(workbook);
        added.CopyFrom(format);
        InnerList.Add(added);
        return Count - 1;
    }
}
