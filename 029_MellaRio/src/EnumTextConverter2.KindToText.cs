internal partial class EnumTextConverter2
{
    /// <summary>
    /// Each ZoomLevel2 member has its own branch, and every branch passes key 11. A value outside
    /// the named members, such as an int cast to the enum, takes the default branch and gets a
    /// string back instead of an exception.
    /// </summary>
    internal static string KindToText(ZoomLevel2 kind)
    {
        int key = 11;
        switch (kind)
        {
            case ZoomLevel2.Low:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case ZoomLevel2.Medium:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case ZoomLevel2.High:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
    }

    /// <summary>
    /// Returns null in two cases: when node is not an XmlElement, which includes a null node
    /// because the as-cast yields null, and when XmlHelper2.FindAttributeByLocalName finds nothing.
    /// A caller therefore cannot tell a missing attribute from a non-element node. An attribute
    /// that is present but empty returns its empty Value, not null.
    /// </summary>
    internal static string GetAttributeValue(System.Xml.XmlNode node, string name)
    {
        System.Xml.XmlElement element = node as System.Xml.XmlElement;
        if (element == null)
        {
            return null;
        }
        System.Xml.XmlAttribute attribute = XmlHelper2.FindAttributeByLocalName(element, name);
        if (attribute == null)
        {
            return null;
        }
        return attribute.Value;
    }

    /// <summary>
    /// Scans only the direct children of node, in document order, and returns the first element
    /// whose LocalName equals name. Text, comment and whitespace nodes are skipped. The ==
    /// comparison is ordinal and case-sensitive, and because only LocalName is compared, the prefix
    /// and namespace are ignored. Returns null when no child matches. node must not be null, since
    /// its ChildNodes are read first.
    /// </summary>
    internal static System.Xml.XmlElement FindChildElement(
    System.Xml.XmlNode node, string name)
    {
        System.Xml.XmlNodeList children = node.ChildNodes;
        for (int i = 0; i < children.Count; i++)
        {
            // The type check comes before the cast so that non-element nodes are passed over
            // instead of causing an InvalidCastException.
            if (!(children[i] is System.Xml.XmlElement))
            {
                continue;
            }
            System.Xml.XmlElement element = (System.Xml.XmlElement)children[i];
            if (element.LocalName == name)
            {
                return element;
            }
        }
        return null;
    }

    /// <summary>
    /// Keeps everything in path up to and including the last occurrence of the marker text returned
    /// for key 6, then appends name. If the marker is absent, the whole path is kept and name is
    /// simply appended. For example, if that text is X, path "aXbXc" with name "d" gives "aXbXd",
    /// and path "abc" with name "d" gives "abcd". path must not be null.
    /// </summary>
    internal static string AppendToParentPath(string path, string name)
    {
        int key = 6;
        // LastIndexOf with a string argument uses a culture-sensitive comparison, not an ordinal
        // one.
        int index = path.LastIndexOf(
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (index != -1)
        {
            path = path.Substring(0, index + 1);
        }
        return path + name;
    }

    /// <summary>
    /// Returns the next-to-last segment of value, using the marker text returned for key 7 as the
    /// divider. If that text is X, "aXbXc" is first cut to "aXb" and the second search finds X at
    /// index 1, so the result is "b". "aXb" is cut to "a", has no further marker and returns "a". A
    /// value with no marker at all comes back unchanged.
    /// </summary>
    internal static string StripLastSegment(string value)
    {
        int key = 7;
        int index = value.LastIndexOf(
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (index != -1)
        {
            // Drops the last marker and everything after it, so the second search below can only
            // find an earlier occurrence.
            value = value.Substring(0, index);
        }
        index = value.LastIndexOf(
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (index == -1)
        {
            return value;
        }
        // Reached only when a marker remains. A value of one character or less is returned as it
        // is instead of taking the text after the marker.
        if (value.Length <= 1)
        {
            return value;
        }
        value = value.Substring(index + 1);
        return value;
    }

    /// <summary>
    /// Encloses the text after the last marker between two more copies of the text returned for key
    /// 9. If each call yields X, "aXb" becomes "aX" + "X" + "b" + "X", giving "aXXbX". When there
    /// is no marker, the text is appended once, so "ab" becomes "abX".
    /// </summary>
    internal static string WrapLastSegment(string value)
    {
        int key = 9;
        int index = value.LastIndexOf(
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (index != -1)
        {
            // The prefix keeps the marker itself, so the added copy lands right after it and
            // before the old tail.
            string prefix = value.Substring(0, index + 1);
            string rest = value.Substring(index + 1);
            return prefix +
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + rest + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
        return value +
        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
    }

    /// <summary>
    /// Only the first and last characters are tested, and only space, line feed and carriage return
    /// count. " x" and "x\r" give true, "a b" gives false, and a leading tab gives false. Empty
    /// text gives false rather than true, and null text throws when its Length is read.
    /// </summary>
    internal static bool IsBlankLine(string text)
    {
        if (text.Length == 0)
        {
            return false;
        }
        char first = text[0];
        if (first == ' ' || first == '\n' || first == '\r')
        {
            return true;
        }
        char last = text[text.Length - 1];
        return last == ' ' || last == '\n' || last == '\r';
    }

    /// <summary>
    /// Maps each of the 35 members Index0 through Index34 to its own branch. Any other value, such
    /// as an int cast to the enum, takes the default branch and still gets a string instead of an
    /// exception. Every branch passes the same key 4.
    /// </summary>
    internal static string FunctionCodeToText(FontSizeIndex code)
    {
        int key = 4;
        switch (code)
        {
            case FontSizeIndex.Index0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index8:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index9:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index10:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index11:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index12:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index13:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index14:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index15:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index16:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index17:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index18:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index19:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index20:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index21:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index22:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index23:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index24:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index25:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index26:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index27:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index28:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index29:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index30:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index31:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index32:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index33:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case FontSizeIndex.Index34:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
    }

    /// <summary>
    /// Turns text into a FontSizeIndex through a lookup table that is built once and shared through
    /// LookupTables.LookupTable173. Null text, text not in the table and an unexpected table index
    /// all give Index22. Index22 has no table entry, so it is only ever the fallback result.
    /// </summary>
    internal static FontSizeIndex ParseFunctionCode(string text)
    {
        int index;
        int key = 13;
        if (text == null)
        {
            return FontSizeIndex.Index22;
        }
        // The table is built lazily on the first non-null call and reused afterwards. It is
        // assigned to the shared field only once all 34 entries are in.
        if (LookupTables.LookupTable173 == null)
        {
            // The 34 texts must all differ, because Dictionary.Add throws ArgumentException on a
            // duplicate key. Their values 0 to 33 are positions that the switch below turns into
            // enum members.
            System.Collections.Generic.Dictionary<string, int>
            table = new System.Collections.Generic.Dictionary<string, int>(34);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 8);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 9);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 10);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 11);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 12);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 13);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 14);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 15);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 16);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 17);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 18);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 19);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 20);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 21);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 22);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 23);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 24);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 25);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 26);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 27);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 28);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 29);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 30);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 31);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 32);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 33);
            LookupTables.LookupTable173 = table;
        }
        // The dictionary uses the default string comparer, so matching is exact and
        // case-sensitive. Any text that differs at all falls back to Index22.
        if (!LookupTables.LookupTable173.TryGetValue(text, out index))
        {
            return FontSizeIndex.Index22;
        }
        // The positions are not in enum order. 0 to 6 map to Index0 to Index6, 7 to 14 map to
        // Index10 to Index17, and 15 to 17 map to Index7 to Index9. 18 to 21 map to Index18 to
        // Index21, and 22 to 33 map to Index23 to Index34, skipping Index22. For example, position
        // 7 gives Index10 and position 15 gives Index7. Changing the order of the table entries
        // therefore changes which enum member each text yields.
        switch (index)
        {
            case 0:
                return FontSizeIndex.Index0;
            case 1:
                return FontSizeIndex.Index1;
            case 2:
                return FontSizeIndex.Index2;
            case 3:
                return FontSizeIndex.Index3;
            case 4:
                return FontSizeIndex.Index4;
            case 5:
                return FontSizeIndex.Index5;
            case 6:
                return FontSizeIndex.Index6;
            case 7:
                return FontSizeIndex.Index10;
            case 8:
                return FontSizeIndex.Index11;
            case 9:
                return FontSizeIndex.Index12;
            case 10:
                return FontSizeIndex.Index13;
            case 11:
                return FontSizeIndex.Index14;
            case 12:
                return FontSizeIndex.Index15;
            case 13:
                return FontSizeIndex.Index16;
            case 14:
                return FontSizeIndex.Index17;
            case 15:
                return FontSizeIndex.Index7;
            case 16:
                return FontSizeIndex.Index8;
            case 17:
                return FontSizeIndex.Index9;
            case 18:
                return FontSizeIndex.Index18;
            case 19:
                return FontSizeIndex.Index19;
            case 20:
                return FontSizeIndex.Index20;
            case 21:
                return FontSizeIndex.Index21;
            case 22:
                return FontSizeIndex.Index23;
            case 23:
                return FontSizeIndex.Index24;
            case 24:
                return FontSizeIndex.Index25;
            case 25:
                return FontSizeIndex.Index26;
            case 26:
                return FontSizeIndex.Index27;
            case 27:
                return FontSizeIndex.Index28;
            case 28:
                return FontSizeIndex.Index29;
            case 29:
                return FontSizeIndex.Index30;
            case 30:
                return FontSizeIndex.Index31;
            case 31:
                return FontSizeIndex.Index32;
            case 32:
                return FontSizeIndex.Index33;
            case 33:
                return FontSizeIndex.Index34;
            default:
                return FontSizeIndex.Index22;
        }
    }

    /// <summary>
    /// Gives each of the six TableStyleKind members its own branch, all passing key 3. Undefined
    /// values take the default branch rather than throwing.
    /// </summary>
    internal static string PatternToText(TableStyleKind kind)
    {
        int key = 3;
        switch (kind)
        {
            case TableStyleKind.None:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TableStyleKind.Light:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TableStyleKind.Medium:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TableStyleKind.Dark:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TableStyleKind.Custom:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case TableStyleKind.Other:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
    }

    /// <summary>
    /// Compares text against six strings in a fixed order using ordinal, case-sensitive equality
    /// and returns the kind tied to the first match. If two of the calls yield the same text, the
    /// earlier check wins. Null text and text matching none of them both map to None, so None
    /// cannot be told apart from unrecognised input.
    /// </summary>
    internal static TableStyleKind ParsePatternKind(string text)
    {
        int key = 0;
        if (text == null)
        {
            return TableStyleKind.None;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return TableStyleKind.None;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return TableStyleKind.Light;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return TableStyleKind.Medium;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return TableStyleKind.Dark;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return TableStyleKind.Custom;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return TableStyleKind.Other;
        }
        return TableStyleKind.None;
    }
}
