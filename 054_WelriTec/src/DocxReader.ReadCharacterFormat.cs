internal partial class DocxReader : System.IDisposable
{
    /// <summary>
    /// Fills A_1 from the child elements of the character-properties element the reader is
    /// positioned on. It reads children until it reaches a node whose local name matches the
    /// starting element again, or the end of input. Each child is dispatched by name to a setter or
    /// a helper Read method, and unknown children are copied aside. ApplyFontStyle runs once after
    /// the loop, so it sees every property that was set. A self-closing element returns early and
    /// does not reach ApplyFontStyle.
    /// </summary>
    private void ReadCharacterFormat(System.Xml.XmlReader A_0, WelriTec.Formatting.CharacterFormat A_1)
    {
        string elementName;
        bool nodeConsumed;
        string fontSize, fontSizeBidi, colorValue, themeColor, themeTint, themeShade;
        System.Drawing.Color themeColorValue;
        float position, spacing;
        string styleId, scaleValue, effectValue, emphasisValue;
        System.Xml.XmlReader paragraphReader;
        string localName;
        int index;
        string deleteAuthor;
        System.DateTime deleteDate;
        string insertAuthor;
        System.DateTime insertDate;
        int scale;
        float kerning;
        System.IO.Stream nodeStream;
        WelriTec.Formatting.ParagraphFormat styleFormat;

        // The reader must already sit on the expected element, because the loop below uses that
        // element's name to detect where it ends.
        if (A_0.LocalName != WelriTec.BookmarkStart.b("", 104))
        {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 286));
        }
        // The null check comes after the reader check, so a misplaced reader reports the XML error
        // even when A_1 is also null.
        if (A_1 == null)
        {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 3));
        }
        // An empty element has no children and no separate end tag, so reading forward here would
        // run into sibling content.
        if (A_0.IsEmptyElement)
        {
            return;
        }
        // The name is captured before Read moves the reader. The loop then stops when the reader
        // comes back to a node with this name, which is normally the end tag.
        elementName = A_0.LocalName;
        A_0.Read();
        SkipWhitespace(A_0);
        while (A_0.LocalName != elementName && !A_0.EOF)
        {
            nodeConsumed = false;
            // Text, comments and end tags of children are stepped over one node at a time without
            // touching A_1.
            if (A_0.NodeType != System.Xml.XmlNodeType.Element)
            {
                A_0.Read();
                SkipWhitespace(A_0);
                continue;
            }
            localName = A_0.LocalName;
            // The name-to-case table is built on the first call and stored in LookupTables.ahsx.
            // Later calls, including those for other formats, reuse it. Each key string maps to
            // the case number used in the switch below.
            if (LookupTables.ahsx == null)
            {
                System.Collections.Generic.Dictionary<string, int> let = new System.Collections.Generic.Dictionary<string, int>(44);
                let.Add(WelriTec.BookmarkStart.b("", 104), 0);
                let.Add(WelriTec.BookmarkStart.b("", 288), 1);
                let.Add(WelriTec.BookmarkStart.b("", 248), 2);
                let.Add(WelriTec.BookmarkStart.b("", 136), 3);
                let.Add(WelriTec.BookmarkStart.b("", 48), 4);
                let.Add(WelriTec.BookmarkStart.b("", 232), 5);
                let.Add(WelriTec.BookmarkStart.b("", 156), 6);
                let.Add(WelriTec.BookmarkStart.b("", 26), 7);
                let.Add(WelriTec.BookmarkStart.b("", 202), 8);
                let.Add(WelriTec.BookmarkStart.b("", 214), 9);
                let.Add(WelriTec.BookmarkStart.b("", 213), 10);
                let.Add(WelriTec.BookmarkStart.b("", 18), 11);
                let.Add(WelriTec.BookmarkStart.b("", 239), 12);
                let.Add(WelriTec.BookmarkStart.b("", 240), 13);
                let.Add(WelriTec.BookmarkStart.b("", 294), 14);
                let.Add(WelriTec.BookmarkStart.b("", 29), 15);
                let.Add(WelriTec.BookmarkStart.b("", 211), 16);
                let.Add(WelriTec.BookmarkStart.b("", 216), 17);
                let.Add(WelriTec.BookmarkStart.b("", 129), 18);
                let.Add(WelriTec.BookmarkStart.b("", 64), 19);
                let.Add(WelriTec.BookmarkStart.b("", 219), 20);
                let.Add(WelriTec.BookmarkStart.b("", 272), 21);
                let.Add(WelriTec.BookmarkStart.b("", 14), 22);
                let.Add(WelriTec.BookmarkStart.b("", 226), 23);
                let.Add(WelriTec.BookmarkStart.b("", 158), 24);
                let.Add(WelriTec.BookmarkStart.b("", 189), 25);
                let.Add(WelriTec.BookmarkStart.b("", 275), 26);
                let.Add(WelriTec.BookmarkStart.b("", 222), 27);
                let.Add(WelriTec.BookmarkStart.b("", 16), 28);
                let.Add(WelriTec.BookmarkStart.b("", 102), 29);
                let.Add(WelriTec.BookmarkStart.b("", 101), 30);
                let.Add(WelriTec.BookmarkStart.b("", 299), 31);
                let.Add(WelriTec.BookmarkStart.b("", 35), 32);
                let.Add(WelriTec.BookmarkStart.b("", 30), 33);
                let.Add(WelriTec.BookmarkStart.b("", 18), 34);
                let.Add(WelriTec.BookmarkStart.b("", 299), 35);
                let.Add(WelriTec.BookmarkStart.b("", 224), 36);
                let.Add(WelriTec.BookmarkStart.b("", 88), 37);
                let.Add(WelriTec.BookmarkStart.b("", 179), 38);
                let.Add(WelriTec.BookmarkStart.b("", 283), 39);
                let.Add(WelriTec.BookmarkStart.b("", 104), 40);
                let.Add(WelriTec.BookmarkStart.b("", 168), 41);
                let.Add(WelriTec.BookmarkStart.b("", 18), 42);
                let.Add(WelriTec.BookmarkStart.b("", 63), 43);
                LookupTables.ahsx = let;
            }
            // A missing name or one absent from the table gives -1, which falls through to the
            // default branch.
            if (localName == null || !LookupTables.ahsx.TryGetValue(localName, out index))
            {
                index = -1;
            }
            switch (index)
            {
                // Cases that call a helper pass the reader and format on and let the helper read
                // the element's attributes or children.
                case 0:
                    ReadFonts(A_0, A_1);
                    break;
                case 1:
                    // The toggle result is stored on the property and also passed to
                    // ApplyFormatBase under a fixed numeric key. Case 9 does the same with a
                    // different key.
                    A_1.ComplexScript = ReadToggleValue(A_0);
                    ApplyFormatBase((WelriTec.Formatting.FormatBase)A_1, (short)268, A_1.ComplexScript);
                    break;
                case 2:
                    fontSize = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 3), namespaceUris[WelriTec.BookmarkStart.b("", 3)]);
                    if (fontSize != null)
                    {
                        // The attribute is parsed with the invariant culture and halved, so a
                        // stored 24 becomes a FontSize of 12 and 21 becomes 10.5. A missing
                        // attribute leaves FontSize unchanged.
                        A_1.FontSize = float.Parse(fontSize, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture) / 2;
                    }
                    break;
                case 3:
                    fontSizeBidi = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 240), namespaceUris[WelriTec.BookmarkStart.b("", 240)]);
                    if (fontSizeBidi != null)
                    {
                        // This uses the same halving as the plain size, so 28 becomes a
                        // FontSizeBidi of 14.
                        A_1.FontSizeBidi = float.Parse(fontSizeBidi, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture) / 2;
                    }
                    break;
                case 4:
                    ReadCharacterLocale(A_0, A_1);
                    break;
                case 5:
                    ReadUnderline(A_0, A_1);
                    break;
                case 6:
                    ReadSubSuperScript(A_0, A_1);
                    break;
                case 7:
                    colorValue = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 3), namespaceUris[WelriTec.BookmarkStart.b("", 3)]);
                    themeColor = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 3), namespaceUris[WelriTec.BookmarkStart.b("", 3)]);
                    themeTint = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 3), namespaceUris[WelriTec.BookmarkStart.b("", 3)]);
                    themeShade = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 3), namespaceUris[WelriTec.BookmarkStart.b("", 3)]);
                    // A theme color takes priority. Tint and shade are applied only when they are
                    // non-empty, and then the resolved theme color is used. If resolution yields
                    // Color.Empty, the plain color string is parsed instead.
                    if (!string.IsNullOrEmpty(themeColor))
                    {
                        A_1.TextThemeColor.ThemeColor = themeColor;
                        if (!string.IsNullOrEmpty(themeTint))
                        {
                            A_1.TextThemeColor.ThemeTint = themeTint;
                        }
                        if (!string.IsNullOrEmpty(themeShade))
                        {
                            A_1.TextThemeColor.ThemeShade = themeShade;
                        }
                        themeColorValue = A_1.TextThemeColor.ResolveColor();
                        A_1.SetTextColor(themeColorValue.IsEmpty ? ParseColor(colorValue) : themeColorValue);
                    }
                    else if (colorValue != null)
                    {
                        // One specific value also sets IsSetAsAutoColor, but it is still passed
                        // through ParseColor like any other value. When neither a theme color nor
                        // a plain color is present, the text color is left as it was.
                        if (colorValue == WelriTec.BookmarkStart.b("", 18))
                        {
                            A_1.IsSetAsAutoColor = true;
                        }
                        A_1.SetTextColor(ParseColor(colorValue));
                    }
                    break;
                case 8:
                    ReadHighlightColor(A_0, A_1);
                    break;
                case 9:
                    A_1.IsOutLine = ReadToggleValue(A_0);
                    ApplyFormatBase((WelriTec.Formatting.FormatBase)A_1, (short)90, A_1.IsOutLine);
                    break;
                case 10:
                    position = ReadHalfPointAttribute(A_0, WelriTec.BookmarkStart.b("", 3), namespaceUris[WelriTec.BookmarkStart.b("", 3)]);
                    // float.MaxValue comes back from the helper as a "no value" marker, so in that
                    // case Position keeps its earlier value. Spacing below uses the same rule.
                    if (position != float.MaxValue)
                    {
                        A_1.Position = position;
                    }
                    break;
                case 11:
                    spacing = ReadTwipsAttribute(A_0, WelriTec.BookmarkStart.b("", 256), namespaceUris[WelriTec.BookmarkStart.b("", 256)]);
                    if (spacing != float.MaxValue)
                    {
                        A_1.CharacterSpacing = spacing;
                    }
                    break;
                case 12:
                    styleId = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 14), namespaceUris[WelriTec.BookmarkStart.b("", 14)]);
                    // The style id is looked up in StyleNameIds, and the mapped name is assigned
                    // to CharStyleName. Ids that are not in the map leave CharStyleName unchanged.
                    if (StyleNameIds.ContainsKey(styleId))
                    {
                        A_1.CharStyleName = StyleNameIds[styleId];
                    }
                    break;
                case 13:
                    ReadTextBackground(A_0, A_1);
                    break;
                case 14:
                    // Border reading goes straight into the existing Border object of A_1 rather
                    // than replacing it.
                    ReadBorder(A_0, A_1.Border);
                    break;
                case 15:
                    ReadCharacterRevision(A_0, A_1);
                    break;
                case 16:
                    // These toggle cases all assign the ReadToggleValue result directly. Unlike
                    // cases 1 and 9, they make no ApplyFormatBase call.
                    A_1.Bold = ReadToggleValue(A_0);
                    break;
                case 17:
                    A_1.BoldBidi = ReadToggleValue(A_0);
                    break;
                case 18:
                    A_1.AllCaps = ReadToggleValue(A_0);
                    break;
                case 19:
                    A_1.DoubleStrike = ReadToggleValue(A_0);
                    break;
                case 20:
                    A_1.Hidden = ReadToggleValue(A_0);
                    break;
                case 21:
                    A_1.IsSmallCaps = ReadToggleValue(A_0);
                    break;
                case 22:
                    A_1.Engrave = ReadToggleValue(A_0);
                    break;
                case 23:
                    A_1.Emboss = ReadToggleValue(A_0);
                    break;
                case 24:
                    A_1.Italic = ReadToggleValue(A_0);
                    break;
                case 25:
                    A_1.ItalicBidi = ReadToggleValue(A_0);
                    break;
                case 26:
                    A_1.IsStrikeout = ReadToggleValue(A_0);
                    break;
                case 27:
                    A_1.IsShadow = ReadToggleValue(A_0);
                    break;
                case 28:
                    A_1.IsNoProof = ReadToggleValue(A_0);
                    break;
                case 29:
                    A_1.IsWebHidden = ReadToggleValue(A_0);
                    break;
                case 30:
                    A_1.SnapToGrid = ReadToggleValue(A_0);
                    break;
                case 31:
                    A_1.Bidi = ReadToggleValue(A_0);
                    break;
                case 32:
                    // The flag is set before the revision is built. Author and date come from the
                    // element's attributes, with the date string converted by ValueConverter.aden.
                    A_1.IsDeleteRevision = true;
                    deleteAuthor = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 196), namespaceUris[WelriTec.BookmarkStart.b("", 196)]);
                    deleteDate = ValueConverter.aden(A_0.GetAttribute(WelriTec.BookmarkStart.b("", 236), namespaceUris[WelriTec.BookmarkStart.b("", 236)]));
                    A_1.DeleteRevision = new EditRevision(WelriTec.Formatting.Revisions.EditRevisionType.Deletion, deleteAuthor, deleteDate);
                    break;
                case 33:
                    // This mirrors the deletion case with the insertion revision type, filling
                    // InsertRevision and IsInsertRevision instead.
                    A_1.IsInsertRevision = true;
                    insertAuthor = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 196), namespaceUris[WelriTec.BookmarkStart.b("", 196)]);
                    insertDate = ValueConverter.aden(A_0.GetAttribute(WelriTec.BookmarkStart.b("", 236), namespaceUris[WelriTec.BookmarkStart.b("", 236)]));
                    A_1.InsertRevision = new EditRevision(WelriTec.Formatting.Revisions.EditRevisionType.Insertion, insertAuthor, insertDate);
                    break;
                case 34:
                    // AllowContextualAlternates becomes whatever HasAttribute reports for the
                    // given namespace, so it is set to false when that check fails rather than
                    // left untouched.
                    A_1.AllowContextualAlternates = HasAttribute(A_0, namespaceUris[WelriTec.BookmarkStart.b("", 22)]);
                    break;
                case 35:
                    ReadLigatures(A_0, A_1);
                    break;
                case 36:
                    ReadNumberForm(A_0, A_1);
                    break;
                case 37:
                    ReadNumberSpacing(A_0, A_1);
                    break;
                case 38:
                    ReadStylisticSet(A_0, A_1);
                    break;
                case 39:
                    scaleValue = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 162), namespaceUris[WelriTec.BookmarkStart.b("", 162)]);
                    if (!string.IsNullOrEmpty(scaleValue))
                    {
                        // Every occurrence of one marker string is removed before parsing, and the
                        // integer is stored as a short. For example, a value of "150" plus the
                        // marker gives a TextScale of 150. An empty or missing attribute leaves
                        // TextScale unchanged.
                        scale = int.Parse(scaleValue.Replace(WelriTec.BookmarkStart.b("", 180), string.Empty), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                        A_1.TextScale = (short)scale;
                    }
                    break;
                case 40:
                    kerning = float.Parse(A_0.GetAttribute(WelriTec.BookmarkStart.b("", 284), namespaceUris[WelriTec.BookmarkStart.b("", 284)]));
                    // The parsed value is halved like the font sizes, so 32 gives a Kerning of 16.
                    A_1.Kerning = kerning / 2;
                    break;
                case 41:
                    effectValue = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 74), namespaceUris[WelriTec.BookmarkStart.b("", 74)]);
                    if (!string.IsNullOrEmpty(effectValue))
                    {
                        // Text effect and emphasis are only parsed when the attribute is
                        // non-empty. Otherwise the existing values remain.
                        A_1.TextEffect = ParseTextEffect(effectValue);
                    }
                    break;
                case 42:
                    emphasisValue = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 3), namespaceUris[WelriTec.BookmarkStart.b("", 3)]);
                    if (!string.IsNullOrEmpty(emphasisValue))
                    {
                        A_1.EmphasisVal = ParseEmphasisMark(emphasisValue);
                    }
                    break;
                case 43:
                    // The whole element is copied into a stream, which also moves the main reader
                    // past it. A separate reader is created over the copy and parsed as paragraph
                    // formatting. The target depends on the owner of A_1: for a paragraph style,
                    // the style's paragraph format from GetParagraphFormat; for a paragraph, its
                    // Format. For any other owner the copy is read but not applied.
                    nodeStream = CopyNodeToStream(A_0);
                    paragraphReader = DocumentIoHelpers.CreateXmlReader(nodeStream);
                    if (A_1.OwnerBase is WelriTec.Documents.ParagraphStyle)
                    {
                        styleFormat = GetParagraphFormat(A_1.OwnerBase as WelriTec.Documents.Style);
                        ReadParagraphFormat(paragraphReader, styleFormat);
                    }
                    else if (A_1.OwnerBase is WelriTec.Documents.Paragraph)
                    {
                        ReadParagraphFormat(paragraphReader, (A_1.OwnerBase as WelriTec.Documents.Paragraph).Format);
                    }
                    // The copy has already advanced the main reader, so skipping the extra Read
                    // avoids stepping over the next sibling.
                    nodeConsumed = true;
                    break;
                default:
                    // Unrecognised elements with a non-empty name are kept as copied streams in
                    // XmlProps2010 instead of being dropped. Elements with the name tested at the
                    // top of the method are excluded.
                    if (A_0.LocalName != string.Empty && A_0.LocalName != WelriTec.BookmarkStart.b("", 104))
                    {
                        A_1.XmlProps2010.Add(CopyNodeToStream(A_0));
                        nodeConsumed = true;
                    }
                    break;
            }
            // Only branches that did not copy the node move the reader forward here. Helper
            // methods leave the reader wherever they stopped, and this Read advances it one node
            // from there.
            if (!nodeConsumed)
            {
                A_0.Read();
            }
            SkipWhitespace(A_0);
        }
        // Runs after all children are applied, so values such as Bold and Italic set above are
        // combined into the font style in one step.
        ApplyFontStyle(A_1);
    }

    /// <summary>
    /// Converts an emphasis attribute string to the Emphasis enum. It matches five exact,
    /// case-sensitive values. Any other string, including differently cased ones, gives None, the
    /// same result as "none".
    /// </summary>
    private WelriTec.Documents.Emphasis ParseEmphasisMark(string A_0)
    {
        switch (A_0)
        {
            case "none":
                return WelriTec.Documents.Emphasis.None;
            case "underDot":
                return WelriTec.Documents.Emphasis.DotBelow;
            case "comma":
                return WelriTec.Documents.Emphasis.CommaAbove;
            case "circle":
                return WelriTec.Documents.Emphasis.CircleAbove;
            case "dot":
                return WelriTec.Documents.Emphasis.Dot;
        }
        return WelriTec.Documents.Emphasis.None;
    }
}
