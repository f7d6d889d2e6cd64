internal partial class ShapeXmlReader : System.IDisposable {
    /// <summary>
    /// Reads one XML element into the document's built-in properties. The reader first moves to the
    /// first element node and checks its local name; a mismatch throws an XmlException with that
    /// name appended. An empty element changes nothing. Otherwise each child element is matched by
    /// local name against a lookup table to get an index from 0 to 11, and the switch stores the
    /// parsed value. Non-element nodes, null names and unknown names are passed over with Skip.
    /// </summary>
    private void ReadDocumentProperties(System.Xml.XmlReader reader) {
        int key = 13;
        if (reader == null)
        {
            throw new System.ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("ZG", key));
        }
        // Passes over the XML declaration, whitespace and comments, so the name check below runs
        // on an element and not on whatever node the reader started on.
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("Zm", key))
        {
            throw new System.Xml.XmlException(Spire.CompoundFile.Doc.ClipboardData.b("LM", key) + reader.LocalName);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The properties object is fetched once and then filled in place by every case of the
        // loop.
        WelriTec.BuiltinDocumentProperties properties = document.BuiltinDocumentProperties;
        // Moves from the start tag to the first child, so the loop ends at this element's own end
        // tag. Each case must leave the reader past its child, either through ReadElementText2 or
        // through Skip, or the loop would never advance.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string value = null;
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
                continue;
            }
            // The name-to-index table is built on the first call only and kept in a static field,
            // so every later call and every later child reuses it. The numbers given to Add are
            // the case labels of the switch below.
            if (AlignmentLookup.vzc == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(12);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("YQ", key), 0);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("Yg", key), 1);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("Yw", key), 2);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("eA", key), 3);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("ZQ", key), 4);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("Zg", key), 5);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("Zw", key), 6);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("aA", key), 7);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("aQ", key), 8);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("ag", key), 9);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("aw", key), 10);
                dictionary.Add(Spire.CompoundFile.Doc.ClipboardData.b("bA", key), 11);
                AlignmentLookup.vzc = dictionary;
            }
            int index;
            if (!AlignmentLookup.vzc.TryGetValue(name, out index))
            {
                reader.Skip();
                continue;
            }
            // Cases 2, 3 and 4 store through afx with PIDSI ids, and cases 8 and 9 store through
            // ajd with PIDDSI ids. The other cases assign a named property directly.
            switch (index)
            {
            case 0:
                properties.Template = ReadElementText2(reader);
                break;
            case 1:
                // Removes a substring from the text, parses the rest as a float with XmlConvert's
                // invariant rules, and rounds to whole minutes. For example, "12.6" becomes 13
                // minutes. Math.Round rounds halves to even, so "12.5" becomes 12 minutes.
                value = ReadElementText2(reader).Replace(Spire.CompoundFile.Doc.ClipboardData.b("Jw", key), string.Empty);
                properties.TotalEditingTime = System.TimeSpan.FromMinutes(System.Math.Round((double)System.Xml.XmlConvert.ToSingle(value)));
                break;
            case 2:
                value = ReadElementText2(reader);
                // The Integer style with the invariant culture allows surrounding whitespace and a
                // leading sign. Text such as "1,200" throws a FormatException, which is not caught
                // here and ends the whole read.
                properties.afx(Spire.CompoundFile.Doc.Native.PIDSI.Pagecount, (object)int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case 3:
                value = ReadElementText2(reader);
                properties.afx(Spire.CompoundFile.Doc.Native.PIDSI.Wordcount, (object)int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case 4:
                value = ReadElementText2(reader);
                properties.afx(Spire.CompoundFile.Doc.Native.PIDSI.Charcount, (object)int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case 5:
                value = ReadElementText2(reader);
                properties.CharCountWithSpace = int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                break;
            case 6:
                properties.ApplicationName = ReadElementText2(reader);
                break;
            case 7:
                value = ReadElementText2(reader);
                properties.DocSecurity = int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
                break;
            case 8:
                value = ReadElementText2(reader);
                properties.ajd(Spire.CompoundFile.Doc.Native.PIDDSI.LineCount, (object)int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case 9:
                value = ReadElementText2(reader);
                properties.ajd(Spire.CompoundFile.Doc.Native.PIDDSI.ParCount, (object)int.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case 10:
                properties.Company = ReadElementText2(reader);
                break;
            case 11:
                properties.Manager = ReadElementText2(reader);
                break;
            default:
                reader.Skip();
                break;
            }
        }
    }
    /// <summary>
    /// Finds the list format that belongs to the owner of the paragraph format: a Paragraph, a
    /// ParagraphStyle, or a CharacterStyle2 through vik(). ReadListFormat fills that list format
    /// from the reader. A sprm with code 9738 is then appended to the paragraph's sprms. For
    /// paragraph styles, the matching list level is also linked back to the style through
    /// ParaStyleName.
    /// </summary>
    private void ApplyParagraphListFormat(System.Xml.XmlReader reader, WelriTec.Formatting.FormatBase format) {
        int key = 11;
        WelriTec.Formatting.ParagraphFormat paragraphFormat = format as WelriTec.Formatting.ParagraphFormat;
        // With no owner the method returns before anything is read, so the reader stays on the
        // same node.
        if (paragraphFormat.OwnerBase == null)
        {
            return;
        }
        bool isStyle = false;
        WelriTec.Formatting.ListFormat listFormat = null;
        if ((object)paragraphFormat.OwnerBase is WelriTec.Documents.Paragraph)
        {
            listFormat = ((object)paragraphFormat.OwnerBase as WelriTec.Documents.Paragraph).ListFormat;
        }
        else if ((object)paragraphFormat.OwnerBase is WelriTec.Documents.ParagraphStyle)
        {
            listFormat = ((object)paragraphFormat.OwnerBase as WelriTec.Documents.ParagraphStyle).ListFormat;
            isStyle = true;
        }
        else if ((object)paragraphFormat.OwnerBase is CharacterStyle2)
        {
            listFormat = ((object)paragraphFormat.OwnerBase as CharacterStyle2).vik();
        }
        ReadListFormat(reader, listFormat);
        WordSprm sprm = new WordSprm(9738);
        // A level number of -1 means no level was read, and the sprm is then added without its
        // Int32 value.
        if (listFormat.ListLevelNumber != -1)
        {
            sprm.WriteInt32(listFormat.ListLevelNumber);
        }
        // The sprm collection is created on first use, so earlier sprms on the format are kept.
        if (paragraphFormat.Sprms == null)
        {
            paragraphFormat.Sprms = new SprmCollection();
        }
        paragraphFormat.Sprms.Add(sprm);
        if (!isStyle)
        {
            return;
        }
        string paraStyleName = null;
        WelriTec.Documents.ParagraphStyle style = (object)paragraphFormat.OwnerBase as WelriTec.Documents.ParagraphStyle;
        // With no current list level, the level is looked up through the base-style chain instead.
        // This needs a positive level number and a list style with more levels than that number.
        // For example, level 2 needs at least 3 levels. The name written there is the style id
        // with a substring removed.
        if (listFormat.CurrentListLevel == null)
        {
            if (style == null || listFormat.ListLevelNumber <= 0)
            {
                return;
            }
            WelriTec.Documents.ListStyle listStyle = FindListStyle(style);
            if (listStyle == null || listStyle.Levels.Count <= listFormat.ListLevelNumber)
            {
                return;
            }
            paraStyleName = style.StyleId.Replace(Spire.CompoundFile.Doc.ClipboardData.b("ag", key), string.Empty);
            listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = paraStyleName;
            return;
        }
        // The style id becomes the level's ParaStyleName only if it is one of the keys from
        // GetStyleNameIds(). Otherwise null is written, which clears any name the level had.
        string styleId = style.StyleId;
        foreach (string styleName in GetStyleNameIds().Keys)
        {
            if (styleName.Equals(styleId))
            {
                paraStyleName = styleId;
                break;
            }
        }
        listFormat.CurrentListLevel.ParaStyleName = paraStyleName;
    }
    /// <summary>
    /// Walks up the base-style chain, starting at the parent rather than at the style itself, and
    /// returns the first CurrentListStyle that is not null. It returns null once the top of the
    /// chain is reached.
    /// </summary>
    private WelriTec.Documents.ListStyle FindListStyle(WelriTec.Documents.ParagraphStyle style) {
        WelriTec.Documents.ParagraphStyle baseStyle = style.BaseStyle;
        while (baseStyle != null)
        {
            if (baseStyle.ListFormat.CurrentListStyle != null)
            {
                return baseStyle.ListFormat.CurrentListStyle;
            }
            baseStyle = baseStyle.BaseStyle;
        }
        return null;
    }
    /// <summary>
    /// Stores the current element's local name, then reads node by node until a node with that same
    /// local name appears, normally the element's end tag. The child elements met on the way set
    /// fields on the given list format.
    /// </summary>
    private void ReadListFormat(System.Xml.XmlReader reader, WelriTec.Formatting.ListFormat listFormat) {
        int key = 0;
        string elementName = reader.LocalName;
        reader.Read();
        while (reader.LocalName != elementName)
        {
            string name = reader.LocalName;
            if (name != null)
            {
                if (name == Spire.CompoundFile.Doc.ClipboardData.b("YQ", key))
                {
                    // A missing attribute makes int.Parse throw an ArgumentNullException. Without
                    // a culture argument, the text is parsed with the current culture.
                    int levelNumber = int.Parse(reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("YQ", key), Spire.CompoundFile.Doc.ClipboardData.b("Yg", key)));
                    // Level numbers are capped at 8, so at most the nine levels 0 to 8 are used.
                    // For example, 12 is stored as 8.
                    if (levelNumber > 8)
                    {
                        levelNumber = 8;
                    }
                    listFormat.ListLevelNumber = levelNumber;
                }
                else if (name == Spire.CompoundFile.Doc.ClipboardData.b("YQ", key))
                {
                    string listId = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("YQ", key), Spire.CompoundFile.Doc.ClipboardData.b("Yg", key));
                    if (listId == Spire.CompoundFile.Doc.ClipboardData.b("Yw", key))
                    {
                        listFormat.IsEmptyList = true;
                    }
                    else if (GetCommentIds().ContainsKey(listId))
                    {
                        string listStyleName = GetCommentIds()[listId];
                        WelriTec.Documents.ListStyle listStyle = document.ListStyles.FindByName(listStyleName);
                        if (commentIds != null && listStyle.BaseListStyleName != null && listStyle.BaseListStyleName != string.Empty && commentIds.ContainsKey(listStyle.BaseListStyleName))
                        {
                            string baseListId = commentIds[listStyle.BaseListStyleName];
                            if (GetCommentIds().ContainsKey(baseListId))
                            {
                                listStyleName = GetCommentIds()[baseListId];
                            }
                        }
                        if (listStyleName != null)
                        {
                            listFormat.ApplyStyle(listStyleName);
                        }
                        if (GetParagraphStyles().ContainsKey(listId))
                        {
                            listFormat.LFOStyleName = GetParagraphStyles()[listId];
                        }
                    }
                }
            }
            // Every node, including text and end tags, is stepped over one at a time. Advancing
            // here is what lets the loop reach the closing node.
            reader.Read();
        }
    }
    /// <summary>
    /// Reads an XML part whose children are handed to three readers by local name: one is copied
    /// into its own reader and passed to ReadPictureElement, one goes to ReadListStyle, and one
    /// goes to ReadListReference. The loop stops at an end element, at a node with one particular
    /// local name, or at EOF. The IsEmptyElement test runs on whatever node the reader holds when
    /// the method is called, before it moves to the first element.
    /// </summary>
    private void ReadNumberingPart(System.Xml.XmlReader reader) {
        int key = 13;
        if (reader == null)
        {
            throw new System.ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("ZG", key));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("Zm", key))
        {
            throw new System.Xml.XmlException(Spire.CompoundFile.Doc.ClipboardData.b("LM", key) + reader.LocalName);
        }
        // The flag records whether a handler already moved the reader past its element. When it is
        // false, a single Read follows, as it always does after ReadListStyle.
        bool alreadyRead = false;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement
            && reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("ZG", key)
            && !reader.EOF)
        {
            alreadyRead = false;
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                string name = reader.LocalName;
                if (name != null)
                {
                    if (name == Spire.CompoundFile.Doc.ClipboardData.b("Yw", key))
                    {
                        // The flag is set so that no further Read follows. The loop relies on
                        // CopyNodeToStream having moved the original reader past the copied
                        // element.
                        ReadPictureElement(CopyToReader(reader));
                        alreadyRead = true;
                    }
                    else if (name == Spire.CompoundFile.Doc.ClipboardData.b("ZA", key))
                    {
                        ReadListStyle(reader);
                    }
                    else if (name == Spire.CompoundFile.Doc.ClipboardData.b("bg", key))
                    {
                        // ReadListReference reports itself whether it consumed the element, and
                        // that result decides whether the extra Read below runs.
                        alreadyRead = ReadListReference(reader);
                    }
                }
                if (!alreadyRead)
                {
                    reader.Read();
                }
            }
            // Whitespace is skipped after every step, so the loop condition tests the next
            // meaningful node.
            SkipWhitespace(reader);
        }
    }
    /// <summary>
    /// Copies the reader's current node into a memory stream and returns a new reader over that
    /// copy, so the copied element can be parsed on its own. The stream is rewound to 0 first,
    /// because after writing its position is at the end and a reader opened there would find no
    /// content. The stream is not disposed in this method.
    /// </summary>
    private System.Xml.XmlReader CopyToReader(System.Xml.XmlReader reader) {
        System.IO.MemoryStream stream = CopyNodeToStream(reader);
        stream.Position = 0L;
        return TextFormatHelpers.OpenXmlReader(stream);
    }
}
