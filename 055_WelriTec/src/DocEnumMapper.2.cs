internal partial class DocEnumMapper {
    private static readonly string[] CanonicalKeyNames = new string[] {
        "", "", "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "", "", "", "", ""
    };

    /// <summary>
    /// Entries pair with CanonicalKeyNames by index, and both arrays hold 36 entries, which matches
    /// the capacity given to the lookup when it is built.
    /// </summary>
    private static readonly string[] CanonicalKeyValues = new string[] {
        "v", "V", "F", "k", "r", "A", "5", "0", "W", "/", "z", "2",
        "%", " ", "R", "S", "I", "o", "6", "!", "y", "b", "d", "B",
        "a", "i", "t", "g", "7", "§", "n", "1", "3", "x", "L", "E"
    };

    /// <summary>
    /// Lookup from each name in CanonicalKeyNames, after passing through ColumnCollection.b, to its
    /// array position; it stays null until the first ToCanonicalKey call, which builds it, and is
    /// then reused.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> canonicalKeyIndexes;

    internal static string ToCanonicalKey(string name)
    {
        // The same key 12 is used both to build the lookup and to produce the returned value, so
        // the two steps stay consistent.
        int key = 12;
        string upperName = name.ToUpper();
        if (upperName != null) {
            if (canonicalKeyIndexes == null) {
                // Dictionary.Add throws ArgumentException if two names give the same result from
                // ColumnCollection.b, so the names must stay distinct after that step.
                System.Collections.Generic.Dictionary<string, int> indexes = new System.Collections.Generic.Dictionary<string, int>(36);
                for (int i = 0; i < CanonicalKeyNames.Length; i++) {
                    indexes.Add(WelriTec.Collections.ColumnCollection.b(CanonicalKeyNames[i], key), i);
                }
                canonicalKeyIndexes = indexes;
            }
            int index;
            // The upper-cased input is compared with the stored keys by the default string
            // comparer, which is exact and ordinal, so a stored key only matches if it is itself
            // upper case.
            if (canonicalKeyIndexes.TryGetValue(upperName, out index)) {
                return WelriTec.Collections.ColumnCollection.b(CanonicalKeyValues[index], key);
            }
        }
        // Any name without a match gets this fallback, produced from "9" with the same key.
        return WelriTec.Collections.ColumnCollection.b("9", key);
    }

    internal static WelriTec.Fields.Shape.ConnectionSiteType ParseConnectionSiteType(string name)
    {
        return (WelriTec.Fields.Shape.ConnectionSiteType)DictionaryHelper.GetValueOrDefault((System.Collections.IDictionary)ConnectionSiteTypesByName, (object)name, (object)WelriTec.ShapeVerticalAlignment.None);
    }

    internal static string GetConnectionSiteName(WelriTec.Fields.Shape.ConnectionSiteType siteType)
    {
        int key = 3;
        // Site types missing from ConnectionSiteNamesByType get a fallback produced from "0" with
        // key 3.
        return (string)DictionaryHelper.GetValueOrDefault((System.Collections.IDictionary)ConnectionSiteNamesByType, (object)siteType, (object)WelriTec.Collections.ColumnCollection.b("0", key));
    }

    internal static WelriTec.Fields.Shape.PathType ParsePathCommand2(char command)
    {
        // Matching is case-sensitive: 'Q' gives QuadraticBezier, but 'q', 'D' or any other
        // unlisted character gives Unknown.
        switch (command) {
            case 'A': return WelriTec.Fields.Shape.PathType.ArcTo;
            case 'B': return WelriTec.Fields.Shape.PathType.Arc;
            case 'C': return WelriTec.Fields.Shape.PathType.CurveTo;
            case 'F': return WelriTec.Fields.Shape.PathType.NoFill;
            case 'L': return WelriTec.Fields.Shape.PathType.LineTo;
            case 'M': return WelriTec.Fields.Shape.PathType.MoveTo;
            case 'N': return WelriTec.Fields.Shape.PathType.End;
            case 'Q': return WelriTec.Fields.Shape.PathType.QuadraticBezier;
            case 'S': return WelriTec.Fields.Shape.PathType.NoLine;
            case 'T': return WelriTec.Fields.Shape.PathType.AngleEllipseTo;
            case 'U': return WelriTec.Fields.Shape.PathType.AngleEllipse;
            case 'V': return WelriTec.Fields.Shape.PathType.ClockwiseArc;
            case 'W': return WelriTec.Fields.Shape.PathType.ClockwiseArcTo;
            case 'X': return WelriTec.Fields.Shape.PathType.EllipticalQuadrantX;
            case 'Y': return WelriTec.Fields.Shape.PathType.EllipticalQuadrantY;
            case 'Z': return WelriTec.Fields.Shape.PathType.Close;
            default: return WelriTec.Fields.Shape.PathType.Unknown;
        }
    }
}
