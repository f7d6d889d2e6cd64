// Rest of WorkbookContext (src/WorkbookContext.cs), from its callers: the calcPr attributes the
// workbook part reader (WorksheetReader: calcId, fullCalcOnLoad) hands the sheet list, kept in the workbook options
// (GetSettings()) where the workbook part writer reads them back (CalcId(), IsFullCalcOnLoad()); the font of a rich-text
// run of the .xlsb reader; a new sheet by name for the .xlsb workbook reader.
internal partial class WorkbookContext
{
    internal void SetCalculationId(string value)
    {
        GetSettings().SetCalcId(value);
    }

    internal void SetFullCalculationOnLoad(bool value)
    {
        GetSettings().SetFullCalcOnLoad(value);
    }

    // The font with a FONT record index (FontInfo2.Index(); the list has no font 4, as AddFont numbers them and the .xls
    // run reader RecordReader steps an index above 4 back by one): BinaryCodec.ResolveEntries maps an .xlsb run's font
    // key to that index through RecordIndex.Pending (SheetRecordReader.BuildIndexTable) and copies the font to the run.
    internal FontInfo2 GetEntry(int index)
    {
        return (FontInfo2)fonts[index > 4 ? index - 1 : index];
    }

    // A new sheet with this name at the end of the list (rgm(name) adds it), as the .xlsb workbook reader makes one for
    // each BrtBundleSh record (SheetLoader) and the .xlsx reader does with AddSheet and SetName (WorksheetReader).
    internal Worksheet2 rgr(string name)
    {
        return rgm(rgm(name));
    }
}
