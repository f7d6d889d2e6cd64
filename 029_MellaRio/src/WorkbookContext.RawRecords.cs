// Rest of WorkbookContext (src/WorkbookContext.cs), from its callers: kept .xls records, the sheet list the readers clear and fill, other names of held members.
using System.Collections;

internal partial class WorkbookContext
{
    private WorkbookRawRecords rawRecords;

    // The .xls reader stores the records it keeps for the writer here; the store is made on the first one.
    internal WorkbookRawRecords RawRecords()
    {
        if (rawRecords == null)
            rawRecords = new WorkbookRawRecords();
        return rawRecords;
    }

    // The same store as the writer reads it: null when nothing was kept.
    internal WorkbookRawRecords RawExtension()
    {
        return rawRecords;
    }

    // The readers empty the sheet list before they read the sheets of a file (.xls, .xlsb bundled sheets, XML sheet
    // lists); WorksheetReader names it ClearSheets, as its twin SheetDataReader calls rhq().
    internal void rhq()
    {
        sheets.Clear();
    }

    internal void ClearSheets()
    {
        rhq();
    }

    // A new sheet at the end of the list (the callers pass the sheet count): its twin SheetDataReader makes it with
    // rgm(rgv()).
    internal Worksheet2 AddSheet(int index)
    {
        sheets.Insert(index, new Worksheet2(rdt, this));
        return sheets[index];
    }

    // The workbook code name (codeName, as the .xls reader sets it with SetCodeName) under the names the .xlsb
    // workbook-properties reader (rgc(name)) and writer (NameInfoPacket: GetName()) give it.
    internal void rgc(string name)
    {
        SetCodeName(name);
    }

    internal string GetName()
    {
        return CodeName();
    }

    // The number formats (FORMAT records, rhu()) and the highest format id read (rhm()/rfo(index)) as the XML styles
    // reader names them; GetNumberFormat finds the one with a format id (null when none has it).
    internal ArrayList NumberFormats()
    {
        return rhu();
    }

    internal int MaxNumberFormatId()
    {
        return rhm();
    }

    internal void SetMaxNumberFormatId(int id)
    {
        rfo(id);
    }

    internal DefinedNameRecord3 GetNumberFormat(int id)
    {
        for (int i = 0; i < rhu().Count; i++)
        {
            DefinedNameRecord3 record = (DefinedNameRecord3)rhu()[i];
            if (record.Index == id)
            {
                return record;
            }
        }
        return null;
    }

    // The vertical screen resolution (GetDpiY()) the row store turns a pixel height into points with.
    internal int ScreenDpi
    {
        get { return GetDpiY(); }
    }
}
