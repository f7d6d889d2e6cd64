/*
 * Converts between a shape's line-dashing property and a DashSpec record, in both directions.
 * ShapeToDashSpec reads property 462 from the shape's ShapePr, picks an argument set for each
 * LineDashing value and hands it to CreateDashSpec, which fills the DashSpec through its setters.
 * ParseLineDashing goes the other way. It joins the DashSpec's dots, lengths and distance into one
 * key, passing each part through FormatOptional. It then looks that key up in the shared
 * LookupTables.LineDashingMap, which is built on first use, to get a LineDashing back. Solid is
 * the fallback whenever the input or the lookup gives nothing to match.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields.Shape;
using WelriTec.Collections;

internal partial class DocEnumMapper
{
    /// <summary>
    /// When the shape has no value for property 462, the new DashSpec created first is returned
    /// unchanged, so callers get an empty spec rather than null. A_1 is not interpreted here; it
    /// only goes into the spec's name through CreateDashSpec.
    /// </summary>
    internal static DashSpec ShapeToDashSpec(ShapeBase A_0, int A_1)
    {
        DashSpec _getStrokeCCElement = new DashSpec();
        if (A_0.ShapePr.HasValue(462))
        {
            var value = (LineDashing)A_0.ShapePr.GetValue(462);
            var dashStyle = value;
            // The cases differ mainly in which dots and length arguments are null. For example,
            // Dash passes null for Dots2 and Dots2Length, and Dot passes null only for
            // Dots1Length. DotGEL passes null for all three of Dots1Length, Dots2 and Dots2Length.
            switch (dashStyle)
            {
                case LineDashing.Dash:
                    _getStrokeCCElement = CreateDashSpec(ColumnCollection.b("", 7), A_1, ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), (string)null, (string)null, ColumnCollection.b("", 7));
                    break;
                case LineDashing.Dot:
                    _getStrokeCCElement = CreateDashSpec(ColumnCollection.b("", 7), A_1, ColumnCollection.b("", 7), ColumnCollection.b("", 7), null, ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7));
                    break;
                case LineDashing.DashDot:
                    _getStrokeCCElement = CreateDashSpec(ColumnCollection.b("", 7), A_1, ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7));
                    break;
                case LineDashing.DashDotDot:
                    _getStrokeCCElement = CreateDashSpec(ColumnCollection.b("", 7), A_1, ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7));
                    break;
                case LineDashing.DotGEL:
                    _getStrokeCCElement = CreateDashSpec(ColumnCollection.b("", 7), A_1, ColumnCollection.b("", 7), ColumnCollection.b("", 7), (string)null, (string)null, (string)null, ColumnCollection.b("", 7));
                    break;
                case LineDashing.DashGEL:
                    _getStrokeCCElement = CreateDashSpec(ColumnCollection.b("", 7), A_1, ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), (string)null, (string)null, ColumnCollection.b("", 7));
                    break;
                case LineDashing.LongDashGEL:
                    _getStrokeCCElement = CreateDashSpec(ColumnCollection.b("", 7), A_1, ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7));
                    break;
                case LineDashing.DashDotGEL:
                    _getStrokeCCElement = CreateDashSpec(ColumnCollection.b("", 7), A_1, ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7));
                    break;
                case LineDashing.LongDashDotGEL:
                    _getStrokeCCElement = CreateDashSpec(ColumnCollection.b("", 7), A_1, ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), (string)null, ColumnCollection.b("", 7));
                    break;
                case LineDashing.LongDashDotDotGEL:
                    _getStrokeCCElement = CreateDashSpec(ColumnCollection.b("", 7), A_1, ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7), ColumnCollection.b("", 7));
                    break;
                // Any value without its own case, Solid included, gets the same null pattern as
                // DotGEL.
                default:
                    _getStrokeCCElement = CreateDashSpec(ColumnCollection.b("", 7), A_1, ColumnCollection.b("", 7), ColumnCollection.b("", 7), (string)null, (string)null, (string)null, ColumnCollection.b("", 7));
                    break;
            }
        }
        return _getStrokeCCElement;
    }

    /// <summary>
    /// The arguments are positional: A_0 and A_1 are formatted together into the name. A_2 to A_7
    /// then go to style, dots1, dots1 length, dots2, dots2 length and distance, in that order. Null
    /// arguments are handed to the setters as they are.
    /// </summary>
    private static DashSpec CreateDashSpec(string A_0, int A_1, string A_2, string A_3, string A_4, string A_5, string A_6, string A_7)
    {
        DashSpec cCElement = new DashSpec();
        cCElement.SetName(string.Format(ColumnCollection.b("", 12), A_0, A_1));
        cCElement.SetStyle(A_2);
        cCElement.SetDots1(A_3);
        cCElement.SetDots1Length(A_4);
        cCElement.SetDots2(A_5);
        cCElement.SetDots2Length(A_6);
        cCElement.SetDistance(A_7);
        return cCElement;
    }

    /// <summary>
    /// Returns an empty string when StringHelper.IsNotNullOrEmpty reports false for A_0, so an
    /// absent part adds nothing to the key that ParseLineDashing composes; otherwise A_0 is wrapped
    /// by the format string.
    /// </summary>
    private static string FormatOptional(string A_0)
    {
        if (!StringHelper.IsNotNullOrEmpty(A_0))
        {
            return "";
        }
        return string.Format(ColumnCollection.b("", 6), A_0);
    }

    /// <summary>
    /// Returns Solid in several cases: when A_0 fails its checks against the string from
    /// ColumnCollection.b, when A_1 is null, or when the composed key has no entry in
    /// LineDashingMap.
    /// </summary>
    internal static LineDashing ParseLineDashing(string A_0, DashSpec A_1)
    {
        string cNname;
        if (A_0 == ColumnCollection.b("", 2))
        {
            return LineDashing.Solid;
        }
        if (!(A_0 == ColumnCollection.b("", 2)))
        {
            return LineDashing.Solid;
        }
        if (A_1 == null)
        {
            return LineDashing.Solid;
        }
        // The key takes the parts in the order Dots1Length, Dots1, Dots2Length, Dots2, Distance,
        // which differs from the setter order in CreateDashSpec. Trim applies only to the
        // formatted Distance, not to the whole key.
        cNname = string.Format(ColumnCollection.b("", 2), FormatOptional(A_1.GetDots1Length()), FormatOptional(A_1.GetDots1()), FormatOptional(A_1.GetDots2Length()), FormatOptional(A_1.GetDots2()), FormatOptional(A_1.GetDistance()).Trim());
        if (cNname == null)
        {
            return LineDashing.Solid;
        }
        // The table is built once and stored in the static LookupTables.LineDashingMap, so later
        // calls reuse it. Dictionary.Add throws ArgumentException if two keys are equal, so each
        // key string must be distinct.
        if (LookupTables.LineDashingMap == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
            dictionary.Add(ColumnCollection.b("", 2), 0);
            dictionary.Add(ColumnCollection.b("", 2), 1);
            dictionary.Add(ColumnCollection.b("", 2), 2);
            dictionary.Add(ColumnCollection.b("", 2), 3);
            dictionary.Add(ColumnCollection.b("", 2), 4);
            dictionary.Add(ColumnCollection.b("", 2), 5);
            dictionary.Add(ColumnCollection.b("", 2), 6);
            dictionary.Add(ColumnCollection.b("", 2), 7);
            dictionary.Add(ColumnCollection.b("", 2), 8);
            dictionary.Add(ColumnCollection.b("", 2), 9);
            dictionary.Add(ColumnCollection.b("", 2), 10);
            dictionary.Add(ColumnCollection.b("", 2), 11);
            dictionary.Add(ColumnCollection.b("", 2), 12);
            dictionary.Add(ColumnCollection.b("", 2), 13);
            dictionary.Add(ColumnCollection.b("", 2), 14);
            dictionary.Add(ColumnCollection.b("", 2), 15);
            LookupTables.LineDashingMap = dictionary;
        }
        int index;
        // A key not found in the table falls through to Solid at the end.
        if (LookupTables.LineDashingMap.TryGetValue(cNname, out index))
        {
            // Several indices share a result: index 5 or 6 gives Dash, and 0, 2, 7 and 8 all give
            // DashDotDot. An index outside 0 to 15 matches no case and also ends at Solid.
            switch (index)
            {
                case 0:
                    return LineDashing.DashDotDot;
                case 1:
                    return LineDashing.LongDashGEL;
                case 2:
                    return LineDashing.DashDotDot;
                case 3:
                    return LineDashing.Dot;
                case 4:
                    return LineDashing.LongDashDotGEL;
                case 5:
                case 6:
                    return LineDashing.Dash;
                case 7:
                case 8:
                    return LineDashing.DashDotDot;
                case 9:
                case 10:
                    return LineDashing.Dot;
                case 11:
                case 12:
                    return LineDashing.Dash;
                case 13:
                    return LineDashing.Dot;
                case 14:
                case 15:
                    return LineDashing.Dash;
            }
        }
        return LineDashing.Solid;
    }
}
