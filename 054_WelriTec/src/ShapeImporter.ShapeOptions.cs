internal partial class ShapeImporter
{
    /// <summary>
    /// Walks every attribute of the reader's current element, maps its local name through a cached
    /// name-to-index table, and stores either the raw string value or the result of ReadShadowFlag
    /// under a numeric shape attribute key. Attributes with a null name or a name missing from the
    /// table are skipped, so only the thirteen listed names have any effect.
    /// </summary>
    private static void ApplyShapeOptions(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader)
    {
        int value;
        // Key 1980 is set to true before any attribute is read, so it stays true unless a "wsp"
        // attribute is present; case 6 writes the same key and overrides it with the parsed flag.
        shape.SetShapeAttribute(1980, true);
        while (reader.MoveToNextAttribute())
        {
            string text2;
            if ((text2 = reader.GetLocalName()) == null)
            {
                reader.SkipAttribute();
                continue;
            }
            // The table is built on the first call and kept in a shared static field, so later
            // calls reuse it. Lookups use the default string comparer, which is ordinal and
            // case-sensitive.
            if (LookupTables.ShapeOptionKeys == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(13);
                dictionary.Add("rId", 0);
                dictionary.Add("imgProps", 1);
                dictionary.Add("blipFill", 2);
                dictionary.Add("blip", 3);
                dictionary.Add("txBxContent", 4);
                dictionary.Add("usedWps", 5);
                dictionary.Add("wsp", 6);
                dictionary.Add("spPr", 7);
                dictionary.Add("prstGeom", 8);
                dictionary.Add("small", 9);
                dictionary.Add("fonts", 10);
                dictionary.Add("color", 11);
                dictionary.Add("vert", 12);
                LookupTables.ShapeOptionKeys = dictionary;
            }
            if (!LookupTables.ShapeOptionKeys.TryGetValue(text2, out value))
            {
                reader.SkipAttribute();
                continue;
            }
            // The cases for "imgProps", "txBxContent", "wsp" and "prstGeom" store a flag from
            // ReadShadowFlag. The other mapped names store the attribute's text unchanged.
            switch (value)
            {
            case 0:
                shape.SetShapeAttribute(1927, reader.GetValue());
                break;
            case 1:
                shape.SetShapeAttribute(1981, reader.ReadShadowFlag());
                break;
            // "blipFill" is matched but stores nothing; the loop then advances to the next
            // attribute without calling SkipAttribute.
            case 2:
                break;
            case 3:
                shape.SetShapeAttribute(1921, reader.GetValue());
                break;
            case 4:
                shape.SetShapeAttribute(1983, reader.ReadShadowFlag());
                break;
            case 5:
                shape.SetShapeAttribute(1922, reader.GetValue());
                break;
            case 6:
                shape.SetShapeAttribute(1980, reader.ReadShadowFlag());
                break;
            case 7:
                shape.SetShapeAttribute(1926, reader.GetValue());
                break;
            case 8:
                shape.SetShapeAttribute(1982, reader.ReadShadowFlag());
                break;
            case 9:
                shape.SetShapeAttribute(1928, reader.GetValue());
                break;
            case 10:
                shape.SetShapeAttribute(1923, reader.GetValue());
                break;
            case 11:
                shape.SetShapeAttribute(1924, reader.GetValue());
                break;
            case 12:
                shape.SetShapeAttribute(1925, reader.GetValue());
                break;
            default:
                reader.SkipAttribute();
                break;
            }
        }
    }

    /// <summary>
    /// Collects each angle-bracketed token and pairs consecutive tokens into points: tokens 0 and 1
    /// form point 0, tokens 2 and 3 form point 1, and so on. For example,
    /// "&lt;1&gt;&lt;2&gt;&lt;3&gt;&lt;4&gt;&lt;5&gt;" gives five tokens, 5 / 2 = 2 points built
    /// from tokens 0–3, and the fifth token is dropped.
    /// </summary>
    private static PathPoint2[] SplitPairs(string value)
    {
        // The lazy ".*?" makes "<a><b>" produce two matches instead of one spanning the whole
        // string. Each match's Value keeps its brackets and is passed that way to ParseOffset.
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("<.*?>");
        System.Text.RegularExpressions.MatchCollection matchCollection = regex.Matches(value);
        string[] array = new string[matchCollection.Count];
        for (int i = 0; i < matchCollection.Count; i++)
        {
            array[i] = matchCollection[i].Value;
        }
        // Integer division discards an unpaired trailing token.
        PathPoint2[] array2 = new PathPoint2[array.Length / 2];
        int num = 0;
        while (num < array2.Length)
        {
            array2[num] = new PathPoint2(SpecFormatter.ParseOffset(array[2 * num]), SpecFormatter.ParseOffset(array[2 * num + 1]));
            num++;
        }
        // Input with fewer than two tokens returns null rather than an empty array, so callers
        // must check for null.
        if (array2.Length != 0)
        {
            return array2;
        }
        return null;
    }

    /// <summary>
    /// Stores the number that MeasureConverter.ParseTrailingNumber extracts from the value. The
    /// int.MinValue result marks "no number", and in that case the attribute is left as it was.
    /// </summary>
    private static void SetIntProperty(WelriTec.Fields.Shape.ShapeBase shape, int key, string value)
    {
        int num = MeasureConverter.ParseTrailingNumber(value);
        if (num == int.MinValue)
        {
            return;
        }
        shape.SetShapeAttribute(key, num);
    }

    /// <summary>
    /// Splits the style string into name/value items and applies each one in order through
    /// ApplyShapeAttribute, so a repeated name ends with its last value. After the loop, key 4097
    /// is set to Inline unless some item had both name and value equal to "xmlns". Because it is
    /// written last, that default replaces any earlier value under the same key.
    /// </summary>
    private static void ApplyShapeEntries(WelriTec.Fields.Shape.ShapeBase shape, string style, DocumentContext context, DocumentReader reader, bool isTopLevel)
    {
        NameValue[] array = ParseItemList(style);
        bool flag = true;
        for (int i = 0; i < array.Length; i++)
        {
            string text = array[i].GetName();
            string text2 = array[i].GetValue();
            if (text == "xmlns" && text2 == "xmlns")
            {
                flag = false;
            }
            ApplyShapeAttribute(shape, text, text2, context, reader, isTopLevel);
        }
        if (flag)
        {
            shape.SetShapeAttribute(4097, WelriTec.Documents.TextWrappingStyle.Inline);
        }
    }

    /// <summary>
    /// Maps a style entry name to a case index through a cached 29-entry table and converts the
    /// value into a shape property or a numbered attribute. A null name or an unknown name returns
    /// without changes, and cases 0 and 21 accept their names but do nothing.
    /// </summary>
    private static void ApplyShapeAttribute(WelriTec.Fields.Shape.ShapeBase shape, string name, string value, DocumentContext context, DocumentReader reader, bool isTopLevel)
    {
        string text;
        int num;
        int zOrder;
        if ((text = name) == null)
        {
            return;
        }
        // Like the option table, this one is built on first use and reused for the life of the
        // process.
        if (LookupTables.ShapeAttributeKeys == null)
        {
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(29);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 0);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 1);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 2);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 3);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 4);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 5);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 6);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 7);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 8);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 9);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 10);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 11);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 12);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 13);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 14);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 15);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 16);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 17);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 18);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 19);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 20);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 21);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 22);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 23);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 24);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 25);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 26);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 27);
            dictionary.Add(WelriTec.BookmarkStart.DecodeString("", 15), 28);
            LookupTables.ShapeAttributeKeys = dictionary;
        }
        if (!LookupTables.ShapeAttributeKeys.TryGetValue(text, out num))
        {
            return;
        }
        switch (num)
        {
        case 0:
            return;
        case 1:
            // This name sets Top only for top-level shapes and is ignored otherwise, while case 2
            // sets Top in every case; cases 3 and 4 follow the same split for Left.
            if (isTopLevel)
            {
                shape.Top = ParseDoubleOrDefault(value, 0.0);
            }
            return;
        case 2:
            shape.Top = ParseDoubleOrDefault(value, 0.0);
            return;
        case 3:
            if (isTopLevel)
            {
                shape.Left = ParseDoubleOrDefault(value, 0.0);
            }
            return;
        case 4:
            shape.Left = ParseDoubleOrDefault(value, 0.0);
            return;
        case 5:
            // Width and height fall back to 50.25 when ParseDoubleOrDefault cannot read the value,
            // while the position cases fall back to 0.0.
            shape.SetWidth(ParseDoubleOrDefault(value, 50.25));
            return;
        case 6:
            shape.SetHeight(ParseDoubleOrDefault(value, 50.25));
            return;
        case 7:
            shape.SetShapeAttribute(4, ParseIntOrZero(value));
            return;
        case 8:
            shape.SetShapeAttribute(4096, ShapeEnumConverter.ParseFlipOrientation(value));
            return;
        case 9:
            SetFlagByMatch(shape, 958, WelriTec.BookmarkStart.DecodeString("", 15), WelriTec.BookmarkStart.DecodeString("", 15), value);
            return;
        case 10:
            // A negative z-order also sets key 954 and puts the shape behind text, and the
            // negative number is still stored as ZOrder. For example, "-5" gives key 954 true,
            // Behind wrapping and ZOrder -5. The shape is registered with the context each time
            // this entry is applied.
            zOrder = NumberParser.ParseInteger(value);
            if (zOrder < 0)
            {
                shape.SetShapeAttribute(954, true);
                shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
            }
            shape.ZOrder = zOrder;
            context.RegisterShape(shape);
            return;
        case 11:
            // Cases 11 through 15 hand the raw value to helper setters that do the parsing. Cases
            // 16 through 19 store horizontal and vertical alignment and relative position as
            // parsed enum values.
            SetBooleanAttribute(shape, 953, value);
            return;
        case 12:
            SetTextAttribute(shape, 900, value);
            return;
        case 13:
            SetTextAttribute(shape, 901, value);
            return;
        case 14:
            SetTextAttribute(shape, 902, value);
            return;
        case 15:
            SetTextAttribute(shape, 903, value);
            return;
        case 16:
            shape.SetShapeAttribute(911, EnumStringMaps.ShapeHorizontalAlignmentFromName(value));
            return;
        case 17:
            shape.SetShapeAttribute(912, EmptyMarker.ParseRelativeHorizontalPosition(value));
            return;
        case 18:
            shape.SetShapeAttribute(913, EnumStringMaps.ShapeVerticalAlignmentFromName(value));
            return;
        case 19:
            // The vertical relative position defaults to Paragraph when the value is not
            // recognised, while the horizontal case passes no default.
            shape.SetShapeAttribute(914, EmptyMarker.ParseRelativeVerticalPositionWithDefault(value, WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph));
            return;
        case 20:
            shape.SetShapeAttribute(133, ShapeEnumConverter.ParseTextBoxWrapMode(value));
            return;
        case 21:
            return;
        case 22:
            shape.SetShapeAttribute(135, ShapeEnumConverter.ParseTextBoxAnchor(value));
            return;
        case 23:
            // Cases 23 through 26 store the values parsed by NumberParser.ParseDistance under keys
            // 1984 through 1987. Cases 27 and 28 store relative width and height.
            shape.SetShapeAttribute(1986, NumberParser.ParseDistance(value));
            return;
        case 24:
            shape.SetShapeAttribute(1987, NumberParser.ParseDistance(value));
            return;
        case 25:
            shape.SetShapeAttribute(1984, NumberParser.ParseDistance(value));
            return;
        case 26:
            shape.SetShapeAttribute(1985, NumberParser.ParseDistance(value));
            return;
        case 27:
            shape.SetShapeAttribute(1988, EmptyMarker.ParseRelativeWidth(value));
            return;
        case 28:
            shape.SetShapeAttribute(1989, EmptyMarker.ParseRelativeHeight(value));
            return;
        default:
            return;
        }
    }

    /// <summary>
    /// Reads the attributes of the reader held by the context and stores at most two of them. One
    /// name stores Base64-decoded bytes under key 1792, and another stores under key 1855 a boolean
    /// telling whether its value equals a fixed string. All other names are ignored.
    /// </summary>
    private static void ApplyShapeData(WelriTec.Fields.Shape.ShapeBase shape, DocumentContext context)
    {
        DocumentReader reader = context.GetReader();
        while (reader.MoveToNextAttribute())
        {
            // The value is read before the name is checked, so it is fetched even for attributes
            // that are then ignored.
            string value = reader.GetValue();
            string text;
            if ((text = reader.GetLocalName()) == null)
            {
                continue;
            }
            if (text == WelriTec.BookmarkStart.DecodeString("", 15))
            {
                // Convert.FromBase64String throws a FormatException on text that is not valid
                // Base64, and here the exception is not caught, so it ends the loop and leaves the
                // method.
                shape.SetShapeAttribute(1792, System.Convert.FromBase64String(value));
            }
            else if (text == WelriTec.BookmarkStart.DecodeString("", 15))
            {
                shape.SetShapeAttribute(1855, (object)(value == WelriTec.BookmarkStart.DecodeString("", 15)));
            }
        }
    }
}
