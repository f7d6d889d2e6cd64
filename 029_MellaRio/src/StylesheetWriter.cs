/*
 * Serializes a workbook's style data into a single XML document through an XmlTextWriter.
 * WriteDocument is the only entry point that drives the whole output: it first builds the font
 * list from the workbook, then writes a root element whose sections appear in a fixed order. Those
 * sections cover number formats, fonts, fills, borders, the two lists of format records, named
 * styles, differential formats, table styles, an indexed color palette and a raw extension block.
 * Most sections take their data from the StyleSheetBuilder or from the workbook's record store,
 * reached through acym(). Cell format records resolve their font through fontList, so fontList
 * must be built before any of those records is written. The differential path
 * (WriteStyleProperties and its helpers) writes only the properties that a SheetShape marks as
 * changed, while the plain path writes full records with default values left out.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Collections;

partial class StylesheetWriter
{
    /// <summary>
    /// Source of the record store, the active sheet's extra attributes and the palette; set once by
    /// the constructor.
    /// </summary>
    private Workbook3 workbook;
    /// <summary>
    /// Font list rebuilt at the start of each WriteDocument call. Its Items feed the font section,
    /// and IndexByKey maps a format's fontId to the position written into cell format records.
    /// </summary>
    private KeyedList fontList;
    /// <summary>
    /// Supplies the fill, border, cell format and named style lists; the differential path does not
    /// use it.
    /// </summary>
    private StyleSheetBuilder styleBuilder;
    /// <summary>
    /// Only stores the two references; nothing is read from the workbook until WriteDocument runs.
    /// </summary>
    internal StylesheetWriter(Workbook3 workbook, StyleSheetBuilder styleBuilder)
    {
        this.workbook = workbook;
        this.styleBuilder = styleBuilder;
    }
    /// <summary>
    /// Callers must use this method rather than calling the section writers directly, because it is
    /// the only place fontList is assigned and WriteXf dereferences it. The writer is flushed but
    /// not closed, so the caller still owns and disposes it.
    /// </summary>
    internal void WriteDocument(XmlTextWriter writer)
    {
        // Must run before WriteFonts and the two WriteXf passes, which both read fontList;
        // building it here also picks up any font changes made since a previous call.
        fontList = KeyedList.Build(workbook);
        // Passing true emits an XML declaration marked standalone.
        writer.WriteStartDocument(true);
        // Root element; every section below is nested inside it until the matching
        // WriteEndElement.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        // Attributes must be written before the first child element, since XmlTextWriter only
        // accepts attributes while the start tag is still open.
        this.WriteRootAttributes(writer);
        this.WriteNumberFormats(writer);
        this.WriteFonts(writer);
        this.WriteFills(writer, this.styleBuilder);
        this.WriteBorders(writer, this.styleBuilder);
        // Both this section and the next are written by the same WriteXf routine, fed from two
        // different builder lists.
        this.WriteCellStyleFormats(writer, this.styleBuilder);
        this.WriteCellFormats(writer, this.styleBuilder);
        this.WriteCellStyles(writer, this.styleBuilder);
        this.WriteDifferentialFormats(writer);
        this.WriteTableStyles(writer);
        this.WriteColors(writer);
        // Written last so that the raw extension text ends up as the final content inside the root
        // element.
        this.WriteExtensions(writer);
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }
    /// <summary>
    /// Writes one fixed attribute whose value depends on CellTokenMapper.IsReady, followed by any
    /// extra attributes stored on the active sheet.
    /// </summary>
    private void WriteRootAttributes(XmlTextWriter writer)
    {
        // Only the value changes between the two branches; the attribute name is the same lookup
        // in both, so exactly one of them is written.
        if(CellTokenMapper.IsReady)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), CellTokenMapper.akna);
        }
        else 
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), CellTokenMapper.CachedValue2);
        }
        // A workbook with no active sheet gets only the single fixed attribute.
        if(workbook.ActiveSheet != null)
        {
            // The stored object is cast to an ArrayList of AttributeInfo below, so anything else
            // stored under this kind would throw InvalidCastException.
            object attributes = workbook.ActiveSheet.gjj.avqu(AttributeKind.RootAttributes);
            if(attributes != null)
            {
                foreach(AttributeInfo attribute in (ArrayList) attributes)
                {
                    // Each entry supplies its own name (njy) and value (njz); the entries are
                    // written in list order with no filtering.
                    writer.WriteAttributeString(attribute.njy, attribute.njz);
                }
            }
        }
    }
    /// <summary>
    /// Copies a stored string verbatim into the output when the active sheet holds one under the
    /// extension kind.
    /// </summary>
    private void WriteExtensions(XmlTextWriter writer)
    {
        if(workbook.ActiveSheet != null)
        {
            object extension = workbook.ActiveSheet.gjj.avqu(AttributeKind.ExtensionList);
            if(extension != null)
            {
                // WriteRaw does no escaping or well-formedness checks, so the stored text must
                // already be valid XML for this position in the document.
                writer.WriteRaw((string)extension);
            }
        }
    }
    /// <summary>
    /// Writes one conditional format element: a title, two flags that appear only when false, a
    /// condition count and one child per condition.
    /// </summary>
    private void WriteConditionalFormat(ConditionalFormat format, XmlTextWriter writer)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), format.Title);
        // These flags are written only in their non-default state; an enabled, active format
        // carries neither attribute.
        if(!format.IsEnabled)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        if(!format.IsActive)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        CellList2 conditions = format.Conditions;
        // A null or empty condition list produces the element with no count attribute and no
        // children.
        if(conditions != null && conditions.Count != 0)
        {
            int count = conditions.Count;
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), CellTokenMapper.ToInvariantString(count));
            int index = 0;
            while(index < count)
            {
                ItemCursor item = conditions[index];
                CellKey key = item.Owner();
                // Extended start and end keys are folded to their plain forms in every case except
                // a format that is disabled but still active. For example, with IsEnabled = false
                // and IsActive = true, an ExtendedStart key is written unchanged.
                if(format.IsEnabled || !format.IsActive)
                {
                    if(key == CellKey.ExtendedStart)
                    {
                        key = CellKey.Start;
                    }
                    else if(key == CellKey.ExtendedEnd)
                    {
                        key = CellKey.End;
                    }
                }
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), CellTokenMapper.aknf(key));
                // An Index() of 1 is treated as the default and left out; any other value,
                // including 0, is written.
                if(item.Index() != 1)
                {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), CellTokenMapper.ToInvariantString(item.Index()));
                }
                // A Position of -1 marks "not set" and suppresses the attribute.
                if(item.Position != -1)
                {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), CellTokenMapper.ToInvariantString(item.Position));
                }
                writer.WriteEndElement();
                index++;
            }
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the palette as two nested elements holding the first 64 indexed colors, entries 0
    /// through 63.
    /// </summary>
    private void WriteColors(XmlTextWriter writer)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        this.WriteIndexedColors(writer, 0, 64);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    /// <summary>
    /// The range is half-open: start is included and end is excluded, so (0, 64) gives 64 entries.
    /// </summary>
    private void WriteIndexedColors(XmlTextWriter writer, int start, int end)
    {
        int index;
        Color color;
        int argb;
        string value;
        
        for(index = start; index < end; index++)
        {
            // Each entry is read from the workbook's palette by index; no index is skipped or
            // checked against the palette's size here.
            color = workbook.acym().rdp().peq(index);
            argb = color.ToArgb();
            // The ARGB integer is formatted by NumberFormatter3.ardm, its first two characters are
            // dropped, and a fixed prefix from the lookup is prepended.
            value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + NumberFormatter3.ardm(argb).Substring(2);
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), value);
            writer.WriteEndElement();
        }
    }
    /// <summary>
    /// Writes the custom number format list from the record store. An empty list writes nothing at
    /// all, not even an empty container.
    /// </summary>
    private void WriteNumberFormats(XmlTextWriter writer)
    {
        ArrayList formats = workbook.acym().rfd();
        int count = formats.Count;
        if(count != 0)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
            // The count attribute is taken before enumeration, so it matches the number of child
            // elements written below.
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), CellTokenMapper.ToInvariantString(count));
            foreach(StringRecord6 numberFormat in formats)
            {
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
                // Each format is written as its numeric index plus its format text, in list order.
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), CellTokenMapper.ToInvariantString(numberFormat.Index));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), numberFormat.Text);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
    /// <summary>
    /// Writes the child elements of one full font record. Bold, italic, underline, strike and
    /// vertical alignment appear only when set. Size and pitch family are always written, and
    /// color, name and display text are written when present. The caller picks the element name
    /// used for the font name.
    /// </summary>
    internal static void WriteFormattedElement(FontFormat font, XmlTextWriter writer, string nameElement)
    {
        string verticalAlign;
        
        if(font.IsBold())
        {
            writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null);
        }
        if(font.IsItalic())
        {
            writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null);
        }
        // A font family value of 0 is treated as the default and omitted; any other value is
        // converted to its text form by GetKindName.
        if(font.FontFamily() != 0)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), CellTokenMapper.GetKindName(font.FontFamily()));
            writer.WriteEndElement();
        }
        if(font.HasNoOutline())
        {
            writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null);
        }
        // If both flags were set, the superscript assignment below runs last and wins.
        if(font.IsSubscript || font.IsSuperscript)
        {
            verticalAlign = null;
            if(font.IsSubscript)
            {
                verticalAlign = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            }
            if(font.IsSuperscript)
            {
                verticalAlign = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            }
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), verticalAlign);
            writer.WriteEndElement();
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), CellTokenMapper.ToInvariantString(font.FontSize()));
        writer.WriteEndElement();
        // Relative colors are left out here; WriteColorElement would also skip them unless they
        // are indexed.
        if(!font.ColorData.IsRelative())
        {
            WriteColorElement(writer, font.ColorData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }
        // nameElement lets each caller choose the element name for the font name while the rest of
        // the record stays the same.
        if(font.FontName() != null)
        {
            writer.WriteStartElement(nameElement);
            // The name passes through CellTokenMapper.EncodeName before it is written; the writer
            // then applies its own attribute escaping on top.
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), CellTokenMapper.EncodeName(font.FontName()));
            writer.WriteEndElement();
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), CellTokenMapper.ToInvariantString(font.PitchFamily()));
        writer.WriteEndElement();
        if(font.DisplayText() != null)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), font.DisplayText());
            writer.WriteEndElement();
        }
    }
    /// <summary>
    /// Writes every font from fontList in the order KeyedList.Build produced. That order defines
    /// the positions WriteXf looks up through IndexByKey, so the two must stay in step.
    /// </summary>
    private void WriteFonts(XmlTextWriter writer)
    {
        ArrayList fonts = this.fontList.Items;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        // Unlike the number format section, this container is written even when the list is empty,
        // with a count of 0.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), CellTokenMapper.ToInvariantString(fonts.Count));
        foreach(FontFormat font in fonts)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
            WriteFormattedElement(font, writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the fill section from the builder list; each entry's position in the list is the fill
    /// index that cell format records refer to through fillId.
    /// </summary>
    private void WriteFills(XmlTextWriter writer, StyleSheetBuilder builder)
    {
        ArrayList fills = builder.Fonts;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), CellTokenMapper.ToInvariantString(fills.Count));
        foreach(StyleEntry fill in fills)
        {
            WriteFill(writer, fill);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Wraps one fill in an outer element: a non-null Key selects the gradient form, otherwise a
    /// pattern element is written.
    /// </summary>
    private void WriteFill(XmlTextWriter writer, StyleEntry fill)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        if(fill.Key != null)
        {
            this.WriteGradientFill(writer, fill);
        }
        else 
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            // The pattern type string decides which attributes follow. When it equals the first
            // lookup value, the pattern element is closed with no attributes and no colors.
            string patternType = fill.Payload.acjj;
            if(patternType != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
            {
                if(patternType != null && patternType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
                {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                    WriteColorElement(writer, fill.Payload.acjk, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                    writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                    writer.WriteEndElement();
                }
                else
                {
                    // General case: the stored pattern type is written as is, followed by the
                    // foreground and background colors, but only those that are not relative.
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), fill.Payload.acjj);
                    if(!fill.Payload.acjk.IsRelative())
                    {
                        WriteColorElement(writer, fill.Payload.acjk, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                    }
                    if(!fill.Payload.acjl.IsRelative())
                    {
                        WriteColorElement(writer, fill.Payload.acjl, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                    }
                }
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one gradient element. The angle, type key and four offsets are written only when they
    /// are nonzero or non-null, then one stop element follows for each entry in amvi.
    /// </summary>
    private void WriteGradientFill(XmlTextWriter writer, StyleEntry fill)
    {
        LineFormat gradient = fill.Key;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        // A zero angle or offset counts as the default, so a gradient with every offset at 0.0
        // carries only its type key, if any, and its stops.
        if(gradient.Angle != 0)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), CellTokenMapper.ToInvariantString(gradient.Angle));
        }
        if(gradient.Key != null)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), gradient.Key);
        }
        if(gradient.StartOffset != 0d)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), CellTokenMapper.ToInvariantString(gradient.StartOffset));
        }
        if(gradient.EndOffset != 0d)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), CellTokenMapper.ToInvariantString(gradient.EndOffset));
        }
        if(gradient.amve != 0d)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), CellTokenMapper.ToInvariantString(gradient.amve));
        }
        if(gradient.VerticalScale != 0d)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), CellTokenMapper.ToInvariantString(gradient.VerticalScale));
        }
        // Stops are written only when the amvi array exists; an empty array yields none.
        if(gradient.amvi != null)
        {
            int count = gradient.amvi.Length;
            int index = 0;
            while(index < count)
            {
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), CellTokenMapper.ToInvariantString(gradient.amvi[index]));
                // Stop colors are read from Ends() at the same index as amvi, so Ends() must hold
                // at least as many entries as amvi.
                WriteColorElement(writer, gradient.Ends()[index], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
                writer.WriteEndElement();
                index++;
            }
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the border section from the builder list; each entry's position is the index that
    /// cell format records refer to through borderId.
    /// </summary>
    private void WriteBorders(XmlTextWriter writer, StyleSheetBuilder builder)
    {
        ArrayList borders = builder.Borders;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), CellTokenMapper.ToInvariantString(borders.Count));
        foreach(BorderFormat border in borders)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            // The two flags are written only when true, with a fixed attribute value.
            if(border.IsCompact)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            }
            if(border.IsVisible)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            }
            // Edges are written in a fixed order: top, bottom, left, right, diagonal. A null edge
            // produces no element.
            this.WriteBorderEdge(writer, border.TopEdge, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            this.WriteBorderEdge(writer, border.BottomEdge, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            this.WriteBorderEdge(writer, border.LeftEdge, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            this.WriteBorderEdge(writer, border.RightEdge, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            this.WriteBorderEdge(writer, border.DiagonalEdge, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the named style list, one element per entry carrying its label and firstIndex.
    /// </summary>
    private void WriteCellStyles(XmlTextWriter writer, StyleSheetBuilder builder)
    {
        ArrayList styles = builder.SharedStrings;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), CellTokenMapper.ToInvariantString(styles.Count));
        foreach(IndexRange2 style in styles)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), style.label);
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), CellTokenMapper.ToInvariantString(style.firstIndex));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the style format records from builder.CellFormats using the same WriteXf routine as
    /// the next section.
    /// </summary>
    private void WriteCellStyleFormats(XmlTextWriter writer, StyleSheetBuilder builder)
    {
        ArrayList formats = builder.CellFormats;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), CellTokenMapper.ToInvariantString(formats.Count));
        foreach(FormatSettings format in formats)
        {
            this.WriteXf(writer, format);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the cell format records from builder.Cells. Each record's fontId is remapped through
    /// fontList here, while fillId and borderId are written unchanged.
    /// </summary>
    private void WriteCellFormats(XmlTextWriter writer, StyleSheetBuilder builder)
    {
        ArrayList formats = builder.Cells;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), CellTokenMapper.ToInvariantString(formats.Count));
        foreach(FormatSettings format in formats)
        {
            this.WriteXf(writer, format);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Public form of the color writer: an omitted relative color writes no element at all.
    /// </summary>
    internal static void WriteColorElement(XmlTextWriter writer, ColorSpec color, string elementName)
    {
        WriteColorElement(writer, color, elementName, false);
    }
    /// <summary>
    /// Writes a color element using one attribute chosen by the color mode, plus an optional level.
    /// Relative colors that are not indexed are skipped unless writeAutomatic asks for a fixed
    /// placeholder element instead.
    /// </summary>
    private static void WriteColorElement(XmlTextWriter writer, ColorSpec color, string elementName, bool writeAutomatic)
    {
        // Indexed colors are written even when they report IsRelative, because the mode check lets
        // them fall through to the switch.
        if(color.IsRelative() && color.Mode() != ColorMode.Indexed)
        {
            if(writeAutomatic)
            {
                writer.WriteStartElement(elementName);
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
                writer.WriteEndElement();
            }
            return;
        }
        string attributeName = null;
        string attributeValue = null;
        switch(color.Mode())
        {
            // Indexed and system colors share the same attribute and write the raw Rgb() number as
            // text.
            case ColorMode.Indexed:
            case ColorMode.System:
                attributeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                attributeValue = CellTokenMapper.ToInvariantString(color.Rgb());
                break;
            case ColorMode.Rgb:
                attributeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                // RGB mode turns the stored integer back into a Color and formats it with
                // CellTokenMapper.aknf after a fixed prefix.
                attributeValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + CellTokenMapper.aknf(Color.FromArgb(color.Rgb()));
                break;
            case ColorMode.Theme:
                attributeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                attributeValue = CellTokenMapper.ToInvariantString(color.Rgb());
                break;
        }
        writer.WriteStartElement(elementName);
        writer.WriteAttributeString(attributeName, attributeValue);
        // A level of exactly 0.0 is treated as no adjustment and left out.
        if(color.Level() != 0d)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), CellTokenMapper.ToInvariantString(color.Level()));
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one border edge element with an optional style attribute and an optional color; a
    /// null edge writes nothing, so callers can pass missing edges directly.
    /// </summary>
    private void WriteBorderEdge(XmlTextWriter writer, TextStyle2 edge, string elementName)
    {
        if(edge == null)
        {
            return;
        }
        writer.WriteStartElement(elementName);
        // The style attribute is left out both when it is null and when it equals the fixed lookup
        // value.
        if(edge.FontName != null && edge.FontName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), edge.FontName);
        }
        if(!edge.Formatting.IsRelative())
        {
            WriteColorElement(writer, edge.Formatting, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one format record. The number format, font, fill and border references come first,
    /// then a set of flag attributes chosen by isLocked, an optional layout flag, and optional
    /// alignment and protection children.
    /// </summary>
    private void WriteXf(XmlTextWriter writer, FormatSettings format)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        string numberFormat = CellTokenMapper.ToInvariantString(format.numFormat);
        // A numFormat of -1 marks "none" and is replaced by a fixed lookup value instead of the
        // text "-1".
        if(format.numFormat == -1)
        {
            numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        }
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), numberFormat);
        // A fontId with no entry in IndexByKey leaves out the font attribute entirely rather than
        // writing an out-of-range index.
        if(fontList.IndexByKey.ContainsKey(format.fontId))
        {
            // The written value is the font's position in fontList.Items, not the original fontId.
            // For example, fontId 7 mapped to position 2 is written as 2.
            int fontIndex = (int)fontList.IndexByKey[format.fontId];
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), CellTokenMapper.ToInvariantString(fontIndex));
        }
        // -1 marks an unset fill or border reference, and that attribute is omitted.
        if(format.fillId != -1)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), CellTokenMapper.ToInvariantString(format.fillId));
        }
        if(format.borderId != -1)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), CellTokenMapper.ToInvariantString(format.borderId));
        }
        if(format.isLocked)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), CellTokenMapper.ToInvariantString(format.xfIndex));
        }
        SheetShape alignment = format.alignment;
        // The same six alignment flags are tested in both branches but with opposite sense: when
        // isLocked is set, the flags that are true are written; otherwise the flags that are false
        // are written.
        if(format.isLocked)
        {
            if(alignment.IsPrintable())
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
            if(alignment.IsLocked())
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
            if(alignment.IsGrouped())
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
            if(alignment.IsDisplayed())
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
            if(alignment.IsSelectable())
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
            if(alignment.IsSelected())
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
        }
        else 
        {
            if(!alignment.IsPrintable())
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
            if(!alignment.IsLocked())
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
            if(!alignment.IsGrouped())
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
            if(!alignment.IsDisplayed())
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
            if(!alignment.IsSelectable())
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
            if(!alignment.IsSelected())
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
        }
        if(format.alignment.IsLayoutLocked())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        // Uses the bool overload with isDifferential false, so only non-default alignment values
        // appear.
        if(format.isRotated)
        {
            this.WriteAlignment(writer, format.fontInfo, false);
        }
        // WriteProtection returns without output when borderInfo is null, so this child can still
        // be absent even when isIndented is set.
        if(format.isIndented)
        {
            this.WriteProtection(writer, format.borderInfo, false);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Differential alignment writer: each attribute is written only when the shape flags that
    /// property as changed. Label and Text must also be non-null.
    /// </summary>
    private void WriteAlignment(XmlTextWriter writer, RecordState state, SheetShape shape)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        if(state.Label != null && shape.HasChange(NodeFlag.AlignmentHorizontal))
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), state.Label);
        }
        if(state.Text != null && shape.HasChange(NodeFlag.AlignmentVertical))
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), state.Text);
        }
        if(shape.HasChange(NodeFlag.AlignmentIndent))
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), CellTokenMapper.ToInvariantString(state.Index));
        }
        if(shape.HasChange(NodeFlag.AlignmentWrap))
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
        if(shape.HasChange(NodeFlag.AlignmentRotation))
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), CellTokenMapper.ToInvariantString(state.Depth));
        }
        if(shape.HasChange(NodeFlag.AlignmentShrink))
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
        if(shape.HasChange(NodeFlag.AlignmentReadingOrder))
        {
            // The Group value passes through CellTokenMapper.FormatOperator to get its text form,
            // the same conversion the full writer uses.
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), CellTokenMapper.FormatOperator(state.Group));
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Full alignment writer. With isDifferential false, each attribute appears only in its
    /// non-default state: Label and Text when they differ from a fixed value, Index and Depth when
    /// positive, the two flags when true, and Group when nonzero. With true, every attribute is
    /// written.
    /// </summary>
    private void WriteAlignment(XmlTextWriter writer, RecordState state, bool isDifferential)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        if(state.Label != null && (isDifferential || state.Label != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), state.Label);
        }
        if(state.Text != null && (isDifferential || state.Text != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), state.Text);
        }
        // Index and Depth use a greater-than-zero test, so a negative value is omitted just like
        // 0.
        if(isDifferential || state.Index > 0)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), CellTokenMapper.ToInvariantString(state.Index));
        }
        if(isDifferential || state.IsHidden)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        if(isDifferential || state.Depth > 0)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), CellTokenMapper.ToInvariantString(state.Depth));
        }
        if(isDifferential || state.IsLocked)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        if(isDifferential || state.Group != 0)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), CellTokenMapper.FormatOperator(state.Group));
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes a protection element; a null argument writes nothing. With isDifferential true both
    /// attributes appear whatever their values; otherwise the hidden one appears only when set and
    /// the other only when isEnabled is false.
    /// </summary>
    private void WriteProtection(XmlTextWriter writer, FlagPair protection, bool isDifferential)
    {
        if(protection == null)
        {
            return;
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        if(isDifferential || protection.isHidden)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        if(isDifferential || !protection.isEnabled)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the differential format list from the record store, one element per SheetShape,
    /// through WriteStyleProperties with no prefix. An empty list writes no container.
    /// </summary>
    private void WriteDifferentialFormats(XmlTextWriter writer)
    {
        ColorList formats = workbook.acym().DifferentialFormats();
        int count = formats.Count;
        if(count != 0)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
            // The count attribute uses the value read before the loop, and the loop bound re-reads
            // formats.Count; both are the same because nothing is added while writing.
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), CellTokenMapper.ToInvariantString(count));
            for(int index = 0; index < formats.Count; index++)
            {
                SheetShape format = formats[index];
                this.WriteStyleProperties(writer, format, null);
            }
            writer.WriteEndElement();
        }
    }
    /// <summary>
    /// Differential font writer: each font property is written only when the shape flags it as
    /// changed. A changed bold, italic or strike that is false is written as a value element
    /// holding a fixed value, so an explicit "off" is kept.
    /// </summary>
    internal static void WriteCellElement(SheetShape shape, FontFormat font, XmlTextWriter writer, string nameElement)
    {
        string verticalAlign;
        
        if(shape.HasChange(NodeFlag.FontBold))
        {
            if(font.IsBold())
            {
                writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null);
            }
            else 
            {
                WriteValueElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
            }
        }
        if(shape.HasChange(NodeFlag.FontItalic))
        {
            if(font.IsItalic())
            {
                writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null);
            }
            else 
            {
                WriteValueElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
            }
        }
        // Underline is written whenever it is flagged, including a family value of 0, which the
        // full writer would omit.
        if(shape.HasChange(NodeFlag.FontUnderline))
        {
            WriteValueElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), CellTokenMapper.GetKindName(font.FontFamily()));
        }
        if(shape.HasChange(NodeFlag.FontStrikeout))
        {
            if(font.HasNoOutline())
            {
                writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null);
            }
            else 
            {
                WriteValueElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
            }
        }
        // A changed vertical alignment that is neither subscript nor superscript writes nothing,
        // so a change back to normal baseline is not recorded.
        if(shape.HasChange(NodeFlag.FontVerticalAlign) && (font.IsSubscript || font.IsSuperscript))
        {
            verticalAlign = null;
            if(font.IsSubscript)
            {
                verticalAlign = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            }
            if(font.IsSuperscript)
            {
                verticalAlign = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            }
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), verticalAlign);
            writer.WriteEndElement();
        }
        if(shape.HasChange(NodeFlag.FontSize))
        {
            // Size comes from FontSizePoints() here, while the full writer uses FontSize().
            WriteValueElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), CellTokenMapper.ToInvariantString(font.FontSizePoints()));
        }
        if(shape.HasChange(NodeFlag.FontName) && font.FontName() != null)
        {
            WriteValueElement(writer, nameElement, CellTokenMapper.EncodeName(font.FontName()));
        }
        if(shape.HasChange(NodeFlag.FontPitchFamily))
        {
            WriteValueElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), CellTokenMapper.ToInvariantString(font.PitchFamily()));
        }
        // Passing true means a relative, non-indexed color still writes a placeholder element
        // instead of being dropped.
        if(shape.HasChange(NodeFlag.FontColor))
        {
            WriteColorElement(writer, font.ColorData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), true);
        }
    }
    /// <summary>
    /// Writes an element holding a single attribute, whose name is a fixed lookup, set to the given
    /// value.
    /// </summary>
    private static void WriteValueElement(XmlTextWriter writer, string elementName, string value)
    {
        writer.WriteStartElement(elementName);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), value);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Differential fill writer. Gradients go through the same path as full fills, while pattern
    /// fills write only the pattern type and colors flagged as changed.
    /// </summary>
    private void WriteFillProperties(SheetShape shape, XmlTextWriter writer, StyleEntry fill)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        if(fill.Key != null)
        {
            this.WriteGradientFill(writer, fill);
        }
        else 
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            if(shape.HasChange(NodeFlag.FillPattern))
            {
                // The pattern type is written without the null and fixed-value checks that
                // WriteFill applies.
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), fill.Payload.acjj);
            }
            if(shape.HasChange(NodeFlag.FillForeground))
            {
                WriteColorElement(writer, fill.Payload.acjk, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            }
            if(shape.HasChange(NodeFlag.FillBackground))
            {
                WriteColorElement(writer, fill.Payload.acjl, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one differential format element, optionally with a prefix joined directly to its
    /// name. Child sections follow in a fixed order: font, number format, fill, alignment, border
    /// and protection, each present only when the shape marks it.
    /// </summary>
    internal void WriteStyleProperties(XmlTextWriter writer, SheetShape shape, string prefix)
    {
        if(prefix != null)
        {
            writer.WriteStartElement(prefix + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
        else 
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
        // ExistingChildShapes() is tested before ChildShapes() is called, so a shape without a
        // font object writes no font element even when the Font flag is set.
        if(shape.ExistingChildShapes() != null && shape.HasChange(NodeFlag.Font))
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            WriteCellElement(shape, shape.ChildShapes(), writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            writer.WriteEndElement();
        }
        if(shape.HasChange(NodeFlag.NumberFormat))
        {
            // Level() holds the number format id here; -1 and 0 both skip the element.
            int formatId = shape.Level();
            if(formatId != -1 && formatId != 0)
            {
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString(formatId));
                string formatCode = shape.Text();
                // A missing or empty format code is filled in from the id. For example, id 14
                // takes the text from CellTokenMapper.ToRecordLabel(14), while id 60 gets an empty
                // string because ids of 59 and above have no built-in label here.
                if(formatCode == null || formatCode.Length == 0)
                {
                    if(formatId >= 59)
                    {
                        formatCode = "";
                    }
                    else 
                    {
                        formatCode = CellTokenMapper.ToRecordLabel(formatId);
                    }
                }
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), formatCode);
                writer.WriteEndElement();
            }
        }
        // A fill element is written when any fill property changed or when IsMirrored() is true,
        // even if no fill flag is set.
        if(shape.HasChange(NodeFlag.FillPattern) || shape.HasChange(NodeFlag.FillForeground) || shape.HasChange(NodeFlag.FillBackground) || shape.IsMirrored())
        {
            StyleEntry fill = StyleEntry.FromCell(shape);
            this.WriteFillProperties(shape, writer, fill);
        }
        if(shape.HasChange(NodeFlag.Alignment))
        {
            // RecordState.ReadFrom may return null, in which case no alignment element is written
            // even though the Alignment flag is set.
            RecordState alignment = RecordState.ReadFrom(shape);
            if(alignment != null)
            {
                this.WriteAlignment(writer, alignment, shape);
            }
        }
        // The border element is tied to ExistingTextFrame() rather than the Border flag, so it can
        // be written with no edge children when Border is unflagged and Inside and Outline are
        // both null.
        if(shape.ExistingTextFrame() != null)
        {
            BorderFormat border = BorderFormat.FromContext(shape);
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            if(shape.HasChange(NodeFlag.Border))
            {
                // A diagonal change writes the first attribute unless a down change is also
                // flagged, and the second unless an up change is flagged; with both up and down
                // flagged, neither attribute is written.
                if(shape.HasChange(NodeFlag.BorderDiagonal) && !shape.HasChange(NodeFlag.BorderDiagonalDown))
                {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                }
                if(shape.HasChange(NodeFlag.BorderDiagonal) && !shape.HasChange(NodeFlag.BorderDiagonalUp))
                {
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                }
                if(shape.HasChange(NodeFlag.BorderTop))
                {
                    this.WriteBorderEdge(writer, border.TopEdge, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                }
                if(shape.HasChange(NodeFlag.BorderBottom))
                {
                    this.WriteBorderEdge(writer, border.BottomEdge, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                }
                if(shape.HasChange(NodeFlag.BorderLeft))
                {
                    this.WriteBorderEdge(writer, border.LeftEdge, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                }
                if(shape.HasChange(NodeFlag.BorderRight))
                {
                    this.WriteBorderEdge(writer, border.RightEdge, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                }
                // The diagonal edge is written when any of the three diagonal flags is set.
                if(shape.HasChange(NodeFlag.BorderDiagonal) || shape.HasChange(NodeFlag.BorderDiagonalUp) || shape.HasChange(NodeFlag.BorderDiagonalDown))
                {
                    this.WriteBorderEdge(writer, border.DiagonalEdge, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                }
            }
            // Inside and Outline edges are written whenever present, outside the Border flag test.
            if(border.Inside != null)
            {
                this.WriteBorderEdge(writer, border.Inside, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            }
            if(border.Outline != null)
            {
                this.WriteBorderEdge(writer, border.Outline, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            }
            writer.WriteEndElement();
        }
        if(shape.HasChange(NodeFlag.Protection))
        {
            // Protection always goes through the differential form, so both protection attributes
            // are written once FlagPair.Read returns a non-null value.
            FlagPair protection = FlagPair.Read(shape);
            this.WriteProtection(writer, protection, true);
        }
        writer.WriteEndElement();
    }
}
