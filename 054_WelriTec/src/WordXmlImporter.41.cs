/*
 * Reads style definitions from WordprocessingML XML into the document's style collection.
 * ReadStyleElement checks a style element, builds an empty style from its type attribute and reads
 * its id, custom and default flags. It then passes the element to ReadStyleProperties and adds the
 * style unless one with the same id already exists. While reading, ReadStyleProperties records
 * style ids and names, unresolved base-style references and unresolved links in shared maps, so
 * that LinkStyles and ApplyListStyles can resolve references after the styles are loaded.
 * ReadDocumentDefaults replaces the document's default character and paragraph formats.
 */
using System;
using System.Resources;
using WelriTec;
using WelriTec.Formatting;
using System.Xml;

using WelriTec.Documents;
using WelriTec.Interface;


internal partial class WordXmlImporter : IDisposable
{

    /// <summary>
    /// Apply the resolved list style to every paragraph style.
    /// </summary>
    private void ApplyListStyles()
    {
        ListStyle listStyle = null;
        string listStyleName = null;
        foreach (IStyle style in this.document.Styles)
        {
            // Only paragraph styles carry a ListFormat here, so every other style kind is passed
            // over.
            if (!(style is ParagraphStyle))
                continue;
            listStyle = (style as ParagraphStyle).ListFormat.CurrentListStyle;
            if (listStyle == null)
                continue;
            if (listStyle.BaseListStyleName == null)
                continue;
            // The list style name is resolved in two lookups through the same map. With entries
            // A→B and B→C, a base list style named A applies C. If either lookup misses, the
            // paragraph style keeps its current list style.
            if (!this.GetListStyleNames().ContainsKey(listStyle.BaseListStyleName))
                continue;
            listStyleName = this.GetListStyleNames()[listStyle.BaseListStyleName];
            if (!this.GetListStyleNames().ContainsKey(listStyleName))
                continue;
            string styleName = this.GetListStyleNames()[listStyleName];
            (style as ParagraphStyle).ListFormat.ApplyStyle(styleName);
        }
    }

    /// <summary>
    /// Update the all paragraph style link style.
    /// </summary>     
    private void LinkStyles()
    {
        // Each key of StyleIdMap is looked up as a style name in the document. Its value is an id,
        // which GetStyleIdMap turns into the linked style's name. Ids with no known name leave the
        // style unlinked.
        if (this.StyleIdMap != null)
        {
            foreach (string listItem in this.StyleIdMap.Keys)
            {
                Style style = this.document.Styles.FindByName(listItem);
                string styleName = this.StyleIdMap[listItem];
                if (this.GetStyleIdMap().ContainsKey(styleName))
                    style.LinkStyle = this.GetStyleIdMap()[styleName];
            }
        }
    }


    /// <summary>
    /// Parse the Style node.
    /// </summary>
    /// <param name="reader">The XML reader</param>
    /// <returns>True when the whole node was copied instead of being parsed.</returns>
    private bool ReadStyleElement(XmlReader reader)
    {
        string styleType = null;
        Style style = null;
        string attrValue = null;
        bool isDefault = false;
        IStyle existingStyle = null;
        if (reader == null)
            throw new ArgumentNullException(BookmarkStart.b("", 14));
        // Skips whitespace, comments and other non-element nodes so the checks below see the
        // element itself.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "ns0:style")
            throw new XmlException(BookmarkStart.b("", 14) + reader.LocalName);
        // An empty style element yields no style, and the reader is not advanced.
        if (reader.IsEmptyElement)
            return false;
        // With no attributes there is no type to build a style from, so the reader moves one node
        // on and the element is dropped.
        if (!reader.HasAttributes)
        {
            reader.Read();
            return false;
        }
        // The type is lowercased so that it matches the lowercase cases in CreateStyle.
        styleType = reader.GetAttribute("w:type", this.attributeNames["w:type"]).ToLower();
        // For this one type, the node is not parsed but copied as a whole, and true tells the
        // caller that the reader has already been moved past it.
        if (styleType == BookmarkStart.b("", 14))
        {
            this.CopyNodeToStream(reader);
            return true;
        }
        // An unknown type gives null, and the element is left unread.
        style = this.CreateStyle(styleType);
        if (style == null)
            return false;
        style.StyleId = reader.GetAttribute("w:styleId", this.attributeNames["w:styleId"]);
        attrValue = reader.GetAttribute("w:styleId", this.attributeNames["w:styleId"]);
        if (!string.IsNullOrEmpty(attrValue))
            style.IsCustomStyle = this.MatchesAttribute(reader, this.attributeNames["w:customStyle"], "w:customStyle");
        attrValue = reader.GetAttribute("w:default");
        if (!string.IsNullOrEmpty(attrValue))
            isDefault = this.MatchesAttribute(reader, this.attributeNames["w:default"], "w:default");
        // Puts the reader back on the element node, as opposed to an attribute, because
        // ReadStyleProperties checks the node type and local name.
        reader.MoveToElement();
        this.ReadStyleProperties(reader, style);
        // This check runs after the properties are read, so it uses the final StyleId. When two
        // definitions share an id, the first one added is kept and the later one is discarded.
        existingStyle = this.document.Styles.cjp(style.StyleId);
        if (existingStyle != null)
            return false;
        this.document.Styles.Add(style);
        // The default flag is recorded only for paragraph styles. A default character or table
        // style is still added, but it does not become a document default.
        if (isDefault && style.StyleType == StyleType.ParagraphStyle)
        {
            this.document.Styles.DefaultParaStyle = style as ParagraphStyle;
        }
        return false;
    }

    /// <summary>
    /// Parse the child nodes of the Style node.
    /// </summary>
    /// <param name="reader">The Xml object</param>
    /// <param name="style">The Style object</param>
    private void ReadStyleProperties(XmlReader reader, Style style)
    {
        if (reader == null)
            throw new ArgumentNullException(BookmarkStart.b("", 17));
        if (style == null)
            throw new ArgumentException(BookmarkStart.b("", 17));
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "ns0:style")
            throw new XmlException(BookmarkStart.b("", 17) + reader.LocalName);
        if (reader.IsEmptyElement)
            return;
        // The start element's name is stored so that the loop below stops when it reaches the
        // matching end tag.
        string endElement = reader.LocalName;
        // Set only when a basedOn child is seen. It decides whether ixc is called after the loop.
        bool hasBaseStyle = false;
        reader.Read();
        this.SkipToElement(reader);
        // Each branch handles the element under the reader. The shared Read and SkipToElement at
        // the bottom then move to the next element, so every branch must leave the reader inside
        // the style element.
        while (reader.LocalName != endElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string elementName = reader.LocalName;
                if (elementName == "w:rPr")
                {
                    // GetCharacterFormat picks the right format from the style's type, so run
                    // properties are read the same way for paragraph, character and table styles.
                    CharacterFormat charFormat = this.GetCharacterFormat(style);
                    this.ReadRunProperties(reader, charFormat);
                }
                else if (elementName == "w:pPr")
                {
                    ParagraphFormat paraFormat = this.GetParagraphFormat(style);
                    this.ReadParagraphProperties(reader, paraFormat);
                }
                else if (elementName == BookmarkStart.b("", 17))
                {
                    this.ReadCharacterProperties(reader, (style as TableStyle2).__n4e07408562bedb8b60ce05c1());
                }
                else if (elementName == BookmarkStart.b("", 17))
                {
                    this.ReadBorderColors(reader, (style as TableStyle2).GetFrameFormat());
                }
                else if (elementName == BookmarkStart.b("", 17))
                {
                    this.ReadBorderProperties(reader, (style as TableStyle2).GetBorders());
                }
                else if (elementName == BookmarkStart.b("", 17))
                {
                    this.ReadStyle(reader, style);
                }
                else if (elementName == "w:semiHidden")
                {
                    style.IsSemiHidden = this.ReadBooleanProperty(reader);
                }
                else if (elementName == "w:unhideWhenUsed")
                {
                    style.UnhideWhenUsed = this.ReadBooleanProperty(reader);
                }
                else if (elementName == "w:qFormat")
                {
                    style.IsPrimaryStyle = this.ReadBooleanProperty(reader);
                }
                else if (elementName == "w:link")
                {
                    // If the linked id already has a name, the link is set now. If not, the raw id
                    // is kept in the attribute map under this style's name, and a later link for
                    // the same name overwrites it.
                    string linkName = reader.GetAttribute("w:val", this.attributeNames["w:val"]);
                    if (this.GetStyleIdMap().ContainsKey(linkName))
                        style.LinkStyle = this.GetStyleIdMap()[linkName];
                    else if (this.GetAttributeMap().ContainsKey(style.Name))
                        this.GetAttributeMap()[style.Name] = linkName;
                    else
                        this.GetAttributeMap().Add(style.Name, linkName);
                }
                else if (elementName == BookmarkStart.b("", 17))
                {
                    string nextStyle = reader.GetAttribute(BookmarkStart.b("", 17), this.attributeNames[BookmarkStart.b("", 17)]);
                    style.NextStyle = nextStyle;
                }
                else if (elementName == "w:name")
                {
                    // For styles that are not custom, the lowercased name is replaced by its entry
                    // in BuiltinStyles when one exists. The id-to-name map keeps only the first
                    // name recorded for each id.
                    string key = reader.GetAttribute("w:name", this.attributeNames["w:name"]);
                    if (!style.IsCustomStyle && style.BuiltinStyles.ContainsKey(key.ToLower()))
                        key = style.BuiltinStyles[key.ToLower()];
                    if (!string.IsNullOrEmpty(style.StyleId) && !this.GetStyleIdMap().ContainsKey(style.StyleId))
                        this.GetStyleIdMap().Add(style.StyleId, key);
                    style.Name = key;
                }
                else if (elementName == "w:basedOn")
                {
                    if (style.Name.ToLower() != BookmarkStart.b("", 17))
                    {
                        // A base id with a known name is applied at once when a style of that name
                        // is already in the document. Otherwise the pair is kept in the paragraph
                        // style map under this style's id, to be resolved later.
                        string basedOn = reader.GetAttribute("w:basedOn", this.attributeNames["w:basedOn"]);
                        hasBaseStyle = true;
                        if (this.GetStyleIdMap().ContainsKey(basedOn))
                        {
                            IStyle baseStyle = this.document.Styles.FindByName(this.GetStyleIdMap()[basedOn]);
                            if (baseStyle != null)
                                style.ApplyBaseStyle(this.GetStyleIdMap()[basedOn]);
                            else
                                this.GetParagraphStyleMap().Add(style.StyleId, basedOn);
                        }
                        else if (!this.GetParagraphStyleMap().ContainsKey(style.StyleId))
                        {
                            this.GetParagraphStyleMap().Add(style.StyleId, basedOn);
                        }
                    }
                }
                else if (elementName == BookmarkStart.b("", 17))
                {
                    style.AutomaticallyUpdate = this.ReadBooleanProperty(reader);
                }
            }
            reader.Read();
            this.SkipToElement(reader);
        }
        // This runs only for a paragraph style that had no basedOn child but still has a BaseStyle
        // set.
        if (!hasBaseStyle && style.BaseStyle != null && style is ParagraphStyle)
        {
            style.ixc();
        }
    }

    /// <summary>
    /// Creates an empty style of the given style type.
    /// </summary>
    /// <param name="styleType">The style type</param>
    /// <returns>The new style, or null for an unknown type.</returns>
    private Style CreateStyle(string styleType)
    {
        Style style = null;
        // Only the three lowercase type strings make a style. Any other value returns null, and
        // ReadStyleElement skips that element.
        switch (styleType)
        {
            case "character":
                style = new CharacterStyleImpl(this.document);
                break;
            case "paragraph":
                style = new ParagraphStyle(this.document, false);
                break;
            case "table":
                style = new TableStyle2(this.document);
                break;
        }
        return style;
    }

    /// <summary>
    /// Parse the LatentStyles2010.
    /// </summary>
    /// <param name="reader">The Xml object.</param>
    private void ReadLatentStyles(XmlReader reader)
    {
        // The latent styles node is not parsed. The value returned by CopyNodeToStream is stored
        // on the document as it is.
        this.document.LatentStyles2010 = this.CopyNodeToStream(reader);
    }

    /// <summary>
    /// Parse the document defaults node.
    /// </summary>
    /// <param name="reader">The Xml object</param>
    private void ReadDocumentDefaults(XmlReader reader)
    {
        if (reader.LocalName != BookmarkStart.b("", 5))
            throw new XmlException(BookmarkStart.b("", 5));
        if (reader.IsEmptyElement)
            return;
        reader.Read();
        this.SkipToElement(reader);
        // Loops until the end tag whose name matches the start element. Non-element nodes in
        // between are passed over.
        while (reader.LocalName != BookmarkStart.b("", 5))
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                this.SkipToElement(reader);
                continue;
            }
            string property = reader.LocalName;
            if (property == BookmarkStart.b("", 5))
            {
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    this.SkipToElement(reader);
                    // A new CharacterFormat replaces any earlier default before the run properties
                    // are read. Its font names are then copied into DefaultFontNameTable.
                    this.document.DefCharFormat = new CharacterFormat(this.document);
                    this.ReadRunProperties(reader, this.document.DefCharFormat);
                    this.LoadFontNames(this.document, this.document.DefCharFormat);
                    // This extra Read moves past the end of the inner properties before the shared
                    // advance at the bottom of the loop.
                    reader.Read();
                }
            }
            else if (property == BookmarkStart.b("", 5))
            {
                // The default paragraph format is replaced even when the element is empty. In that
                // case it stays a fresh, unread ParagraphFormat.
                this.document.bev = new ParagraphFormat(this.document);
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    this.SkipToElement(reader);
                    // Properties are read only when the first child is a w:pPr start element. Any
                    // other child leaves the new format unread.
                    if (reader.LocalName == "w:pPr" && reader.IsStartElement())
                    {
                        this.ReadParagraphProperties(reader, this.document.bev);
                        reader.Read();
                    }
                }
            }
            reader.Read();
            this.SkipToElement(reader);
        }
    }

    /// <summary>
    /// Stores the default font names of the given format in the document.
    /// </summary>
    /// <param name="doc">The document</param>
    /// <param name="format">The default character format</param>
    private void LoadFontNames(Document doc, CharacterFormat format)
    {
        // Copies the ASCII, far-east, bidirectional and non-far-east font names from the format
        // into the document's default font table.
        doc.DefaultFontNameTable.loh(format.FontNameAscii);
        doc.DefaultFontNameTable.loi(format.FontNameFarEast);
        doc.DefaultFontNameTable.loj(format.FontNameBidi);
        doc.DefaultFontNameTable.log(format.FontNameNonFarEast);
    }

    /// <summary>
    /// Gets the character format of the given style.
    /// </summary>
    /// <param name="style">The style</param>
    /// <returns>The character format of the style.</returns>
    private CharacterFormat GetCharacterFormat(Style style)
    {
        // The style type decides which cast is used. Any type other than table or character is
        // treated as a paragraph style.
        if (style.StyleType == StyleType.TableStyle)
            return (style as TableStyle2).CharacterFormat;
        if (style.StyleType == StyleType.CharacterStyle)
            return (style as CharacterStyleImpl).CharacterFormat;
        return (style as ParagraphStyle).CharacterFormat;
    }
}
