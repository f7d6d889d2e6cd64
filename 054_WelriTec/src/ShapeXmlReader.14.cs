/*
 * Reads field runs and bookmark markers from an XML stream into a document's paragraph items. A
 * field run becomes a Field item. Merge and next fields are pushed onto the shared field stack
 * while their inner items are read. Other fields get separator and end marks around their result
 * items. Bookmark starts are stored by name in the shared bookmark-start map, and bookmark ends
 * are added only for names already in that map, so a start must be read before its end. Ends read
 * outside a paragraph go to the last paragraph of the owning cell, row, table or document.
 */
using System;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using WelriTec.Fields.OMath;
using WelriTec.Interface;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using WelriTec.Documents;
using System.Security.Cryptography.Xml;

internal partial class ShapeXmlReader : IDisposable
{
    private bool ReadFieldRun(XmlReader reader, ParagraphItemCollection items)
    {
        // When the code attribute is absent or empty, the element's inner XML, after text-marker
        // normalization, is used as the field code instead.
        string code = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 8), Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        if (string.IsNullOrEmpty(code))
            code = NormalizeTextMarkers(reader.ReadInnerXml());
        Field field = CreateFieldFromCode(code);
        field.ParseFieldCode(field.Code);
        if (characterFormat != null)
            field.ApplyCharacterFormat(characterFormat);
        AddParagraphItem(field, items);
        // An empty element has no result content, so the field gets no separator or end mark and
        // false is returned.
        if (reader.IsEmptyElement)
            return false;

        if (field.Type == FieldType.FieldMergeField)
        {
            // Pushing the field and setting the simple-field char type lets nested item reads see
            // that they are inside this field; both are undone after the loop.
            GetFieldStack().Push(field);
            currentFieldCharType = FieldCharType.SimpleField;
            reader.Read();
            // Reads sibling items until the reader reaches a node with the closing local name;
            // each pass reads one item, then advances and skips whitespace.
            while (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 8))
            {
                ReadParagraphItems2(reader, items);
                reader.Read();
                SkipWhitespace(reader);
            }
            GetFieldStack().Pop();
            currentFieldCharType = FieldCharType.Unknown;
            return true;
        }
        else if (field.Type == FieldType.FieldNext)
        {
            // Inner items go into a scratch paragraph that is not added to the document; only its
            // text is kept, as both the formatting string and the field text.
            Paragraph textParagraph = new Paragraph(document);
            GetFieldStack().Push(field);
            currentFieldCharType = FieldCharType.SimpleField;
            reader.Read();
            while (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 8))
            {
                ReadParagraphItems2(reader, textParagraph.Items);
                reader.Read();
                SkipWhitespace(reader);
            }
            field.m_formattingString = textParagraph.Text;
            field.Text = textParagraph.Text;
            GetFieldStack().Pop();
            currentFieldCharType = FieldCharType.Unknown;
            return true;
        }

        // Every other field type gets a separator before its result items and an end mark after
        // them, and both marks are recorded on the field.
        FieldMark fieldMark = new FieldMark(document, FieldMarkType.FieldSeparator);
        AddParagraphItem(fieldMark, items);
        field.Separator = fieldMark;
        reader.Read();
        while (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 8))
        {
            ReadParagraphItems2(reader, items);
            reader.Read();
            SkipWhitespace(reader);
        }
        fieldMark = new FieldMark(document, FieldMarkType.FieldEnd);
        AddParagraphItem(fieldMark, items);
        field.End = fieldMark;
        return true;
    }

    /// <summary>
    /// An end whose name is not in the start map is dropped.
    /// </summary>
    private void AddBookmarkEndIfKnown(XmlReader reader, ParagraphItemCollection items)
    {
        string name = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 10), Spire.CompoundFile.Doc.ClipboardData.b("", 10));
        if (GetBookmarkStarts().ContainsKey(name))
            AppendBookmarkEnd(name, items);
    }

    private void ReadObjectContent(XmlReader reader, IDocumentObject owner)
    {
        string name = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 1), Spire.CompoundFile.Doc.ClipboardData.b("", 1));
        if (!GetBookmarkStarts().ContainsKey(name))
            return;

        Paragraph paragraph = null;
        // With no owner, the end goes to the document's last paragraph.
        if (owner == null)
            paragraph = document.LastParagraph;
        else if (owner is TableCell)
            paragraph = GetLastParagraph(owner as TableCell);
        else if (owner is Table)
        {
            // A table with no owning body yields no paragraph, so the end is dropped.
            if ((owner as Table).OwnerTextBody != null)
            {
                TableRow lastRow = (owner as Table).LastRow;
                if (lastRow != null)
                    paragraph = GetLastParagraph(lastRow);
                else
                    paragraph = (owner as Table).OwnerTextBody.AddParagraph();
            }
        }
        else if (owner is Paragraph)
            paragraph = owner as Paragraph;
        else if (owner is TableRow)
            paragraph = GetLastParagraph(owner as TableRow);

        if (paragraph != null)
        {
            AppendBookmarkEnd(name, paragraph.Items);
        }

    }

    private void AppendBookmarkEnd(string name, ParagraphItemCollection items)
    {
        if (GetBookmarkStarts().ContainsKey(name))
        {
            BookmarkStart pair = GetBookmarkStarts()[name];
            BookmarkEnd bookmarkEnd = new BookmarkEnd(document, pair.Name);
            // A start with both column bounds set (neither is -1) marks the end as a cell-group
            // bookmark.
            if (pair.ColumnFirst > -1 && pair.ColumnLast > -1)
                bookmarkEnd.IsCellGroupBkmk = true;
            items.Add(bookmarkEnd);
        }
    }

    private Paragraph GetLastParagraph(TableCell cell)
    {
        Paragraph paragraph = null;
        // If the cell is empty or its last item is not a paragraph, a new paragraph is appended
        // and returned.
        if (cell.Items != null && cell.Items.Count > 0)
            paragraph = cell.Items[cell.Items.Count - 1] as Paragraph;
        if (paragraph == null)
            paragraph = cell.AddParagraph();
        return paragraph;
    }

    private Paragraph GetLastParagraph(TableRow row)
    {
        Paragraph paragraph = null;
        // A row without cells yields null, so the caller appends nothing.
        if (row.Cells.Count > 0)
            paragraph = GetLastParagraph(row.Cells[row.Cells.Count - 1]);

        return paragraph;
    }

    private void ReadBookmarkStart(XmlReader reader, ParagraphItemCollection items)
    {
        string bookmarkName = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 0), Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        string name = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 0), Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        BookmarkStart bookmarkStart = new BookmarkStart(document, bookmarkName);
        string column = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 0), Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        // Column values are parsed with int.Parse, so a non-numeric attribute throws a
        // FormatException.
        if (!string.IsNullOrEmpty(column))
            bookmarkStart.ColumnFirst = int.Parse(column);
        column = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 0), Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        if (!string.IsNullOrEmpty(column))
            bookmarkStart.ColumnLast = int.Parse(column);
        // A repeated name replaces the earlier start in the map, so later ends pair with the
        // newest start.
        if (GetBookmarkStarts().ContainsKey(name))
            GetBookmarkStarts()[name] = bookmarkStart;
        else
            GetBookmarkStarts().Add(name, bookmarkStart);
        // With no item collection, the start is kept in currentBookmark instead of being added to
        // items.
        if (items != null)
            items.Add(bookmarkStart);
        else
            currentBookmark = bookmarkStart;
    }
}
