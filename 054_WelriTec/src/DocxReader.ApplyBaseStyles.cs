/*
 * Reads style definitions from an XML reader into the document's style collection, and afterwards
 * resolves references between styles that could not be settled while reading. ReadStyle checks the
 * element, builds a style through CreateStyle, reads its id and flags, then fills it through
 * ReadStyleProperties before adding it to the document. ReadStyleProperties sets base and link
 * styles at once when the target id is already in StyleNameIds; otherwise it stores the id in
 * BaseStyleNames or LinkStyleNames. ApplyBaseStyles and ApplyLinkStyles later resolve those
 * deferred ids through StyleNameIds, so they only find targets registered by the time they run.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Resolves deferred base-style references: for each style name in baseStyleNames, the stored
    /// base id is mapped to a name through StyleNameIds and applied. Styles not found by name, or
    /// whose base id was never registered, are skipped without error.
    /// </summary>
    private void ApplyBaseStyles()
    {
        // A null map means no deferred base references were recorded.
        if (baseStyleNames == null)
            return;
        foreach (string name in this.baseStyleNames.Keys)
        {
            Style targetStyle = this.document.Styles.FindByName(name);
            if (targetStyle == null)
                continue;
            if (!this.StyleNameIds.ContainsKey(baseStyleNames[name]))
                continue;
            targetStyle.ApplyBaseStyle(this.StyleNameIds[baseStyleNames[name]]);
        }
    }

    /// <summary>
    /// Re-links the list formats of paragraph styles. The current list style's BaseListStyleName is
    /// looked up in ListStyleNames, and the value found is looked up again in the same map to get
    /// the name passed to ApplyStyle. If either lookup misses, the style is left unchanged.
    /// Example: with entries A→B and B→C, a base list name A ends in ApplyStyle("C").
    /// </summary>
    private void ApplyListStyles()
    {
        foreach (IStyle style in this.document.Styles)
        {
            // Only paragraph styles are handled here; character and table styles are skipped.
            if (!(style is ParagraphStyle))
                continue;
            ListStyle listStyle = (style as ParagraphStyle).ListFormat.CurrentListStyle;
            if (listStyle == null || listStyle.BaseListStyleName == null)
                continue;
            if (!this.ListStyleNames.ContainsKey(listStyle.BaseListStyleName))
                continue;
            string listStyleKey = this.ListStyleNames[listStyle.BaseListStyleName];
            if (!this.ListStyleNames.ContainsKey(listStyleKey))
                continue;
            string listStyleName = this.ListStyleNames[listStyleKey];
            (style as ParagraphStyle).ListFormat.ApplyStyle(listStyleName);
        }
    }

    /// <summary>
    /// Sets LinkStyle from link ids deferred by ReadStyleProperties, turning each id into a style
    /// name through StyleNameIds; ids still unknown leave the style unlinked.
    /// </summary>
    private void ApplyLinkStyles()
    {
        if (linkStyleNames == null)
            return;
        foreach (string name in this.linkStyleNames.Keys)
        {
            Style targetStyle = this.document.Styles.FindByName(name);
            string linkStyleId = linkStyleNames[name];
            if (this.StyleNameIds.ContainsKey(linkStyleId))
                targetStyle.LinkStyle = this.StyleNameIds[linkStyleId];
        }
    }

    /// <summary>
    /// Reads the child elements of a style element into the given style. An empty element leaves
    /// the style unchanged. Each child name is mapped through a shared table to an id from 0 to 13
    /// and dispatched; unknown names and non-element nodes are stepped over. The loop ends at the
    /// first node whose local name equals the opening element's, normally its end tag.
    /// </summary>
    private void ReadStyleProperties(XmlReader reader, Style style)
    {
        if (reader == null)
            throw new ArgumentNullException(BookmarkStart.b("Unknown Op Code: {0}", 10));
        if (style == null)
            throw new ArgumentException(BookmarkStart.b("Unknown Op Code: {0}", 10));

        // Skips non-element nodes, such as whitespace, until the start tag is reached.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();
        if (reader.LocalName != BookmarkStart.b("Unknown Op Code: {0}", 10))
            throw new XmlException(BookmarkStart.b("Unknown Op Code: {0}", 10) + reader.LocalName);
        if (reader.IsEmptyElement)
            return;

        string endTag = reader.LocalName;
        bool hasBaseStyle = false;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != endTag)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string elementName = reader.LocalName;
                // The name-to-id table is built on first use and stored on LookupTables, so every
                // later call reuses it.
                if (LookupTables.elementIds == null)
                {
                    Dictionary<string, int> elements = new Dictionary<string, int>(14);
                    elements.Add(BookmarkStart.b("Unknown Op Code: {0}", 10), 0);
                    elements.Add(BookmarkStart.b("Unknown Op Code: {0}", 10), 1);
                    elements.Add(BookmarkStart.b("Unknown Op Code: {0}", 10), 2);
                    elements.Add(BookmarkStart.b("Unknown Op Code: {0}", 10), 3);
                    elements.Add(BookmarkStart.b("Unknown Op Code: {0}", 10), 4);
                    elements.Add(BookmarkStart.b("Unknown Op Code: {0}", 10), 5);
                    elements.Add(BookmarkStart.b("Unknown Op Code: {0}", 10), 6);
                    elements.Add(BookmarkStart.b("Unknown Op Code: {0}", 10), 7);
                    elements.Add(BookmarkStart.b("Unknown Op Code: {0}", 10), 8);
                    elements.Add(BookmarkStart.b("Unknown Op Code: {0}", 10), 9);
                    elements.Add(BookmarkStart.b("Unknown Op Code: {0}", 10), 10);
                    elements.Add(BookmarkStart.b("Unknown Op Code: {0}", 10), 11);
                    elements.Add(BookmarkStart.b("Unknown Op Code: {0}", 10), 12);
                    elements.Add(BookmarkStart.b("Unknown Op Code: {0}", 10), 13);
                    LookupTables.elementIds = elements;
                }
                int elementId;
                if (elementName != null && LookupTables.elementIds.TryGetValue(elementName, out elementId))
                {
                    switch (elementId)
                    {
                        // Cases 0 and 1 obtain the format object from the style through helper
                        // methods and fill it from the child element.
                        case 0:
                            CharacterFormat charFormat = GetCharacterFormat(style);
                            ReadCharacterFormat(reader, charFormat);
                            break;
                        case 1:
                            ParagraphFormat paraFormat = GetParagraphFormat(style);
                            ReadParagraphFormat(reader, paraFormat);
                            break;
                        // Cases 2 to 4 cover table styles and reach their formats through a
                        // TableStyle2 cast.
                        case 2:
                            ReadTableFormat(reader, (style as TableStyle2).GetTableFormat());
                            break;
                        case 3:
                            ReadTextProperties(reader, (style as TableStyle2).GetRowFormat());
                            break;
                        case 4:
                            ReadCellFormat(reader, (style as TableStyle2).GetCellFormat());
                            break;
                        case 5:
                            ReadStyle(reader, style);
                            break;
                        // Cases 6, 7, 8 and 13 store on/off values read by ReadToggleValue.
                        case 6:
                            style.IsSemiHidden = ReadToggleValue(reader);
                            break;
                        case 7:
                            style.UnhideWhenUsed = ReadToggleValue(reader);
                            break;
                        case 8:
                            style.IsPrimaryStyle = ReadToggleValue(reader);
                            break;
                        // If the linked id is already registered, the link is set now; otherwise
                        // the id is stored under this style's name, replacing any earlier entry,
                        // for ApplyLinkStyles to resolve later.
                        case 9:
                            string linkStyleId = reader.GetAttribute(BookmarkStart.b("Unknown Op Code: {0}", 10), namespaceUris[BookmarkStart.b("Unknown Op Code: {0}", 10)]);
                            if (this.StyleNameIds.ContainsKey(linkStyleId))
                                style.LinkStyle = this.StyleNameIds[linkStyleId];
                            else if (this.LinkStyleNames.ContainsKey(style.Name))
                                this.LinkStyleNames[style.Name] = linkStyleId;
                            else
                                this.LinkStyleNames.Add(style.Name, linkStyleId);
                            break;
                        case 10:
                            string nextStyle = reader.GetAttribute(BookmarkStart.b("Unknown Op Code: {0}", 10), namespaceUris[BookmarkStart.b("Unknown Op Code: {0}", 10)]);
                            style.NextStyle = nextStyle;
                            break;
                        // For non-custom styles, the lower-cased name is looked up in
                        // BuiltinStyles and replaced by the mapped value. The id-to-name pair is
                        // registered only once per id, so a later style with the same StyleId does
                        // not overwrite the first name.
                        case 11:
                            string styleName = reader.GetAttribute(BookmarkStart.b("Unknown Op Code: {0}", 10), namespaceUris[BookmarkStart.b("Unknown Op Code: {0}", 10)]);
                            if (!style.IsCustomStyle && style.BuiltinStyles.ContainsKey(styleName.ToLower()))
                                styleName = style.BuiltinStyles[styleName.ToLower()];
                            if (!string.IsNullOrEmpty(style.StyleId) && !this.StyleNameIds.ContainsKey(style.StyleId))
                                this.StyleNameIds.Add(style.StyleId, styleName);
                            style.Name = styleName;
                            break;
                        // For one particular style name, compared in lower case, the base
                        // reference is ignored and hasBaseStyle stays false.
                        case 12:
                            if (style.Name.ToLower() == BookmarkStart.b("Unknown Op Code: {0}", 10))
                                break;
                            string baseStyleId = reader.GetAttribute(BookmarkStart.b("Unknown Op Code: {0}", 10), namespaceUris[BookmarkStart.b("Unknown Op Code: {0}", 10)]);
                            hasBaseStyle = true;
                            // If the base id is known and its style is already in the document, it
                            // is applied now. If the id is known but no style with that name
                            // exists yet, or the id is unknown, it is deferred in BaseStyleNames.
                            // An unknown id is only deferred when this StyleId has no entry yet.
                            if (this.StyleNameIds.ContainsKey(baseStyleId))
                            {
                                IStyle parentStyle = this.document.Styles.FindByName(this.StyleNameIds[baseStyleId]);
                                if (parentStyle != null)
                                    style.ApplyBaseStyle(this.StyleNameIds[baseStyleId]);
                                else
                                    this.BaseStyleNames.Add(style.StyleId, baseStyleId);
                            }
                            else if (!this.BaseStyleNames.ContainsKey(style.StyleId))
                            {
                                this.BaseStyleNames.Add(style.StyleId, baseStyleId);
                            }
                            break;
                        case 13:
                            style.AutomaticallyUpdate = ReadToggleValue(reader);
                            break;
                    }
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }

        // A paragraph style whose element had no base-style child loses any base style it held
        // before reading.
        if (!hasBaseStyle && style.BaseStyle != null && style is ParagraphStyle)
            style.ResetBaseStyle();
    }

    /// <summary>
    /// Keeps the latent styles element as a stream on the document through CopyNodeToStream,
    /// without parsing it here.
    /// </summary>
    private void ReadLatentStyles(XmlReader reader)
    {
        this.document.LatentStyles2010 = CopyNodeToStream(reader);
    }

    /// <summary>
    /// Reads one style element. It returns true only when the type attribute matches one particular
    /// value; that element is copied through CopyNodeToStream and the copy is not kept. Every other
    /// path returns false. An empty element returns without moving the reader, and an element
    /// without attributes is stepped past by one Read.
    /// </summary>
    private bool ReadStyle(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(BookmarkStart.b("Control cannot be empty.", 7));

        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();
        if (reader.LocalName != BookmarkStart.b("Unknown Op Code: {0}", 7))
            throw new XmlException(BookmarkStart.b("Unknown Op Code: {0}", 7) + reader.LocalName);
        if (reader.IsEmptyElement)
            return false;
        if (!reader.HasAttributes)
        {
            reader.Read();
            return false;
        }

        string styleType = reader.GetAttribute(BookmarkStart.b("Unknown Op Code: {0}", 7), namespaceUris[BookmarkStart.b("Unknown Op Code: {0}", 7)]);
        // Lower-casing makes the type comparisons, including those in CreateStyle,
        // case-insensitive.
        if (styleType != null)
            styleType = styleType.ToLower();
        if (styleType == BookmarkStart.b("Unknown Op Code: {0}", 7))
        {
            CopyNodeToStream(reader);
            return true;
        }

        Style style = CreateStyle(styleType);
        // Unrecognised types produce no style, and the element is left unread.
        if (style == null)
            return false;

        style.StyleId = reader.GetAttribute(BookmarkStart.b("Unknown Op Code: {0}", 7), namespaceUris[BookmarkStart.b("Unknown Op Code: {0}", 7)]);
        string attributeValue = reader.GetAttribute(BookmarkStart.b("Unknown Op Code: {0}", 7), namespaceUris[BookmarkStart.b("Unknown Op Code: {0}", 7)]);
        bool isDefault = false;
        // The attribute text only decides whether CheckAttributeValue is called; the flag value
        // itself comes from that call.
        if (!string.IsNullOrEmpty(attributeValue))
            style.IsCustomStyle = CheckAttributeValue(reader, namespaceUris[BookmarkStart.b("Unknown Op Code: {0}", 7)], BookmarkStart.b("Unknown Op Code: {0}", 7));
        attributeValue = reader.GetAttribute(BookmarkStart.b("Unknown Op Code: {0}", 7));
        if (!string.IsNullOrEmpty(attributeValue))
            isDefault = CheckAttributeValue(reader, namespaceUris[BookmarkStart.b("Unknown Op Code: {0}", 7)], BookmarkStart.b("Unknown Op Code: {0}", 7));

        // Returns the reader to the element node, in case the attribute reads left it on an
        // attribute, before ReadStyleProperties starts.
        reader.MoveToElement();
        ReadStyleProperties(reader, style);

        // A style whose id is already in the collection is read but not added, so the first style
        // with a given id is the one kept. Only a newly added paragraph style flagged as default
        // becomes DefaultParaStyle.
        IStyle existingStyle = this.document.Styles.FindById(style.StyleId);
        if (existingStyle == null)
        {
            this.document.Styles.Add(style);
            if (isDefault && style.StyleType == StyleType.ParagraphStyle)
                this.document.Styles.DefaultParaStyle = style as ParagraphStyle;
        }
        return false;
    }

    /// <summary>
    /// Maps a lower-cased type string to a new character, paragraph or table style bound to this
    /// document. A null type, or one matching no branch, returns null.
    /// </summary>
    private Style CreateStyle(string styleType)
    {
        Style style = null;
        if (styleType == null)
            return style;
        if (styleType == BookmarkStart.b("Latent styles", 0))
        {
            style = new CharacterStyle2(this.document);
        }
        else if (styleType == BookmarkStart.b("Latent styles", 0))
        {
            style = new ParagraphStyle(this.document, false);
        }
        else if (styleType == BookmarkStart.b("Latent styles", 0))
        {
            style = new TableStyle2(this.document);
        }
        return style;
    }

}
