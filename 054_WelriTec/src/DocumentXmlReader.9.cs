/*
 * Reads one table cell from an XmlReader positioned on the cell's element, walking the child nodes
 * in document order and dispatching each element by local name through static name-to-index
 * dictionaries that are built on first use. ReadTableCell handles block content such as
 * paragraphs, nested tables, structure tags and bookmarks, and passes the properties element to
 * ReadCellProperties. ReadCellProperties fills a CellFormat through small attribute readers and
 * keeps unrecognized elements as raw XML in XmlProps2010. Two instance fields carry state across
 * these calls: inNestedCell sends property values to TrackCellFormat while a nested properties
 * element is read, and cellIndex follows the grid column across spans and nested tables.
 */
using System.Collections.Generic;
using System.Xml;

internal partial class DocumentXmlReader : System.IDisposable
{
    /// <summary>
    /// Reads the cell's child elements into the cell until the reader reaches a node whose local
    /// name equals the closing name, leaving the reader on that node.
    /// </summary>
    private void ReadTableCell(XmlReader reader, WelriTec.TableCell cell)
    {
        // Set only by the iteration that switched the current field into range mode, so that only
        // that iteration switches it back.
        bool fieldRangeStarted = false;
        WelriTec.Interface.IParagraph paragraph = null;
        WelriTec.Fields.Field field = null;
        WelriTec.Table table = null;
        WelriTec.Documents.IStructureDocument structureDocument;
        int index;

        // The reader must already be on the expected element; otherwise this throws XmlException
        // without moving the reader.
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 8))
        {
            throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        }
        // An empty element returns before the null check, so a null cell is accepted as long as
        // the element is empty.
        if (reader.IsEmptyElement)
        {
            return;
        }
        if (cell == null)
        {
            throw new System.ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        }

        // Steps past the start tag so the loop begins at the first child.
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 8))
        {
            fieldRangeStarted = false;
            // Text, comments and end tags of children are stepped over without dispatching.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }

            string name = reader.LocalName;
            if (name != null)
            {
                // The dictionary is static and shared by all readers, so it is built once and
                // reused on every later call.
                if (LookupTables.vxq == null)
                {
                    Dictionary<string, int> names = new Dictionary<string, int>(7);
                    names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 0);
                    names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 1);
                    names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 2);
                    names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 3);
                    names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 4);
                    names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 5);
                    names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 8), 6);
                    LookupTables.vxq = names;
                }
                // A name not in the table runs no branch; the Read at the bottom then moves into
                // that element, so its children are matched by this same loop.
                if (LookupTables.vxq.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            // An empty properties element changes nothing, and Borders.IsDefault
                            // keeps its previous value.
                            if (!reader.IsEmptyElement)
                            {
                                cell.CellFormat.Borders.IsDefault = false;
                                ReadCellProperties(reader, cell);
                            }
                            break;
                        case 1:
                            // Each such element replaces the cell's paragraph format, which later
                            // paragraphs copy, so it only affects paragraphs read after it.
                            cell.ParagraphFormat = new WelriTec.Formatting.ParagraphFormat(cell.Document);
                            cell.ParagraphFormat.adq(cell);
                            ReadParagraphFormat(reader, cell.ParagraphFormat);
                            break;
                        case 2:
                            paragraph = cell.AddParagraph();
                            // If a field is open and not yet collecting a range, this paragraph
                            // becomes the start of that field's range.
                            if (PeekField() != null && !PeekField().IsFieldRange)
                            {
                                PeekField().IsFieldRange = true;
                                fieldRangeStarted = true;
                                AddToRange(paragraph as WelriTec.Documents.Paragraph);
                            }
                            // Captured after the flag change, so the check after the content sees
                            // the same field even if reading the content pushes another.
                            field = PeekField();
                            // Pending items are flushed into the new paragraph before its own
                            // content is read, so they come first in its item list.
                            FlushPendingItems(paragraph);
                            ReadParagraphContent(reader, paragraph.Items);
                            // The cell format is applied after the content, then the named style
                            // is applied on top of it.
                            if (cell.ParagraphFormat != null && !cell.ParagraphFormat.IsDefault)
                            {
                                paragraph.Format.vc(cell.ParagraphFormat);
                            }
                            if (!string.IsNullOrEmpty(paragraph.StyleName))
                            {
                                ((WelriTec.Interface.IStyleHolder)paragraph).ApplyStyle(paragraph.StyleName);
                            }
                            // Range mode ends only if this paragraph started it; a range begun by
                            // an outer element stays open.
                            if (field != null && field.IsFieldRange && fieldRangeStarted)
                            {
                                field.IsFieldRange = false;
                            }
                            break;
                        case 3:
                            structureDocument = cell.aiu();
                            ReadStructureTag(reader, structureDocument as WelriTec.Documents.StructureDocumentTag);
                            break;
                        case 4:
                            // A nested table has its own columns, so the outer cellIndex is saved
                            // on the stack and reset to -1 while the table is read.
                            if (cellIndex >= 0)
                            {
                                GetIndexStack().Push(cellIndex);
                                cellIndex = -1;
                            }
                            table = cell.AddTable();
                            if (PeekField() != null && !PeekField().IsFieldRange)
                            {
                                PeekField().IsFieldRange = true;
                                fieldRangeStarted = true;
                                // The nested table, like a paragraph, can start an open field's
                                // range.
                                AddToRange(table);
                            }
                            field = PeekField();
                            ReadTable(reader, table);
                            if (field != null && field.IsFieldRange && fieldRangeStarted)
                            {
                                field.IsFieldRange = false;
                            }
                            if (GetIndexStack().Count > 0)
                            {
                                // Restores the column index after the nested table has been read.
                                cellIndex = GetIndexStack().Pop();
                            }
                            // A nested table that produced no rows is removed from the cell.
                            if (table.Rows.Count <= 0 && cell.Items.Contains(table))
                            {
                                cell.Items.Remove(table);
                            }
                            break;
                        case 5:
                            // The bookmark start is read with no owner passed.
                            ReadBookmarkStart(reader, null);
                            break;
                        case 6:
                            ReadBlockElement(reader, cell);
                            break;
                    }
                }
            }

            // Advances past the handled node before testing the loop condition again.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Applies the children of a cell-properties element to the cell or to its format, stopping at
    /// the node with the closing name, and recurses once per nested properties element.
    /// </summary>
    private void ReadCellProperties(XmlReader reader, WelriTec.TableCell cell)
    {
        // The branches that give the element to ReadElementXml set this, and the trailing Read is
        // then skipped so the reader position that call leaves is kept.
        bool elementConsumed = false;
        WelriTec.Formatting.CellFormat format;
        short span = 0;
        int index;

        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 19))
        {
            throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b("", 19));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        if (cell == null)
        {
            throw new System.ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", 19));
        }

        reader.Read();
        SkipWhitespace(reader);
        // Inside a nested properties element, values go to TrackCellFormat instead of the live
        // CellFormat.
        format = inNestedCell ? cell.TrackCellFormat : cell.CellFormat;
        while (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 19))
        {
            elementConsumed = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);
                continue;
            }

            string name = reader.LocalName;
            if (name != null && LookupTables.vxr == null)
            {
                Dictionary<string, int> names = new Dictionary<string, int>(13);
                names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 19), 0);
                names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 19), 1);
                names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 19), 2);
                names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 19), 3);
                names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 19), 4);
                names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 19), 5);
                names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 19), 6);
                names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 19), 7);
                names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 19), 8);
                names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 19), 9);
                names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 19), 10);
                names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 19), 11);
                names.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 19), 12);
                LookupTables.vxr = names;
            }

            if (name != null && LookupTables.vxr.TryGetValue(name, out index))
            {
                switch (index)
                {
                    case 0:
                        // These two flags are set only by the element's presence; its attributes
                        // are not read.
                        format.TextWrap = false;
                        break;
                    case 1:
                        format.FitText = true;
                        break;
                    case 2:
                        // Width and, further down, paddings, borders and shading are read against
                        // the cell rather than against the selected format.
                        ReadCellWidth(reader, cell);
                        break;
                    case 3:
                        ReadTextDirection(reader, format);
                        break;
                    case 4:
                        format.VerticalAlignment = ReadVerticalAlignment(reader);
                        break;
                    case 5:
                        ReadVerticalMerge(reader, format);
                        break;
                    case 6:
                        ReadHorizontalMerge(reader, format);
                        break;
                    case 7:
                        // Explicit paddings mean the cell no longer takes its paddings from the
                        // table.
                        format.SamePaddingsAsTable = false;
                        ReadObjectPaddings(reader, cell);
                        break;
                    case 8:
                        ResolveBorders(reader, cell);
                        break;
                    case 9:
                        ReadCellShading(reader, cell);
                        break;
                    case 10:
                        // short.Parse throws when the attribute is missing, is not a number or is
                        // outside the short range.
                        span = short.Parse(reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 19), Spire.CompoundFile.Doc.ClipboardData.b("", 19)));
                        // Only a cell still at the default span of 1 takes the value, so a later
                        // span element on the same cell is ignored.
                        if (cell.GridSpan == 1)
                        {
                            cell.GridSpan = span;
                            reader.MoveToContent();
                            if (cell.CellFormat.IsAutoResized)
                            {
                                // With a span of 3 at cellIndex 2, the width is applied over those
                                // columns and cellIndex becomes 4, so the next cell starts after
                                // the spanned columns.
                                ApplySpanWidth(cell, cellIndex, span);
                                cellIndex += span - 1;
                            }
                            // The span element is also kept as raw XML, which consumes it.
                            format.XmlProps2010.Add(ReadElementXml(reader));
                            elementConsumed = true;
                        }
                        break;
                    case 11:
                        // The flag routes the recursive read into TrackCellFormat; the Read first
                        // moves to the nested element, which must carry the expected properties
                        // name or the recursive call throws.
                        inNestedCell = true;
                        reader.Read();
                        SkipWhitespace(reader);
                        ReadCellProperties(reader, cell);
                        // The flag is cleared only when the recursive call returns normally.
                        inNestedCell = false;
                        break;
                    case 12:
                        // This element is ignored, and the trailing Read moves into it.
                        break;
                    default:
                        format.XmlProps2010.Add(ReadElementXml(reader));
                        elementConsumed = true;
                        break;
                }
            }
            else
            {
                // Elements outside the table are preserved as raw XML instead of being dropped.
                format.XmlProps2010.Add(ReadElementXml(reader));
                elementConsumed = true;
            }

            if (!elementConsumed)
            {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Reads three shading attributes from the current element: texture, background fill and
    /// foreground color.
    /// </summary>
    private void ReadCellShading(XmlReader reader, WelriTec.TableCell cell)
    {
        // Texture and foreground follow inNestedCell, while the fill is written to CellFormat.
        string texture = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 6), Spire.CompoundFile.Doc.ClipboardData.b("", 6));
        if (inNestedCell)
        {
            cell.TrackCellFormat.TextureStyle = ParseTextureStyle(texture);
        }
        else
        {
            cell.CellFormat.TextureStyle = ParseTextureStyle(texture);
        }

        string fill = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 6), Spire.CompoundFile.Doc.ClipboardData.b("", 6));
        // One fill value clears the back color to Color.Empty, and any other value goes through
        // ParseColor.
        if (fill == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
        {
            cell.CellFormat.BackColor = System.Drawing.Color.Empty;
        }
        else
        {
            cell.CellFormat.BackColor = ParseColor(fill);
        }

        string color = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 6), Spire.CompoundFile.Doc.ClipboardData.b("", 6));
        System.Drawing.Color foreColor;
        // The same comparison for the color attribute yields an empty foreground color.
        if (color == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
        {
            foreColor = System.Drawing.Color.Empty;
        }
        else
        {
            foreColor = ParseColor(color);
        }

        if (inNestedCell)
        {
            cell.TrackCellFormat.ForeColor = foreColor;
        }
        else
        {
            cell.CellFormat.ForeColor = foreColor;
        }
    }

    /// <summary>
    /// Exactly one attribute value marks the start of a vertical merge, and any other value marks a
    /// continuation.
    /// </summary>
    private void ReadVerticalMerge(XmlReader reader, WelriTec.Formatting.CellFormat format)
    {
        string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 11), Spire.CompoundFile.Doc.ClipboardData.b("", 11));
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 11))
        {
            format.VerticalMerge = WelriTec.Documents.CellMerge.Start;
            return;
        }
        format.VerticalMerge = WelriTec.Documents.CellMerge.Continue;
    }

    /// <summary>
    /// Works the same way as ReadVerticalMerge, but sets HorizontalMerge.
    /// </summary>
    private void ReadHorizontalMerge(XmlReader reader, WelriTec.Formatting.CellFormat format)
    {
        string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 0), Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
        {
            format.HorizontalMerge = WelriTec.Documents.CellMerge.Start;
            return;
        }
        format.HorizontalMerge = WelriTec.Documents.CellMerge.Continue;
    }

    /// <summary>
    /// Maps an attribute to a vertical alignment and returns Top when the attribute is missing or
    /// matches none of the three compared values.
    /// </summary>
    private WelriTec.Documents.VerticalAlignment ReadVerticalAlignment(XmlReader reader)
    {
        WelriTec.Documents.VerticalAlignment alignment = WelriTec.Documents.VerticalAlignment.Top;
        string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 3), Spire.CompoundFile.Doc.ClipboardData.b("", 3));
        if (value == null)
        {
            return alignment;
        }

        // The comparisons run in order, and the first match sets the result.
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 3))
        {
            alignment = WelriTec.Documents.VerticalAlignment.Top;
        }
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 3))
        {
            alignment = WelriTec.Documents.VerticalAlignment.Bottom;
        }
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 3))
        {
            alignment = WelriTec.Documents.VerticalAlignment.Middle;
        }
        return alignment;
    }
}
