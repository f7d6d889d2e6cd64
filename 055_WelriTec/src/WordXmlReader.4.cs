/*
 * Parses table-related XML from a forward-only XmlReader into the document model: rows inside
 * structure tags, the blocks inside a cell, a cell's property elements, and its shading and merge
 * flags. ReadStructureRow hands each row to ReadTableRow2 and nested tag rows to ReadSdtRow.
 * ReadCellContent builds paragraphs, nested tables, tags and bookmarks and calls ReadCell for
 * properties, which in turn calls the shading and merge readers. The methods share reader fields:
 * cellCounter and currentRow for cell position, the Levels stack for nesting, isListItem to choose
 * which format is written, and the field returned by CurrentField for range tracking. Each loop
 * skips to an element, dispatches on its local name, then reads past it unless skipRead is set.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Xml.Schema;
using System.Drawing;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Reads the children of a structure-tag element that wraps table rows, resetting cell position
    /// before each row and recursing for tags nested inside it; isFirstRow is passed by reference
    /// so the caller sees once any row has been read.
    /// </summary>
    private void ReadStructureRow(XmlReader reader, StructureDocumentTagRow row, Table table, ref bool isFirstRow)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(ColumnCollection.b("", 14));
        }
        // Non-element nodes such as whitespace or the XML declaration are passed over so the name
        // captured next is that of the wrapping element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // The loop below stops when the reader again sits on a node with this local name, normally
        // the wrapper's end tag.
        string elementName = reader.LocalName;
        // A self-closing wrapper has no rows, so nothing is read and the reader is left on it.
        if (reader.IsEmptyElement)
        {
            return;
        }
        bool skipRead = false;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != elementName)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name != null)
            {
                if (name == ColumnCollection.b("", 14))
                {
                    // Row formatting is applied first; cellCounter is set to -1 and currentRow to
                    // 0 so cell indexing in ReadTableRow2 starts over for this row.
                    ApplyRowFormat(row, table);
                    cellCounter = -1;
                    currentRow = 0;
                    ReadTableRow2(reader, row);
                    if (isFirstRow)
                    {
                        isFirstRow = false;
                    }
                }
                else if (name == ColumnCollection.b("", 14))
                {
                    // A nested tag row is built from the current one and read recursively into the
                    // same table.
                    StructureDocumentTagRow childRow = new StructureDocumentTagRow(row);
                    ReadSdtRow(reader, childRow, table);
                }
            }
            if (!skipRead)
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Reads the block content of one cell; the reader must be on the expected element or an
    /// XmlException is thrown, and an empty element returns before the null check on cell.
    /// </summary>
    private void ReadCellContent(XmlReader reader, TableCell cell)
    {
        if (reader.LocalName != ColumnCollection.b("", 13))
        {
            throw new XmlException(ColumnCollection.b("", 13));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        if (cell == null)
        {
            throw new ArgumentException(ColumnCollection.b("", 13));
        }
        bool skipRead = false;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != ColumnCollection.b("", 13))
        {
            skipRead = false;
            // Records whether this iteration put the current field into range mode, so only that
            // iteration switches it back.
            bool openedFieldRange = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }
            string name = reader.LocalName;
            if (name != null)
            {
                if (name == ColumnCollection.b("", 13))
                {
                    if (!reader.IsEmptyElement)
                    {
                        // Borders stop being default only when the property element has content;
                        // ReadCell then fills the rest.
                        cell.CellFormat.Borders.IsDefault = false;
                        ReadCell(reader, cell);
                    }
                }
                else if (name == ColumnCollection.b("", 13))
                {
                    // A fresh paragraph format is attached to the cell through ᜀ and filled;
                    // paragraphs read later in the same cell copy it through ᜇ when it is not
                    // default, so it affects only paragraphs that follow it.
                    cell.ParagraphFormat = new ParagraphFormat(cell.Document);
                    ((OwnerHolder)cell.ParagraphFormat).ᜀ(cell);
                    ReadParagraph(reader, cell.ParagraphFormat);
                }
                else if (name == ColumnCollection.b("", 13))
                {
                    IParagraph paragraph = cell.AddParagraph();
                    // An open field not yet collecting a range starts one here: the flag is set
                    // and this paragraph is appended to the range before its items are read.
                    if (CurrentField() != null && !CurrentField().IsFieldRange)
                    {
                        CurrentField().IsFieldRange = true;
                        openedFieldRange = true;
                        AppendToRange(paragraph as Paragraph);
                    }
                    // The field is captured before the items are read so the check afterwards
                    // refers to the same field even if reading changes the current one.
                    Field field = CurrentField();
                    // Pending marks and names are placed on the new paragraph before its own
                    // items, so they precede them.
                    FlushPendingMarks(paragraph);
                    ApplyPendingNames(paragraph);
                    ReadParagraphItems(reader, paragraph.Items);
                    if (cell.ParagraphFormat != null && !cell.ParagraphFormat.IsDefault)
                    {
                        paragraph.Format.ᜇ(cell.ParagraphFormat);
                    }
                    if (!string.IsNullOrEmpty(paragraph.StyleName))
                    {
                        ((IStyleHolder)paragraph).ApplyStyle(paragraph.StyleName);
                    }
                    if (field != null && field.IsFieldRange && openedFieldRange)
                    {
                        field.IsFieldRange = false;
                    }
                }
                else if (name == ColumnCollection.b("", 13))
                {
                    IStructureDocument structureTag = cell.bso();
                    ReadBlockTag(reader, structureTag as StructureDocumentTag);
                }
                else if (name == ColumnCollection.b("", 13))
                {
                    // The outer cell position is pushed and cellCounter reset to -1 so the nested
                    // table counts its own cells; it is popped afterwards. For example, an outer
                    // counter of 2 is pushed, the inner table runs from -1, and 2 is restored.
                    if (cellCounter >= 0)
                    {
                        Levels().Push(cellCounter);
                        cellCounter = -1;
                    }
                    Table nestedTable = cell.AddTable();
                    if (CurrentField() != null && !CurrentField().IsFieldRange)
                    {
                        CurrentField().IsFieldRange = true;
                        openedFieldRange = true;
                        AppendToRange(nestedTable);
                    }
                    Field field = CurrentField();
                    ReadTable(reader, nestedTable);
                    if (field != null && field.IsFieldRange && openedFieldRange)
                    {
                        field.IsFieldRange = false;
                    }
                    if (Levels().Count > 0)
                    {
                        cellCounter = Levels().Pop();
                    }
                    // A nested table that ended up with no rows is removed from the cell.
                    if (nestedTable.Rows.Count <= 0 && cell.Items.Contains(nestedTable))
                    {
                        cell.Items.Remove(nestedTable);
                    }
                }
                else if (name == ColumnCollection.b("", 13))
                {
                    // Bookmark starts inside a cell are read with no paragraph to attach to.
                    ReadBookmarkStart(reader, null);
                }
                else if (name == ColumnCollection.b("", 13))
                {
                    ReadBlockObject(reader, cell);
                }
            }
            if (!skipRead)
            {
                reader.Read();
            }
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Reads a cell's property element into a CellFormat, recursing once for a nested element whose
    /// values go to the tracked format.
    /// </summary>
    private void ReadCell(XmlReader reader, TableCell cell)
    {
        if (reader.LocalName != ColumnCollection.b("", 10))
        {
            throw new XmlException(ColumnCollection.b("", 10));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        if (cell == null)
        {
            throw new ArgumentException(ColumnCollection.b("", 10));
        }
        bool skipRead = false;
        reader.Read();
        SkipToElement(reader);
        // When isListItem is set, every property read here goes to TrackCellFormat instead of
        // CellFormat.
        CellFormat format = isListItem ? cell.TrackCellFormat : cell.CellFormat;
        while (reader.LocalName != ColumnCollection.b("", 10))
        {
            skipRead = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                // The node is stored raw in XmlProps2010, and skipRead stops the loop from issuing
                // its own Read for it.
                format.XmlProps2010.Add(CopyNodeToStream(reader));
                skipRead = true;
            }
            else if (name == ColumnCollection.b("", 10))
            {
                format.TextWrap = false;
            }
            else if (name == ColumnCollection.b("", 10))
            {
                format.FitText = true;
            }
            else if (name == ColumnCollection.b("", 10))
            {
                ReadCellWidth(reader, cell);
            }
            else if (name == ColumnCollection.b("", 10))
            {
                ReadTextDirection(reader, format);
            }
            else if (name == ColumnCollection.b("", 10))
            {
                format.VerticalAlignment = ReadVerticalAlignment(reader);
            }
            else if (name == ColumnCollection.b("", 10))
            {
                ReadVerticalMerge(reader, format);
            }
            else if (name == ColumnCollection.b("", 10))
            {
                ReadHorizontalMerge(reader, format);
            }
            else if (name == ColumnCollection.b("", 10))
            {
                format.SamePaddingsAsTable = false;
                ReadObjectPaddings(reader, cell);
            }
            else if (name == ColumnCollection.b("", 10))
            {
                ReadBorders(reader, cell);
            }
            else if (name == ColumnCollection.b("", 10))
            {
                ReadCellShading(reader, cell);
            }
            else if (name == ColumnCollection.b("", 10))
            {
                // The span is parsed with short.Parse, so a non-numeric value throws
                // FormatException and one outside the short range throws OverflowException; it is
                // applied only while GridSpan is still 1.
                short span = short.Parse(reader.GetAttribute(ColumnCollection.b("", 10), attributeDefaults[ColumnCollection.b("", 10)]));
                if (cell.GridSpan == 1)
                {
                    cell.GridSpan = span;
                    reader.MoveToContent();
                    if (cell.CellFormat.IsAutoResized)
                    {
                        // For auto-resized cells the merged width is applied and cellCounter skips
                        // the covered columns. For example, a counter of 1 with span 3 becomes 3.
                        ApplyMergedCellWidth(cell, cellCounter, span);
                        cellCounter += span - 1;
                    }
                    // The span element is also kept raw in XmlProps2010 after being applied.
                    format.XmlProps2010.Add(CopyNodeToStream(reader));
                    skipRead = true;
                }
            }
            else if (name == ColumnCollection.b("", 10))
            {
                // The nested element is read recursively with isListItem set, so its values land
                // in TrackCellFormat; the child reached after Read must pass ReadCell's name check
                // or an XmlException is thrown.
                isListItem = true;
                reader.Read();
                SkipToElement(reader);
                ReadCell(reader, cell);
                isListItem = false;
            }
            else if (name == ColumnCollection.b("", 10))
            {
            }
            else
            {
                // Property elements not handled above are kept raw in XmlProps2010.
                format.XmlProps2010.Add(CopyNodeToStream(reader));
                skipRead = true;
            }
            if (!skipRead)
            {
                reader.Read();
            }
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Reads shading attributes: the texture style goes to the format chosen by isListItem, the
    /// fill always to CellFormat.BackColor, and the foreground color to the chosen format.
    /// </summary>
    private void ReadCellShading(XmlReader reader, TableCell cell)
    {
        string texture = reader.GetAttribute(ColumnCollection.b("", 5), attributeDefaults[ColumnCollection.b("", 5)]);
        if (isListItem)
        {
            cell.TrackCellFormat.TextureStyle = GetTextureStyle(texture);
        }
        else
        {
            cell.CellFormat.TextureStyle = GetTextureStyle(texture);
        }
        string fill = reader.GetAttribute(ColumnCollection.b("", 5), attributeDefaults[ColumnCollection.b("", 5)]);
        // One specific fill value maps to Color.Empty; any other is parsed by ParseColor2.
        if (fill == ColumnCollection.b("", 5))
        {
            cell.CellFormat.BackColor = Color.Empty;
        }
        else
        {
            cell.CellFormat.BackColor = ParseColor2(fill);
        }
        string color = reader.GetAttribute(ColumnCollection.b("", 5), attributeDefaults[ColumnCollection.b("", 5)]);
        Color foreColor;
        // The same specific value yields Color.Empty for the foreground; otherwise ParseColor2
        // parses it.
        if (color == ColumnCollection.b("", 5))
        {
            foreColor = Color.Empty;
        }
        else
        {
            foreColor = ParseColor2(color);
        }
        if (isListItem)
        {
            cell.TrackCellFormat.ForeColor = foreColor;
        }
        else
        {
            cell.CellFormat.ForeColor = foreColor;
        }
    }

    /// <summary>
    /// One attribute value marks the start of a vertical merge; any other value, including the
    /// default from attributeDefaults, marks a continuation.
    /// </summary>
    private void ReadVerticalMerge(XmlReader reader, CellFormat format)
    {
        string value = reader.GetAttribute(ColumnCollection.b("", 5), attributeDefaults[ColumnCollection.b("", 5)]);
        if (value == ColumnCollection.b("", 5))
        {
            format.VerticalMerge = CellMerge.Start;
            return;
        }
        format.VerticalMerge = CellMerge.Continue;
    }

    /// <summary>
    /// Same rule as ReadVerticalMerge, applied to the horizontal merge.
    /// </summary>
    private void ReadHorizontalMerge(XmlReader reader, CellFormat format)
    {
        string value = reader.GetAttribute(ColumnCollection.b("", 0), attributeDefaults[ColumnCollection.b("", 0)]);
        if (value == ColumnCollection.b("", 0))
        {
            format.HorizontalMerge = CellMerge.Start;
            return;
        }
        format.HorizontalMerge = CellMerge.Continue;
    }
}
