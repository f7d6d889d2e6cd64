internal partial class sprἱ : System.IDisposable
{
    #region instance methods
    /// <summary>
    /// Returns the paragraph format a style exposes. Table styles get it through the conditional
    /// style's ᜀ method, and every other style type is cast to ParagraphStyle and its
    /// ParagraphFormat is returned.
    /// </summary>
    private WelriTec.Formatting.ParagraphFormat GetParagraphFormat(WelriTec.Documents.Style style)
    {
        if (style.StyleType == WelriTec.Documents.StyleType.TableStyle)
        {
            return (style as ConditionalStyle).ᜀ();
        }
        return (style as WelriTec.Documents.ParagraphStyle).ParagraphFormat;
    }

    /// <summary>
    /// Reads one tblStylePr element into the conditional formatting of a table style. The type
    /// attribute selects which conditional formatting is filled in. Each known child element is
    /// handed to its own reader along with the matching part of that formatting. The style must be
    /// a ConditionalStyle because of the cast below.
    /// </summary>
    private void ReadStyle(System.Xml.XmlReader reader, WelriTec.Documents.Style style)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }
        if (style == null)
        {
            throw new System.ArgumentException("style");
        }
        // Moves past whitespace and other non-element nodes, so the reader may start before the
        // element rather than on it.
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "tblStylePr")
        {
            throw new System.Xml.XmlException("Unknown element: " + reader.LocalName);
        }
        // An empty tblStylePr returns before ᜁ is called, so no conditional formatting is
        // requested for it.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The name is kept so the loop can stop when the reader reaches a node with this local
        // name again, normally the closing tag.
        string elementName = reader.LocalName;
        string type = reader.GetAttribute("type", namespaceUris["type"]);
        // A missing or unrecognised type value falls back to FirstRow inside
        // ParseConditionalFormat.
        WelriTec.Documents.ConditionalFormattingCode code = ParseConditionalFormat(type);
        ConditionalFormatting formatting = (style as ConditionalStyle).ᜁ(code);
        // Steps off the start tag so the loop begins inside the element.
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            // Only element nodes are dispatched. Any other node, and any element name not listed
            // here, is simply advanced past.
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == "rPr")
                {
                    ReadCharacterFormat(reader, formatting.CharacterFormat);
                }
                else if (name == "pPr")
                {
                    // ReadTableProperties takes an spr᩷ and ReadToggles takes a Border2, so ᜈ and
                    // ᜄ must return formats of those types.
                    ReadParagraphProperties(reader, formatting.ᜁ());
                }
                else if (name == "tblPr")
                {
                    ReadTableProperties(reader, formatting.ᜈ());
                }
                else if (name == "tcPr")
                {
                    ReadTextDirection(reader, formatting.ᜉ());
                }
                else if (name == "trPr")
                {
                    ReadToggles(reader, formatting.ᜄ());
                }
            }
            // Each child reader stops on its own closing node, so this Read moves past it before
            // the next sibling is examined.
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Maps a conditional-format type string to a ConditionalFormattingCode by looking it up in a
    /// keyword table and switching on the index. Null or unknown strings yield FirstRow. The lookup
    /// uses the dictionary's default comparer, so it is case-sensitive. For example, "oddHBand"
    /// gives index 2, which maps to OddRowBanding.
    /// </summary>
    private WelriTec.Documents.ConditionalFormattingCode ParseConditionalFormat(string value)
    {
        WelriTec.Documents.ConditionalFormattingCode code = WelriTec.Documents.ConditionalFormattingCode.FirstRow;
        if (value == null)
        {
            return code;
        }
        // The keyword table is built on the first call and stored in a static field of
        // KeywordTables, so later calls reuse it. Its capacity of 13 matches the 13 entries added.
        if (KeywordTables.TokenTable088 == null)
        {
            System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(13);
            table.Add("firstRow", 0);
            table.Add("lastRow", 1);
            table.Add("oddHBand", 2);
            table.Add("evenHBand", 3);
            table.Add("firstColumn", 4);
            table.Add("lastColumn", 5);
            table.Add("oddVBand", 6);
            table.Add("evenVBand", 7);
            table.Add("firstRowLastCell", 8);
            table.Add("firstRowFirstCell", 9);
            table.Add("lastRowLastCell", 10);
            table.Add("lastRowFirstCell", 11);
            table.Add("wholeTable", 12);
            KeywordTables.TokenTable088 = table;
        }
        int index;
        // An unknown string returns FirstRow here, which is the same result a null string gets.
        if (!KeywordTables.TokenTable088.TryGetValue(value, out index))
        {
            return code;
        }
        switch (index)
        {
            case 0:
                code = WelriTec.Documents.ConditionalFormattingCode.FirstRow;
                break;
            case 1:
                code = WelriTec.Documents.ConditionalFormattingCode.LastRow;
                break;
            case 2:
                code = WelriTec.Documents.ConditionalFormattingCode.OddRowBanding;
                break;
            case 3:
                code = WelriTec.Documents.ConditionalFormattingCode.EvenRowBanding;
                break;
            case 4:
                code = WelriTec.Documents.ConditionalFormattingCode.FirstColumn;
                break;
            case 5:
                code = WelriTec.Documents.ConditionalFormattingCode.LastColumn;
                break;
            case 6:
                code = WelriTec.Documents.ConditionalFormattingCode.OddColumnBanding;
                break;
            case 7:
                code = WelriTec.Documents.ConditionalFormattingCode.EvenColumnBanding;
                break;
            case 8:
                code = WelriTec.Documents.ConditionalFormattingCode.FirstRowLastCell;
                break;
            case 9:
                code = WelriTec.Documents.ConditionalFormattingCode.FirstRowFirstCell;
                break;
            case 10:
                code = WelriTec.Documents.ConditionalFormattingCode.LastRowLastCell;
                break;
            case 11:
                code = WelriTec.Documents.ConditionalFormattingCode.LastRowFirstCell;
                break;
            case 12:
                code = WelriTec.Documents.ConditionalFormattingCode.WholeTable;
                break;
        }
        return code;
    }

    /// <summary>
    /// Reads the children of the current element into an spr᩷. Each child name is looked up in a
    /// lazily built keyword table and dispatched by index, and names not in the table are skipped.
    /// Like the other readers, it stops at the next node carrying its own element name.
    /// </summary>
    private void ReadTableProperties(System.Xml.XmlReader reader, spr᩷ format)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name != null)
                {
                    // The table is built once and then shared through KeywordTables, in the same
                    // way as the table in ParseConditionalFormat.
                    if (KeywordTables.TokenTable089 == null)
                    {
                        System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(9);
                        table.Add("gridBefore", 0);
                        table.Add("gridAfter", 1);
                        table.Add("wBefore", 2);
                        table.Add("wAfter", 3);
                        table.Add("jc", 4);
                        table.Add("cantSplit", 5);
                        table.Add("divId", 6);
                        table.Add("tblHeader", 7);
                        table.Add("cnfStyle", 8);
                        KeywordTables.TokenTable089 = table;
                    }
                    int index;
                    if (KeywordTables.TokenTable089.TryGetValue(name, out index))
                    {
                        switch (index)
                        {
                            case 0:
                            {
                                // The w attribute is parsed as a whole number. If it is missing,
                                // long.Parse throws ArgumentNullException, and a non-numeric value
                                // throws FormatException. For example, w="2" passes 2L to ᜁ.
                                string s1 = reader.GetAttribute("w", namespaceUris["w"]);
                                // The invariant culture makes parsing independent of the thread's
                                // culture. NumberStyles.Integer permits surrounding whitespace and
                                // a leading sign.
                                format.ᜁ(long.Parse(s1, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            }
                            case 1:
                            {
                                string s2 = reader.GetAttribute("w", namespaceUris["w"]);
                                format.ᜀ(long.Parse(s2, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));
                                break;
                            }
                            case 2:
                            {
                                // float.MaxValue is treated as "no value". In that case the setter
                                // is skipped and the format keeps whatever it already held.
                                float before = ReadTwipsAttribute(reader, "type", namespaceUris["type"]);
                                if (before != float.MaxValue)
                                {
                                    format.ᜁ(before);
                                }
                                break;
                            }
                            case 3:
                            {
                                float after = ReadTwipsAttribute(reader, "type", namespaceUris["type"]);
                                if (after != float.MaxValue)
                                {
                                    format.ᜀ(after);
                                }
                                break;
                            }
                            case 4:
                                // The jc element's value is turned into a row alignment by
                                // ReadRowAlignment and stored through the float-free ᜀ overload.
                                format.ᜀ(ReadRowAlignment(reader));
                                break;
                            case 5:
                                ReadBorders(reader, format.ᜋ());
                                break;
                            case 6:
                                ReadCellPaddings(reader, format.ᜄ());
                                break;
                            case 7:
                                // ReadColors reads only attributes of the current element and does
                                // not move the reader, so the Read below continues normally.
                                ReadColors(reader, format);
                                break;
                        }
                    }
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Reads the children of the current element into a RowFormat2. Three child names are read as
    /// boolean toggles by ReadToggleValue, each stored through a different setter. One child
    /// supplies a twips value and another an alignment.
    /// </summary>
    private void ReadSpacing(System.Xml.XmlReader reader, RowFormat2 format)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == "trHeight")
                {
                    format.ᜁ(ReadToggleValue(reader));
                }
                else if (name == "trPr")
                {
                    format.ᜀ(ReadToggleValue(reader));
                }
                else if (name == "hRule")
                {
                    format.ᜂ(ReadToggleValue(reader));
                }
                else if (name == "type")
                {
                    // As in ReadTableProperties, float.MaxValue means no value, and the existing
                    // setting is left unchanged.
                    float num = ReadTwipsAttribute(reader, "w", namespaceUris["w"]);
                    if (num != float.MaxValue)
                    {
                        format.ᜀ(num);
                    }
                }
                else if (name == "nil")
                {
                    format.ᜀ(ReadRowAlignment(reader));
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Reads the children of the current element into a Border2. Some children are stored on it
    /// directly, and others are delegated to nested readers that receive sub-objects of the format
    /// or the format itself.
    /// </summary>
    private void ReadToggles(System.Xml.XmlReader reader, Border2 format)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        string elementName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == "cantSplit")
                {
                    // The toggle is inverted before storing. For example, a cantSplit that
                    // ReadToggleValue reads as true stores false.
                    format.ᜀ(!ReadToggleValue(reader));
                }
                else if (localName == "jc")
                {
                    format.ᜀ(ReadVerticalAlignment(reader));
                }
                else if (localName == "tblCellSpacing")
                {
                    // ReadSpacing fills the RowFormat2 returned by ᜁ. That call consumes the
                    // nested element up to its own closing node.
                    ReadSpacing(reader, format.ᜁ());
                }
                else if (localName == "tblPrEx")
                {
                    ReadCellPaddings(reader, format.ᜄ());
                }
                else if (localName == "trHeight")
                {
                    // Unlike the other branches, ReadBorder receives the whole Border2 rather than
                    // one of its parts.
                    ReadBorder(reader, format);
                }
            }
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Copies up to three attributes of the current element onto an spr᩷ without advancing the
    /// reader. An attribute that is absent leaves the matching setting untouched.
    /// </summary>
    private void ReadColors(System.Xml.XmlReader reader, spr᩷ format)
    {
        string s = reader.GetAttribute("color", namespaceUris["color"]);
        if (s != null)
        {
            // The comparison with "auto" is case-sensitive. An exact "auto" stores Color.Empty,
            // and any other value goes through ParseColor.
            if (s == "auto")
            {
                format.ᜁ(System.Drawing.Color.Empty);
            }
            else
            {
                format.ᜁ(ParseColor(s));
            }
        }
        // The same auto-or-parse rule applies here, but the result goes to the ᜀ setter instead of
        // ᜁ.
        s = reader.GetAttribute("themeColor", namespaceUris["themeColor"]);
        if (s != null)
        {
            if (s == "auto")
            {
                format.ᜀ(System.Drawing.Color.Empty);
            }
            else
            {
                format.ᜀ(ParseColor(s));
            }
        }
        // The val attribute, when present, is converted by ParseTextureStyle, with no special case
        // for "auto".
        s = reader.GetAttribute("val", namespaceUris["val"]);
        if (s != null)
        {
            format.ᜀ(ParseTextureStyle(s));
        }
    }
    #endregion
}
