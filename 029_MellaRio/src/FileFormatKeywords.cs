// Written from its caller: WorksheetWriter.WriteProperty writes a custom document property's
// name attribute (ECMA-376 Part 1, 22.3.2.2 property: fmtid, pid, name) under FileFormatKeywords.Name; a constant holder
// no folder holds (as ExcelElements beside it).
internal static class FileFormatKeywords
{
    internal const string Name = "name";
}
