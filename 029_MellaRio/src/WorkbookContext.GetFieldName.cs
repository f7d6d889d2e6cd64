// Written from its callers: the workbook's number formats, the FORMAT records (DefinedNameRecord3, record 1054)
// the .xls readers add (RecordParser4, SheetRecordReader, SheetRecordReader3: rhu().Add, then rfo(index) when the index is
// above rhm()), the cell formats look up (CellFormat7.ParseRecord), and the pivot field readers name by index
// (WorkbookRecordParser, RecordParser2, SheetXmlReader.ReadSheetElement2: GetFieldName(ifmt), the format string of a number format index).
using System.Collections;

internal partial class WorkbookContext
{
    private ArrayList numberFormats;

    private int maxFormatIndex;

    internal ArrayList rhu()
    {
        if (numberFormats == null)
        {
            numberFormats = new ArrayList();
        }
        return numberFormats;
    }

    internal int rhm()
    {
        return maxFormatIndex;
    }

    internal void rfo(int index)
    {
        maxFormatIndex = index;
    }

    // The format string the FORMAT record of this index holds; null for an index no FORMAT record carries (the built-in
    // formats are not stored as records).
    internal string GetFieldName(int index)
    {
        for (int i = 0; i < rhu().Count; i++)
        {
            DefinedNameRecord3 record = (DefinedNameRecord3)rhu()[i];
            if (record.Index == index)
            {
                return record.Name();
            }
        }
        return null;
    }
}
