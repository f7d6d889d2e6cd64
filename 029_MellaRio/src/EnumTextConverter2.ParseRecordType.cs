// Written from its caller (ColorParser.ReadSection, the scene's light-rig reader): the text-to-kind parser
// of the light rig (PageOrientation) that EnumTextConverter2.ToLabel prints with ToLabel, in the form of its sibling
// ParseValueType2: the kinds' names as keys; a text not in the table gives FormatSet's default kind 25.
internal partial class EnumTextConverter2 {

    private static System.Collections.Generic.Dictionary<string, int> lightRigTable;

    internal static PageOrientation ParseRecordType(string text) {
        if (lightRigTable == null)
        {
            lightRigTable = new System.Collections.Generic.Dictionary<string, int>(27) {
                {"VariableRowHeight", 0},
                {"Topzone", 1},
                {"ShowErrorMessages", 2},
                {"PromptBoxOptions", 3},
                {"NeedPassword", 4},
                {"HidePrompt", 5},
                {"Tag", 6},
                {"Result", 7},
                {"ScenariosAttrOffset", 8},
                {"Scenarios", 9},
                {"ScenarioRecordsOffset", 10},
                {"ConsolidationMethod", 11},
                {"CloseButton", 12},
                {"Layout", 13},
                {"Width", 14},
                {"Height", 15},
                {"Aspect", 16},
                {"Theme", 17},
                {"SheetName", 18},
                {"Version", 19},
                {"KeepAlive", 20},
                {"MinRefreshableVersion", 21},
                {"Name", 22},
                {"Item23", 23},
                {"Item24", 24},
                {"Item25", 25},
                {"Item26", 26}
            };
        }
        int index;
        if (text != null && lightRigTable.TryGetValue(text, out index))
        {
            return (PageOrientation)index;
        }
        return PageOrientation.Item25;
    }
}
