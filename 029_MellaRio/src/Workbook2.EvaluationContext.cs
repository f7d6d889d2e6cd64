// Written from its callers: the workbook under the name the style, record and part readers/writers give it
// (EvaluationContext; the callers are handed the Workbook2), with its members under the names they call.
global using EvaluationContext = global::Workbook2;

internal partial class Workbook2
{
    // The workbook the callers keep as Workbook2 (StyleRecordParser, SheetXmlWriter3.8, WorkbookSheetReader): itself.
    internal Workbook2 ahgx()
    {
        return this;
    }

    internal WorkbookOptions2 ahgo()
    {
        return Document();
    }

    internal void ahgp(System.Drawing.Color color, int index)
    {
        SetPaletteColor(color, index);
    }

    // The folder of the workbook's file, which the external-link paths are made relative to.
    internal string ahho()
    {
        return Directory;
    }
}
