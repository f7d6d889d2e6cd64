// Written from its callers: the 'name' table entries XlsWorkbookLoader reads from a font file
// (GetStringProperty / GetRequiredStringProperty index its name strings by name ID; its renderings FontRegistry and
// SpreadsheetStyleLoader do the same with GetName / GetStringByKey). Values: the name IDs of
// ISO/IEC 14496-22 (OpenType) 'name' table: 1 family, 2 subfamily, 4 full name, 6 PostScript name.
internal enum ExportFormat2
{
    FamilyName = 1,
    SubfamilyName = 2,
    FullName = 4,
    PostScriptName = 6
}
