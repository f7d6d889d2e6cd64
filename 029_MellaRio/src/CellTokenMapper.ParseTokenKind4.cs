/*
 * Converts between several enum types and their string forms. Two parsers, ParseTokenKind4 and
 * ParseValueKind2, build a string-to-index dictionary on first use and cache it in a static field
 * on FunctionTable, then turn the index into an enum value through a switch. The other methods go
 * the other way, from an enum value to a string. They handle unknown input differently:
 * ParseTokenKind4, ParseSpecialToken and GetTokenText throw RecordException, ParseValueKind2 falls
 * back to wrfExternPath, GetTokenName and GetValueKindName return null, and GetFunctionName
 * returns a fixed string.
 */
using System.Collections.Generic;
internal partial class CellTokenMapper {
    /// <summary>
    /// A null input skips the lookup and reaches the throw at the end. A string found in the cached
    /// table yields an index, and the switch turns that index into a TokenKind3. A string missing
    /// from the table also throws.
    /// </summary>
    internal static TokenKind3 ParseTokenKind4(string A_0) {
        int index;
        if(A_0 != null) {
            // The table is built only when the field is still null, so every later call reuses the
            // cached instance. The indices 0 to 5 added here must stay aligned with the switch
            // cases below.
            if(FunctionTable.TokenKind4Map == null) {
                Dictionary<string, int> map = new Dictionary<string, int>(6);
                map.Add("", 0);
                map.Add("", 1);
                map.Add("", 2);
                map.Add("", 3);
                map.Add("", 4);
                map.Add("", 5);
                FunctionTable.TokenKind4Map = map;
            }
            if(FunctionTable.TokenKind4Map.TryGetValue(A_0, out index)) {
                switch(index) {
                case 0: return TokenKind3.RedPathMorph;
                // Indices 1 and 2 both produce TempFile, so two table entries parse to the same
                // kind.
                case 1: case 2: return TokenKind3.TempFile;
                case 3: return TokenKind3.InsZoom;
                case 4: return TokenKind3.Metadata;
                case 5: return TokenKind3.ExternBook;
                }
            }
        }
        throw new RecordException(ErrorCode.InvalidValue, "");
    }
    /// <summary>
    /// Returns true for exactly the three kinds that GetTokenText and ParseSpecialToken handle.
    /// Callers can test this first to avoid the exception in GetTokenText.
    /// </summary>
    internal static bool IsSpecialToken(TokenKind3 A_0) {
        if(A_0 == TokenKind3.CustomFilters || A_0 == TokenKind3.NameRemoved || A_0 == TokenKind3.SmartTags) return true; return false;
    }
    internal static string GetTokenText(TokenKind3 A_0) {
        switch(A_0) {
        case TokenKind3.CustomFilters: return "";
        case TokenKind3.NameRemoved: return "";
        case TokenKind3.SmartTags: return "";
        }
        // Any kind other than those three throws here rather than returning null.
        throw new RecordException(ErrorCode.InvalidValue, "");
    }
    /// <summary>
    /// The comparisons run in order and the first match wins. A null or unmatched input fails all
    /// three tests and throws.
    /// </summary>
    internal static TokenKind3 ParseSpecialToken(string A_0) {
        if(A_0 == "") return TokenKind3.NameRemoved;
        if(A_0 == "") return TokenKind3.CustomFilters;
        if(A_0 == "") return TokenKind3.SmartTags;
        throw new RecordException(ErrorCode.InvalidValue, "");
    }
    /// <summary>
    /// Sorts 28 kinds into four groups of seven, and each group returns one literal. Every other
    /// kind returns null, so callers must handle a null result.
    /// </summary>
    internal static string GetTokenName(TokenKind3 A_0) {
        switch(A_0) {
        case TokenKind3.Chinese: case TokenKind3.EasternEuro: case TokenKind3.GDX300All: case TokenKind3.GDX500All: case TokenKind3.ISO8859All: case TokenKind3.JohabLimited: case TokenKind3.KJK2202All: return "";
        case TokenKind3.KJK5734All: case TokenKind3.KOIUCP: case TokenKind3.MacArabic: case TokenKind3.MacCentralEuro: case TokenKind3.MacChineseTrad: case TokenKind3.MacCroatian: case TokenKind3.MacCyrillic: return "";
        case TokenKind3.MacDanish: case TokenKind3.MacFarsi: case TokenKind3.MacFinnish: case TokenKind3.MacGreek: case TokenKind3.MacHebrew: case TokenKind3.MacHindi: case TokenKind3.MacJapanese: return "";
        case TokenKind3.MacKorean: case TokenKind3.MacMalay: case TokenKind3.MacOutOfDate: case TokenKind3.MacPortugese: case TokenKind3.MacRoman: case TokenKind3.MacRomanian: case TokenKind3.MacSpanish: return "";
        }
        return null;
    }
    /// <summary>
    /// Returns a literal for six HorizontalAlignment3 values and null for any other value.
    /// </summary>
    internal static string GetValueKindName(HorizontalAlignment3 A_0) {
        switch(A_0) {
        case HorizontalAlignment3.wrfExternPath: return "";
        case HorizontalAlignment3.wrfTwoExtFile: return "";
        case HorizontalAlignment3.wrfDocPath: return "";
        case HorizontalAlignment3.wrfVolume: return "";
        case HorizontalAlignment3.wrfRelative: return "";
        case HorizontalAlignment3.wrfStartup: return "";
        }
        return null;
    }
    /// <summary>
    /// Unlike ParseTokenKind4, this never throws. A null input and a string absent from the table
    /// both fall back to wrfExternPath, which is also the result for index 0.
    /// </summary>
    internal static HorizontalAlignment3 ParseValueKind2(string A_0) {
        int index;
        if(A_0 == null) return HorizontalAlignment3.wrfExternPath;
        // Uses the same lazy build as ParseTokenKind4, but with its own FunctionTable field, so
        // the two tables never share entries.
        if(FunctionTable.ValueKind2Map == null) {
            Dictionary<string, int> map = new Dictionary<string, int>(6);
            map.Add("", 0);
            map.Add("", 1);
            map.Add("", 2);
            map.Add("", 3);
            map.Add("", 4);
            map.Add("", 5);
            FunctionTable.ValueKind2Map = map;
        }
        if(FunctionTable.ValueKind2Map.TryGetValue(A_0, out index)) {
            // After index 0, the indices run from wrfStartup to wrfTwoExtFile, the reverse of the
            // case order in GetValueKindName.
            switch(index) {
            case 0: return HorizontalAlignment3.wrfExternPath;
            case 1: return HorizontalAlignment3.wrfStartup;
            case 2: return HorizontalAlignment3.wrfRelative;
            case 3: return HorizontalAlignment3.wrfVolume;
            case 4: return HorizontalAlignment3.wrfDocPath;
            case 5: return HorizontalAlignment3.wrfTwoExtFile;
            }
        }
        return HorizontalAlignment3.wrfExternPath;
    }
    /// <summary>
    /// Maps 48 CommentText values, each to its own literal.
    /// </summary>
    internal static string GetFunctionName(CommentText A_0) {
        switch(A_0) {
        case CommentText.UV: return "";
        case CommentText.UVM: return "";
        case CommentText.UVR: return "";
        case CommentText.UVA: return "";
        case CommentText.UVB: return "";
        case CommentText.UVC: return "";
        case CommentText.UVD: return "";
        case CommentText.UVE: return "";
        case CommentText.UVF: return "";
        case CommentText.UVG: return "";
        case CommentText.UVH: return "";
        case CommentText.UVI: return "";
        case CommentText.UVJ: return "";
        case CommentText.UVK: return "";
        case CommentText.UVL: return "";
        case CommentText.UVN: return "";
        case CommentText.UVO: return "";
        case CommentText.UVP: return "";
        case CommentText.UVQ: return "";
        case CommentText.UVS: return "";
        case CommentText.UVT: return "";
        case CommentText.UVU: return "";
        case CommentText.UVW: return "";
        case CommentText.UVX: return "";
        case CommentText.UVY: return "";
        case CommentText.UVZ: return "";
        case CommentText.UWA: return "";
        case CommentText.UWB: return "";
        case CommentText.UWC: return "";
        case CommentText.UWD: return "";
        case CommentText.UWE: return "";
        case CommentText.UWF: return "";
        case CommentText.UWG: return "";
        case CommentText.UWH: return "";
        case CommentText.UWI: return "";
        case CommentText.UWJ: return "";
        case CommentText.UWK: return "";
        case CommentText.UWL: return "";
        case CommentText.UWM: return "";
        case CommentText.UWN: return "";
        case CommentText.UWO: return "";
        case CommentText.UWP: return "";
        case CommentText.UWQ: return "";
        case CommentText.UWR: return "";
        case CommentText.UWS: return "";
        case CommentText.UWT: return "";
        case CommentText.UWU: return "";
        case CommentText.UWV: return "";
        }
        // A value without a case still gets a string rather than null, unlike GetTokenName and
        // GetValueKindName.
        return "";
    }
}
