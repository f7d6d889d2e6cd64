/*
 * Reads WordprocessingML table-cell markup from a forward-only XmlReader into a TableCell.
 * ReadNestedTable walks the children of a tc element and hands cell properties, paragraphs,
 * structured tags, nested tables, bookmarks and custom XML to other reader methods.
 * ReadCellProperties handles tcPr and calls the small attribute parsers for shading, merging and
 * vertical alignment. Two pieces of shared state matter: isCellTracked sends property writes to
 * the cell's tracked format while a cellDel element is being read, and cellIndex is saved on an
 * index stack around nested tables and moved forward by grid spans.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class ShapeXmlReader : IDisposable
{
    #region Methods

    private void ReadNestedTable(XmlReader reader, TableCell cell)
    {
        bool inner;
        Field fieldMark;
        IParagraph paragraph;
        Table table;

        // The reader must already sit on the tc start element; any other node throws before
        // anything is consumed.
        if (reader.LocalName != "tc")
            throw new XmlException("XML-Түлхүүрийн алдаа.");

        // An empty tc returns before the null check, so a null cell passes silently for empty
        // elements.
        if (reader.IsEmptyElement)
            return;

        if (cell == null)
            throw new ArgumentException("");

        reader.Read();
        SkipWhitespace(reader);

        // The loop stops at the first node named tc after the start tag, which is normally the
        // closing tag.
        while (reader.LocalName != "tc")
        {
            // Set only by the child that put the open field into range mode, so that only that
            // same child turns range mode off again.
            inner = false;

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }

            switch (reader.LocalName)
            {
                case "tcPr":
                    if (!reader.IsEmptyElement)
                    {
                        // Border defaults are cleared only for a non-empty tcPr; an empty one
                        // leaves them untouched.
                        cell.CellFormat.Borders.IsDefault = false;
                        ReadCellProperties(reader, cell);
                    }
                    break;

                case "pPr":
                    // A cell-level pPr builds a fresh paragraph format, replacing any earlier one;
                    // each later p in the cell receives it at the merge step below.
                    cell.ParagraphFormat = new ParagraphFormat((IDocument)cell.Document);
                    cell.ParagraphFormat.ada(cell);
                    ReadParagraphProperties(reader, cell.ParagraphFormat);
                    break;

                case "p":
                    paragraph = cell.AddParagraph();
                    // If a field is open and not yet in range mode, this paragraph starts the
                    // range and is recorded as a range object.
                    if (PeekField() != null && !PeekField().IsFieldRange)
                    {
                        PeekField().IsFieldRange = true;
                        inner = true;
                        TrackRangeObject(paragraph as Paragraph);
                    }

                    fieldMark = PeekField();
                    // Pending marks go into the paragraph before its content is read, so they come
                    // ahead of the content's items.
                    FlushPendingMarks(paragraph);
                    ReadParagraphContent(reader, paragraph.Items);

                    // The cell-level format is passed on only when one was read and it differs
                    // from the default.
                    if (cell.ParagraphFormat != null && !cell.ParagraphFormat.IsDefault)
                        paragraph.Format.un(cell.ParagraphFormat);

                    // The style is applied last, after content and cell format, and only when a
                    // style name is present.
                    if (!string.IsNullOrEmpty(paragraph.StyleName))
                        ((IStyleHolder)paragraph).ApplyStyle(paragraph.StyleName);

                    // Clearing depends on inner, so a field already in range mode before this
                    // paragraph stays that way.
                    if (fieldMark != null && fieldMark.IsFieldRange && inner)
                        fieldMark.IsFieldRange = false;
                    break;

                case "sdt":
                    ReadStructureTag(reader, cell.ain() as StructureDocumentTag);
                    break;

                case "tbl":
                    // A value of -1 means there is no current column index. A valid outer index is
                    // pushed, and the nested table starts from -1. For example, an outer index of
                    // 3 is pushed, the nested table runs, and the pop below restores 3.
                    if (cellIndex >= 0)
                    {
                        GetIndexStack().Push(cellIndex);
                        cellIndex = -1;
                    }

                    table = cell.AddTable();
                    if (PeekField() != null && !PeekField().IsFieldRange)
                    {
                        PeekField().IsFieldRange = true;
                        inner = true;
                        TrackRangeObject(table);
                    }

                    fieldMark = PeekField();
                    ReadTable(reader, table);

                    if (fieldMark != null && fieldMark.IsFieldRange && inner)
                        fieldMark.IsFieldRange = false;

                    if (GetIndexStack().Count > 0)
                        cellIndex = GetIndexStack().Pop();

                    // A nested tbl that produced no rows is taken out of the cell, so it leaves no
                    // empty table object behind.
                    if (table.Rows.Count <= 0 && cell.Items.Contains(table))
                        cell.Items.Remove(table);
                    break;

                case "bookmarkStart":
                    ReadBookmarkStart(reader, null);
                    break;

                case "customXml":
                    ReadObjectContent(reader, cell);
                    break;

                default:
                    break;
            }

            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void ReadCellProperties(XmlReader reader, TableCell cell)
    {
        bool isConsumed;
        string name;
        int enumIndex;
        short gridSpan;
        // Maps each known tcPr child name to a case index for the switch below; any name not in
        // the map is kept as raw XML.
        Dictionary<string, int> tcPrDictionary = new Dictionary<string, int>() { { "noWrap", 0 }, { "tcFitText", 1 }, { "tcW", 2 }, { "textDirection", 3 }, { "vAlign", 4 }, { "vMerge", 5 },
        { "hideMark", 6 }, { "tcMar", 7 }, { "tcBorders", 8 }, { "shd", 9 }, { "gridSpan", 10 }, { "cellDel", 11 }, { "cnfStyle", 12 } };
        WelriTec.Formatting.CellFormat cellFormat;

        if (reader.LocalName != "tcPr")
            throw new XmlException("XML-Түлхүүрийн алдаа.");

        if (reader.IsEmptyElement)
            return;

        if (cell == null)
            throw new ArgumentException("");

        reader.Read();
        SkipWhitespace(reader);

        // While a cellDel is being read recursively, properties go to the tracked format instead
        // of the live one.
        cellFormat = isCellTracked ? cell.TrackCellFormat : cell.CellFormat;

        while (reader.LocalName != "tcPr")
        {
            isConsumed = false;

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }

            name = reader.LocalName;
            if (tcPrDictionary.TryGetValue(name, out enumIndex) == false)
            {
                // CopyNodeToStream moves the reader itself, so isConsumed stops the extra Read at
                // the end of the loop.
                cellFormat.XmlProps2010.Add(CopyNodeToStream(reader));
                isConsumed = true;
            }
            else
            {
                switch (enumIndex)
                {
                    case 0:
                        // The mere presence of noWrap turns wrapping off, and no attribute is
                        // read.
                        cellFormat.TextWrap = false;
                        break;
                    case 1:
                        cellFormat.FitText = true;
                        break;
                    case 2:
                        // Width is written through the cell rather than the chosen format, so the
                        // same call runs in tracked mode.
                        ReadCellWidth(reader, cell);
                        break;
                    case 3:
                        ReadTextDirection(reader, cellFormat);
                        break;
                    case 4:
                        cellFormat.VerticalAlignment = ReadVerticalAlignment(reader);
                        break;
                    case 5:
                        ReadVerticalMerge(reader, cellFormat);
                        break;
                    case 6:
                        ReadHorizontalMerge(reader, cellFormat);
                        break;
                    case 7:
                        // Explicit cell margins switch off inheriting the table's paddings before
                        // they are read.
                        cellFormat.SamePaddingsAsTable = false;
                        ReadTablePaddings(reader, cell);
                        break;
                    case 8:
                        ReadObjectBorders(reader, cell);
                        break;
                    case 9:
                        ReadCellShading(reader, cell);
                        break;
                    case 10:
                        // Int16.Parse throws ArgumentNullException for a missing val and
                        // FormatException for a non-numeric one.
                        gridSpan = Int16.Parse(reader.GetAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main"));
                        // Only a cell still at span 1 takes the value, so the first gridSpan wins.
                        // The early break leaves isConsumed false, so the loop's Read moves past
                        // the element.
                        if (cell.GridSpan != 1)
                            break;
                        cell.GridSpan = gridSpan;
                        reader.MoveToContent();
                        if (cell.CellFormat.IsAutoResized)
                        {
                            // For auto-resized cells the width comes from the grid columns
                            // starting at cellIndex, and the index then moves to the last spanned
                            // column. For example, index 2 with span 3 becomes 4.
                            ApplyGridSpanWidth(cell, cellIndex, gridSpan);
                            cellIndex += gridSpan - 1;
                        }
                        // The gridSpan element is also kept as raw XML. That copy advances the
                        // reader, so no further Read is done.
                        cellFormat.XmlProps2010.Add(CopyNodeToStream(reader));
                        isConsumed = true;
                        break;
                    case 11:
                        // After moving one node past cellDel, the recursive call throws
                        // XmlException unless that node is a tcPr element. The flag is then reset
                        // for the remaining siblings.
                        isCellTracked = true;
                        reader.Read();
                        SkipWhitespace(reader);
                        ReadCellProperties(reader, cell);
                        isCellTracked = false;
                        break;
                    case 12:
                        // cnfStyle is recognised but ignored, and the loop's Read skips it.
                        break;
                }
            }

            if (!isConsumed)
                reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void ReadCellShading(XmlReader reader, TableCell cell)
    {
        // Texture, background and foreground come from the val, fill and color attributes. The
        // value "auto" maps to Color.Empty, and any other value goes to ParseColor2.
        string texture = reader.GetAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        if (isCellTracked)
        {
            cell.TrackCellFormat.TextureStyle = ParseTextureStyle(texture);
        }
        else
        {
            cell.CellFormat.TextureStyle = ParseTextureStyle(texture);
        }
        string strColor1 = reader.GetAttribute("fill", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        if (strColor1 == "auto")
        {
            // The background is always written to the live CellFormat, whatever isCellTracked
            // says.
            cell.CellFormat.BackColor = Color.Empty;
        }
        else
        {
            cell.CellFormat.BackColor = ParseColor2(strColor1);
        }
        string strColor = reader.GetAttribute("color", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        Color color;
        if (strColor == "auto")
        {
            color = Color.Empty;
        }
        else
        {
            color = ParseColor2(strColor);
        }
        if (isCellTracked)
        {
            cell.TrackCellFormat.ForeColor = color;
        }
        else
        {
            cell.CellFormat.ForeColor = color;
        }
    }

    private void ReadVerticalMerge(XmlReader xmlReader, WelriTec.Formatting.CellFormat cellFormat)
    {
        // Only "restart" begins a merge; any other value, including a missing attribute, continues
        // the merge above.
        string attribute = xmlReader.GetAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        if (attribute == "restart")
        {
            cellFormat.VerticalMerge = CellMerge.Start;
            return;
        }
        else
        {
            cellFormat.VerticalMerge = CellMerge.Continue;
        }
     }
    private void ReadHorizontalMerge(XmlReader xmlReader, WelriTec.Formatting.CellFormat cellFormat)
    {
        // Same rule as the vertical merge: "restart" gives Start, and everything else gives
        // Continue.
        string attribute = xmlReader.GetAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        if (attribute == "restart")
        {
            cellFormat.HorizontalMerge = CellMerge.Start;
            return;
        }
        else
        {
            cellFormat.HorizontalMerge = CellMerge.Continue;
        }
    }
    private VerticalAlignment ReadVerticalAlignment(XmlReader reader)
    {
        // A missing or unrecognised val falls back to Top, and "center" maps to Middle.
        VerticalAlignment alignment = VerticalAlignment.Top;
        string stAlign = reader.GetAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
        switch (stAlign)
        {
            case "bottom":
                alignment = VerticalAlignment.Bottom;
                break;
            case "center":
                alignment = VerticalAlignment.Middle;
                break;
            case "top":
                alignment = VerticalAlignment.Top;
                break;
            default:
                break;
        }
        return alignment;
    }
    #endregion
}
