// Written from its caller: the number format code of the cell, as ImageRenderer.BuildWrappedText (the sheet-to-image
// cell text pass, on the AutoFit/ToImage path) compares it with the general format before it turns a value too wide for
// fewer than five characters into '#' marks (CellRecordWriter4.5, the same pass out of the build, calls it sci() on Cell3).
// Held by neither class: it is the code GetFormatter picks the formatter from (Cell.ValueKind2): the cell format's own code when it
// has one, else the built-in code of its format index.
internal partial class Cell
{
    internal string NumberFormatCode()
    {
        CellFormat7 format = GetRecord2();
        if (format.Name() != null && format.Name() != "")
        {
            return format.Name();
        }
        string code = Worksheet().ParentBook().Options().Settings().GetFormat(format.OutlineLevel());
        if (code == null)
        {
            return "";
        }
        return code;
    }
}
