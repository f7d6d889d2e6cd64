/*
 * Reads a table cell's content and cell properties from an XmlReader into a TableCell.
 * ReadTableContent walks the cell's child elements and sends each to a handler by the index it
 * finds in a lookup table built once. Cell property elements go to ReadCellContent, which fills
 * either the cell's own CellFormat or, while cellRevisionEnabled is set, the format held in its
 * FormatRevision. The methods share reader state (cellRevisionEnabled, cellIndex, LevelStack,
 * CurrentField), so nested calls must restore what they change. Each loop advances the reader one
 * node at a time and skips whitespace.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Formatting;

internal partial class CharacterFormatReader : IDisposable
{
    /// <summary>
    /// The reader must be on a Style element, or an XmlException is thrown. An empty element
    /// returns before the null check, so a null cell only throws when there is content. The loop
    /// ends at the first node whose local name is Table.
    /// </summary>
    private void ReadTableContent(XmlReader reader, TableCell cell)
    {
        if (reader.LocalName != "Style")
            throw new XmlException("<Style> expected");
        if (reader.IsEmptyElement)
            return;
        if (cell == null)
            throw new ArgumentException("Invalid Field");

        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != "Table")
        {
            // Records whether this element switched the current field into range mode, so that
            // only this element switches it back.
            bool rangeOpened = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                int index;
                if (name != null)
                {
                    // The table is built on first use and kept in LookupTables, so later calls
                    // reuse it.
                    if (LookupTables.CellContentElements == null)
                    {
                        Dictionary<string, int> elements = new Dictionary<string, int>(7);
                        elements.Add("", 0);
                        elements.Add("", 1);
                        elements.Add("", 2);
                        elements.Add("", 3);
                        elements.Add("", 4);
                        elements.Add("", 5);
                        elements.Add("", 6);
                        LookupTables.CellContentElements = elements;
                    }
                    // Names not in the table do nothing here and are passed over by the Read at
                    // the end of the loop.
                    if (LookupTables.CellContentElements.TryGetValue(name, out index))
                    {
                        switch (index)
                        {
                            case 0:
                                if (!reader.IsEmptyElement)
                                {
                                    // Borders are marked non-default on whichever format is
                                    // active, the revision format or the cell's own, before the
                                    // properties are read.
                                    if (!cellRevisionEnabled)
                                        cell.CellFormat.Borders.IsDefault = false;
                                    else
                                        (cell.CellFormat.FormatRevision.GetFormat() as CellFormat).Borders.IsDefault = false;
                                    ReadCellContent(reader, cell);
                                }
                                break;
                            case 1:
                                // Replaces any earlier cell paragraph format. Case 2 imports it
                                // into each paragraph read after it, so it only affects paragraphs
                                // that follow it in the XML.
                                cell.ParagraphFormat = new ParagraphFormat(cell.Document);
                                cell.ParagraphFormat.SetOwner(cell);
                                ReadParagraphFormat(reader, cell.ParagraphFormat);
                                break;
                            case 2:
                                {
                                    IParagraph paragraph = cell.AddParagraph();
                                    // When a field is open but not yet collecting a range, this
                                    // paragraph starts its range.
                                    if (CurrentField() != null && !CurrentField().IsFieldRange)
                                    {
                                        CurrentField().IsFieldRange = true;
                                        rangeOpened = true;
                                        AddToRange(paragraph as Paragraph);
                                    }
                                    // The field is captured after the range setup, so the reset
                                    // below targets this field even if reading the items changes
                                    // the current field.
                                    Field field = CurrentField();
                                    AddBookmarkItems(paragraph);
                                    ApplyPendingKeys(paragraph);
                                    ReadParagraphItems(reader, paragraph.Items);
                                    // Order: items first, then the cell-level paragraph format,
                                    // then the named style on top.
                                    if (cell.ParagraphFormat != null && !cell.ParagraphFormat.IsDefault)
                                        paragraph.Format.ImportFormat(cell.ParagraphFormat);
                                    if (!string.IsNullOrEmpty(paragraph.StyleName))
                                        ((IStyleHolder)paragraph).ApplyStyle(paragraph.StyleName);
                                    if (field != null && field.IsFieldRange && rangeOpened)
                                        field.IsFieldRange = false;
                                }
                                break;
                            case 3:
                                {
                                    IStructureDocument structureDocument = cell.AddStructureDocumentTag();
                                    ReadStructureDocumentTag(reader, structureDocument as StructureDocumentTag);
                                }
                                break;
                            case 4:
                                {
                                    // For a nested table, the outer cellIndex is pushed and reset
                                    // to -1 so the inner table counts its own cells. For example,
                                    // 3 is pushed, the inner table reads, and popping restores 3.
                                    if (cellIndex >= 0)
                                    {
                                        LevelStack().Push(cellIndex);
                                        cellIndex = -1;
                                    }
                                    Table table = cell.AddTable();
                                    if (CurrentField() != null && !CurrentField().IsFieldRange)
                                    {
                                        CurrentField().IsFieldRange = true;
                                        rangeOpened = true;
                                        AddToRange(table);
                                    }
                                    Field field = CurrentField();
                                    ReadTable(reader, table);
                                    if (field != null && field.IsFieldRange && rangeOpened)
                                        field.IsFieldRange = false;
                                    if (LevelStack().Count > 0)
                                        cellIndex = LevelStack().Pop();
                                    // A nested table that ended up with no rows is taken out of
                                    // the cell.
                                    if (table.Rows.Count <= 0 && cell.Items.Contains(table))
                                        cell.Items.Remove(table);
                                }
                                break;
                            case 5:
                                ReadBookmarkStart(reader, null);
                                break;
                            case 6:
                                ReadBlockAnchor(reader, cell);
                                break;
                        }
                    }
                }
            }
            // Moves past the current node; handlers above leave the reader on the element they
            // handled.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// The format to fill is chosen once on entry from cellRevisionEnabled. Case 12 sets that flag
    /// and calls this method again, so the nested properties land in the revision format.
    /// </summary>
    private void ReadCellContent(XmlReader reader, TableCell cell)
    {
        if (reader.LocalName != "")
            throw new XmlException("");
        if (reader.IsEmptyElement)
            return;
        if (cell == null)
            throw new ArgumentException("Table");

        reader.Read();
        SkipWhitespace(reader);
        CellFormat format = cellRevisionEnabled
            ? cell.CellFormat.FormatRevision.GetFormat() as CellFormat
            : cell.CellFormat;
        while (reader.LocalName != "")
        {
            // Set when ReadNodeToStream has already consumed the element and moved the reader on;
            // skipping the Read then keeps the next node from being lost.
            bool positioned = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                // Built on the first element seen and then shared through LookupTables.
                if (name != null && LookupTables.CellPropertyElements == null)
                {
                    Dictionary<string, int> elements = new Dictionary<string, int>(14);
                    elements.Add("", 0);
                    elements.Add("", 1);
                    elements.Add("", 2);
                    elements.Add("", 3);
                    elements.Add("", 4);
                    elements.Add("", 5);
                    elements.Add("", 6);
                    elements.Add("", 7);
                    elements.Add("", 8);
                    elements.Add("", 9);
                    elements.Add("", 10);
                    elements.Add("", 11);
                    elements.Add("", 12);
                    elements.Add("", 13);
                    LookupTables.CellPropertyElements = elements;
                }
                int index;
                // Unknown elements are kept as raw XML in XmlProps2010 rather than dropped.
                if (name == null || !LookupTables.CellPropertyElements.TryGetValue(name, out index))
                {
                    format.XmlProps2010.Add(ReadNodeToStream(reader));
                    positioned = true;
                }
                else
                {
                    switch (index)
                    {
                        case 0:
                            format.TextWrap = false;
                            break;
                        case 1:
                            // FitText takes whatever ShouldSkipElement returns for this element.
                            format.FitText = ShouldSkipElement(reader);
                            break;
                        case 2:
                            format.HideMark = true;
                            break;
                        case 3:
                            ReadCellFormat(reader, cell);
                            break;
                        case 4:
                            ReadTextDirection(reader, format);
                            break;
                        case 5:
                            format.VerticalAlignment = ReadVerticalAlignment(reader);
                            break;
                        case 6:
                            ReadVerticalMerge(reader, format);
                            break;
                        case 7:
                            ReadHorizontalMerge(reader, format);
                            break;
                        case 8:
                            // Explicit paddings are read, so the cell stops following the table's
                            // paddings.
                            format.SamePaddingsAsTable = false;
                            ReadObjectPaddings(reader, cell);
                            break;
                        case 9:
                            ReadCellBorders(reader, cell);
                            break;
                        case 10:
                            ReadCellShading(reader, cell);
                            break;
                        case 11:
                            {
                                // short.Parse throws if the attribute is missing or not a number.
                                // The span is applied only while GridSpan is still 1; otherwise
                                // the element is passed over by the normal Read.
                                short span = short.Parse(reader.GetAttribute("GridSpan", namespaceUris["GridSpan"]));
                                if (format.GridSpan == 1)
                                {
                                    format.GridSpan = span;
                                    reader.MoveToContent();
                                    // For auto-resized cells, the width is spread across the span
                                    // and cellIndex moves past the covered columns. For example,
                                    // span 3 at cellIndex 2 leaves cellIndex at 4.
                                    if (format.IsAutoResized)
                                    {
                                        SetSpannedCellWidth(cell, cellIndex, span);
                                        cellIndex += span - 1;
                                    }
                                    format.XmlProps2010.Add(ReadNodeToStream(reader));
                                    positioned = true;
                                }
                            }
                            break;
                        case 12:
                            {
                                // The flag is set before the recursive call, so that call picks
                                // the new revision format. It is cleared afterwards rather than
                                // restored.
                                cellRevisionEnabled = true;
                                format.IsChangedFormat = true;
                                string author = reader.GetAttribute("Status", namespaceUris["Status"]);
                                DateTime date = NumberParser.ParseDateTime(reader.GetAttribute("", namespaceUris[""]));
                                CellFormat revisedFormat = new CellFormat();
                                // The revision format gets the same owner as the current format
                                // before it is wrapped in FormatRevision2 with the author and date
                                // read above.
                                revisedFormat.SetOwner(format.OwnerBase);
                                format.FormatRevision = new FormatRevision2(revisedFormat, author, date);
                                // Steps into the element's children before recursing.
                                reader.Read();
                                SkipWhitespace(reader);
                                ReadCellContent(reader, cell);
                                cellRevisionEnabled = false;
                            }
                            break;
                        // Recognised but ignored; the element is passed over by the Read below.
                        case 13:
                            break;
                        default:
                            format.XmlProps2010.Add(ReadNodeToStream(reader));
                            positioned = true;
                            break;
                    }
                }
            }
            if (!positioned)
                reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Writes texture, back colour and fore colour to the active format, chosen the same way as in
    /// ReadCellContent.
    /// </summary>
    private void ReadCellShading(XmlReader reader, TableCell cell)
    {
        CellFormat format = cellRevisionEnabled
            ? cell.CellFormat.FormatRevision.GetFormat() as CellFormat
            : cell.CellFormat;
        string texture = reader.GetAttribute("ThemeFill", namespaceUris["ThemeFill"]);
        format.TextureStyle = ParseTextureStyle(texture);
        string fill = reader.GetAttribute("ThemeFillTheme", namespaceUris["ThemeFillTheme"]);
        // The literal value Fill yields Color.Empty; any other value goes through ParseColor.
        if (fill == "Fill")
            format.BackColor = Color.Empty;
        else
            format.BackColor = ParseColor(fill);
        string foreground = reader.GetAttribute("themeFill", namespaceUris["themeFill"]);
        Color foreColor;
        if (foreground == "")
            foreColor = Color.Empty;
        else
            foreColor = ParseColor(foreground);
        format.ForeColor = foreColor;
    }

    /// <summary>
    /// One attribute value gives Start. Any other value, including a missing attribute (null),
    /// gives Continue.
    /// </summary>
    private void ReadVerticalMerge(XmlReader reader, CellFormat format)
    {
        string value = reader.GetAttribute("", namespaceUris[""]);
        if (value == "")
        {
            format.VerticalMerge = CellMerge.Start;
            return;
        }
        format.VerticalMerge = CellMerge.Continue;
    }

    /// <summary>
    /// Same rule as ReadVerticalMerge, applied to HorizontalMerge.
    /// </summary>
    private void ReadHorizontalMerge(XmlReader reader, CellFormat format)
    {
        string value = reader.GetAttribute("", namespaceUris[""]);
        if (value == "")
        {
            format.HorizontalMerge = CellMerge.Start;
            return;
        }
        format.HorizontalMerge = CellMerge.Continue;
    }

    /// <summary>
    /// Returns Top when the attribute is missing or matches none of the compared values.
    /// </summary>
    private VerticalAlignment ReadVerticalAlignment(XmlReader reader)
    {
        VerticalAlignment alignment = VerticalAlignment.Top;
        string value = reader.GetAttribute("", namespaceUris[""]);
        if (value == null)
            return alignment;
        if (value == "")
            alignment = VerticalAlignment.Top;
        else if (value == "")
            alignment = VerticalAlignment.Bottom;
        else if (value == "")
            alignment = VerticalAlignment.Middle;
        return alignment;
    }
}
