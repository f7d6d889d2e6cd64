/*
 * Reads the style definitions of a WordprocessingML styles part from a forward-only XmlReader into
 * the document model. ReadStyle checks a style element, picks the style class from its type
 * attribute through CreateStyle, fills the style in ReadStyleProperties, and adds it to
 * document.Styles unless its id is already present. References to names, base styles and linked
 * styles go through shared maps (StyleIds, IdMap, Aliases), so a reference to a style not yet
 * loaded can be resolved later. LinkStyles and ApplyBaseListStyles depend on those maps and loaded
 * styles, so they only make sense once the styles have been read. ReadDocDefaults builds the
 * document-wide default character and paragraph formats and copies the default fonts into the font
 * name table.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Formatting;

//It is responsible for load OpenXml paragraph style, character style and table style
internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// Resolves the base list style for paragraph styles.
    /// </summary>
    private void ApplyBaseListStyles()
    {
        // Only paragraph styles whose current list style names a base list style are changed;
        // every other style is left as it is.
        foreach (IStyle istyle in document.Styles)
        {
            if (istyle is ParagraphStyle)
            {
                ParagraphStyle paragraphStyle = istyle as ParagraphStyle;
                ListStyle listStyle = paragraphStyle.ListFormat.CurrentListStyle;

                if (listStyle != null && listStyle.BaseListStyleName != null)
                {
                    // The base name goes through ListStyleNameMap twice: if base A maps to B and B
                    // maps to C, then C is applied. If either lookup misses, the style keeps its
                    // list style.
                    if (ListStyleNameMap().ContainsKey(listStyle.BaseListStyleName))
                    {
                        string baseName = ListStyleNameMap()[listStyle.BaseListStyleName];
                        if (ListStyleNameMap().ContainsKey(baseName))
                        {
                            string newName = ListStyleNameMap()[baseName];
                            paragraphStyle.ListFormat.ApplyStyle(newName);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each style id stored in the linked style ids, finds the style and sets its link style, if the linked style has been loaded.
    /// </summary>
    private void LinkStyles()
    {
        // Without collected linked ids there is nothing to resolve.
        if (LinkedStyleIds == null)
            return;

        // Keys are looked up as style names, and values are style ids translated to names through
        // StyleIds; a link whose id was never registered is skipped.
        foreach (string styleId in LinkedStyleIds.Keys)
        {
            Style style = document.Styles.FindByName(styleId);
            string link = LinkedStyleIds[styleId];
            if (StyleIds().ContainsKey(link))
                style.LinkStyle = StyleIds()[link];
        }
    }

    #region function
    //load a style of paragraph, character or table
    private bool ReadStyle(XmlReader reader)
    {
        String val;
        Style style = null;
        String value;
        bool isDefault = false;

        if (reader == null)
            throw new ArgumentNullException(BookmarkStart.b(27322));

        // Skips whitespace and other non-element nodes, so the name check below sees the style
        // element itself.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != BookmarkStart.b(27243))
            throw new XmlException(BookmarkStart.b(27190) + reader.LocalName);

        //jump empty node
        if (reader.IsEmptyElement)
            return false;

        // An element without attributes has no type, so the reader moves one node on and nothing
        // is loaded.
        if (!reader.HasAttributes)
        {
            reader.Read();
            return false;
        }

        // The type value is lowercased, so matching it here and in CreateStyle ignores case.
        val = reader.GetAttribute(BookmarkStart.b(27190), namespaceUris[BookmarkStart.b(27190)]).ToLower();

        // One type value is not turned into a style; its node is copied with CopyNodeToStream.
        // This is the only path that returns true.
        if (val == BookmarkStart.b(27257))
        {
            CopyNodeToStream(reader);
            return true;
        }

        // A type that CreateStyle does not recognise gives null, and the element is skipped.
        style = CreateStyle(val);
        if (style == null)
            return false;

        style.StyleId = reader.GetAttribute(BookmarkStart.b(27218), namespaceUris[BookmarkStart.b(27218)]);
        // The namespaced form of this attribute sets IsCustomStyle; the form without a namespace,
        // checked next, decides whether isDefault is read.
        value = reader.GetAttribute(BookmarkStart.b("", 17), namespaceUris[BookmarkStart.b("", 17)]);
        if (!string.IsNullOrEmpty(value))
            style.IsCustomStyle = ReadFlagAttribute(reader, namespaceUris[BookmarkStart.b("", 17)], BookmarkStart.b("", 17));

        value = reader.GetAttribute(BookmarkStart.b("", 17));
        if (!string.IsNullOrEmpty(value))
            isDefault = ReadFlagAttribute(reader, namespaceUris[BookmarkStart.b("", 17)], BookmarkStart.b("", 17));

        // Puts the reader back on the element node if it was left on an attribute, so
        // ReadStyleProperties finds the element it checks for.
        reader.MoveToElement();
        ReadStyleProperties(reader, style);

        // When an id repeats, the first style wins. The later one is still read, so its properties
        // can touch the shared maps, but it is not added.
        if (document.Styles.FindById(style.StyleId) != null)
            return false;

        document.Styles.Add(style);
        // A default flag counts only on a paragraph style; other style types ignore it.
        if (isDefault && style.StyleType == StyleType.ParagraphStyle)
            document.Styles.DefaultParaStyle = style as ParagraphStyle;

        return false;
    }

    //Create style from w:type attribute
    private Style CreateStyle(String val)
    {
        Style istyle = null;
        // Three type values map to three classes. ConditionalStyle is the only one whose table,
        // row and cell formats ReadStyleProperties fills.
        if (val == BookmarkStart.b(27174))
            istyle = new InternalCharacterStyle(document);
        else if (val == BookmarkStart.b(27165))
            istyle = new ParagraphStyle((IDocument)document, false);
        else if (val == BookmarkStart.b(27153))
            istyle = new ConditionalStyle(document);
        return istyle;
    }

    //load presentation of latent style
    private void ReadLatentStyles(XmlReader reader)
    {
        // Latent styles are not parsed; the copied node is stored on the document as it is.
        document.LatentStyles2010 = CopyNodeToStream(reader);
    }

    /// <summary>
    /// load default character format and default paragraph format
    /// </summary>
    private void ReadDocDefaults(XmlReader reader)
    {
        String name;

        if (reader.LocalName != BookmarkStart.b(27196))
        {
            throw new XmlException(BookmarkStart.b(27196));
        }
        //Jump empty node
        if (reader.IsEmptyElement)
            return;

        // Steps into the children. The loop ends at the first node whose local name equals the
        // element's own name, normally its end tag.
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != BookmarkStart.b(27196))
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }

            name = reader.LocalName;
            // A new CharacterFormat replaces any earlier default. It is read from the first child
            // element, and its fonts are then copied into the font name table.
            if (name == BookmarkStart.b(27231))
            {
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    SkipToElement(reader);
                    document.DefCharFormat = new CharacterFormat(document);
                    ReadCharacterFormat(reader, document.DefCharFormat);
                    ApplyDefaultFonts(document, document.DefCharFormat);
                    // This extra Read moves past the child's content before the loop's own advance
                    // at the bottom.
                    reader.Read();
                }
            }
            else if (name == BookmarkStart.b("", 14))
            {
                // The default paragraph format is created even for an empty element, so it is
                // non-null whenever this child appears. It is filled only when the first inner
                // element has the same name and is a start element.
                document.DefParaFormat = new ParagraphFormat(document);
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    SkipToElement(reader);
                    if (reader.LocalName == BookmarkStart.b("", 14) && reader.IsStartElement())
                    {
                        ReadParagraphProperties(reader, document.DefParaFormat);
                        reader.Read();
                    }
                }
            }

            // Each pass ends by moving to the next element, and the loop condition checks that
            // element.
            reader.Read();
            SkipToElement(reader);
        }
    }

    #endregion
    /// <summary>
    /// Loads the style properties.
    /// </summary>
    /// <param name="reader">xml reader.</param>
    /// <param name="style">The style.</param>
    private void ReadStyleProperties(XmlReader reader, Style style)
    {
        if (reader == null)
            throw new ArgumentNullException(BookmarkStart.b("", 12));
        if (style == null)
            throw new ArgumentException(BookmarkStart.b("", 12));

        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != BookmarkStart.b("", 12))
            throw new XmlException(BookmarkStart.b("", 12) + reader.LocalName);

        if (reader.IsEmptyElement)
            return;

        string nodeName = reader.LocalName;
        bool hasBaseStyle = false;
        reader.Read();
        SkipToElement(reader);

        // Child elements are processed until the end tag with the same local name as the
        // properties element.
        while (reader.LocalName != nodeName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }

            // The keyword table is built on first use and stored in KeywordTables, so later calls
            // reuse it. It maps child element names to the case numbers 0 to 13 below.
            if (KeywordTables.TokenTable087 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(14);
                table.Add(BookmarkStart.b("", 12), 0);
                table.Add(BookmarkStart.b("", 12), 1);
                table.Add(BookmarkStart.b("", 12), 2);
                table.Add(BookmarkStart.b("", 12), 3);
                table.Add(BookmarkStart.b("", 12), 4);
                table.Add(BookmarkStart.b("", 12), 5);
                table.Add(BookmarkStart.b("", 12), 6);
                table.Add(BookmarkStart.b("", 12), 7);
                table.Add(BookmarkStart.b("", 12), 8);
                table.Add(BookmarkStart.b("", 12), 9);
                table.Add(BookmarkStart.b("", 12), 10);
                table.Add(BookmarkStart.b("", 12), 11);
                table.Add(BookmarkStart.b("", 12), 12);
                table.Add(BookmarkStart.b("", 12), 13);
                KeywordTables.TokenTable087 = table;
            }

            int num;
            // Children whose names are not in the table are passed over without effect.
            if (KeywordTables.TokenTable087.TryGetValue(reader.LocalName, out num))
            {
                switch (num)
                {
                    case 0:
                        // GetCharacterFormat chooses which object's character format receives
                        // these properties, based on the style type.
                        CharacterFormat charStyle = GetCharacterFormat(style);
                        ReadCharacterFormat(reader, charStyle);
                        break;

                    case 1:
                        ParagraphFormat paraFormat = GetParagraphFormat(style);
                        ReadParagraphProperties(reader, paraFormat);
                        break;

                    case 2:
                        // The table, row and cell cases cast to ConditionalStyle, so they apply to
                        // styles that CreateStyle built as ConditionalStyle.
                        ReadTableProperties(reader, (style as ConditionalStyle).GetTableFormat());
                        break;

                    case 3:
                        ReadLayout(reader, (style as ConditionalStyle).GetRowFormat());
                        break;

                    case 4:
                        ReadHorizontalMerge(reader, (style as ConditionalStyle).GetCellFormat());
                        break;

                    case 5:
                        // This is the two-argument ReadStyle overload, not the element loader
                        // above.
                        ReadStyle(reader, style);
                        break;

                    case 6:
                        style.IsSemiHidden = ReadToggleValue(reader);
                        break;

                    case 7:
                        style.UnhideWhenUsed = ReadToggleValue(reader);
                        break;

                    case 8:
                        style.IsPrimaryStyle = ReadToggleValue(reader);
                        break;

                    case 9:
                        // If the linked id is already registered in StyleIds, the link is set now.
                        // Otherwise the id is stored in Aliases under this style's name, replacing
                        // any earlier entry.
                        String link = reader.GetAttribute(BookmarkStart.b(27259), namespaceUris[BookmarkStart.b(27259)]);
                        if (StyleIds().ContainsKey(link))
                        {
                            style.LinkStyle = StyleIds()[link];
                        }
                        else if (Aliases().ContainsKey(style.Name))
                        {
                            Aliases()[style.Name] = link;
                        }
                        else
                        {
                            Aliases().Add(style.Name, link);
                        }
                        break;

                    case 10:
                        String nxt = reader.GetAttribute(BookmarkStart.b(27264), namespaceUris[BookmarkStart.b(27264)]);
                        style.NextStyle = nxt;
                        break;

                    case 11:
                        // For a non-custom style, the lowercased name is replaced by its
                        // BuiltinStyles entry. The style id is then registered against that name
                        // once, and the first registration wins. Base and link references use this
                        // to turn ids into names.
                        string name = reader.GetAttribute(BookmarkStart.b(27220), namespaceUris[BookmarkStart.b(27220)]);
                        if (!style.IsCustomStyle && style.BuiltinStyles.ContainsKey(name.ToLower()))
                            name = style.BuiltinStyles[name.ToLower()];
                        if (!string.IsNullOrEmpty(style.StyleId) && !StyleIds().ContainsKey(style.StyleId))
                            StyleIds().Add(style.StyleId, name);
                        style.Name = name;
                        break;

                    case 12:
                        // One style name is excluded. For any other name, if the base id has a
                        // registered name and that style is loaded, the base applies now;
                        // otherwise the pair from this style's id to the base id goes into IdMap.
                        if (style.Name.ToLower() != BookmarkStart.b("", 12))
                        {
                            String basename = reader.GetAttribute(BookmarkStart.b(27248), namespaceUris[BookmarkStart.b(27248)]);
                            hasBaseStyle = true;
                            if (StyleIds().ContainsKey(basename))
                            {
                                if (document.Styles.FindByName(StyleIds()[basename]) != null)
                                    style.ApplyBaseStyle(StyleIds()[basename]);
                                else
                                    IdMap().Add(style.StyleId, basename);
                            }
                            else if (!IdMap().ContainsKey(style.StyleId))
                            {
                                IdMap().Add(style.StyleId, basename);
                            }
                        }
                        break;

                    case 13:
                        style.AutomaticallyUpdate = ReadToggleValue(reader);
                        break;

                    default:
                        break;
                }
            }

            reader.Read();
            SkipToElement(reader);
        }

        // A paragraph style with no base element, but already holding a BaseStyle, has that base
        // reset.
        if (!hasBaseStyle && style.BaseStyle != null && style is ParagraphStyle)
            style.ResetBaseStyle();
    }

    private void ApplyDefaultFonts(Document doc, CharacterFormat chr)
    {
        // Copies the four font slots of the default character format into the document's default
        // font name table.
        doc.DefaultFontNameTable.SetAsciiFont(chr.FontNameAscii);
        doc.DefaultFontNameTable.SetEastAsiaFont(chr.FontNameFarEast);
        doc.DefaultFontNameTable.SetComplexScriptFont(chr.FontNameBidi);
        doc.DefaultFontNameTable.SetNonEastAsiaFont(chr.FontNameNonFarEast);
    }
    /// <summary>
    /// Gets the character format of the specified style.
    /// </summary>
    /// <param name="style">The style.</param>
    /// <returns></returns>
    private CharacterFormat GetCharacterFormat(Style style)
    {
        // Table and character styles use their own CharacterFormat; any other style type is cast
        // to ParagraphStyle.
        switch (style.StyleType)
        {
            case StyleType.TableStyle:
                return (style as ConditionalStyle).CharacterFormat;

            case StyleType.CharacterStyle:
                return (style as InternalCharacterStyle).CharacterFormat;
        }
        return (style as ParagraphStyle).CharacterFormat;
    }
}
