internal partial class RtfReader : System.IDisposable
{
    /// <summary>
    /// Applies one shape property, given as a keyword and its text value, to the shape being built.
    /// The keyword is looked up in a cached table that maps keyword text to an index from 0 to 91,
    /// and a switch on that index converts the value and stores it. Most cases write to
    /// currentShape. Cases 50, 51, 54 and 55 write reader fields instead. int.Parse, uint.Parse,
    /// long.Parse and double.Parse use the current culture, so malformed or out-of-range numeric
    /// text throws FormatException or OverflowException from this method.
    /// </summary>
    private void ApplyShapeAttribute(string keyword, string value)
    {
        string key = keyword;
        // A null keyword returns before the table is used, because Dictionary.TryGetValue throws
        // ArgumentNullException for a null key.
        if (key == null)
        {
            return;
        }

        // The table is built only on the first call, when the static field is still null, and
        // later calls reuse it. The capacity of 92 matches the 92 entries, indexes 0 through 91,
        // that the switch below handles.
        if (KeywordTables.TokenTable168 == null)
        {
            var dictionary =
                new System.Collections.Generic.Dictionary<string, int>(92)
                {
                    {WelriTec.BookmarkStart.b("", 1), 0},
                    {WelriTec.BookmarkStart.b("", 1), 1},
                    {WelriTec.BookmarkStart.b("", 1), 2},
                    {WelriTec.BookmarkStart.b("", 1), 3},
                    {WelriTec.BookmarkStart.b("", 1), 4},
                    {WelriTec.BookmarkStart.b("", 1), 5},
                    {WelriTec.BookmarkStart.b("", 1), 6},
                    {WelriTec.BookmarkStart.b("", 1), 7},
                    {WelriTec.BookmarkStart.b("", 1), 8},
                    {WelriTec.BookmarkStart.b("", 1), 9},
                    {WelriTec.BookmarkStart.b("", 1), 10},
                    {WelriTec.BookmarkStart.b("", 1), 11},
                    {WelriTec.BookmarkStart.b("", 1), 12},
                    {WelriTec.BookmarkStart.b("", 1), 13},
                    {WelriTec.BookmarkStart.b("", 1), 14},
                    {WelriTec.BookmarkStart.b("", 1), 15},
                    {WelriTec.BookmarkStart.b("", 1), 16},
                    {WelriTec.BookmarkStart.b("", 1), 17},
                    {WelriTec.BookmarkStart.b("", 1), 18},
                    {WelriTec.BookmarkStart.b("", 1), 19},
                    {WelriTec.BookmarkStart.b("", 1), 20},
                    {WelriTec.BookmarkStart.b("", 1), 21},
                    {WelriTec.BookmarkStart.b("", 1), 22},
                    {WelriTec.BookmarkStart.b("", 1), 23},
                    {WelriTec.BookmarkStart.b("", 1), 24},
                    {WelriTec.BookmarkStart.b("", 1), 25},
                    {WelriTec.BookmarkStart.b("", 1), 26},
                    {WelriTec.BookmarkStart.b("", 1), 27},
                    {WelriTec.BookmarkStart.b("", 1), 28},
                    {WelriTec.BookmarkStart.b("", 1), 29},
                    {WelriTec.BookmarkStart.b("", 1), 30},
                    {WelriTec.BookmarkStart.b("", 1), 31},
                    {WelriTec.BookmarkStart.b("", 1), 32},
                    {WelriTec.BookmarkStart.b("", 1), 33},
                    {WelriTec.BookmarkStart.b("", 1), 34},
                    {WelriTec.BookmarkStart.b("", 1), 35},
                    {WelriTec.BookmarkStart.b("", 1), 36},
                    {WelriTec.BookmarkStart.b("", 1), 37},
                    {WelriTec.BookmarkStart.b("", 1), 38},
                    {WelriTec.BookmarkStart.b("", 1), 39},
                    {WelriTec.BookmarkStart.b("", 1), 40},
                    {WelriTec.BookmarkStart.b("", 1), 41},
                    {WelriTec.BookmarkStart.b("", 1), 42},
                    {WelriTec.BookmarkStart.b("", 1), 43},
                    {WelriTec.BookmarkStart.b("", 1), 44},
                    {WelriTec.BookmarkStart.b("", 1), 45},
                    {WelriTec.BookmarkStart.b("", 1), 46},
                    {WelriTec.BookmarkStart.b("", 1), 47},
                    {WelriTec.BookmarkStart.b("", 1), 48},
                    {WelriTec.BookmarkStart.b("", 1), 49},
                    {WelriTec.BookmarkStart.b("", 1), 50},
                    {WelriTec.BookmarkStart.b("", 1), 51},
                    {WelriTec.BookmarkStart.b("", 1), 52},
                    {WelriTec.BookmarkStart.b("", 1), 53},
                    {WelriTec.BookmarkStart.b("", 1), 54},
                    {WelriTec.BookmarkStart.b("", 1), 55},
                    {WelriTec.BookmarkStart.b("", 1), 56},
                    {WelriTec.BookmarkStart.b("", 1), 57},
                    {WelriTec.BookmarkStart.b("", 1), 58},
                    {WelriTec.BookmarkStart.b("", 1), 59},
                    {WelriTec.BookmarkStart.b("", 1), 60},
                    {WelriTec.BookmarkStart.b("", 1), 61},
                    {WelriTec.BookmarkStart.b("", 1), 62},
                    {WelriTec.BookmarkStart.b("", 1), 63},
                    {WelriTec.BookmarkStart.b("", 1), 64},
                    {WelriTec.BookmarkStart.b("", 1), 65},
                    {WelriTec.BookmarkStart.b("", 1), 66},
                    {WelriTec.BookmarkStart.b("", 1), 67},
                    {WelriTec.BookmarkStart.b("", 1), 68},
                    {WelriTec.BookmarkStart.b("", 1), 69},
                    {WelriTec.BookmarkStart.b("", 1), 70},
                    {WelriTec.BookmarkStart.b("", 1), 71},
                    {WelriTec.BookmarkStart.b("", 1), 72},
                    {WelriTec.BookmarkStart.b("", 1), 73},
                    {WelriTec.BookmarkStart.b("", 1), 74},
                    {WelriTec.BookmarkStart.b("", 1), 75},
                    {WelriTec.BookmarkStart.b("", 1), 76},
                    {WelriTec.BookmarkStart.b("", 1), 77},
                    {WelriTec.BookmarkStart.b("", 1), 78},
                    {WelriTec.BookmarkStart.b("", 1), 79},
                    {WelriTec.BookmarkStart.b("", 1), 80},
                    {WelriTec.BookmarkStart.b("", 1), 81},
                    {WelriTec.BookmarkStart.b("", 1), 82},
                    {WelriTec.BookmarkStart.b("", 1), 83},
                    {WelriTec.BookmarkStart.b("", 1), 84},
                    {WelriTec.BookmarkStart.b("", 1), 85},
                    {WelriTec.BookmarkStart.b("", 1), 86},
                    {WelriTec.BookmarkStart.b("", 1), 87},
                    {WelriTec.BookmarkStart.b("", 1), 88},
                    {WelriTec.BookmarkStart.b("", 1), 89},
                    {WelriTec.BookmarkStart.b("", 1), 90},
                    {WelriTec.BookmarkStart.b("", 1), 91}
                };
            // The field is assigned only after the collection initializer has finished, so it goes
            // straight from null to a fully populated table.
            KeywordTables.TokenTable168 = dictionary;
        }

        int index;
        // The dictionary has no custom comparer, so the lookup is exact and case-sensitive. A
        // keyword missing from the table is ignored silently, and the shape is left unchanged.
        if (!KeywordTables.TokenTable168.TryGetValue(key, out index))
        {
            return;
        }

        // Most cases write a single value and return. Some indexes share a target: 1 and 18 both
        // write key 129, 2 through 4 and 19 through 21 pair up the same way, 22 and 48 both set
        // CoordOriginX, and 81/82, 83/84 and 86/87 share one handler each. The integer passed
        // first to SetShapeAttribute selects which attribute receives the converted value.
        switch (index)
        {
            case 0:
                currentShape.SetShapeAttribute(136, int.Parse(value));
                return;
            case 1:
                currentShape.SetShapeAttribute(129, int.Parse(value));
                return;
            case 2:
                currentShape.SetShapeAttribute(130, int.Parse(value));
                return;
            case 3:
                currentShape.SetShapeAttribute(131, int.Parse(value));
                return;
            case 4:
                currentShape.SetShapeAttribute(132, int.Parse(value));
                return;
            case 5:
                // This flag is true for any value except the one comparison string. The comparison
                // is an ordinal, case-sensitive string inequality, so the value is never parsed as
                // a number here.
                currentShape.SetShapeAttribute(248, value != WelriTec.BookmarkStart.b("", 1));
                return;
            case 6:
                currentShape.SetShapeAttribute(381, value != WelriTec.BookmarkStart.b("", 1));
                return;
            case 7:
                // This case is skipped entirely, writing neither key 4097 nor key 954, when the
                // wrapping style is not 0, InFrontOfText or Behind and ShapePr.dwh(4097) returns
                // true. It therefore never overrides such a style once dwh reports key 4097.
                if ((int)currentShape.TextWrappingStyle != 0
                    && currentShape.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText
                    && currentShape.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
                    && currentShape.ShapePr.dwh(4097))
                {
                    return;
                }

                // The wrapping key is forced to Behind only when the flag is true. A false flag
                // leaves the current wrapping style as it is, while key 954 is still written on
                // the next line.
                if (value != WelriTec.BookmarkStart.b("", 1))
                {
                    currentShape.SetShapeAttribute(4097, WelriTec.Documents.TextWrappingStyle.Behind);
                }

                currentShape.SetShapeAttribute(954, value != WelriTec.BookmarkStart.b("", 1));
                return;
            case 8:
                currentShape.SetShapeAttribute(1343, value != WelriTec.BookmarkStart.b("", 1));
                return;
            case 9:
                currentShape.SetShapeAttribute(386, int.Parse(value));
                return;
            case 10:
                currentShape.SetShapeAttribute(240, value != WelriTec.BookmarkStart.b("", 1));
                return;
            case 11:
                currentShape.SetShapeAttribute(197, value);
                return;
            case 12:
                currentShape.SetShapeAttribute(195, int.Parse(value));
                return;
            case 13:
                currentShape.SetShapeAttribute(192, value);
                return;
            case 14:
                // Cases 14 to 17 assign shape properties directly rather than through
                // SetShapeAttribute, and the sprṨ helpers turn the keyword text into the
                // enumeration values.
                currentShape.HorizontalAlignment = sprṨ.ParseShapeHorizontalAlignment(value);
                return;
            case 15:
                currentShape.HorizontalOrigin = sprṨ.ParseHorizontalOrigin(value);
                return;
            case 16:
                currentShape.VerticalAlignment = sprṨ.ParseShapeVerticalAlignment(value);
                return;
            case 17:
                currentShape.VerticalOrigin = sprṨ.ParseVerticalOrigin(value);
                return;
            case 18:
                currentShape.SetShapeAttribute(129, int.Parse(value));
                return;
            case 19:
                currentShape.SetShapeAttribute(130, int.Parse(value));
                return;
            case 20:
                currentShape.SetShapeAttribute(131, int.Parse(value));
                return;
            case 21:
                currentShape.SetShapeAttribute(132, int.Parse(value));
                return;
            case 22:
                // The origin stored here is read back by cases 24 and 25. The origin keyword must
                // therefore arrive before the matching size keyword, or the subtraction uses
                // whatever origin the shape held at that time.
                currentShape.CoordOriginX = int.Parse(value);
                return;
            case 23:
                currentShape.CoordOriginY = int.Parse(value);
                return;
            case 24:
                // The stored value is relative to the origin. For example, with CoordOriginX at
                // 100, a value of 600 stores 500, and with no origin set yet the raw value minus
                // the earlier origin is stored.
                currentShape.SetShapeAttribute(4127, int.Parse(value) - currentShape.CoordOriginX);
                return;
            case 25:
                currentShape.SetShapeAttribute(4128, int.Parse(value) - currentShape.CoordOriginY);
                return;
            case 26:
                // The text is parsed by ParseVertexList into an array of coordinate pairs. Case 89
                // reuses the same parser for key 899.
                currentShape.SetShapeAttribute(325, ParseVertexList(value));
                return;
            case 27:
                // The text is parsed by ParseConnectors into an array of ConnectionSite values
                // that sprὩ.DecodeSegment produces from integers.
                currentShape.SetShapeAttribute(326, ParseConnectors(value));
                return;
            case 28:
                currentShape.SetShapeAttribute(507, value != WelriTec.BookmarkStart.b("", 1));
                return;
            case 29:
                currentShape.SetShapeAttribute(327, int.Parse(value));
                return;
            case 30:
                currentShape.SetShapeAttribute(328, int.Parse(value));
                return;
            case 31:
                currentShape.SetShapeAttribute(329, int.Parse(value));
                return;
            case 32:
                currentShape.SetShapeAttribute(330, int.Parse(value));
                return;
            case 33:
                currentShape.SetShapeAttribute(331, int.Parse(value));
                return;
            case 34:
                currentShape.SetShapeAttribute(332, int.Parse(value));
                return;
            case 35:
                currentShape.SetShapeAttribute(333, int.Parse(value));
                return;
            case 36:
                currentShape.SetShapeAttribute(334, int.Parse(value));
                return;
            case 37:
                currentShape.SetShapeAttribute(335, int.Parse(value));
                return;
            case 38:
                currentShape.SetShapeAttribute(336, int.Parse(value));
                return;
            case 39:
                // The arrow-type parser is used for both 464 and 465. Cases 43 to 46 likewise
                // share the width and length parsers across two keys each.
                currentShape.SetShapeAttribute(464, sprṨ.ParseArrowType(value));
                return;
            case 40:
                currentShape.SetShapeAttribute(465, sprṨ.ParseArrowType(value));
                return;
            case 41:
                currentShape.SetShapeAttribute(771, sprṨ.ParseConnectorType(value));
                return;
            case 42:
                currentShape.SetShapeAttribute(344, sprṨ.ParseConnectionSiteType(value));
                return;
            case 43:
                currentShape.SetShapeAttribute(466, sprṨ.ParseStrokeArrowWidth(value));
                return;
            case 44:
                currentShape.SetShapeAttribute(467, sprṨ.ParseStrokeArrowLength(value));
                return;
            case 45:
                currentShape.SetShapeAttribute(468, sprṨ.ParseStrokeArrowWidth(value));
                return;
            case 46:
                currentShape.SetShapeAttribute(469, sprṨ.ParseStrokeArrowLength(value));
                return;
            case 47:
                currentShape.SetShapeAttribute(459, int.Parse(value));
                return;
            case 48:
                // This duplicates case 22, so either of the two keywords sets the origin that case
                // 24 subtracts.
                currentShape.CoordOriginX = int.Parse(value);
                return;
            case 49:
                currentShape.CoordOriginY = int.Parse(value);
                return;
            case 50:
                // The child offsets are kept on the reader rather than on the shape, so they stay
                // in place across later calls until another keyword overwrites them.
                childOffsetX = int.Parse(value);
                return;
            case 51:
                childOffsetY = int.Parse(value);
                return;
            case 52:
                // This is integer division, which truncates toward zero. For example, 1000 with
                // NumLevel 3 gives 333, and -1000 gives -333.
                currentShape.Left = int.Parse(value) / shapeGroup.NumLevel;
                return;
            case 53:
                currentShape.Top = int.Parse(value) / shapeGroup.NumLevel;
                return;
            case 54:
                // These two values are parsed as doubles and held on the reader instead of being
                // applied to currentShape here.
                shapeLeft = double.Parse(value);
                return;
            case 55:
                heightValue = double.Parse(value);
                return;
            case 56:
                currentShape.SetShapeAttribute(135, sprṨ.ParseTextBoxAnchor(value));
                return;
            case 57:
                currentShape.LimoX = int.Parse(value);
                return;
            case 58:
                currentShape.LimoY = int.Parse(value);
                return;
            case 59:
                // Cases 59, 60 and 61 all parse with sprṨ.ParseBWMode and write the same BWMode
                // property, so whichever of them arrives last wins.
                currentShape.BWMode = sprṨ.ParseBWMode(value);
                return;
            case 60:
                currentShape.BWMode = sprṨ.ParseBWMode(value);
                return;
            case 61:
                currentShape.BWMode = sprṨ.ParseBWMode(value);
                return;
            case 62:
                currentShape.SetShapeAttribute(644, int.Parse(value));
                return;
            case 63:
                currentShape.SetShapeAttribute(645, int.Parse(value));
                return;
            case 64:
                currentShape.ExtrusionOn = value != WelriTec.BookmarkStart.b("", 1);
                return;
            case 65:
                currentShape.SetShapeAttribute(720, int.Parse(value));
                return;
            case 66:
                currentShape.Fill.FillType = sprṨ.ParseFillType(value);
                return;
            case 67:
                // This case ignores value. It passes the bytes of the reader's current picture
                // field to Fill.ᜀ, so the result depends on which picture the reader holds when
                // the keyword is seen.
                currentShape.Fill.ᜀ(picture.ImageBytes);
                return;
            case 68:
                // The color text must parse as an unsigned 32-bit integer, so negative text throws
                // OverflowException. The number is then converted by sprἄ.FromOfficeValue, and
                // case 75 converts key 448 the same way.
                currentShape.FillColor = sprἄ.FromOfficeValue(uint.Parse(value));
                return;
            case 69:
                currentShape.Fill.Color2 = sprἄ.FromOfficeValue(uint.Parse(value));
                return;
            case 70:
                // The parsed number is divided by 65536 to get the angle. For example, a value of
                // 5898240 stores 90.0, and 32768 stores 0.5.
                currentShape.Fill.Angle = double.Parse(value) / 65536d;
                return;
            case 71:
                currentShape.Fill.Focus = int.Parse(value);
                return;
            case 72:
                currentShape.Filled = value != WelriTec.BookmarkStart.b("", 1);
                return;
            case 73:
                currentShape.SetShapeAttribute(442, value != WelriTec.BookmarkStart.b("", 1));
                return;
            case 74:
                currentShape.SetShapeAttribute(503, value != WelriTec.BookmarkStart.b("", 1));
                return;
            case 75:
                currentShape.SetShapeAttribute(448, sprἄ.FromOfficeValue(uint.Parse(value)));
                return;
            case 76:
                currentShape.SetShapeAttribute(508, value != WelriTec.BookmarkStart.b("", 1));
                return;
            case 77:
                // long.Parse accepts z-order values beyond the int range, unlike the other integer
                // cases.
                currentShape.ZOrder = long.Parse(value);
                return;
            case 78:
                currentShape.AllowInCell = value != WelriTec.BookmarkStart.b("", 1);
                return;
            case 79:
                currentShape.AllowOverlap = value != WelriTec.BookmarkStart.b("", 1);
                return;
            case 80:
                currentShape.SetShapeAttribute(4155, int.Parse(value));
                return;
            case 81:
            case 82:
                // Unlike the string-comparison flags above, these flags parse the value as an
                // integer. Any non-zero number gives true, 0 gives false, and non-numeric text
                // throws.
                currentShape.SetShapeAttribute(824, int.Parse(value) != 0);
                return;
            case 83:
            case 84:
                currentShape.SetShapeAttribute(825, int.Parse(value) != 0);
                return;
            case 85:
                currentShape.SetShapeAttribute(945, int.Parse(value) != 0);
                return;
            case 86:
            case 87:
                // Cases 86 and 87 both write key 4 as a plain integer.
                currentShape.SetShapeAttribute(4, int.Parse(value));
                return;
            case 88:
                currentShape.SetShapeAttribute(896, value);
                return;
            case 89:
                currentShape.SetShapeAttribute(899, ParseVertexList(value));
                return;
            case 90:
                currentShape.SetShapeAttribute(190, int.Parse(value) != 0);
                return;
            case 91:
                currentShape.SetShapeAttribute(191, int.Parse(value) != 0);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// The text is split on ';' into an ignored first field, a declared point count and then one
    /// "x,y" item per point. The text must contain at least two fields, or parts[1] throws
    /// IndexOutOfRangeException. For example, "8;3;0,0;10,0;10,10" yields three pairs: (0,0),
    /// (10,0) and (10,10).
    /// </summary>
    private CoordinatePair[] ParseVertexList(string text)
    {
        string trimmed = text.Trim();
        string[] parts = trimmed.Split(new char[] { ';' });
        // The count is clamped to the number of items actually present, and negative counts are
        // raised to 0. A declared count of 5 with only three items reads three, and a negative
        // count returns an empty array.
        int count = System.Math.Max(0, System.Math.Min(int.Parse(parts[1]), parts.Length - 2));
        CoordinatePair[] points = new CoordinatePair[count];
        // The loop starts at 2 to skip the two header fields, and i - 2 maps each item back to its
        // zero-based slot in the result.
        for (int i = 2; i < count + 2; i++)
        {
            string item = parts[i];
            // The two removal passes run before the comma split, so the text they remove never
            // reaches int.Parse.
            item = item.Replace(WelriTec.BookmarkStart.b("", 5), string.Empty).Replace(WelriTec.BookmarkStart.b("", 5), string.Empty);
            // Only the first two comma-separated parts are read, so extra parts are ignored, and
            // an item without a comma throws IndexOutOfRangeException.
            string[] coordinates = item.Split(new char[] { ',' });
            points[i - 2] = new CoordinatePair(int.Parse(coordinates[0]), int.Parse(coordinates[1]));
        }

        return points;
    }

    /// <summary>
    /// The header layout and count clamping are the same as in ParseVertexList. Here each item is a
    /// single integer read by InvariantNumberParser.ᜆ rather than int.Parse, and is then passed to
    /// sprὩ.DecodeSegment. For example, "x;2;a;b;c" clamps to min(2, 3) = 2 and decodes only the
    /// first two items.
    /// </summary>
    private ConnectionSite[] ParseConnectors(string text)
    {
        string trimmed = text.Trim();
        string[] parts = trimmed.Split(new char[] { ';' });
        int count = System.Math.Max(0, System.Math.Min(InvariantNumberParser.ᜆ(parts[1]), parts.Length - 2));
        ConnectionSite[] sites = new ConnectionSite[count];
        // This loop runs from 0 and offsets by 2 when reading parts, which is the same mapping the
        // vertex loop gets by starting at 2 and subtracting 2.
        for (int i = 0; i < count; i++)
        {
            int segment = InvariantNumberParser.ᜆ(parts[2 + i]);
            sites[i] = sprὩ.DecodeSegment(segment);
        }

        return sites;
    }
}
