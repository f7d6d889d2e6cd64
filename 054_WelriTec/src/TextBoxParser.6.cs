internal partial class TextBoxParser : System.IDisposable
{
    /// <summary>
    /// Lowercases the name and finds its index in a shared table, then maps that index to the
    /// returned code through the switch. Names not in the table, and indexes outside 0 to 15, give
    /// 1. For example, a name stored at index 2 returns 128.
    /// </summary>
    private int GetCharacterSet(string A_0)
    {
        int index;

        A_0 = A_0.ToLower();
        if (A_0 == null)
            return 1;
        // The table is built on the first call, stored in the static LookupTables.ahrn and reused
        // after that. Dictionary.Add throws on a duplicate key, so each of the 16 keys must be
        // distinct.
        if (LookupTables.ahrn == null)
        {
            System.Collections.Generic.Dictionary<string, int> charsets = new System.Collections.Generic.Dictionary<string, int>(16);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 0);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 1);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 2);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 3);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 4);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 5);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 6);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 7);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 8);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 9);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 10);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 11);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 12);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 13);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 14);
            charsets.Add(WelriTec.BookmarkStart.b("", 11), 15);
            LookupTables.ahrn = charsets;
        }

        // The input was lowercased and the dictionary uses its default ordinal comparer, so only
        // lowercase keys can ever match.
        if (!LookupTables.ahrn.TryGetValue(A_0, out index))
            return 1;

        switch (index)
        {
            case 0:
                return 0;
            case 1:
                return 77;
            case 2:
                return 128;
            case 3:
                return 129;
            case 4:
                return 130;
            case 5:
                return 134;
            case 6:
                return 136;
            case 7:
                return 161;
            case 8:
                return 162;
            case 9:
                return 163;
            case 10:
                return 177;
            case 11:
                return 178;
            case 12:
                return 186;
            case 13:
                return 204;
            case 14:
                return 222;
            case 15:
                return 238;
            default:
                return 1;
        }
    }

    /// <summary>
    /// Reads three attributes from the current element. The first names the part to load, the
    /// second is passed to BinaryHelper2.lcl along with the loaded bytes when it is present, and
    /// the third, when present, is turned into a flag by IsKnownTableElement. The bytes, Switch.On,
    /// A_2 and that flag then go to A_1.jbk.
    /// </summary>
    private void ReadEmbeddedFont(System.Xml.XmlReader A_0, FontInfo A_1, Access A_2)
    {
        string a;

        string b;

        string c;

        bool d;

        byte[] e;

        a = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 3), namespaceUris[WelriTec.BookmarkStart.b("", 3)]);
        // partName is set only while a part is being read and is cleared after the load, guarded
        // by the same test on the first attribute.
        if (!string.IsNullOrEmpty(a))
            partName = WelriTec.BookmarkStart.b("", 3);

        b = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 3), namespaceUris[WelriTec.BookmarkStart.b("", 3)]);
        c = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 3), namespaceUris[WelriTec.BookmarkStart.b("", 3)]);
        if (!string.IsNullOrEmpty(c))
            d = IsKnownTableElement(c);
        else
            d = false;

        // This is null when the first attribute resolves to nothing, and that null is still passed
        // on.
        e = GetPartData(a);
        if (!string.IsNullOrEmpty(b))
            BinaryHelper2.lcl(e, b);
        A_1.jbk(e, Switch.On, A_2, d);

        if (!string.IsNullOrEmpty(a))
            partName = string.Empty;
    }

    /// <summary>
    /// Resolves the name through LookupValue with both flags false. It loads the resource only when
    /// the resolved name is non-empty and returns null otherwise.
    /// </summary>
    private byte[] GetPartData(string A_0)
    {
        string a = LookupValue(A_0, false, false);
        if (!string.IsNullOrEmpty(a))
        {
            return LoadResource(a);
        }

        return null;
    }

    /// <summary>
    /// Each pair of hex digits becomes one byte, written forward from A_2. The string length must
    /// be even, or Substring throws on the last digit. The array needs Length/2 free slots from
    /// A_2. For example, "0A1B" at offset 0 writes 0x0A and then 0x1B.
    /// </summary>
    private void HexToBytes(string A_0, byte[] A_1, int A_2)
    {
        for (int a = 0; a < A_0.Length; a += 2)
        {
            A_1[A_2++] = (byte)ParseHex(A_0.Substring(a, 2));
        }
    }

    private void HexToBytesReversed(string A_0, byte[] A_1, int A_2)
    {
        // Starts at the last slot the bytes will fill and walks backward, so "0A1B" at offset 0
        // gives bytes[0]=0x1B and bytes[1]=0x0A.
        A_2 = A_2 + A_0.Length / 2 - 1;
        for (int a = 0; a < A_0.Length; a += 2)
        {
            A_1[A_2--] = (byte)ParseHex(A_0.Substring(a, 2));
        }
    }

    private int ParseHex(string A_0)
    {
        // Uses the invariant culture with the HexNumber style, so no "0x" prefix is accepted. Two
        // digits give 0 to 255, which fits the byte casts used by the callers.
        return int.Parse(A_0, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
    }

    private Alignment4 ParseFontFamily(string A_0)
    {
        // The comparisons are exact and case-sensitive and are tried in order. Null and any
        // unmatched value give Auto.
        string a = A_0;
        if (a == null)
            return Alignment4.Auto;
        if (a == WelriTec.BookmarkStart.b("", 11))
            return Alignment4.Modern;
        if (a == WelriTec.BookmarkStart.b("", 11))
            return Alignment4.Script;
        if (a == WelriTec.BookmarkStart.b("", 11))
            return Alignment4.Roman;
        if (a == WelriTec.BookmarkStart.b("", 11))
            return Alignment4.Decorative;
        if (a == WelriTec.BookmarkStart.b("", 11))
            return Alignment4.Swiss;
        return Alignment4.Auto;
    }

    private WelriTec.Documents.FontPitch ParseFontPitch(string A_0)
    {
        // Null and any unmatched value give Default.
        string a = A_0;
        if (a == null)
            return WelriTec.Documents.FontPitch.Default;
        if (a == WelriTec.BookmarkStart.b("", 15))
            return WelriTec.Documents.FontPitch.Fixed;
        if (a == WelriTec.BookmarkStart.b("", 15))
            return WelriTec.Documents.FontPitch.Variable;
        return WelriTec.Documents.FontPitch.Default;
    }

    /// <summary>
    /// Does nothing without a reader or a current namespace. Otherwise it visits every attribute by
    /// index and registers the matching ones under currentNamespace. It leaves the reader on the
    /// last attribute rather than on the element.
    /// </summary>
    private void ReadNamespaceDeclarations(System.Xml.XmlReader A_0)
    {
        if (A_0 == null || string.IsNullOrEmpty(currentNamespace))
            return;

        for (int a = 0; a < A_0.AttributeCount; a++)
        {
            A_0.MoveToAttribute(a);
            if (A_0.Prefix == WelriTec.BookmarkStart.b("", 12) || A_0.LocalName == WelriTec.BookmarkStart.b("", 12))
            {
                document.DocxNameSpace.xjk(currentNamespace, A_0.LocalName, A_0.Value);
            }
        }
    }

    private void ReadDocumentBody(System.IO.Stream A_0)
    {
        System.Xml.XmlReader a;

        string b;

        bool c;

        bool d;

        string e;

        // Any node before the first element, such as a declaration, is skipped. A root with the
        // wrong name throws, with that name appended to the message.
        a = DocumentIoHelpers.CreateXmlReader(A_0);
        if (a == null)
        {
            throw new System.Exception(WelriTec.BookmarkStart.b("", 10));
        }

        while (a.NodeType != System.Xml.XmlNodeType.Element)
            a.Read();

        if (a.LocalName != WelriTec.BookmarkStart.b("", 10))
        {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 10) + a.LocalName);
        }

        // An empty root returns before EnterNamespace, so ExitNamespace is never needed on this
        // path.
        if (a.IsEmptyElement)
            return;

        EnterNamespace(a, WelriTec.BookmarkStart.b("", 10));
        isFirstParagraph = GetFirstParagraphFlag(a);
        b = a.LocalName;
        d = true;
        a.Read();
        SkipWhitespace(a);

        // The loop stops at the next node whose local name equals the root's, which is normally
        // the closing tag, or at the end of input.
        while (a.LocalName != b && !a.EOF)
        {
            c = false;
            if (a.NodeType != System.Xml.XmlNodeType.Element)
            {
                a.Read();
            }
            else
            {
                e = a.LocalName;
                if (e == WelriTec.BookmarkStart.b("", 10))
                {
                    ReadBackground(a);
                    // ReadBackground advances the reader itself, so c suppresses the extra Read
                    // below.
                    c = true;
                }
                else if (e == WelriTec.BookmarkStart.b("", 10))
                {
                    // d makes sure one section is added, just before the first element of this
                    // kind. If no such element appears, no section is added.
                    if (d)
                    {
                        document.AddSection();
                        d = false;
                    }

                    ReadElement(a, null);
                }

                if (!c)
                    a.Read();
            }

            SkipWhitespace(a);
        }

        // Pairs with EnterNamespace above.
        ExitNamespace();
    }

    private bool GetFirstParagraphFlag(System.Xml.XmlReader A_0)
    {
        string a;

        // Registers a namespace URI if none is mapped yet. This changes namespaceUris for later
        // lookups.
        if (!namespaceUris.ContainsKey(WelriTec.BookmarkStart.b("", 6)))
            namespaceUris.Add(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));

        a = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 6), namespaceUris[WelriTec.BookmarkStart.b("", 6)]);
        // A missing or empty attribute counts as true. Any other value is true unless it equals
        // the one compared string.
        if (string.IsNullOrEmpty(a))
            return true;

        return a != WelriTec.BookmarkStart.b("", 6);
    }
}
