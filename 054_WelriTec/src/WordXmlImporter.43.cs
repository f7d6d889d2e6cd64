internal partial class WordXmlImporter : System.IDisposable
{
    /// <summary>
    /// Fills format from the child elements of the element the reader is on. Each child's local
    /// name is mapped through a cached table to an index from 0 to 43, and the switch then either
    /// sets a property on format, calls a helper reader, or keeps the raw child XML. Unknown
    /// children with a non-empty name go into format.XmlProps2010 instead of being dropped.
    /// </summary>
    private void ReadRunProperties(System.Xml.XmlReader reader, WelriTec.Formatting.CharacterFormat format)
    {
        System.Int32 key = 2;
        // The reader must already sit on the expected element; any other local name is rejected
        // with XmlException before format is touched.
        if (reader.LocalName != WelriTec.BookmarkStart.b("", key))
        {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", key));
        }
        // A null target is reported as ArgumentException. This check comes after the element-name
        // check, so a wrong element is reported first even when format is also null.
        if (format == null)
        {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", key));
        }
        // A self-closing element has no children, so the method returns without reading anything
        // and without calling ApplyFontFormat at the end.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The outer name is kept so the loop can recognise the node that ends it.
        System.String elementName = reader.LocalName;
        // Read moves off the start tag onto the first child node. SkipToElement is then called
        // here and after every step, so each loop test sees the position it leaves.
        reader.Read();
        SkipToElement(reader);
        // The loop stops on the first node whose local name equals the outer element's name, such
        // as its end tag. It also stops at end of input, so a truncated document cannot keep the
        // loop running.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            // Only branches that copy the child to a stream set this flag. For every other branch,
            // one Read follows the dispatch to step past the child.
            System.Boolean consumed = false;
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                System.String name = reader.LocalName;
                System.Int32 index = -1;
                if (name != null)
                {
                    // The name table is built once, by the first call that meets an element, and
                    // kept in the static LookupTables.ahru for all later calls and instances.
                    // Dictionary.Add throws on a repeated key, so the 44 names must be distinct.
                    if (LookupTables.ahru == null)
                    {
                        // Capacity 44 equals the number of entries, indices 0 through 43, each
                        // matching a case below.
                        System.Collections.Generic.Dictionary<System.String, System.Int32> table = new System.Collections.Generic.Dictionary<System.String, System.Int32>(44);
                        table.Add(WelriTec.BookmarkStart.b("", key), 0);
                        table.Add(WelriTec.BookmarkStart.b("", key), 1);
                        table.Add(WelriTec.BookmarkStart.b("", key), 2);
                        table.Add(WelriTec.BookmarkStart.b("", key), 3);
                        table.Add(WelriTec.BookmarkStart.b("", key), 4);
                        table.Add(WelriTec.BookmarkStart.b("", key), 5);
                        table.Add(WelriTec.BookmarkStart.b("", key), 6);
                        table.Add(WelriTec.BookmarkStart.b("", key), 7);
                        table.Add(WelriTec.BookmarkStart.b("", key), 8);
                        table.Add(WelriTec.BookmarkStart.b("", key), 9);
                        table.Add(WelriTec.BookmarkStart.b("", key), 10);
                        table.Add(WelriTec.BookmarkStart.b("", key), 11);
                        table.Add(WelriTec.BookmarkStart.b("", key), 12);
                        table.Add(WelriTec.BookmarkStart.b("", key), 13);
                        table.Add(WelriTec.BookmarkStart.b("", key), 14);
                        table.Add(WelriTec.BookmarkStart.b("", key), 15);
                        table.Add(WelriTec.BookmarkStart.b("", key), 16);
                        table.Add(WelriTec.BookmarkStart.b("", key), 17);
                        table.Add(WelriTec.BookmarkStart.b("", key), 18);
                        table.Add(WelriTec.BookmarkStart.b("", key), 19);
                        table.Add(WelriTec.BookmarkStart.b("", key), 20);
                        table.Add(WelriTec.BookmarkStart.b("", key), 21);
                        table.Add(WelriTec.BookmarkStart.b("", key), 22);
                        table.Add(WelriTec.BookmarkStart.b("", key), 23);
                        table.Add(WelriTec.BookmarkStart.b("", key), 24);
                        table.Add(WelriTec.BookmarkStart.b("", key), 25);
                        table.Add(WelriTec.BookmarkStart.b("", key), 26);
                        table.Add(WelriTec.BookmarkStart.b("", key), 27);
                        table.Add(WelriTec.BookmarkStart.b("", key), 28);
                        table.Add(WelriTec.BookmarkStart.b("", key), 29);
                        table.Add(WelriTec.BookmarkStart.b("", key), 30);
                        table.Add(WelriTec.BookmarkStart.b("", key), 31);
                        table.Add(WelriTec.BookmarkStart.b("", key), 32);
                        table.Add(WelriTec.BookmarkStart.b("", key), 33);
                        table.Add(WelriTec.BookmarkStart.b("", key), 34);
                        table.Add(WelriTec.BookmarkStart.b("", key), 35);
                        table.Add(WelriTec.BookmarkStart.b("", key), 36);
                        table.Add(WelriTec.BookmarkStart.b("", key), 37);
                        table.Add(WelriTec.BookmarkStart.b("", key), 38);
                        table.Add(WelriTec.BookmarkStart.b("", key), 39);
                        table.Add(WelriTec.BookmarkStart.b("", key), 40);
                        table.Add(WelriTec.BookmarkStart.b("", key), 41);
                        table.Add(WelriTec.BookmarkStart.b("", key), 42);
                        table.Add(WelriTec.BookmarkStart.b("", key), 43);
                        LookupTables.ahru = table;
                    }
                    // A name not in the table gets -1, which no case matches, so it falls to
                    // default. A null name also keeps -1.
                    if (!LookupTables.ahru.TryGetValue(name, out index))
                    {
                        index = -1;
                    }
                }
                // GetAttribute does not move the reader, so cases that only read attributes leave
                // it on the child, and the Read after the switch moves past it.
                switch (index)
                {
                    case 0:
                        ReadFonts(reader, format);
                        break;
                    case 1:
                        if (reader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            // The complex-script flag is stored on format and also passed with the
                            // fixed key 268 to ApplyFormatBase. The outline case below does the
                            // same with key 90.
                            format.ComplexScript = ReadBooleanProperty(reader);
                            ApplyFormatBase(format, 268, format.ComplexScript);
                        }
                        break;
                    case 2:
                        {
                            System.String size = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
                            if (size != null)
                            {
                                // The attribute value is divided by 2, so "24" gives a FontSize of
                                // 12 and "21" gives 10.5. Parsing uses the invariant culture, so a
                                // period is the decimal separator whatever the machine's locale. A
                                // missing attribute leaves FontSize unchanged.
                                format.FontSize = System.Single.Parse(size, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture) / 2f;
                            }
                            break;
                        }
                    case 3:
                        {
                            System.String sizeBidi = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
                            if (sizeBidi != null)
                            {
                                // Same halving as the plain size, written to FontSizeBidi; "25"
                                // gives 12.5.
                                format.FontSizeBidi = System.Single.Parse(sizeBidi, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture) / 2f;
                            }
                            break;
                        }
                    case 4:
                        ReadLocale(reader, format);
                        break;
                    case 5:
                        ReadUnderline(reader, format);
                        break;
                    case 6:
                        ReadVerticalAlign(reader, format);
                        break;
                    case 7:
                        {
                            // All four colour attributes are read first, because the theme values
                            // decide whether the plain colour is used at all.
                            System.String color = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
                            System.String themeColor = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
                            System.String themeTint = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
                            System.String themeShade = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
                            // A theme colour takes precedence. Tint and shade are applied only
                            // when non-empty. The colour from TextThemeColor.hpy() is then passed
                            // to ajne, unless it IsEmpty, in which case the plain colour attribute
                            // is parsed instead.
                            if (!System.String.IsNullOrEmpty(themeColor))
                            {
                                format.TextThemeColor.hpv(themeColor);
                                if (!System.String.IsNullOrEmpty(themeTint))
                                {
                                    format.TextThemeColor.hpw(themeTint);
                                }
                                if (!System.String.IsNullOrEmpty(themeShade))
                                {
                                    format.TextThemeColor.hpy(themeShade);
                                }
                                System.Drawing.Color resolved = format.TextThemeColor.hpy();
                                format.ajne(resolved.IsEmpty ? ParseColor(color) : resolved);
                            }
                            else if (color != null)
                            {
                                // Without a theme colour, a plain colour equal to one fixed value
                                // also marks the format as auto-coloured, yet the parsed colour is
                                // still passed to ajne. With neither attribute present, the colour
                                // is left as it was.
                                if (color == WelriTec.BookmarkStart.b("", key))
                                {
                                    format.IsSetAsAutoColor = true;
                                }
                                format.ajne(ParseColor(color));
                            }
                            break;
                        }
                    case 8:
                        ReadHighlight(reader, format);
                        break;
                    case 9:
                        format.IsOutLine = ReadBooleanProperty(reader);
                        ApplyFormatBase(format, 90, format.IsOutLine);
                        break;
                    case 10:
                        {
                            // Single.MaxValue is the marker for no usable value, so the property
                            // is assigned only when the helper returns something else. The spacing
                            // case below follows the same rule.
                            System.Single position = ReadHalfAttribute(reader, WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
                            if (position != System.Single.MaxValue)
                            {
                                format.Position = position;
                            }
                            break;
                        }
                    case 11:
                        {
                            System.Single spacing = ReadFloatAttribute(reader, WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
                            if (spacing != System.Single.MaxValue)
                            {
                                format.CharacterSpacing = spacing;
                            }
                            break;
                        }
                    case 12:
                        {
                            // Only a style id found in GetStyleIdMap changes CharStyleName, which
                            // receives the mapped name rather than the id itself. An id absent
                            // from the map leaves the current style name in place.
                            System.String styleId = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
                            if (GetStyleIdMap().ContainsKey(styleId))
                            {
                                format.CharStyleName = GetStyleIdMap()[styleId];
                            }
                            break;
                        }
                    case 13:
                        ReadCharacterShading(reader, format);
                        break;
                    case 14:
                        // Border attributes are written into the Border object held by format, not
                        // into format directly.
                        ReadBorderAttributes(reader, format.Border);
                        break;
                    case 15:
                        ReadFormatRevision(reader, format);
                        break;
                    case 16:
                        // Cases 16 to 31 each map one child to one boolean property through
                        // ReadBooleanProperty, with no further side effects.
                        format.Bold = ReadBooleanProperty(reader);
                        break;
                    case 17:
                        format.BoldBidi = ReadBooleanProperty(reader);
                        break;
                    case 18:
                        format.AllCaps = ReadBooleanProperty(reader);
                        break;
                    case 19:
                        format.DoubleStrike = ReadBooleanProperty(reader);
                        break;
                    case 20:
                        format.Hidden = ReadBooleanProperty(reader);
                        break;
                    case 21:
                        format.IsSmallCaps = ReadBooleanProperty(reader);
                        break;
                    case 22:
                        format.Engrave = ReadBooleanProperty(reader);
                        break;
                    case 23:
                        format.Emboss = ReadBooleanProperty(reader);
                        break;
                    case 24:
                        format.Italic = ReadBooleanProperty(reader);
                        break;
                    case 25:
                        format.ItalicBidi = ReadBooleanProperty(reader);
                        break;
                    case 26:
                        format.IsStrikeout = ReadBooleanProperty(reader);
                        break;
                    case 27:
                        format.IsShadow = ReadBooleanProperty(reader);
                        break;
                    case 28:
                        format.IsNoProof = ReadBooleanProperty(reader);
                        break;
                    case 29:
                        format.IsWebHidden = ReadBooleanProperty(reader);
                        break;
                    case 30:
                        format.SnapToGrid = ReadBooleanProperty(reader);
                        break;
                    case 31:
                        format.Bidi = ReadBooleanProperty(reader);
                        break;
                    case 32:
                        {
                            // Deleted and inserted marks each set their flag and build a
                            // CloneableWrapper from the author attribute and the date parsed by
                            // ValueConverter2.ParseDateUniversal. The two cases differ only in the
                            // flag, the property and the RevisionKind.
                            format.IsDeleteRevision = true;
                            System.String author = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
                            System.DateTime date = ValueConverter2.ParseDateUniversal(reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]));
                            format.DeleteRevision = new CloneableWrapper(RevisionKind.Delete, author, date);
                            break;
                        }
                    case 33:
                        {
                            format.IsInsertRevision = true;
                            System.String author = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
                            System.DateTime date = ValueConverter2.ParseDateUniversal(reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]));
                            format.InsertRevision = new CloneableWrapper(RevisionKind.Insert, author, date);
                            break;
                        }
                    case 34:
                        // This property is set from HasAttributeValue alone; nothing else on the
                        // element is read.
                        format.AllowContextualAlternates = HasAttributeValue(reader, attributeNames[WelriTec.BookmarkStart.b("", key)]);
                        break;
                    case 35:
                        ReadLigatures(reader, format);
                        break;
                    case 36:
                        ReadNumberForm(reader, format);
                        break;
                    case 37:
                        ReadNumberSpacing(reader, format);
                        break;
                    case 38:
                        ReadStylisticSet(reader, format);
                        break;
                    case 39:
                        {
                            System.String scaleText = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
                            if (!System.String.IsNullOrEmpty(scaleText))
                            {
                                // A fixed substring is removed from the text, the rest is parsed
                                // as an integer, and the result is stored as a 16-bit TextScale;
                                // text that parses directly, such as 150, gives a TextScale of
                                // 150. An empty or missing attribute leaves TextScale unchanged.
                                System.Int32 scale = System.Int32.Parse(scaleText.Replace(WelriTec.BookmarkStart.b("", key), System.String.Empty), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                                format.TextScale = (System.Int16)scale;
                            }
                            break;
                        }
                    case 40:
                        {
                            System.Single kerning = System.Single.Parse(reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]));
                            // Kerning is halved like the font sizes, so an attribute of "28" gives
                            // 14.
                            format.Kerning = kerning / 2f;
                            break;
                        }
                    case 41:
                        {
                            System.String effect = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
                            if (!System.String.IsNullOrEmpty(effect))
                            {
                                // Text effect and emphasis mark are replaced only for a non-empty
                                // attribute. An empty value keeps the earlier setting instead of
                                // resetting it to None.
                                format.TextEffect = ParseTextEffect(effect);
                            }
                            break;
                        }
                    case 42:
                        {
                            System.String emphasis = reader.GetAttribute(WelriTec.BookmarkStart.b("", key), attributeNames[WelriTec.BookmarkStart.b("", key)]);
                            if (!System.String.IsNullOrEmpty(emphasis))
                            {
                                format.EmphasisVal = ParseEmphasisMark(emphasis);
                            }
                            break;
                        }
                    case 43:
                        {
                            // The whole child is copied to a stream and read again through its own
                            // reader from XmlReaderFactory.cmi. ReadParagraphProperties therefore
                            // parses it on a separate reader, and the outer loop carries on from
                            // where the copy left the outer reader.
                            System.IO.Stream propertiesStream = CopyNodeToStream(reader);
                            System.Xml.XmlReader propertiesReader = XmlReaderFactory.cmi(propertiesStream);
                            // The target depends on what owns format. A paragraph style writes
                            // into the paragraph format from GetParagraphFormat, and a paragraph
                            // writes into its own Format. For any other owner, the copied XML is
                            // not used.
                            if (format.OwnerBase is WelriTec.Documents.ParagraphStyle)
                            {
                                WelriTec.Formatting.ParagraphFormat paragraphFormat = GetParagraphFormat(format.OwnerBase as WelriTec.Documents.Style);
                                ReadParagraphProperties(propertiesReader, paragraphFormat);
                            }
                            else if (format.OwnerBase is WelriTec.Documents.Paragraph)
                            {
                                ReadParagraphProperties(propertiesReader, (format.OwnerBase as WelriTec.Documents.Paragraph).Format);
                            }
                            // The copy counts as having advanced the outer reader, so the extra
                            // Read after the switch is skipped.
                            consumed = true;
                            break;
                        }
                    default:
                        // Unmatched children are stored raw in XmlProps2010, one stream each.
                        // Children with an empty local name or one fixed name are the exception:
                        // they fall through to the single Read and are discarded.
                        if (reader.LocalName != System.String.Empty && reader.LocalName != WelriTec.BookmarkStart.b("", key))
                        {
                            format.XmlProps2010.Add(CopyNodeToStream(reader));
                            consumed = true;
                        }
                        break;
                }
                if (!consumed)
                {
                    reader.Read();
                }
            }
            else
            {
                // Text, whitespace and end-tag nodes between children are stepped over one node at
                // a time.
                reader.Read();
            }
            SkipToElement(reader);
        }
        // Font formatting is applied once, after all children are read, so it works from the final
        // property values rather than a partial set.
        ApplyFontFormat(format);
    }

    /// <summary>
    /// Maps an emphasis-mark attribute to AlignmentKind2 by comparing it against five fixed strings
    /// in order. Null or any unmatched string gives None.
    /// </summary>
    private AlignmentKind2 ParseEmphasisMark(System.String value)
    {
        System.Int32 key = 0;
        if (value == null)
        {
            return AlignmentKind2.None;
        }
        if (value == WelriTec.BookmarkStart.b("", key))
        {
            return AlignmentKind2.Circle;
        }
        if (value == WelriTec.BookmarkStart.b("", key))
        {
            return AlignmentKind2.Comma;
        }
        if (value == WelriTec.BookmarkStart.b("", key))
        {
            return AlignmentKind2.Dot;
        }
        if (value == WelriTec.BookmarkStart.b("", key))
        {
            return AlignmentKind2.UnderDot;
        }
        // This test also yields UnderDot, the same result as the test above it, so two inputs
        // share one enum value.
        if (value == WelriTec.BookmarkStart.b("", key))
        {
            return AlignmentKind2.UnderDot;
        }
        return AlignmentKind2.None;
    }

    /// <summary>
    /// Maps a text-effect attribute to TextEffect through a ten-entry name table cached in
    /// LookupTables.ahrv after the first call. Null, an unknown string and the table's last entry
    /// all give None.
    /// </summary>
    private WelriTec.TextEffect ParseTextEffect(System.String value)
    {
        System.Int32 key = 0;
        if (value == null)
        {
            return WelriTec.TextEffect.None;
        }
        if (LookupTables.ahrv == null)
        {
            System.Collections.Generic.Dictionary<System.String, System.Int32> table = new System.Collections.Generic.Dictionary<System.String, System.Int32>(10);
            table.Add(WelriTec.BookmarkStart.b("", key), 0);
            table.Add(WelriTec.BookmarkStart.b("", key), 1);
            table.Add(WelriTec.BookmarkStart.b("", key), 2);
            table.Add(WelriTec.BookmarkStart.b("", key), 3);
            table.Add(WelriTec.BookmarkStart.b("", key), 4);
            table.Add(WelriTec.BookmarkStart.b("", key), 5);
            table.Add(WelriTec.BookmarkStart.b("", key), 6);
            table.Add(WelriTec.BookmarkStart.b("", key), 7);
            table.Add(WelriTec.BookmarkStart.b("", key), 8);
            table.Add(WelriTec.BookmarkStart.b("", key), 9);
            LookupTables.ahrv = table;
        }
        System.Int32 index;
        // TryGetValue does the whole lookup, so an unknown value returns None here and never
        // reaches the switch.
        if (!LookupTables.ahrv.TryGetValue(value, out index))
        {
            return WelriTec.TextEffect.None;
        }
        // Several table entries share a result: indices 0 and 1 give BlinkingBackground, 3 and 4
        // give MarchingBlackAnts, and 5 and 6 give MarchingRedAnts. Index 9 has no case and falls
        // to None.
        switch (index)
        {
            case 0:
            case 1:
                return WelriTec.TextEffect.BlinkingBackground;
            case 2:
                return WelriTec.TextEffect.LasVegasLights;
            case 3:
            case 4:
                return WelriTec.TextEffect.MarchingBlackAnts;
            case 5:
            case 6:
                return WelriTec.TextEffect.MarchingRedAnts;
            case 7:
                return WelriTec.TextEffect.Shimmer;
            case 8:
                return WelriTec.TextEffect.SparkleText;
            default:
                return WelriTec.TextEffect.None;
        }
    }
}
