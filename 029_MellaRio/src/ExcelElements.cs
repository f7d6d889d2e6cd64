// Written from its callers (WorksheetWriter, RangeNameLookup): the names of the custom document properties part
// (ECMA-376 Part 1, 22.3: Properties, property, and the vt: value types of 22.4), a constant holder no folder holds.
// Columns and Row are the style-name keys RangeNameLookup compares with; their text is unknown, so "" like the
// emptied hidden strings around them.
internal static class ExcelElements
{
    internal const string DocumentProperties = "Properties";
    internal const string Property = "property";
    internal const string XsiSchema = WorksheetXmlWriter5.VariantTypesPrefix;
    internal const string ElementPrefix = WorksheetXmlWriter5.VariantTypesPrefix + ":";
    internal const string Double = "r8";
    internal const string Int = "i4";
    internal const string Boolean = "bool";
    internal const string DateTime = "filetime";
    internal const string String = "lpwstr";
    internal const string XmlDateFormat = "yyyy-MM-ddTHH:mm:ssZ";
    internal const string Columns = "";
    internal const string Row = "";
}
