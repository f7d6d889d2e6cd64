// Written from its callers (EnumTextConverter2.ToLabel ToLabel, FormatSet, MellaRio.cs SheetPropertiesAdapter):
// the light-rig kind of a 3-D scene (ECMA-376 ST_LightRigType, 27 kinds), the "display mode" FormatSet holds next to the
// rig direction (Alignment2) and RecordXmlWriter.WriteLightRig writes. Values are the ToLabel switch order, which the
// Item23..Item26 names carry and which is the ECMA-376 names' alphabetical order: FormatSet's default 25 is threePt.
// Automatic (MellaRio.cs) no number of theirs fixes: a fresh value. The page orientation is FlagKind (PageSetup2).
internal enum PageOrientation
{
    VariableRowHeight = 0,
    Topzone = 1,
    ShowErrorMessages = 2,
    PromptBoxOptions = 3,
    NeedPassword = 4,
    HidePrompt = 5,
    Tag = 6,
    Result = 7,
    ScenariosAttrOffset = 8,
    Scenarios = 9,
    ScenarioRecordsOffset = 10,
    ConsolidationMethod = 11,
    CloseButton = 12,
    Layout = 13,
    Width = 14,
    Height = 15,
    Aspect = 16,
    Theme = 17,
    SheetName = 18,
    Version = 19,
    KeepAlive = 20,
    MinRefreshableVersion = 21,
    Name = 22,
    Item23 = 23,
    Item24 = 24,
    Item25 = 25,
    Item26 = 26,
    // the callers' other name: fresh value after the existing ones
    Automatic = 27
}
