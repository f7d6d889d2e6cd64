// Written from its callers: the names the sheet part readers of WorksheetXmlReader.ReadIgnoredErrors compare
// with (ECMA-376 Part 1, 18.3.1: ignoredErrors/ignoredError sqref, customProperties/customPr name r:id, drawing,
// legacyDrawing, legacyDrawingHF r:id), as the sheet writer WorksheetXmlWriter5 writes them where it holds them.
// Worksheet_repeating_range_tag is the sign a negative number starts with (ParseIntegerValue reads it as signed).
internal static class XMLTags
{
    public const string Worksheet_Ignored_Errors = WorksheetXmlWriter5.IgnoredErrors;
    public const string Worksheet_Ignored_Error = WorksheetXmlWriter5.IgnoredError;
    public const string Worksheet_Sqref = WorksheetXmlWriter5.SqrefAttr;
    public const string Worksheet_CustomProperties = WorksheetXmlWriter5.CustomProperties;
    public const string Worksheet_CustomProperty = WorksheetXmlWriter5.CustomPr;
    public const string Worksheet_Name = WorksheetXmlWriter5.eName;
    public const string Worksheet_ID = WorksheetXmlWriter5.eId;
    public const string Worksheet_NameSpace = WorksheetXmlWriter5.OfficeDocumentRelation;
    public const string Worksheet_repeating_range_tag = "-";
    public const string Worksheet_LegacyDrawingHF = "legacyDrawingHF";
    public const string Worksheet_Drawing = "drawing";
    public const string Worksheet_LegacyDrawing = "legacyDrawing";
}
