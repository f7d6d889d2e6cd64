internal partial class EnumTextConverter2 {

    #region Methods
    /// <summary>
    /// Maps each PageOrientation member to a label by passing that member's own name as a string
    /// literal, together with the constant 4, to RecordTableEnumerator.b. Every case, including the
    /// fallback, uses the same constant, so only the literal differs between cases. No parser for
    /// PageOrientation sits in this part of the class, so this method only converts in one
    /// direction.
    /// </summary>
    internal static string ToLabel(PageOrientation value) {
        switch (value)
        {
            case PageOrientation.VariableRowHeight:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("VariableRowHeight", 4);
            case PageOrientation.Topzone:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Topzone", 4);
            case PageOrientation.ShowErrorMessages:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ShowErrorMessages", 4);
            case PageOrientation.PromptBoxOptions:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("PromptBoxOptions", 4);
            case PageOrientation.NeedPassword:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("NeedPassword", 4);
            case PageOrientation.HidePrompt:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("HidePrompt", 4);
            case PageOrientation.Tag:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Tag", 4);
            case PageOrientation.Result:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Result", 4);
            case PageOrientation.ScenariosAttrOffset:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ScenariosAttrOffset", 4);
            case PageOrientation.Scenarios:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Scenarios", 4);
            case PageOrientation.ScenarioRecordsOffset:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ScenarioRecordsOffset", 4);
            case PageOrientation.ConsolidationMethod:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ConsolidationMethod", 4);
            case PageOrientation.CloseButton:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("CloseButton", 4);
            case PageOrientation.Layout:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Layout", 4);
            case PageOrientation.Width:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Width", 4);
            case PageOrientation.Height:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Height", 4);
            case PageOrientation.Aspect:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Aspect", 4);
            case PageOrientation.Theme:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Theme", 4);
            case PageOrientation.SheetName:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("SheetName", 4);
            case PageOrientation.Version:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Version", 4);
            case PageOrientation.KeepAlive:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("KeepAlive", 4);
            case PageOrientation.MinRefreshableVersion:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("MinRefreshableVersion", 4);
            case PageOrientation.Name:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Name", 4);
            // Item23 through Item26 pass an empty literal instead of a member name. Their calls
            // are the same as the fallback at the end of the method, so they return whatever the
            // fallback returns.
            case PageOrientation.Item23:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case PageOrientation.Item24:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case PageOrientation.Item25:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case PageOrientation.Item26:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
        }
        // Reached by any value without a case above, such as an integer cast to PageOrientation
        // that names no member. The method returns this call's result and does not throw.
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
    }

    /// <summary>
    /// Turns text into an Alignment2 in two steps: a dictionary maps the text to an index from 0 to
    /// 7, and the switch maps that index to a member. A new name needs both a dictionary entry and
    /// a matching case, or it falls through to the default. For example, "BelowLocked" gives index
    /// 2 and so BelowLocked.
    /// </summary>
    internal static Alignment2 ParseValueType2(string text) {
        // The table is shared through LookupTables and built only on the first call that finds it
        // null. Later calls reuse it, so its contents are fixed after the first call.
        if (LookupTables.LookupTable180 == null)
        {
            // The capacity of 8 matches the number of entries. The dictionary uses the default
            // string comparer, so matching is ordinal and case-sensitive: "upper" is not found,
            // while "Upper" is.
            LookupTables.LookupTable180 = new System.Collections.Generic.Dictionary<string, int>(8) {
                {"Below", 0},
                {"BelowEditable", 1},
                {"BelowLocked", 2},
                {"BelowProtected", 3},
                {"Upper", 4},
                {"UpperEditable", 5},
                {"UpperLocked", 6},
                {"UpperProtected", 7}
            };
        }
        int index;
        // The null check must come first. Dictionary.TryGetValue throws ArgumentNullException on a
        // null key, and with this order null input goes straight to the default instead.
        if (text != null && LookupTables.LookupTable180.TryGetValue(text, out index))
        {
            // The case numbers must stay in step with the indexes in the table above. Each index
            // from 0 to 7 has exactly one case here.
            switch (index)
            {
                case 0:
                    return Alignment2.Below;
                case 1:
                    return Alignment2.BelowEditable;
                case 2:
                    return Alignment2.BelowLocked;
                case 3:
                    return Alignment2.BelowProtected;
                case 4:
                    return Alignment2.Upper;
                case 5:
                    return Alignment2.UpperEditable;
                case 6:
                    return Alignment2.UpperLocked;
                case 7:
                    return Alignment2.UpperProtected;
            }
        }
        // Null, unknown text and wrongly cased text all give Upper, so the caller cannot tell a
        // failed parse from a real "Upper". For example, "Middle" returns Upper.
        return Alignment2.Upper;
    }

    /// <summary>
    /// Reverse of ParseValueType2: each Alignment2 member passes the same literal the parser uses
    /// as its key, together with the constant 6, to RecordTableEnumerator.b. The result depends on
    /// b, which is not in view, so this code does not show whether parsing the label gives back the
    /// same member.
    /// </summary>
    internal static string ToLabel(Alignment2 value) {
        switch (value)
        {
            case Alignment2.Below:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Below", 6);
            case Alignment2.BelowEditable:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("BelowEditable", 6);
            case Alignment2.BelowLocked:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("BelowLocked", 6);
            case Alignment2.BelowProtected:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("BelowProtected", 6);
            case Alignment2.Upper:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Upper", 6);
            case Alignment2.UpperEditable:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("UpperEditable", 6);
            case Alignment2.UpperLocked:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("UpperLocked", 6);
            case Alignment2.UpperProtected:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("UpperProtected", 6);
        }
        // Any value outside the eight members lands here and returns the result of b for an empty
        // literal. The method does not throw.
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
    }

    /// <summary>
    /// Same two-step lookup as ParseValueType2, but for FormulaToken4 with 15 names and indexes 0
    /// to 14. The keys are in ordinal order, so "Icon" and "Icons" are separate entries, and so are
    /// "Permission" and "Permissions". Matching is exact, so a name that is only a prefix or a near
    /// match is not found.
    /// </summary>
    internal static FormulaToken4 ParseColumnKind(string text) {
        if (LookupTables.LookupTable181 == null)
        {
            // Built once on the first call and kept in LookupTables. The capacity of 15 equals the
            // entry count.
            LookupTables.LookupTable181 = new System.Collections.Generic.Dictionary<string, int>(15) {
                {"Count", 0},
                {"DataFields", 1},
                {"DataProperty", 2},
                {"DocLocation", 3},
                {"EditableLock", 4},
                {"End", 5},
                {"Hyperlink", 6},
                {"Icon", 7},
                {"Icons", 8},
                {"LockedPosition", 9},
                {"Permission", 10},
                {"Permissions", 11},
                {"SKeyC", 12},
                {"SKeyN", 13},
                {"Start", 14}
            };
        }
        int index;
        // Null is filtered out before the dictionary lookup, for the same reason as in
        // ParseValueType2. A null or unmatched string goes to the SKeyC default below.
        if (text != null && LookupTables.LookupTable181.TryGetValue(text, out index))
        {
            switch (index)
            {
                case 0:
                    return FormulaToken4.Count;
                case 1:
                    return FormulaToken4.DataFields;
                case 2:
                    return FormulaToken4.DataProperty;
                case 3:
                    return FormulaToken4.DocLocation;
                case 4:
                    return FormulaToken4.EditableLock;
                case 5:
                    return FormulaToken4.End;
                case 6:
                    return FormulaToken4.Hyperlink;
                case 7:
                    return FormulaToken4.Icon;
                case 8:
                    return FormulaToken4.Icons;
                case 9:
                    return FormulaToken4.LockedPosition;
                case 10:
                    return FormulaToken4.Permission;
                case 11:
                    return FormulaToken4.Permissions;
                case 12:
                    return FormulaToken4.SKeyC;
                case 13:
                    return FormulaToken4.SKeyN;
                case 14:
                    return FormulaToken4.Start;
            }
        }
        // The fallback here is SKeyC, not the first or last member, so a failed parse gives the
        // same result as a successful parse of "SKeyC". For example, "Stop" returns SKeyC.
        return FormulaToken4.SKeyC;
    }

    /// <summary>
    /// Pairs each FormulaToken4 member with a literal and the constant 16 for
    /// RecordTableEnumerator.b. Most literals repeat the member name used as the parser key.
    /// </summary>
    internal static string ToLabel(FormulaToken4 value) {
        switch (value)
        {
            case FormulaToken4.Count:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Count", 16);
            case FormulaToken4.DataFields:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("DataFields", 16);
            case FormulaToken4.DataProperty:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case FormulaToken4.DocLocation:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("DocLocation", 16);
            case FormulaToken4.EditableLock:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("EditableLock", 16);
            case FormulaToken4.End:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("End", 16);
            case FormulaToken4.Hyperlink:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Hyperlink", 16);
            case FormulaToken4.Icon:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Icon", 16);
            case FormulaToken4.Icons:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Icons", 16);
            case FormulaToken4.LockedPosition:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("LockedPosition", 16);
            case FormulaToken4.Permission:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Permission", 16);
            case FormulaToken4.Permissions:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Permissions", 16);
            case FormulaToken4.SKeyC:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("SKeyC", 16);
            case FormulaToken4.SKeyN:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("SKeyN", 16);
            case FormulaToken4.Start:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Start", 16);
        }
        // Values with no case, such as integers cast to FormulaToken4, fall through to this call
        // instead of throwing.
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
    }

    /// <summary>
    /// Parses text into DashKind through the same pattern: a dictionary of 12 names maps to indexes
    /// 0 to 11, and a switch maps each index to a member. Matching is ordinal and case-sensitive,
    /// so "id" is not found but "Id" is.
    /// </summary>
    internal static DashKind ParseSectionKind(string text) {
        if (LookupTables.LookupTable182 == null)
        {
            // The table is created on the first call that sees null and then reused. Entries added
            // here need a matching case in the switch below.
            LookupTables.LookupTable182 = new System.Collections.Generic.Dictionary<string, int>(12) {
                {"Algorithm", 0},
                {"FontId", 1},
                {"Id", 2},
                {"Ln", 3},
                {"Name", 4},
                {"QueryTable", 5},
                {"Ref", 6},
                {"ReldataType", 7},
                {"Select", 8},
                {"Sort", 9},
                {"Type", 10},
                {"UserName", 11}
            };
        }
        int index;
        // Null text skips the lookup and goes straight to the Ln default. For example, "Sort"
        // gives index 9 and so DashKind.Sort.
        if (text != null && LookupTables.LookupTable182.TryGetValue(text, out index))
        {
            switch (index)
            {
                case 0:
                    return DashKind.Algorithm;
                case 1:
                    return DashKind.FontId;
                case 2:
                    return DashKind.Id;
                case 3:
                    return DashKind.Ln;
                case 4:
                    return DashKind.Name;
                case 5:
                    return DashKind.QueryTable;
                case 6:
                    return DashKind.Ref;
                case 7:
                    return DashKind.ReldataType;
                case 8:
                    return DashKind.Select;
                case 9:
                    return DashKind.Sort;
                case 10:
                    return DashKind.Type;
                case 11:
                    return DashKind.UserName;
            }
        }
        // Ln is returned for null, unknown or wrongly cased text. Ln is also a real member, so
        // callers cannot use this return value to detect a failed parse.
        return DashKind.Ln;
    }

    /// <summary>
    /// Maps each DashKind member to the result of RecordTableEnumerator.b called with the member's
    /// name and the constant 19. The twelve literals match the parser's keys one for one.
    /// </summary>
    internal static string ToLabel(DashKind value) {
        switch (value)
        {
            case DashKind.Algorithm:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Algorithm", 19);
            case DashKind.FontId:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("FontId", 19);
            case DashKind.Id:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Id", 19);
            case DashKind.Ln:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ln", 19);
            case DashKind.Name:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Name", 19);
            case DashKind.QueryTable:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QueryTable", 19);
            case DashKind.Ref:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ref", 19);
            case DashKind.ReldataType:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ReldataType", 19);
            case DashKind.Select:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Select", 19);
            case DashKind.Sort:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Sort", 19);
            case DashKind.Type:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Type", 19);
            case DashKind.UserName:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("UserName", 19);
        }
        // Fallback for values without a case. It uses the same constant 19 as the named cases,
        // with an empty literal.
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
    }
    #endregion
}
