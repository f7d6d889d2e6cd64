// Written from its callers (EnumTextConverter2.ToLabel ParseColumnKind/ToLabel, StyleContext, ChartItem.ResetShadow,
// RecordXmlWriter, MellaRio.cs SheetPropertiesAdapter.Style): the preset material of a 3-D shape (ECMA-376
// ST_PresetMaterialType, 15 kinds), which StyleContext (the shape's 3-D properties) holds. The other class of this name
// (FormulaToken4.cs, a copy of FormulaToken5) is out. Values are the ParseColumnKind table order (0-14), which is the
// ECMA-376 names' alphabetical order; RecordXmlWriter leaves 14 (warmMatte, the ECMA-376 default) unwritten, and that
// is the Default a new StyleContext and ChartItem.ResetShadow set.
internal enum FormulaToken4
{
    Count = 0,
    DataFields = 1,
    DataProperty = 2,
    DocLocation = 3,
    EditableLock = 4,
    End = 5,
    Hyperlink = 6,
    Icon = 7,
    Icons = 8,
    LockedPosition = 9,
    Permission = 10,
    Permissions = 11,
    SKeyC = 12,
    SKeyN = 13,
    Start = 14,
    // the value the writer leaves out as the default
    Default = 14
}
