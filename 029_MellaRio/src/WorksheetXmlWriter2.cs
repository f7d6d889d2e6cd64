/// <summary>
/// Serializes a Workbook2 into one XML document through a caller-supplied XmlTextWriter.
/// WriteWorkbook opens the document and root element, then writes, in a fixed order: root
/// attributes, a list from NumberFormats(), fonts, format records, border sets, two RangeFormat
/// rule lists, name ranges, cell formats, named styles, a 64-entry palette and any trailing raw
/// XML. Fonts and the font lookup come from a RecordIndex2 that WriteWorkbook builds into the index
/// field, so WriteFonts and WriteRangeFormat only work after that step. Format, border, name and
/// rule lists come from the PartBuilder given to the constructor, and the rest comes from
/// workbook.Sheets(). The static helpers WriteFont, WriteStyleProperties and WriteColorAttribute
/// use no instance state and can be called from outside.
/// </summary>
internal class WorksheetXmlWriter2 {
    /// <summary>
    /// Source of the sheets, palette, named styles, cell formats and the optional adae context read
    /// during writing.
    /// </summary>
    private Workbook2 workbook;
    /// <summary>
    /// Null until WriteWorkbook assigns it. WriteFonts reads its Items and WriteRangeFormat reads
    /// its Lookup, so both need WriteWorkbook to have built it first.
    /// </summary>
    private RecordIndex2 index;
    /// <summary>
    /// Supplies the formats, borders, names, fonts and styles lists. WriteWorkbook passes it to the
    /// list writers as their parts argument.
    /// </summary>
    private PartBuilder builder;
    /// <summary>
    /// Only stores the two references. The index is not built here but at the start of each
    /// WriteWorkbook call.
    /// </summary>
    internal WorksheetXmlWriter2(Workbook2 workbook, PartBuilder builder) {
        this.workbook = workbook;
        this.builder = builder;
    }
    /// <summary>
    /// Writes the whole document and flushes the writer but leaves it open, so the caller still
    /// owns and closes it. The order of the section calls below sets the order of the child
    /// elements under the root.
    /// </summary>
    internal void WriteWorkbook(System.Xml.XmlTextWriter writer) {
        int key = 12;
        // Rebuilt on every call, so a second call reflects any changes to the workbook since the
        // first. Later sections depend on this field.
        index = RecordIndex2.BuildIndex(workbook);
        // The true argument makes the XML declaration carry standalone="yes".
        writer.WriteStartDocument(true);
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // Must run directly after the root start tag. An XmlWriter accepts attributes only before
        // any child content is written, and it throws InvalidOperationException otherwise.
        WriteRootAttributes(writer);
        WriteDefinedNames(writer);
        WriteFonts(writer);
        WriteFormats(writer, builder);
        WriteBorders(writer, builder);
        WriteFontRules(writer, builder);
        WriteStyleRules(writer, builder);
        WriteNameRanges(writer, builder);
        WriteCellFormats(writer);
        WriteNamedStyles(writer);
        WritePalette(writer);
        // Runs last, while the root element is still open, so any raw text lands inside the root
        // just before its end tag.
        WriteTrailingContent(writer);
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Pushes buffered output to the underlying stream. Without this, content can stay in the
        // buffer if the caller never closes the writer.
        writer.Flush();
    }
    /// <summary>
    /// Always writes one root attribute whose value depends on EnumTextConverter2.IsFirstRun. After
    /// that it adds whatever name/value pairs are stored under ContentKind.RootAttributes in the
    /// adae context.
    /// </summary>
    private void WriteRootAttributes(System.Xml.XmlTextWriter writer) {
        int key = 0;
        if (EnumTextConverter2.IsFirstRun) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.akpl);
        } else {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ResolvedSuffix);
        }
        // A workbook with no adae object, or with no stored RootAttributes value, gets only the
        // single attribute written above.
        if (workbook.adae == null) {
            return;
        }
        object items = workbook.adae.Context.GetValue(ContentKind.RootAttributes);
        if (items == null) {
            return;
        }
        // The stored value must be an ArrayList of NamePair. The cast, or the foreach conversion
        // of each element, throws InvalidCastException for anything else. Pairs are written in
        // list order, and a repeated key makes the writer throw.
        foreach (NamePair pair in (System.Collections.ArrayList)items) {
            writer.WriteAttributeString(pair.Key, pair.Value);
        }
    }
    /// <summary>
    /// Copies a stored string verbatim into the document. If adae is null or nothing is stored
    /// under ContentKind.TrailingXml, nothing is written.
    /// </summary>
    private void WriteTrailingContent(System.Xml.XmlTextWriter writer) {
        if (workbook.adae == null) {
            return;
        }
        object content = workbook.adae.Context.GetValue(ContentKind.TrailingXml);
        if (content != null) {
            // WriteRaw does no escaping or well-formedness checks, so the stored string must
            // already be valid XML content for this position.
            writer.WriteRaw((string)content);
        }
    }
    /// <summary>
    /// Writes one container element with a count attribute, optional Text and BaseName attributes,
    /// and one child per named style. It writes nothing at all when NamedStyles() returns null.
    /// </summary>
    private void WriteNamedStyles(System.Xml.XmlTextWriter writer) {
        int key = 2;
        ObjectNameCollection styles = workbook.Sheets().NamedStyles();
        if (styles == null) {
            return;
        }
        int count = styles.Count;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // The count is taken once here, and the loop below writes exactly that many children, so
        // the attribute always matches the child count.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(count));
        string text = styles.Text();
        // Each of the two optional attributes is written only when its value is non-null.
        if (text != null) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), styles.Text());
        }
        if (styles.BaseName() != null) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), styles.BaseName());
        }
        for (int i = 0; i < count; i++) {
            NamedStyle style = styles.Item(i);
            WriteNamedStyle(style, writer);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one element for a style: the name, two flags, then an optional entry count and one
    /// child per entry.
    /// </summary>
    private void WriteNamedStyle(NamedStyle style, System.Xml.XmlTextWriter writer) {
        int key = 5;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), style.Name());
        // The flag attributes appear only for the non-default states (disabled, unlocked). An
        // enabled, locked style carries neither.
        if (!style.IsEnabled()) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (!style.IsLocked()) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        EntryList6 entries = style.Entries();
        // A null or empty entry list writes no count attribute and no child elements, so the style
        // element holds only its name and flags.
        if (entries != null && entries.Count != 0) {
            int count = entries.Count;
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(count));
            for (int i = 0; i < count; i++) {
                CellReference2 entry = entries[i];
                CommentKind kind = entry.Owner;
                // For a style that is enabled or unlocked, legacy kinds are written as their
                // current kinds: LegacyText becomes Text and LegacyFormula becomes Formula. Only a
                // disabled, locked style keeps the legacy kinds.
                if (style.IsEnabled() || !style.IsLocked()) {
                    if (kind == CommentKind.LegacyText) {
                        kind = CommentKind.Text;
                    } else if (kind == CommentKind.LegacyFormula) {
                        kind = CommentKind.Formula;
                    }
                }
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.FormatCode(kind));
                // An Index of 1 is left out, so it is the value assumed when the attribute is
                // absent. For example, Index 3 writes "3" and Index 1 writes nothing.
                if (entry.Index != 1) {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(entry.Index));
                }
                // A valueIndex of -1 marks no value and is left out.
                if (entry.valueIndex != -1) {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(entry.valueIndex));
                }
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Two nested elements wrap the color list. Palette indices 0 through 63 are written, which is
    /// 64 entries.
    /// </summary>
    private void WritePalette(System.Xml.XmlTextWriter writer) {
        int key = 14;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        WritePaletteColors(writer, 0, 64);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    /// <summary>
    /// first is inclusive and end is exclusive. Each index produces one child element with a single
    /// attribute holding the color text.
    /// </summary>
    private void WritePaletteColors(System.Xml.XmlTextWriter writer, int first, int end) {
        int key = 6;
        for (int i = first; i < end; i++) {
            System.Drawing.Color color = workbook.Sheets().Palette().GetColor(i);
            int argb = color.ToArgb();
            // The first two characters of the converted ARGB string are dropped, and the rest is
            // appended to the prefix string.
            string value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + ValueConverter2.IntegerToWideString(argb).Substring(2);
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), value);
            writer.WriteEndElement();
        }
    }
    /// <summary>
    /// Writes the workbook's NumberFormats() list as a container with a count and one element per
    /// record, holding its Index and Name(). An empty list writes nothing.
    /// </summary>
    private void WriteDefinedNames(System.Xml.XmlTextWriter writer) {
        int key = 15;
        System.Collections.ArrayList names = workbook.Sheets().NumberFormats();
        int count = names.Count;
        if (count == 0) {
            return;
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(count));
        // Every element of the list must be a DefinedNameRecord3, or the foreach conversion throws
        // InvalidCastException.
        foreach (DefinedNameRecord3 name in names) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(name.Index));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), name.Name());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the children for one font into an element the caller has already opened. Each flag
    /// becomes an element only when set, while the size and family are always written. fontElement
    /// lets the caller choose the element name used for the font name.
    /// </summary>
    internal static void WriteFont(FontInfo2 font, System.Xml.XmlTextWriter writer, string fontElement) {
        int key = 5;
        if (font.IsBold()) {
            // WriteElementString with a null value writes an empty element, so the element's
            // presence alone marks the flag.
            writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null);
        }
        if (font.IsItalic()) {
            writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null);
        }
        // An UnderlineKind of 0 means no underline and writes nothing. Other values are turned
        // into text by ToKeyword.
        if (font.UnderlineKind() != 0) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToKeyword(font.UnderlineKind()));
            writer.WriteEndElement();
        }
        if (font.IsStrikeout()) {
            writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null);
        }
        // If both subscript and superscript are set, the later assignment wins and the superscript
        // value is written.
        if (font.IsSubscript() || font.IsSuperscript()) {
            string position = null;
            if (font.IsSubscript()) {
                position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            }
            if (font.IsSuperscript()) {
                position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            }
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), position);
            writer.WriteEndElement();
        }
        // Uses Size() here, whereas WriteStyleProperties writes IntegerSize().
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(font.Size()));
        writer.WriteEndElement();
        // Colors for which IsSystem() is true are left out entirely.
        if (!font.formatData.IsSystem()) {
            WriteColorAttribute(writer, font.formatData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // A null font name skips the element. Otherwise the name is passed through
        // CellTokenMapper.EncodeName before it is written.
        if (font.FontName() != null) {
            writer.WriteStartElement(fontElement);
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellTokenMapper.EncodeName(font.FontName()));
            writer.WriteEndElement();
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(font.FontFamily));
        writer.WriteEndElement();
        if (font.StyleName != null) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), font.StyleName);
            writer.WriteEndElement();
        }
    }
    /// <summary>
    /// Writes every font from the index built in WriteWorkbook. Each font's children go through
    /// WriteFont, wrapped in one element per font.
    /// </summary>
    private void WriteFonts(System.Xml.XmlTextWriter writer) {
        int key = 16;
        System.Collections.ArrayList fonts = index.Items;
        // The count attribute is fonts.Count, and the loop writes one wrapper element per entry,
        // so the two always match.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(fonts.Count));
        foreach (FontInfo2 font in fonts) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            WriteFont(font, writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes parts.formats as a container with its count and one WriteFormat child per
    /// FormatRecord4. Every element must be of that type, or the foreach conversion throws.
    /// </summary>
    private void WriteFormats(System.Xml.XmlTextWriter writer, PartBuilder parts) {
        int key = 18;
        System.Collections.ArrayList formats = parts.formats;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(formats.Count));
        foreach (FormatRecord4 format in formats) {
            WriteFormat(writer, format);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one format. A record with a Range is written through WriteRange. Otherwise a pattern
    /// element is written from Style.
    /// </summary>
    private void WriteFormat(System.Xml.XmlTextWriter writer, FormatRecord4 format) {
        int key = 15;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (format.Range != null) {
            WriteRange(writer, format);
        } else {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            string pattern = format.Style.Pattern;
            // When the pattern equals the compared string, the pattern element is closed with no
            // attributes.
            if (pattern == null || pattern != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                if (pattern != null && pattern == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    WriteColorAttribute(writer, format.Style.ForegroundColor, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    writer.WriteEndElement();
                } else {
                    // The pattern text is always written here. Each color is written only when
                    // IsSystem() is false.
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), format.Style.Pattern);
                    if (!format.Style.ForegroundColor.IsSystem()) {
                        WriteColorAttribute(writer, format.Style.ForegroundColor, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    }
                    if (!format.Style.BackgroundColor.IsSystem()) {
                        WriteColorAttribute(writer, format.Style.BackgroundColor, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    }
                }
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a Range element whose angle, scale and skew attributes are left out when zero. For
    /// example, Angle 0 with ScaleX 1.5 writes only the ScaleX attribute.
    /// </summary>
    private void WriteRange(System.Xml.XmlTextWriter writer, FormatRecord4 format) {
        int key = 14;
        ShapeTemplate range = format.Range;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (range.Angle != 0) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(range.Angle));
        }
        if (range.Pattern != null) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), range.Pattern);
        }
        if (range.ScaleX != 0d) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(range.ScaleX));
        }
        if (range.ScaleY != 0d) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(range.ScaleY));
        }
        if (range.SkewX != 0d) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(range.SkewX));
        }
        if (range.SkewY != 0d) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(range.SkewY));
        }
        // Each weight is paired with the color at the same index, so Colors must be at least as
        // long as Weights. A null Weights array writes no stops.
        if (range.Weights != null) {
            int count = range.Weights.Length;
            for (int i = 0; i < count; i++) {
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(range.Weights[i]));
                WriteColorAttribute(writer, range.Colors[i], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes parts.borders as a container with one element per CellStyleSet. Two optional flag
    /// attributes come first, then up to five side elements.
    /// </summary>
    private void WriteBorders(System.Xml.XmlTextWriter writer, PartBuilder parts) {
        int key = 13;
        System.Collections.ArrayList borders = parts.borders;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(borders.Count));
        foreach (CellStyleSet set in borders) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            // The flag attributes must be written before the side elements below, because
            // attributes cannot follow child content.
            if (set.IsPrimary) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            if (set.IsCustom) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            // Sides whose TextStyle2 is null are skipped inside WriteTextStyle, so a set may have
            // fewer than five children.
            WriteTextStyle(writer, set.TopBorder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            WriteTextStyle(writer, set.BottomBorder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            WriteTextStyle(writer, set.LeftBorder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            WriteTextStyle(writer, set.RightBorder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            WriteTextStyle(writer, set.Pattern, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes parts.names as a container with one element per IndexRange, holding its Label and
    /// FirstIndex.
    /// </summary>
    private void WriteNameRanges(System.Xml.XmlTextWriter writer, PartBuilder parts) {
        int key = 5;
        System.Collections.ArrayList names = parts.names;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(names.Count));
        foreach (IndexRange range in names) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), range.Label);
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(range.FirstIndex));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes parts.fonts as a counted container of RangeFormat entries. It shares WriteRangeFormat
    /// with WriteStyleRules, so both read the index field and need WriteWorkbook to have built it.
    /// </summary>
    private void WriteFontRules(System.Xml.XmlTextWriter writer, PartBuilder parts) {
        int key = 7;
        System.Collections.ArrayList fonts = parts.fonts;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(fonts.Count));
        foreach (RangeFormat format in fonts) {
            WriteRangeFormat(writer, format);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Same shape as WriteFontRules, but reads parts.styles.
    /// </summary>
    private void WriteStyleRules(System.Xml.XmlTextWriter writer, PartBuilder parts) {
        int key = 1;
        System.Collections.ArrayList styles = parts.styles;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(styles.Count));
        foreach (RangeFormat format in styles) {
            WriteRangeFormat(writer, format);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a color with writeAutomatic set to false, so a system color of any kind other than
    /// Indexed produces no element at all.
    /// </summary>
    internal static void WriteColorAttribute(System.Xml.XmlTextWriter writer, ColorValue2 color, string elementName) {
        WriteColorElement(writer, color, elementName, false);
    }
    /// <summary>
    /// Writes elementName with one attribute chosen by the color kind, plus a tint attribute when
    /// the tint is non-zero. Only WriteStyleProperties passes writeAutomatic as true.
    /// </summary>
    private static void WriteColorElement(System.Xml.XmlTextWriter writer, ColorValue2 color, string elementName, bool writeAutomatic) {
        int key = 4;
        // Indexed colors are never treated as system colors here, so they always reach the switch
        // even when IsSystem() is true.
        if (color.IsSystem() && color.Kind() != FormulaErrorKind.Indexed) {
            if (writeAutomatic) {
                writer.WriteStartElement(elementName);
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                writer.WriteEndElement();
            }
            return;
        }
        string attribute = null;
        string value = null;
        FormulaErrorKind kind = color.Kind();
        // Indexed, Theme and Automatic write the numeric Rgb() value. Rgb writes a prefix followed
        // by the hex form of Rgb() read as ARGB.
        switch (kind) {
        case FormulaErrorKind.Indexed:
        case FormulaErrorKind.Theme:
            attribute = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            value = EnumTextConverter2.ToInvariantString(color.Rgb());
            break;
        case FormulaErrorKind.Rgb:
            attribute = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + EnumTextConverter2.ColorToRgbHex(System.Drawing.Color.FromArgb(color.Rgb()));
            break;
        case FormulaErrorKind.Automatic:
            attribute = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            value = EnumTextConverter2.ToInvariantString(color.Rgb());
            break;
        }
        writer.WriteStartElement(elementName);
        writer.WriteAttributeString(attribute, value);
        // A tint of exactly 0 is the default and is left out.
        if (color.Tint() != 0d) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(color.Tint()));
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one side or style element with an optional font name and color. A null style writes
    /// nothing, which lets callers pass absent sides directly.
    /// </summary>
    private void WriteTextStyle(System.Xml.XmlTextWriter writer, TextStyle2 style, string elementName) {
        int key = 10;
        if (style == null) {
            return;
        }
        writer.WriteStartElement(elementName);
        // The FontName attribute is left out when it is null or equals the compared string.
        if (style.FontName != null && style.FontName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), style.FontName);
        }
        if (!style.Formatting.IsSystem()) {
            WriteColorAttribute(writer, style.Formatting, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one rule element: start row, mapped end row, optional columns, six flag attributes, a
    /// visibility flag and up to two operand children.
    /// </summary>
    private void WriteRangeFormat(System.Xml.XmlTextWriter writer, RangeFormat format) {
        int key = 19;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        string startRow = EnumTextConverter2.ToInvariantString(format.StartRow);
        // A StartRow of -1 is written as a substitute string instead of "-1".
        if (format.StartRow == -1) {
            startRow = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), startRow);
        // EndRow is a key into index.Lookup, and the attribute holds the mapped value rather than
        // EndRow itself. For example, if Lookup maps 7 to 2, EndRow 7 writes "2". A missing key
        // omits the attribute.
        if (index.Lookup.ContainsKey(format.EndRow)) {
            int endRow = (int)index.Lookup[format.EndRow];
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(endRow));
        }
        // Columns equal to -1 mean unset and are left out.
        if (format.StartColumn != -1) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(format.StartColumn));
        }
        if (format.EndColumn != -1) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(format.EndColumn));
        }
        if (format.IsEnabled) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(format.RuleType));
        }
        // For enabled rules, a flag is written when the ColorScale has that part. For rules that
        // are not enabled, the test is inverted and flags are written for the parts it lacks.
        if (format.IsEnabled) {
            CellFormat7 scale = format.ColorScale;
            if (scale.HasTopBorder()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            if (scale.HasBottomBorder()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            if (scale.HasDiagonal()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            if (scale.HasRightBorder()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            if (scale.HasLeftBorder()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            if (scale.HasPattern()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
        } else {
            CellFormat7 scale = format.ColorScale;
            if (!scale.HasTopBorder()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            if (!scale.HasBottomBorder()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            if (!scale.HasDiagonal()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            if (!scale.HasRightBorder()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            if (!scale.HasLeftBorder()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            if (!scale.HasPattern()) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
        }
        if (format.ColorScale.IsVisible()) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // Both operands are written with writeAll set to false, so default values inside them are
        // left out.
        if (format.IsText) {
            WriteState(writer, format.Operand, false);
        }
        if (format.IsTimePeriod) {
            WriteState(writer, format.SecondOperand, false);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes an alignment element in which each attribute appears only when the format's
    /// HasProperty reports that property. Label and Tag are also skipped when null.
    /// </summary>
    private void WriteAlignment(System.Xml.XmlTextWriter writer, ChannelState alignment, CellFormat7 format) {
        int key = 5;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (alignment.Label != null && format.HasProperty(RecordKind4.HorizontalAlignment)) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), alignment.Label);
        }
        if (alignment.Tag != null && format.HasProperty(RecordKind4.VerticalAlignment)) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), alignment.Tag);
        }
        if (format.HasProperty(RecordKind4.Indent)) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(alignment.Level));
        }
        if (format.HasProperty(RecordKind4.WrapText)) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (format.HasProperty(RecordKind4.Rotation)) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(alignment.IndentLevel));
        }
        if (format.HasProperty(RecordKind4.ShrinkToFit)) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // AlignmentModeToDescription converts Anchor to its text form.
        if (format.HasProperty(RecordKind4.ReadingOrder)) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.AlignmentModeToDescription(alignment.Anchor));
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a ChannelState element. With writeAll true every attribute is written. With false,
    /// defaults are left out: Label or Tag when null or equal to the compared strings, Level and
    /// IndentLevel when not positive, false flags, and Anchor 0.
    /// </summary>
    private void WriteState(System.Xml.XmlTextWriter writer, ChannelState alignment, bool writeAll) {
        int key = 6;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (alignment.Label != null && (writeAll || alignment.Label != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), alignment.Label);
        }
        if (alignment.Tag != null && (writeAll || alignment.Tag != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), alignment.Tag);
        }
        // Negative values fail this check too, so with writeAll false a Level of -1 is left out
        // the same way 0 is.
        if (writeAll || alignment.Level > 0) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(alignment.Level));
        }
        if (writeAll || alignment.Underline) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (writeAll || alignment.IndentLevel > 0) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(alignment.IndentLevel));
        }
        if (writeAll || alignment.Shrink) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (writeAll || alignment.Anchor != 0) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.AlignmentModeToDescription(alignment.Anchor));
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a protection element with two attributes. A null protection writes nothing, not even
    /// an empty element.
    /// </summary>
    private void WriteState(System.Xml.XmlTextWriter writer, ToggleState2 protection, bool writeAll) {
        int key = 15;
        if (protection == null) {
            return;
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // WriteCellStyle passes writeAll as true, so both attributes are always written there.
        if (writeAll || protection.Locked) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (writeAll || !protection.Enabled) {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes every entry of CellFormats() through WriteCellStyle with no prefix. An empty
    /// collection writes nothing.
    /// </summary>
    private void WriteCellFormats(System.Xml.XmlTextWriter writer) {
        int key = 10;
        CellFormatRecords formats = workbook.Sheets().CellFormats();
        int count = formats.Count;
        if (count == 0) {
            return;
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(count));
        for (int i = 0; i < formats.Count; i++) {
            CellFormat7 format = formats.GetFormat(i);
            WriteCellStyle(writer, format, null);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Unlike WriteFont, each font property is written only when the format reports it, and Bold,
    /// Italic and Strikeout get an explicit off element when the font lacks them. The font color
    /// passes writeAutomatic as true, so a system color still yields an element.
    /// </summary>
    internal static void WriteStyleProperties(CellFormat7 format, FontInfo2 font, System.Xml.XmlTextWriter writer, string fontElement) {
        int key = 3;
        if (format.HasProperty(RecordKind4.Bold)) {
            if (font.IsBold()) {
                writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null);
            } else {
                // A set Bold property on a font that is not bold writes an element with a value
                // attribute, not an absent element, so the off state is written out.
                WriteElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
        }
        if (format.HasProperty(RecordKind4.Italic)) {
            if (font.IsItalic()) {
                writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null);
            } else {
                WriteElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
        }
        if (format.HasProperty(RecordKind4.Underline)) {
            WriteElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToKeyword(font.UnderlineKind()));
        }
        if (format.HasProperty(RecordKind4.Strikeout)) {
            if (font.IsStrikeout()) {
                writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (string)null);
            } else {
                WriteElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
        }
        // The script element is written only when the property is present and one of the two
        // positions is set. If both are set, superscript wins.
        if (format.HasProperty(RecordKind4.ScriptOffset) && (font.IsSubscript() || font.IsSuperscript())) {
            string position = null;
            if (font.IsSubscript()) {
                position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            }
            if (font.IsSuperscript()) {
                position = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            }
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), position);
            writer.WriteEndElement();
        }
        if (format.HasProperty(RecordKind4.FontSize)) {
            // IntegerSize() is written here, whereas WriteFont writes Size().
            WriteElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(font.IntegerSize()));
        }
        if (format.HasProperty(RecordKind4.FontName) && font.FontName() != null) {
            WriteElement(writer, fontElement, CellTokenMapper.EncodeName(font.FontName()));
        }
        if (format.HasProperty(RecordKind4.FontFamily)) {
            WriteElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(font.FontFamily));
        }
        if (format.HasProperty(RecordKind4.FontColor)) {
            WriteColorElement(writer, font.formatData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), true);
        }
    }
    /// <summary>
    /// Writes elementName as an empty element with one attribute holding value.
    /// </summary>
    private static void WriteElement(System.Xml.XmlTextWriter writer, string elementName, string value) {
        int key = 1;
        writer.WriteStartElement(elementName);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), value);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a fill element. A FormatRecord4 with a Range goes through WriteRange. Otherwise the
    /// pattern and its two colors are each written only when the format has the matching property.
    /// </summary>
    private void WriteFill(CellFormat7 format, System.Xml.XmlTextWriter writer, FormatRecord4 fill) {
        int key = 16;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (fill.Range != null) {
            WriteRange(writer, fill);
        } else {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            if (format.HasProperty(RecordKind4.FillPattern)) {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), fill.Style.Pattern);
            }
            if (format.HasProperty(RecordKind4.FillForeColor)) {
                WriteColorAttribute(writer, fill.Style.ForegroundColor, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            if (format.HasProperty(RecordKind4.FillBackColor)) {
                WriteColorAttribute(writer, fill.Style.BackgroundColor, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one cell format element, optionally prefixed, with children in this order: font,
    /// number format, fill, alignment, border set and protection. Each child appears only when the
    /// format's properties call for it.
    /// </summary>
    internal void WriteCellStyle(System.Xml.XmlTextWriter writer, CellFormat7 format, string prefix) {
        int key = 0;
        // A non-null prefix is joined directly in front of the element name. WriteCellFormats
        // passes null.
        if (prefix == null) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        } else {
            writer.WriteStartElement(prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // The font block needs both existing rules and the Font property. Rules() supplies the
        // FontInfo2 that is written.
        if (format.ExistingRules() != null && format.HasProperty(RecordKind4.Font)) {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            WriteStyleProperties(format, format.Rules(), writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteEndElement();
        }
        if (format.HasProperty(RecordKind4.NumberFormat)) {
            int tag = format.TagId();
            // Tags of -1 and 0 write no number format element.
            if (tag != -1 && tag != 0) {
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(tag));
                string name = format.Name();
                // A stored name is used when it is non-empty. Otherwise tags below 59 get a name
                // from GetFunctionName, and higher tags get an empty name.
                if (name == null || name.Length == 0) {
                    if (tag >= 59) {
                        name = "";
                    } else {
                        name = EnumTextConverter2.GetFunctionName(tag);
                    }
                }
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), name);
                writer.WriteEndElement();
            }
        }
        // A set IsSuperscript() also triggers the fill, even when no fill property is present.
        if (format.HasProperty(RecordKind4.FillPattern) || format.HasProperty(RecordKind4.FillForeColor) || format.HasProperty(RecordKind4.FillBackColor) || format.IsSuperscript()) {
            FormatRecord4 fill = FormatRecord4.ReadFormat(format);
            WriteFill(format, writer, fill);
        }
        if (format.HasProperty(RecordKind4.Alignment)) {
            ChannelState alignment = ChannelState.Read(format);
            // ChannelState.Read may return null, and in that case no alignment element is written.
            if (alignment != null) {
                WriteAlignment(writer, alignment, format);
            }
        }
        if (format.Annotation() != null) {
            CellStyleSet set = CellStyleSet.Create(format);
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            // Side elements are written only under the Border property. Extension and Style below
            // are written whenever they are non-null.
            if (format.HasProperty(RecordKind4.Border)) {
                // With DiagonalLine set, the first attribute is written when DiagonalDown is
                // absent and the second when DiagonalUp is absent. Both are written when neither
                // direction is set.
                if (format.HasProperty(RecordKind4.DiagonalLine) && !format.HasProperty(RecordKind4.DiagonalDown)) {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                if (format.HasProperty(RecordKind4.DiagonalLine) && !format.HasProperty(RecordKind4.DiagonalUp)) {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                if (format.HasProperty(RecordKind4.TopBorder)) {
                    WriteTextStyle(writer, set.TopBorder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                if (format.HasProperty(RecordKind4.BottomBorder)) {
                    WriteTextStyle(writer, set.BottomBorder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                if (format.HasProperty(RecordKind4.LeftBorder)) {
                    WriteTextStyle(writer, set.LeftBorder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                if (format.HasProperty(RecordKind4.RightBorder)) {
                    WriteTextStyle(writer, set.RightBorder, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                // The diagonal element is written when any of the three diagonal properties is
                // present.
                if (format.HasProperty(RecordKind4.DiagonalLine) || format.HasProperty(RecordKind4.DiagonalUp) || format.HasProperty(RecordKind4.DiagonalDown)) {
                    WriteTextStyle(writer, set.Pattern, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
            }
            if (set.Extension != null) {
                WriteTextStyle(writer, set.Extension, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            if (set.Style != null) {
                WriteTextStyle(writer, set.Style, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            writer.WriteEndElement();
        }
        if (format.HasProperty(RecordKind4.Protection)) {
            ToggleState2 protection = ToggleState2.Read(format);
            // Protection is written with writeAll set to true, so both of its attributes always
            // appear.
            WriteState(writer, protection, true);
        }
        writer.WriteEndElement();
    }
}
