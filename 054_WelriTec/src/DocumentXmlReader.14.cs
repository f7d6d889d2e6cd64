/*
 * Converts simple-field and bookmark elements from a WordprocessingML XML stream into paragraph
 * items of the document model. ReadFieldRun builds a field from its instruction and then,
 * depending on the field type, either reads nested content while the field sits on the field stack
 * or places the result between separator and end marks. Bookmark starts are stored in a shared map
 * keyed by id, and ends are only added for ids already in that map, so a start must be read before
 * its end. Block-level bookmark ends are attached to the last paragraph of the block that precedes
 * them, and a paragraph is created when none exists.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Formatting;
using System.Xml;

internal partial class DocumentXmlReader : IDisposable
{
    #region ReadFieldRun

    /// <summary>
    /// Returns false only for an empty fldSimple element, where nothing beyond the element itself
    /// is read; otherwise it reads up to the closing element and returns true.
    /// </summary>
    private bool ReadFieldRun(XmlReader xmlReader, ParagraphItemCollection items)
    {
        // When the w:instr attribute is missing, the element's inner XML, with its escapes
        // normalized, is used as the instruction.
        string instruction = xmlReader.GetAttribute("w:instr", "");
        if (string.IsNullOrEmpty(instruction))
            instruction = NormalizeEscapes(xmlReader.ReadInnerXml());

        Field field = CreateFieldFromCode(instruction);
        field.ParseFieldCode(field.Code);

        //assign field's result format
        if (characterFormat != null)
            field.ApplyCharacterFormat(characterFormat);

        AppendParagraphItem(field, items);

        if (xmlReader.IsEmptyElement)
            return false;

        // Merge fields push themselves on the field stack and set the char type to SimpleField
        // while nested items are read, and both are restored afterwards; their result goes into
        // the same collection with no separator or end mark.
        if (field.Type == FieldType.FieldMergeField)
        {
            GetFieldStack().Push(field);
            fieldCharType = FieldCharType.SimpleField;
            xmlReader.Read();
            while (xmlReader.LocalName != "fldSimple")
            {
                ReadParagraphItems2(xmlReader, items);
                xmlReader.Read();
                SkipWhitespaceNodes(xmlReader);
            }
            GetFieldStack().Pop();
            fieldCharType = FieldCharType.Unknown;
            return true;
        }

        // Next fields read their result into a detached paragraph, and that paragraph's text
        // becomes the field's formatting string and text instead of being added to items.
        if (field.Type == FieldType.FieldNext)
        {
            Paragraph fieldParagraph = new Paragraph(document);
            GetFieldStack().Push(field);
            fieldCharType = FieldCharType.SimpleField;
            xmlReader.Read();
            while (xmlReader.LocalName != "fldSimple")
            {
                ReadParagraphItems2(xmlReader, fieldParagraph.Items);
                xmlReader.Read();
                SkipWhitespaceNodes(xmlReader);
            }
            field.m_formattingString = fieldParagraph.Text;
            field.Text = fieldParagraph.Text;
            GetFieldStack().Pop();
            fieldCharType = FieldCharType.Unknown;
            return true;
        }

        // All other field types get the sequence field, separator, result items, end mark.
        FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
        AppendParagraphItem(separator, items);
        field.Separator = separator;
        xmlReader.Read();
        // Stops at the closing fldSimple node or at a paragraph node.
        while (xmlReader.LocalName != "fldSimple" && xmlReader.LocalName != "p")
        {
            ReadParagraphItems2(xmlReader, items);
            xmlReader.Read();
            SkipWhitespaceNodes(xmlReader);
        }

        //field end mark
        FieldMark end = new FieldMark(document, FieldMarkType.FieldEnd);
        AppendParagraphItem(end, items);
        field.End = end;
        return true;
    }

    #endregion

    #region Bookmarks

    /// <summary>
    /// An id with no recorded start is ignored, so an unmatched end adds nothing.
    /// </summary>
    private void ReadBookmarkEnd(XmlReader xmlReader, ParagraphItemCollection items)
    {
        string tmpValue = xmlReader.GetAttribute("w:id", "");

        if (GetBookmarks().ContainsKey(tmpValue))
            AppendBookmarkEnd(tmpValue, items);
    }

    /// <summary>
    /// item is the block read just before the end marker; null means the document's last paragraph.
    /// Any other item type, or a table with no owner body, leaves p null and adds nothing.
    /// </summary>
    private void ReadBlockElement(XmlReader xmlReader, IDocumentObject item)
    {
        string tmpValue = xmlReader.GetAttribute("w:id", "");
        if (!GetBookmarks().ContainsKey(tmpValue))
            return;

        Paragraph p = null;
        if (item is Paragraph)
        {
            p = item as Paragraph;
        }
        else if (item == null)
        {
            p = document.LastParagraph;
        }
        else if (item is Table && (item as Table).OwnerTextBody != null)
        {
            Table table = item as Table;
            TableRow lastRow = table.LastRow;
            // A table with no rows gets a new paragraph in its owning body to hold the end.
            if (lastRow != null)
                p = GetLastRowParagraph(lastRow);
            else
                p = table.OwnerTextBody.AddParagraph();
        }
        else if (item is TableCell)
        {
            p = GetLastCellParagraph(item as TableCell);
        }
        else if (item is TableRow)
        {
            p = GetLastRowParagraph(item as TableRow);
        }

        if (p != null)
            AppendBookmarkEnd(tmpValue, p.Items);
    }

    private void AppendBookmarkEnd(string tmpValue, ParagraphItemCollection items)
    {
        if (!GetBookmarks().ContainsKey(tmpValue))
            return;

        BookmarkStart bookmarkStart = GetBookmarks()[tmpValue];
        BookmarkEnd bookmarkEnd = new BookmarkEnd(document, bookmarkStart.Name);
        // The end is marked as part of a cell-group bookmark only when both column bounds are set,
        // e.g. colFirst 0 and colLast 2; -1 on either side leaves it as a normal end.
        if (bookmarkStart.ColumnFirst > -1 && bookmarkStart.ColumnLast > -1)
        {
            bookmarkEnd.IsCellGroupBkmk = true;
        }
        items.Add(bookmarkEnd);
    }

    private void ReadBookmarkStart(XmlReader xmlReader, ParagraphItemCollection items)
    {
        string name = xmlReader.GetAttribute("w:name", "");
        string id = xmlReader.GetAttribute("w:id", "");
        BookmarkStart bookmarkStart = new BookmarkStart(document, name);

        // int.Parse throws on a non-numeric column value.
        string tmpValue = xmlReader.GetAttribute("w:colFirst", "");
        if (!string.IsNullOrEmpty(tmpValue))
            bookmarkStart.ColumnFirst = int.Parse(tmpValue);

        tmpValue = xmlReader.GetAttribute("w:colLast", "");
        if (!string.IsNullOrEmpty(tmpValue))
            bookmarkStart.ColumnLast = int.Parse(tmpValue);

        // A repeated id replaces the earlier start, so later ends close the most recent start with
        // that id.
        if (GetBookmarks().ContainsKey(id))
            GetBookmarks()[id] = bookmarkStart;
        else
            GetBookmarks().Add(id, bookmarkStart);

        // Without a target collection, the start is held in currentBookmark instead of being added
        // to any items.
        if (items != null)
            items.Add(bookmarkStart);
        else
            currentBookmark = bookmarkStart;
    }

    /// <summary>
    /// Returns the cell's last item when it is a paragraph; otherwise, including an empty cell or
    /// one ending in a table, a new paragraph is appended and returned.
    /// </summary>
    private Paragraph GetLastCellParagraph(TableCell cell)
    {
        Paragraph p = null;

        Paragraph paragraph;

        if (cell.Items != null)
        {
            if (cell.Items.Count > 0)
            {
                paragraph = cell.Items[cell.Items.Count - 1] as Paragraph;
            }
            else
            {
                paragraph = null;
            }
        }
        else
        {
            paragraph = null;
        }

        if (paragraph != null)
            p = paragraph;
        else
            p = cell.AddParagraph();

        return p;
    }

    /// <summary>
    /// Returns null for a row with no cells, and ReadBlockElement then adds no end.
    /// </summary>
    private Paragraph GetLastRowParagraph(TableRow row)
    {
        Paragraph p = null;

        if (row.Cells.Count > 0)
        {
            p = GetLastCellParagraph(row.Cells[row.Cells.Count - 1]);
        }

        return p;
    }

    #endregion
}
