/*
 * Reads the style part of a document's XML into the document model: the document defaults, the
 * latent styles and each style element. ReadDocDefaults fills the document's default character and
 * paragraph formats and copies the default fonts into the document's font name table. ReadStyle
 * walks one style element and sends each known child to a format reader or sets a style property.
 * Style ids are resolved through GetStyleNames; links and base styles that cannot be resolved yet
 * are stored in GetStyleMap or GetStringMap. A style's name child must come before its link child
 * in the XML, because the link case keys on the style's Name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocumentXmlReader : IDisposable
	{
		/// <summary>
		/// The three type strings are tested in order and the first match wins. Any other value
		/// returns null, so callers must handle a null style.
		/// </summary>
		private Style CreateStyle(string styleType)
        {
            Style style = null;
            if (styleType == spr6948.φ4d1a7de82755c4902724899e(18))
            {
                style = new CharacterStyle2(this.document);
            }
            else if (styleType == spr6948.φ4d1a7de82755c4902724899e(18))
            {
                style = new ParagraphStyle(this.document);
            }
            else if (styleType == spr6948.φ4d1a7de82755c4902724899e(18))
            {
                style = new TableStyle2(this.document);
            }
            return style;
        }

		private void ReadLatentStyles(XmlReader xmlmo) 
        {
            // Replaces whatever LatentStyles2010 the document held with the parsed result.
            this.document.LatentStyles2010 = ParseLatentStyles(xmlmo);
        }

        private void ReadDocDefaults(XmlReader xmlmo) 
        {
            // The reader must already be on the defaults element, or an XmlException is thrown. An
            // empty element leaves the document's existing defaults unchanged.
            if (xmlmo.LocalName != spr6948.φ4d1a7de82755c4902724899e(14))
            {
                throw new XmlException(spr6948.φ4d1a7de82755c4902724899e(14));
            }
            if (xmlmo.IsEmptyElement)
            {
                return;
            }
            xmlmo.Read();
            this.SkipWhitespace(xmlmo);
            // The loop stops only when it reaches a node with the element's own name, which is its
            // end tag. Children that are not elements are stepped over, one Read at a time.
            while (xmlmo.LocalName != spr6948.φ4d1a7de82755c4902724899e(14))
            {
                if (xmlmo.NodeType != XmlNodeType.Element)
                {
                    xmlmo.Read();
                    this.SkipWhitespace(xmlmo);
                    continue;
                }
                string elementName = xmlmo.LocalName;
                if (elementName == spr6948.φ4d1a7de82755c4902724899e(14))
                {
                    if (!xmlmo.IsEmptyElement)
                    {
                        xmlmo.Read();
                        this.SkipWhitespace(xmlmo);
                        // A fresh CharacterFormat replaces any earlier default. ReadRunProperties
                        // must fill it before CopyFontNames runs, because the copy reads the font
                        // names that the read just set.
                        this.document.DefCharFormat = new CharacterFormat(this.document);
                        this.ReadRunProperties(xmlmo, this.document.DefCharFormat);
                        this.CopyFontNames(this.document, this.document.DefCharFormat);
                        // This Read steps past the end of the run-properties content. The shared
                        // Read at the bottom of the loop then moves on to the next sibling.
                        xmlmo.Read();
                    }
                }
                else if (elementName == spr6948.φ4d1a7de82755c4902724899e(14))
                {
                    // Unlike the character branch, the default paragraph format is replaced even
                    // when the element is empty. In that case the new format simply stays unread.
                    this.document.DefParaFormat = new ParagraphFormat(this.document);
                    if (!xmlmo.IsEmptyElement)
                    {
                        xmlmo.Read();
                        this.SkipWhitespace(xmlmo);
                        // The paragraph format is read only when the first significant child has
                        // the expected name and is a start tag. Any other first child leaves
                        // DefParaFormat freshly created but unfilled.
                        if (xmlmo.LocalName == spr6948.φ4d1a7de82755c4902724899e(14) && xmlmo.IsStartElement())
                        {
                            this.ReadParagraphFormat(xmlmo, this.document.DefParaFormat);
                            xmlmo.Read();
                        }
                    }
                }
                // Every branch ends here, so unrecognised child elements are skipped by this
                // single Read.
                xmlmo.Read();
                this.SkipWhitespace(xmlmo);
            }
        }

        /// <summary>
        /// Copies four font slots from the default character format into the document's
        /// DefaultFontNameTable: ASCII, far-east, bidi and non-far-east.
        /// </summary>
        private void CopyFontNames(Document docmo, CharacterFormat chrfmtmo) 
        {
            docmo.DefaultFontNameTable.SetAsciiFontName(chrfmtmo.FontNameAscii);
            docmo.DefaultFontNameTable.SetFarEastFontName(chrfmtmo.FontNameFarEast);
            docmo.DefaultFontNameTable.SetBidiFontName(chrfmtmo.FontNameBidi);
            docmo.DefaultFontNameTable.SetNonFarEastFontName(chrfmtmo.FontNameNonFarEast);
        }

        /// <summary>
        /// The object is cast by its StyleType. Any type other than table or character is treated
        /// as a ParagraphStyle, so an object of a different class throws InvalidCastException.
        /// </summary>
        private CharacterFormat GetCharacterFormat(Style sytmo) 
        {
            if (sytmo.StyleType == StyleType.TableStyle)
            {
                return ((TableStyle2)sytmo).CharacterFormat;
            }
            if (sytmo.StyleType == StyleType.CharacterStyle)
            {
                return ((CharacterStyle2)sytmo).CharacterFormat;
            }
            return ((ParagraphStyle)sytmo).CharacterFormat;
        }

        /// <summary>
        /// Every non-table style is cast to ParagraphStyle. This suits paragraph styles only; a
        /// character style passed here fails the cast.
        /// </summary>
        private ParagraphFormat GetParagraphFormat(Style sytmo) 
        {
            if (sytmo.StyleType != StyleType.TableStyle)
            {
                return ((ParagraphStyle)sytmo).ParagraphFormat;
            }
            return ((TableStyle2)sytmo).GetParagraphFormat();
        }

        /// <summary>
        /// A null reader throws ArgumentNullException and a null style throws ArgumentException.
        /// The reader is then moved forward to the first element, which must be the style element,
        /// or an XmlException names the element actually found.
        /// </summary>
        private void ReadStyle(XmlReader xmlmo, Style sytmo)
        {
            if (xmlmo == null)
            {
                throw new ArgumentNullException(spr6948.φ4d1a7de82755c4902724899e(18));
            }
            if (sytmo == null)
            {
                throw new ArgumentException(spr6948.φ4d1a7de82755c4902724899e(18));
            }
            while (xmlmo.NodeType != XmlNodeType.Element)
            {
                xmlmo.Read();
            }
            if (xmlmo.LocalName != spr6948.φ4d1a7de82755c4902724899e(18))
            {
                throw new XmlException(spr6948.φ4d1a7de82755c4902724899e(18) + xmlmo.LocalName);
            }
            if (xmlmo.IsEmptyElement)
            {
                return;
            }
            // This flag is set only when the base-style case runs its lookup. It decides the
            // fallback update after the loop.
            bool hasBaseStyle = false;
            xmlmo.Read();
            this.SkipWhitespace(xmlmo);
            // Parsing stops at the first EndElement reached at this level. Nested readers are
            // expected to leave the reader on their own closing node.
            while (xmlmo.NodeType != XmlNodeType.EndElement && xmlmo.LocalName != spr6948.φ4d1a7de82755c4902724899e(18))
            {
                if (xmlmo.NodeType != XmlNodeType.Element)
                {
                    xmlmo.Read();
                    this.SkipWhitespace(xmlmo);
                    continue;
                }
                string elementName = xmlmo.LocalName;
                if (elementName != null)
                {
                    // The name-to-case table is built once, on first use, and then shared by every
                    // later call through LookupTables. It has thirteen entries matching cases 0 to
                    // 12, and the keys must be distinct or Dictionary.Add throws.
                    if (LookupTables.StyleElementIndices == null)
                    {
                        Dictionary<string, int> elementIndices = new Dictionary<string, int>(13);
                        elementIndices.Add(spr6948.φ4d1a7de82755c4902724899e(18), 0);
                        elementIndices.Add(spr6948.φ4d1a7de82755c4902724899e(18), 1);
                        elementIndices.Add(spr6948.φ4d1a7de82755c4902724899e(18), 2);
                        elementIndices.Add(spr6948.φ4d1a7de82755c4902724899e(18), 3);
                        elementIndices.Add(spr6948.φ4d1a7de82755c4902724899e(18), 4);
                        elementIndices.Add(spr6948.φ4d1a7de82755c4902724899e(18), 5);
                        elementIndices.Add(spr6948.φ4d1a7de82755c4902724899e(18), 6);
                        elementIndices.Add(spr6948.φ4d1a7de82755c4902724899e(18), 7);
                        elementIndices.Add(spr6948.φ4d1a7de82755c4902724899e(18), 8);
                        elementIndices.Add(spr6948.φ4d1a7de82755c4902724899e(18), 9);
                        elementIndices.Add(spr6948.φ4d1a7de82755c4902724899e(18), 10);
                        elementIndices.Add(spr6948.φ4d1a7de82755c4902724899e(18), 11);
                        elementIndices.Add(spr6948.φ4d1a7de82755c4902724899e(18), 12);
                        LookupTables.StyleElementIndices = elementIndices;
                    }
                    int elementIndex;
                    // Child names missing from the table are ignored and consumed by the Read at
                    // the end of the loop.
                    if (LookupTables.StyleElementIndices.TryGetValue(elementName, out elementIndex))
                    {
                        switch (elementIndex)
                        {
                            case 0:
                                CharacterFormat characterFormat = this.GetCharacterFormat(sytmo);
                                this.ReadRunProperties(xmlmo, characterFormat);
                                break;

                            case 1:
                                ParagraphFormat paragraphFormat = this.GetParagraphFormat(sytmo);
                                this.ReadParagraphFormat(xmlmo, paragraphFormat);
                                break;

                            case 2:
                                // Cases 2 to 4 expect the style to be a TableStyle2. For any other
                                // style the as-cast yields null.
                                this.ReadTableFormat(xmlmo, (sytmo as TableStyle2).GetTableFormat());
                                break;

                            case 3:
                                this.ReadRowFormat(xmlmo, (sytmo as TableStyle2).GetRowFormat());
                                break;

                            case 4:
                                this.ReadCellFormat(xmlmo, (sytmo as TableStyle2).GetCellFormat());
                                break;

                            case 5:
                                // The conditional-format child is handled by ReadStyleProperties,
                                // which leaves the reader on that child's closing node.
                                this.ReadStyleProperties(xmlmo, sytmo);
                                break;

                            case 6:
                                // Cases 6 to 8 set their boolean flags from whatever
                                // HasChildAttributes reports for the current element.
                                sytmo.IsSemiHidden = this.HasChildAttributes(xmlmo);
                                break;

                            case 7:
                                sytmo.UnhideWhenUsed = this.HasChildAttributes(xmlmo);
                                break;

                            case 8:
                                sytmo.IsPrimaryStyle = this.HasChildAttributes(xmlmo);
                                break;

                            case 9:
                                // If the linked id already maps to a name, the link is set at
                                // once. Otherwise the id is stored under this style's current
                                // Name, overwriting any earlier entry, so it can be resolved
                                // later.
                                string linkedStyleId = xmlmo.GetAttribute(spr6948.φ4d1a7de82755c4902724899e(18), spr6948.φ4d1a7de82755c4902724899e(18));
                                if (this.GetStyleNames().ContainsKey(linkedStyleId))
                                {
                                    sytmo.LinkStyle = this.GetStyleNames()[linkedStyleId];
                                }
                                else if (this.GetStyleMap().ContainsKey(sytmo.Name))
                                {
                                    this.GetStyleMap()[sytmo.Name] = linkedStyleId;
                                }
                                else
                                {
                                    this.GetStyleMap().Add(sytmo.Name, linkedStyleId);
                                }
                                break;

                            case 10:
                                string nextStyle = xmlmo.GetAttribute(spr6948.φ4d1a7de82755c4902724899e(18), spr6948.φ4d1a7de82755c4902724899e(18));
                                sytmo.NextStyle = nextStyle;
                                break;

                            case 11:
                                // For built-in styles, the name is lowercased and looked up in
                                // BuiltinStyles to get the stored form. Example: an XML name that
                                // differs from a BuiltinStyles key only in case is replaced by
                                // that key's value.
                                string styleName = xmlmo.GetAttribute(spr6948.φ4d1a7de82755c4902724899e(18), spr6948.φ4d1a7de82755c4902724899e(18));
                                if (!sytmo.IsCustomStyle && sytmo.BuiltinStyles.ContainsKey(styleName.ToLower()))
                                {
                                    styleName = sytmo.BuiltinStyles[styleName.ToLower()];
                                }
                                // Each StyleId is registered once. The first name wins, and later
                                // styles with the same id do not replace it.
                                if (!string.IsNullOrEmpty(sytmo.StyleId) && !this.GetStyleNames().ContainsKey(sytmo.StyleId))
                                {
                                    this.GetStyleNames().Add(sytmo.StyleId, styleName);
                                }
                                sytmo.Name = styleName;
                                break;

                            case 12:
                                // Styles whose lowercased name equals the tested string skip
                                // base-style handling, and hasBaseStyle stays false for them.
                                if (sytmo.Name.ToLower() != spr6948.φ4d1a7de82755c4902724899e(18))
                                {
                                    string baseStyleId = xmlmo.GetAttribute(spr6948.φ4d1a7de82755c4902724899e(18), spr6948.φ4d1a7de82755c4902724899e(18));
                                    hasBaseStyle = true;
                                    // The base style is applied now only when its id maps to a
                                    // name and the document already holds a style with that name.
                                    // In every other case the pair StyleId to base id goes into
                                    // GetStringMap for later resolution.
                                    if (this.GetStyleNames().ContainsKey(baseStyleId))
                                    {
                                        IStyle baseStyle = this.document.Styles.FindByName(this.GetStyleNames()[baseStyleId]);
                                        if (baseStyle != null)
                                        {
                                            sytmo.ApplyBaseStyle(this.GetStyleNames()[baseStyleId]);
                                        }
                                        else
                                        {
                                            this.GetStringMap().Add(sytmo.StyleId, baseStyleId);
                                        }
                                    }
                                    else
                                    {
                                        this.GetStringMap().Add(sytmo.StyleId, baseStyleId);
                                    }
                                }
                                break;
                        }
                    }
                }
                xmlmo.Read();
                this.SkipWhitespace(xmlmo);
            }
            // A paragraph style that already has a BaseStyle, but had no base element applied in
            // this read, is refreshed from that base after all its children are read.
            if (!hasBaseStyle && sytmo.BaseStyle != null && sytmo is ParagraphStyle)
            {
                sytmo.UpdateFromBaseStyle();
            }
        }

        /// <summary>
        /// Reads one conditional-format block of a table style. The type attribute becomes a
        /// ConditionalFormattingCode, and that code selects the ConditionalTableStyle whose formats
        /// the children fill.
        /// </summary>
        private void ReadStyleProperties(XmlReader xmlmo, Style sytmo) 
        {
            if (xmlmo == null)
            {
                throw new ArgumentNullException(spr6948.φ4d1a7de82755c4902724899e(18));
            }
            if (sytmo == null)
            {
                throw new ArgumentException(spr6948.φ4d1a7de82755c4902724899e(18));
            }
            // An empty element returns before the type attribute is read. No conditional style is
            // then selected.
            while (xmlmo.NodeType != XmlNodeType.Element)
            {
                xmlmo.Read();
            }
            if (xmlmo.IsEmptyElement)
            {
                return;
            }
            string typeName = xmlmo.GetAttribute(spr6948.φ4d1a7de82755c4902724899e(18), spr6948.φ4d1a7de82755c4902724899e(18));
            ConditionalFormattingCode code = this.ParseConditionalFormatCode(typeName);
            // The style must be a TableStyle2; the as-cast yields null for any other style.
            ConditionalTableStyle conditionalStyle = (sytmo as TableStyle2).GetConditionalStyle(code);
            xmlmo.Read();
            this.SkipWhitespace(xmlmo);
            // The loop stops at the block's closing node without reading past it. ReadStyle's own
            // Read then advances to the next sibling.
            while (xmlmo.NodeType != XmlNodeType.EndElement && xmlmo.LocalName != spr6948.φ4d1a7de82755c4902724899e(18))
            {
                if (xmlmo.NodeType != XmlNodeType.Element)
                {
                    xmlmo.Read();
                    this.SkipWhitespace(xmlmo);
                    continue;
                }
                string elementName = xmlmo.LocalName;
                if (elementName == spr6948.φ4d1a7de82755c4902724899e(18))
                {
                    this.ReadRunProperties(xmlmo, conditionalStyle.CharacterFormat);
                }
                else if (elementName == spr6948.φ4d1a7de82755c4902724899e(18))
                {
                    this.ReadParagraphFormat(xmlmo, conditionalStyle.GetParagraphFormat());
                }
                else if (elementName == spr6948.φ4d1a7de82755c4902724899e(18))
                {
                    // The conditional style's GetFrame, GetShading and GetBorders results are
                    // passed to the table, row and cell readers in turn, matching the order the
                    // element names are tested.
                    this.ReadTableFormat(xmlmo, conditionalStyle.GetFrame());
                }
                else if (elementName == spr6948.φ4d1a7de82755c4902724899e(18))
                {
                    this.ReadRowFormat(xmlmo, conditionalStyle.GetShading());
                }
                else if (elementName == spr6948.φ4d1a7de82755c4902724899e(18))
                {
                    this.ReadCellFormat(xmlmo, conditionalStyle.GetBorders());
                }
                xmlmo.Read();
                this.SkipWhitespace(xmlmo);
            }
        }

	}
