/*
 * Reads a table cell's content and its property block from an XmlReader into a TableCell,
 * including shading, merge and vertical-alignment settings. ReadCell walks the cell's child
 * elements and dispatches them through a name-to-index dictionary that is built once. The dispatch
 * goes to paragraph, nested-table, structure-document, bookmark and object readers. Its property
 * case hands off to ReadCellProperties, which calls the smaller readers. The shared
 * cellRevisionEnabled flag decides whether values go to the cell's own CellFormat or to the format
 * held by its FormatRevision. The shared cellIndex and IndexStack keep the running grid column
 * intact across nested tables.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Collections;
using WelriTec.Formatting;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
#region Using Directives
using System;
using System.Security.Cryptography;
using WelriTec;
#endregion

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Parse the content of a table cell.
    /// </summary>

    void ReadCell(XmlReader reader, TableCell cell)
    {
        // Set only in the iteration that turned on IsFieldRange for the current field, so that the
        // same iteration can turn it off again and leave a flag set by an outer caller alone.
        bool fieldRangeSet = false;
        IParagraph paragraph = null;
        Field field = null;
        Table t = null;
        IStructureDocument iStructureDocument1;
        int elementIndex;

        // The reader must already sit on the cell element. An empty element has no content and
        // returns before the cell is even checked for null.
        if (reader.LocalName != BookmarkStart.b("", 13))
            throw new XmlException(BookmarkStart.b("", 13));
        if (reader.IsEmptyElement)
            return;
        if (cell == null)
            throw new ArgumentException(BookmarkStart.b("", 13));

        // Steps past the start tag so that the loop begins on the first child.
        reader.Read();
        SkipWhitespace(reader);

        // The static lookup is built on the first call and reused by every later cell. It maps
        // seven element names to the case numbers of the switch below.
        if (ElementIndexTable.mad == null)
        {
            ElementIndexTable.mad = new Dictionary<string, int>(7)
                    {
                        {  BookmarkStart.b("", 13), 0 },
                        {  BookmarkStart.b("", 13), 1 },
                        {  BookmarkStart.b("", 13), 2 },
                        {  BookmarkStart.b("", 13), 3 },
                        {  BookmarkStart.b("", 13), 4 },
                        {  BookmarkStart.b("", 13), 5 },
                        {  BookmarkStart.b("", 13), 6 },
                    };
        }

        // Runs until the reader reaches the closing name, and advances by one node per iteration.
        while (reader.LocalName != BookmarkStart.b("", 13))
        {
            // Reset each pass so that a field-range flag from an earlier child is never cleared by
            // a later one.
            fieldRangeSet = false;

            // Whitespace, text and end tags are stepped over without dispatch.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);

                continue;
            }

            string tagName = reader.LocalName;
            // A name that is not in the table gets no handling; control falls through to the
            // advance at the bottom of the loop.
            if (tagName != null && ElementIndexTable.mad.TryGetValue(tagName, out elementIndex))
            {
                switch (elementIndex)
                {
                    case 0:
                        if (!reader.IsEmptyElement)
                        {
                            // While a revision is being read, the borders flag goes on the
                            // revision's format instead of the live one.
                            if (cellRevisionEnabled)
                            {
                                (cell.CellFormat.FormatRevision.ᜀ() as CellFormat).Borders.IsDefault = false;
                            }
                            else
                            {
                                cell.CellFormat.Borders.IsDefault = false;
                            }
                            // Only a non-empty property element is read. An empty one leaves the
                            // borders default untouched.
                            ReadCellProperties(reader, cell);
                        }
                        break;
                    case 1:
                        // Every cell-level paragraph format replaces the previous one and is tied
                        // to the cell. Paragraphs read after it inherit it at the import step
                        // below, so paragraphs that come before it are unaffected.
                        cell.ParagraphFormat = new ParagraphFormat(cell.Document);
                        cell.ParagraphFormat.ᜀ(cell);
                        ReadParagraphFormat(reader, cell.ParagraphFormat);
                        break;
                    case 2:
                        paragraph = cell.AddParagraph();
                        // If a field is open but not yet collecting a range, this paragraph
                        // becomes the start of that range.
                        if (GetCurrentField() != null && !GetCurrentField().IsFieldRange)
                        {
                            GetCurrentField().IsFieldRange = true;
                            fieldRangeSet = true;
                            AddToFieldRange(paragraph as Paragraph);
                        }
                        field = GetCurrentField();
                        // Pending bookmarks and items are attached before the content is parsed,
                        // so they sit ahead of the paragraph's own runs.
                        AddBookmarks(paragraph);
                        AddPendingItems(paragraph);
                        ReadParagraphContent(reader, paragraph.Items);
                        // Cell-level formatting is imported after the content is read. It is
                        // skipped when no such element was seen or when the format is still
                        // default.
                        if (cell.ParagraphFormat != null && !cell.ParagraphFormat.IsDefault)
                        {
                            paragraph.Format.ImportContainer(cell.ParagraphFormat);
                        }
                        // The named style is applied last, after the content and any imported cell
                        // format.
                        if (!string.IsNullOrEmpty(paragraph.StyleName))
                        {
                            ((IStyleHolder)paragraph).ApplyStyle(paragraph.StyleName);
                        }
                        // Clears the range flag only if this iteration set it.
                        if (field != null && field.IsFieldRange && fieldRangeSet)
                        {
                            field.IsFieldRange = false;
                        }
                        break;
                    case 3:
                        iStructureDocument1 = cell.GetStructureDocument();
                        ReadSdtProperties(reader, iStructureDocument1 as StructureDocumentTag);
                        break;
                    case 4:
                        // A nested table restarts column counting at -1. The outer cell's column
                        // is saved here and popped back after ReadTable returns.
                        if (cellIndex >= 0)
                        {
                            IndexStack.Push(cellIndex);
                            cellIndex = -1;
                        }
                        t = cell.AddTable();
                        if (GetCurrentField() != null && !GetCurrentField().IsFieldRange)
                        {
                            GetCurrentField().IsFieldRange = true;
                            fieldRangeSet = true;
                            AddToFieldRange(t);
                        }
                        field = GetCurrentField();
                        ReadTable(reader, t);
                        if (field != null && field.IsFieldRange && fieldRangeSet)
                        {
                            field.IsFieldRange = false;
                        }
                        // A pop happens whenever the stack has entries, and restores the outer
                        // column for the remaining siblings.
                        if (IndexStack.Count > 0)
                        {
                            cellIndex = IndexStack.Pop();
                        }
                        // A nested table that ended up with no rows is taken out of the cell
                        // again.
                        if (t.Rows.Count <= 0 && cell.Items.Contains(t))
                        {
                            cell.Items.Remove(t);
                        }
                        break;
                    case 5:
                        ReadBookmarkStart(reader, null);
                        break;
                    case 6:
                        ReadDocumentObject(reader, cell);
                        break;
                }
            }

            reader.Read();
            SkipWhitespace(reader);
        }

    }

    /// <summary>
    /// Parse the cell properties.
    /// </summary>

    void ReadCellProperties(XmlReader reader, WelriTec.TableCell cell)
    {
        // Set when a child was captured as raw XML, so that the bottom of the loop does not call
        // Read again.
        bool isXMLElement = false;
        CellFormat cellformat = null;
        // Defaults to 1, the span of a cell that has no span element.
        short nGridspan = 1;
        int elementIndex;

        if (reader.LocalName != BookmarkStart.b("", 2))
            throw new XmlException(BookmarkStart.b("", 2));
        if (reader.IsEmptyElement)
            return;
        if (cell == null)
            throw new ArgumentException(BookmarkStart.b("", 2));

        reader.Read();
        SkipWhitespace(reader);

        // Picks the target format once per call. The recursive call in case 12 runs with the flag
        // on and so writes into the revision's format.
        cellformat = cellRevisionEnabled ?
            (cell.CellFormat.FormatRevision.ᜀ() as CellFormat) :
            cell.CellFormat;

        // Built on the first call like the table in ReadCell, with fourteen names mapped to cases
        // 0 to 13.
        if (ElementIndexTable.mae == null)
        {
            ElementIndexTable.mae = new Dictionary<string, int>(14)
                    {
                        {  BookmarkStart.b("", 2), 0 },
                        {  BookmarkStart.b("", 2), 1 },
                        {  BookmarkStart.b("", 2), 2 },
                        {  BookmarkStart.b("", 2), 3 },
                        {  BookmarkStart.b("", 2), 4 },
                        {  BookmarkStart.b("", 2), 5 },
                        {  BookmarkStart.b("", 2), 6 },
                        {  BookmarkStart.b("", 2), 7 },
                        {  BookmarkStart.b("", 2), 8 },
                        {  BookmarkStart.b("", 2), 9 },
                        {  BookmarkStart.b("", 2), 10 },
                        {  BookmarkStart.b("", 2), 11 },
                        {  BookmarkStart.b("", 2), 12 },
                        {  BookmarkStart.b("", 2), 13 },
                    };
        }

        while (reader.LocalName != BookmarkStart.b("", 2))
        {
            isXMLElement = false;

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespace(reader);

                continue;
            }

            string qname = reader.LocalName;
            // A missing name or an unlisted one becomes -1 and lands in the default capture.
            if (qname == null || !ElementIndexTable.mae.TryGetValue(qname, out elementIndex))
            {
                elementIndex = -1;
            }
            switch (elementIndex)
            {
                case 0:
                    // Only the presence of this element matters; its attributes are not read.
                    cellformat.TextWrap = false;
                    break;
                case 1:
                    cellformat.FitText = ReadBoolValue(reader);
                    break;
                case 2:
                    cellformat.HideMark = true;
                    break;
                case 3:
                    ReadCellWidth(reader, cell);
                    break;
                case 4:
                    ReadTextDirection(reader, cellformat);
                    break;
                case 5:
                    cellformat.VerticalAlignment = ReadCellVerticalAlignment(reader);
                    break;
                case 6:
                    ReadVerticalMerge(reader, cellformat);
                    break;
                case 7:
                    ReadHorizontalMerge(reader, cellformat);
                    break;
                case 8:
                    // Explicit paddings turn off the inherit-from-table flag before the values are
                    // read.
                    cellformat.SamePaddingsAsTable = false;
                    ReadPaddings(reader, cell);
                    break;
                case 9:
                    ReadObjectBorders(reader, cell);
                    break;
                case 10:
                    ReadCellShading(reader, cell);
                    break;
                case 11:
                    // short.Parse throws on a missing or non-numeric attribute, and that stops the
                    // whole cell read.
                    nGridspan = short.Parse(reader.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]));
                    // The span is applied only while GridSpan still holds its default of 1. A
                    // second span element is read past without effect.
                    if (cellformat.GridSpan == 1)
                    {
                        cellformat.GridSpan = nGridspan;
                        reader.MoveToContent();
                        // For auto-resized cells the span width is applied and the running column
                        // is moved past the covered columns. For example, a span of 3 at column 2
                        // moves cellIndex to 4, and the loop's own advance then counts the cell
                        // itself.
                        if (cellformat.IsAutoResized)
                        {
                            ApplySpanWidth(cell, cellIndex, nGridspan);
                            cellIndex += (nGridspan - 1);
                        }
                        // The span element is also kept as raw XML, so the reader is not advanced
                        // again below.
                        cellformat.XmlProps2010.Add(CaptureNode(reader));
                        isXMLElement = true;
                    }
                    break;
                case 12:
                    // The flag redirects all writes, here and in the readers called by the
                    // recursive parse, to the new revision format until the nested block ends.
                    cellRevisionEnabled = true;
                    cellformat.IsChangedFormat = true;
                    string istraker = reader.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
                    DateTime date = XmlDateConverter.ToDateTime(reader.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]));
                    CellFormat cellformatrivision = new CellFormat();
                    // The revision format gets the same owner as the live format before it is
                    // stored together with the author and date attributes.
                    cellformatrivision.ᜀ(cellformat.OwnerBase);
                    cellformat.FormatRevision = new FormatRevisionInfo(cellformatrivision, istraker, date);
                    // Steps into the revision element so that the recursive call starts on its
                    // nested property block.
                    reader.Read();
                    SkipWhitespace(reader);
                    ReadCellProperties(reader, cell);
                    // Cleared after the nested block, so later siblings write to the live format
                    // again.
                    cellRevisionEnabled = false;
                    break;
                case 13:
                    break;
                default:
                    // Any element that is not recognised is preserved verbatim in XmlProps2010
                    // instead of being dropped.
                    cellformat.XmlProps2010.Add(CaptureNode(reader));
                    isXMLElement = true;
                    break;
            }


            if (!isXMLElement)
            {
                reader.Read();
            }
            SkipWhitespace(reader);
        }
    }


    /// <summary>
    /// Parse the cell shading.
    /// </summary>
    /// 
    void ReadCellShading(XmlReader reader, TableCell cell)
    {
        Color colorfore;
        // The same revision-aware choice of format as in ReadCellProperties.
        CellFormat cellforamt = cellRevisionEnabled ? (cell.CellFormat.FormatRevision.ᜀ() as CellFormat) : (cell.CellFormat);
        string texturestrule = reader.GetAttribute(BookmarkStart.b("", 0), attributeNames[BookmarkStart.b("", 0)]);
        cellforamt.TextureStyle = ParseTextureStyle(texturestrule);
        string colorbg = reader.GetAttribute(BookmarkStart.b("", 0), attributeNames[BookmarkStart.b("", 0)]);
        // One particular attribute value means no colour and gives Color.Empty; every other value
        // goes through ParseColor.
        if (colorbg == BookmarkStart.b("", 0))
        {
            cellforamt.BackColor = Color.Empty;
        }
        else
        {
            cellforamt.BackColor = ParseColor(colorbg);
        }
        string colorfr = reader.GetAttribute(BookmarkStart.b("", 0), attributeNames[BookmarkStart.b("", 0)]);
        if (colorfr == BookmarkStart.b("", 0))
        {
            colorfore = Color.Empty;
        }
        else
        {
            colorfore = ParseColor(colorfr);
        }
        cellforamt.ForeColor = colorfore;
    }
    /// <summary>
    /// Parse the vertical merge of a cell.
    /// </summary>

    void ReadVerticalMerge(XmlReader reader, CellFormat format)
    {
        string strvMergeValue = reader.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
        // Only one exact attribute value starts a merge. Any other value, including a missing
        // attribute (null), continues the merge from the cell above.
        if (strvMergeValue == BookmarkStart.b("", 11))
        {
            format.VerticalMerge = CellMerge.Start;
        }
        else
        {
            format.VerticalMerge = CellMerge.Continue;
        }
    }
    /// <summary>
    /// Parse the horizontal merge of a cell.
    /// </summary>

    void ReadHorizontalMerge(XmlReader reader, CellFormat format)
    {
        string strhMergeValue = reader.GetAttribute(BookmarkStart.b("", 4), attributeNames[BookmarkStart.b("", 4)]);
        // As with vertical merge, one value gives Start and anything else, absent included, gives
        // Continue.
        if (strhMergeValue == BookmarkStart.b("", 4))
        {
            format.HorizontalMerge = CellMerge.Start;
        }
        else
        {
            format.HorizontalMerge = CellMerge.Continue;
        }
    }
    /// <summary>
    /// Parse the vertical alignment of a cell.
    /// </summary>

    VerticalAlignment ReadCellVerticalAlignment(XmlReader reader)
    {
        // Top is the fallback for a missing or unrecognised value.
        VerticalAlignment valign = VerticalAlignment.Top;
        string strAlignValue = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
        // The guarded cases are checked in order and the first match wins. A null value matches
        // none of them and keeps Top.
        switch (strAlignValue)
        {
            case var expression when (strAlignValue == BookmarkStart.b("", 10)):
                valign = VerticalAlignment.Top;
                break;
            case var expression1 when (strAlignValue == BookmarkStart.b("", 10)):
                valign = VerticalAlignment.Middle;
                break;
            case var expression2 when (strAlignValue == BookmarkStart.b("", 10)):
                valign = VerticalAlignment.Bottom;
                break;
            default:
                break;

        }
        return valign;
    }
}
