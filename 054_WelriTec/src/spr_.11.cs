/*
 * Parses the XML of a single table cell into a TableCell and its CellFormat. ReadCellContent walks
 * the cell's child elements and dispatches each one to a paragraph, nested-table, content-control,
 * paragraph-format or property reader. The dispatch uses name-to-index tables that are built
 * lazily and cached in KeywordTables. ReadCellProperties and the smaller attribute readers write
 * either to the live CellFormat or, while InRevision is set, to the copy held by its
 * FormatRevision. Shared reader state ties the calls together: InRevision, GridColumn with its
 * NumberStack, and CurrentField. Property elements that are not recognised are kept by copying
 * them into XmlProps2010.
 */
using System;
using System.Xml;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Collections;
using System.Collections.Generic;
using WelriTec.Interface;

internal partial class sprἱ : IDisposable
{
    /// <summary>
    /// Reads the cell's child elements in document order, appending paragraphs and tables to the
    /// cell as they appear, so element order in the XML becomes item order in the cell.
    /// </summary>
    private void ReadCellContent(XmlReader reader, TableCell cell)
    {
        // The empty-element check comes before the null-cell check, so a self-closing element
        // returns without error even when cell is null.
        if (reader.LocalName != "") throw new XmlException("");
        if (reader.IsEmptyElement) return;
        if (cell == null) throw new ArgumentException("");
        // Step past the start tag; SkipToElement then positions the reader for the first pass of
        // the loop.
        reader.Read();
        SkipToElement(reader);
        int index;
        while (reader.LocalName != "")
        {
            bool breakRead = false;
            // Whitespace, comments, end tags and other non-element nodes are stepped over without
            // being dispatched.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }
            string name = reader.LocalName;
            if (name != null)
            {
                // The table is built on first use and reused by every later call; a name missing
                // from it falls through to the advance at the bottom of the loop and is skipped.
                if (KeywordTables.TokenTable058 == null)
                {
                    Dictionary<string, int> table058 = new Dictionary<string, int>(7);
                    table058.Add("", 0);
                    table058.Add("", 1);
                    table058.Add("", 2);
                    table058.Add("", 3);
                    table058.Add("", 4);
                    table058.Add("", 5);
                    table058.Add("", 6);
                    KeywordTables.TokenTable058 = table058;
                }
                if (KeywordTables.TokenTable058.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        // The border flag is set on the same target ReadCellProperties picks: the
                        // revision copy when InRevision is true, else the live format.
                        case 0:
                            if (reader.IsEmptyElement) break;
                            if (InRevision)
                                (cell.CellFormat.FormatRevision.ᜀ() as CellFormat).Borders.IsDefault = false;
                            else
                                cell.CellFormat.Borders.IsDefault = false;
                            ReadCellProperties(reader, cell);
                            break;
                        case 1:
                            // Replaces any earlier cell paragraph format. Only paragraphs read
                            // after this element pick it up in case 2, so element order matters
                            // here.
                            cell.ParagraphFormat = new ParagraphFormat(cell.Document);
                            cell.ParagraphFormat.ᜀ(cell);
                            ReadParagraphProperties(reader, cell.ParagraphFormat);
                            break;
                        case 2:
                        {
                            // If a field is open but not yet collecting a range, this paragraph
                            // starts the range. breakRead records that this call set the flag, so
                            // only this call clears it after the items are read.
                            Paragraph pragraph = cell.AddParagraph();
                            if (CurrentField() != null && !CurrentField().IsFieldRange)
                            {
                                CurrentField().IsFieldRange = true;
                                breakRead = true;
                                AddToFieldRange(pragraph);
                            }
                            // The field is captured before the items are read, so the reset below
                            // targets the same field even if reading the items changes
                            // CurrentField().
                            Field field = CurrentField();
                            // Pending bookmarks and comment ranges are attached before the items,
                            // so they anchor at the paragraph's start.
                            AppendBookmarks(pragraph);
                            AppendCommentRanges(pragraph);
                            ReadParagraphItems(reader, pragraph.Items);
                            // The cell-level paragraph format is merged only after the items are
                            // read and only when it is not default; the paragraph's own style is
                            // applied last.
                            if (cell.ParagraphFormat != null && !cell.ParagraphFormat.IsDefault)
                                pragraph.Format.ᜇ(cell.ParagraphFormat);
                            if (!string.IsNullOrEmpty(pragraph.StyleName))
                                pragraph.ApplyStyle(pragraph.StyleName);
                            if (field != null && field.IsFieldRange && breakRead)
                                field.IsFieldRange = false;
                            break;
                        }
                        case 3:
                        {
                            // The result of cell.aoc() is passed through an as-cast, so anything
                            // that is not a StructureDocumentTag reaches ReadSdtProperties as
                            // null.
                            IStructureDocument structureDocument = cell.aoc();
                            ReadSdtProperties(reader, structureDocument as StructureDocumentTag);
                            break;
                        }
                        case 4:
                        {
                            // Saves the outer grid column so the nested table tracks its own
                            // columns from -1. For example, an outer GridColumn of 2 is pushed,
                            // the inner table is read, and the pop below restores 2.
                            if (GridColumn >= 0)
                            {
                                NumberStack().Push(GridColumn);
                                GridColumn = -1;
                            }
                            Table table = cell.AddTable();
                            if (CurrentField() != null && !CurrentField().IsFieldRange)
                            {
                                CurrentField().IsFieldRange = true;
                                breakRead = true;
                                AddToFieldRange(table);
                            }
                            Field field = CurrentField();
                            ReadTable(reader, table);
                            if (field != null && field.IsFieldRange && breakRead)
                                field.IsFieldRange = false;
                            if (NumberStack().Count > 0)
                                GridColumn = NumberStack().Pop();
                            // A nested table that ended up with no rows is removed from the cell
                            // rather than kept empty.
                            if (table.Rows.Count <= 0 && cell.Items.Contains(table))
                                cell.Items.Remove(table);
                            break;
                        }
                        case 5:
                            // Block items here are read with a null target, so they are consumed
                            // without being attached to this cell.
                            ReadBlockItems(reader, null);
                            break;
                        case 6:
                            ReadDocumentObjectElement(reader, cell);
                            break;
                    }
                }
            }
            // Every iteration ends by advancing, so handled and unhandled children alike are
            // stepped over before the next check.
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Reads the cell-properties element. The target format is chosen once, before the loop, from
    /// InRevision; a recursive call made while InRevision is true therefore writes to the revision
    /// copy.
    /// </summary>
    private void ReadCellProperties(XmlReader reader, TableCell cell)
    {
        if (reader.LocalName != "") throw new XmlException("");
        if (reader.IsEmptyElement) return;
        if (cell == null) throw new ArgumentException("");
        bool white = false;
        CellFormat cellFormat;
        short girdSpan;
        int index;
        reader.Read();
        SkipToElement(reader);
        cellFormat = InRevision ? cell.CellFormat.FormatRevision.ᜀ() as CellFormat : cell.CellFormat;
        while (reader.LocalName != "")
        {
            // white marks iterations whose node was passed to CopyNodeToStream; for those, the
            // trailing Read is skipped and only SkipToElement runs.
            white = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipToElement(reader);
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                cellFormat.XmlProps2010.Add(CopyNodeToStream(reader));
                white = true;
            }
            else
            {
                if (KeywordTables.TokenTable059 == null)
                {
                    Dictionary<string, int> table059 = new Dictionary<string, int>(14);
                    table059.Add("", 0);
                    table059.Add("", 1);
                    table059.Add("", 2);
                    table059.Add("", 3);
                    table059.Add("", 4);
                    table059.Add("", 5);
                    table059.Add("", 6);
                    table059.Add("", 7);
                    table059.Add("", 8);
                    table059.Add("", 9);
                    table059.Add("", 10);
                    table059.Add("", 11);
                    table059.Add("", 12);
                    table059.Add("", 13);
                    KeywordTables.TokenTable059 = table059;
                }
                if (!KeywordTables.TokenTable059.TryGetValue(name, out index))
                {
                    // Unrecognised property elements are kept in XmlProps2010 instead of being
                    // dropped.
                    cellFormat.XmlProps2010.Add(CopyNodeToStream(reader));
                    white = true;
                }
                else
                {
                    switch (index)
                    {
                        // Cases 0 and 2 set flags from the element's presence alone, without
                        // reading any attribute.
                        case 0:
                            cellFormat.TextWrap = false;
                            break;
                        case 1:
                            cellFormat.FitText = ReadToggleValue(reader);
                            break;
                        case 2:
                            cellFormat.HideMark = true;
                            break;
                        case 3:
                            ReadCellWidth(reader, cell);
                            break;
                        case 4:
                            ReadTextDirection(reader, cellFormat);
                            break;
                        case 5:
                            cellFormat.VerticalAlignment = ReadVerticalAlignment(reader);
                            break;
                        case 6:
                            ReadVerticalMerge(reader, cellFormat);
                            break;
                        case 7:
                            ReadHorizontalMerge(reader, cellFormat);
                            break;
                        case 8:
                            // Cleared before the paddings are read, so any padding element marks
                            // the cell as overriding the table's paddings.
                            cellFormat.SamePaddingsAsTable = false;
                            ReadPaddings(reader, cell);
                            break;
                        case 9:
                            ReadObjectBorders(reader, cell);
                            break;
                        case 10:
                            ReadCellShading(reader, cell);
                            break;
                        case 11:
                            // short.Parse throws on a non-numeric value and on a missing
                            // attribute. The span is applied only while GridSpan is still 1, so a
                            // later span element cannot override an earlier one.
                            girdSpan = short.Parse(reader.GetAttribute("", namespaceUris[""]));
                            if (cellFormat.GridSpan != 1) break;
                            cellFormat.GridSpan = girdSpan;
                            reader.MoveToContent();
                            // For auto-resized cells, the width is spread over the spanned columns
                            // and GridColumn moves to the last one: a column of 3 with a span of 2
                            // leaves GridColumn at 4.
                            if (cellFormat.IsAutoResized)
                            {
                                ApplySpanWidth(cell, GridColumn, (int)girdSpan);
                                GridColumn += girdSpan - 1;
                            }
                            // The span element is also kept in XmlProps2010 besides being applied.
                            cellFormat.XmlProps2010.Add(CopyNodeToStream(reader));
                            white = true;
                            break;
                        case 12:
                            // The revision branch sets InRevision and marks the format as changed.
                            // It attaches a RevisionInfo holding a fresh CellFormat tied to the
                            // same owner, then recurses so the nested properties land in that
                            // copy. InRevision is cleared once the recursion returns.
                            InRevision = true;
                            cellFormat.IsChangedFormat = true;

                            string author = reader.GetAttribute("", namespaceUris[""]);
                            DateTime date = sprẬ.ParseInvariantDateTime(reader.GetAttribute("", namespaceUris[""]));
                            CellFormat tempFormat = new CellFormat();
                            tempFormat.ᜀ(cellFormat.OwnerBase);

                            cellFormat.FormatRevision = new RevisionInfo(tempFormat, author, date);
                            reader.Read();
                            SkipToElement(reader);
                            ReadCellProperties(reader, cell);
                            InRevision = false;
                            break;
                        case 13:
                            break;
                    }
                }
            }
            if (!white) reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Reads texture, background and foreground from three attributes onto the InRevision-selected
    /// format. A colour value matching the compared literal yields Color.Empty; anything else goes
    /// through ParseColor.
    /// </summary>
    private void ReadCellShading(XmlReader reader, TableCell cell)
    {
        CellFormat cellFormat = InRevision ? cell.CellFormat.FormatRevision.ᜀ() as CellFormat : cell.CellFormat;
        string val = reader.GetAttribute("", namespaceUris[""]);
        cellFormat.TextureStyle = ParseTextureStyle(val);
        string fill = reader.GetAttribute("", namespaceUris[""]);
        if (fill == "")
            cellFormat.BackColor = Color.Empty;
        else
            cellFormat.BackColor = ParseColor(fill);
        string color = reader.GetAttribute("", namespaceUris[""]);
        Color foreColor;
        if (color == "")
            foreColor = Color.Empty;
        else
            foreColor = ParseColor(color);
        cellFormat.ForeColor = foreColor;
    }

    /// <summary>
    /// One attribute value yields Start; every other value, including a missing attribute, yields
    /// Continue.
    /// </summary>
    private void ReadVerticalMerge(XmlReader reader, CellFormat cellFormat)
    {
        string value = reader.GetAttribute("", namespaceUris[""]);
        if (value == "")
        {
            cellFormat.VerticalMerge = CellMerge.Start;
            return;
        }
        cellFormat.VerticalMerge = CellMerge.Continue;
    }

    /// <summary>
    /// Same rule as ReadVerticalMerge, applied to HorizontalMerge: one value yields Start, every
    /// other value, including a missing attribute, yields Continue.
    /// </summary>
    private void ReadHorizontalMerge(XmlReader reader, CellFormat cellFormat)
    {
        string value = reader.GetAttribute("", namespaceUris[""]);
        if (value == "")
        {
            cellFormat.HorizontalMerge = CellMerge.Start;
            return;
        }
        cellFormat.HorizontalMerge = CellMerge.Continue;
    }

    private WelriTec.Documents.VerticalAlignment ReadVerticalAlignment(XmlReader reader)
    {
        string val;
        // Top is the fallback: it is returned for a missing attribute and for any value matching
        // none of the three branches.
        WelriTec.Documents.VerticalAlignment cellVerticalAlignment = WelriTec.Documents.VerticalAlignment.Top;
        val = reader.GetAttribute("", namespaceUris[""]);
        if (val == null)
            return cellVerticalAlignment;
        if (val == "")
            cellVerticalAlignment = WelriTec.Documents.VerticalAlignment.Top;
        else if (val == "")
            cellVerticalAlignment = WelriTec.Documents.VerticalAlignment.Bottom;
        else if (val == "")
            cellVerticalAlignment = WelriTec.Documents.VerticalAlignment.Middle;
        return cellVerticalAlignment;
    }

    private void ReadTextDirection(XmlReader reader, CellFormat cellFormat)
    {
        string value = null;
        int _int;
        value = reader.GetAttribute("", namespaceUris[""]);
        // A missing or empty attribute leaves TextDirection unchanged, unlike an unknown value.
        if (string.IsNullOrEmpty(value)) return;
        if (KeywordTables.TokenTable060 == null)
        {
            KeywordTables.TokenTable060 = new Dictionary<string, int>(6);
            KeywordTables.TokenTable060.Add("", 0);
            KeywordTables.TokenTable060.Add("", 1);
            KeywordTables.TokenTable060.Add("", 2);
            KeywordTables.TokenTable060.Add("", 3);
            KeywordTables.TokenTable060.Add("", 4);
            KeywordTables.TokenTable060.Add("", 5);
        }
        // Indices 0 to 4 return early with their direction. Index 5 and any value not in the table
        // both reach the TopToBottom assignment below.
        if (KeywordTables.TokenTable060.TryGetValue(value, out _int))
        {
            switch (_int)
            {
                case 0:
                    cellFormat.TextDirection = TextDirection.LeftToRight;
                    return;
                case 1:
                    cellFormat.TextDirection = TextDirection.LeftToRightRotated;
                    return;
                case 2:
                    cellFormat.TextDirection = TextDirection.RightToLeft;
                    return;
                case 3:
                    cellFormat.TextDirection = TextDirection.RightToLeftRotated;
                    return;
                case 4:
                    cellFormat.TextDirection = TextDirection.TopToBottomRotated;
                    return;
                case 5:
                    break;
            }
        }
        cellFormat.TextDirection = TextDirection.TopToBottom;
    }
}
