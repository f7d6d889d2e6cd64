// Written from its callers: the pattern kind CellTokenMapper.FormatCacheKey names and parses (GetPatternKindName,
// ParsePatternKind2, GetPatternKindLabel, ParsePatternKindLabel). No file code and no cast numbers it: values in the callers'
// order. StyleSource2's line-dash AlignmentKind6 is ChartMarkerKind (its twin ElementRecord's preset dash); the other names of
// AlignmentKind6 in out files (ShapeFormat3.2, XmlSheetReader, SheetXmlWriter2.10, ShapeRenderer4.2 ...) mean other enums.
internal enum AlignmentKind6
{
    Communication,
    Industry,
    Education,
    Energy,
    Psychology,
    Medical,
    Full,
    Shopping
}
