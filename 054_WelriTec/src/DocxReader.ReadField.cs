/*
 * Reads field, bookmark and permission markup from an XmlReader into the reader's paragraph item
 * collections, and looks up relationship entries by id. ReadParagraphItems2 walks a container
 * element and hands each recognised child to ReadField or ReadParagraphItems. ReadField appends a
 * Field, then usually a separator, the result items and an end mark. Bookmark starts are
 * registered in the shared GetBookmarkStarts table, and later end markers are matched to them by
 * name, so a start must be read before its end. State shared across calls includes
 * characterFormat, fieldCharType, the field stack, bookmarks, pendingNames and permissionStarts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    // Methods
    private DictionaryEntry FindFieldEntry(string relationshipId)
    {
        // A default DictionaryEntry, with null Key and Value, is returned when the id is not found
        // in the table that gets searched.
        DictionaryEntry pairEntry = new DictionaryEntry();
        // If ValuePrefix starts with none of the listed prefixes and no break is pending, the id
        // is looked up in the reader's own entries table. Otherwise a relationship table is loaded
        // for a prefix chosen below.
        if (!ValuePrefix.StartsWith(BookmarkStart.b("", 5))
            && !ValuePrefix.StartsWith(BookmarkStart.b("", 5))
            && !ValuePrefix.StartsWith(BookmarkStart.b("", 5))
            && !hasPendingBreak
            && !ValuePrefix.StartsWith(BookmarkStart.b("", 5))
            && !ValuePrefix.StartsWith(BookmarkStart.b("", 5)))
        {
            if (entries.ContainsKey(relationshipId))
            {
                pairEntry = entries[relationshipId];
            }
            return pairEntry;
        }
        // If only the pending break led here, none of the branches below match and prefix keeps
        // this initial value.
        string prefix = string.Empty;
        if (ValuePrefix.StartsWith(BookmarkStart.b("", 5)) || ValuePrefix.StartsWith(BookmarkStart.b("", 5)))
        {
            // For the first two prefixes the whole ValuePrefix is used as the key, while the later
            // branches substitute a fixed string.
            prefix = ValuePrefix;
        }
        else if (ValuePrefix.StartsWith(BookmarkStart.b("", 5)))
        {
            prefix = BookmarkStart.b("", 5);
        }
        else if (ValuePrefix.StartsWith(BookmarkStart.b("", 5)))
        {
            prefix = BookmarkStart.b("", 5);
        }
        else if (ValuePrefix.StartsWith(BookmarkStart.b("", 5)))
        {
            prefix = BookmarkStart.b("", 5);
        }
        // LoadRelationships may return null, and the check below then leaves the default entry in
        // place.
        Dictionary<string, DictionaryEntry> innerHashtable = LoadRelationships(prefix);
        if (innerHashtable != null && innerHashtable.ContainsKey(relationshipId))
        {
            pairEntry = innerHashtable[relationshipId];
        }
        return pairEntry;
    }

    /// <summary>
    /// Requires the reader to be on a specific element; MoveToElement first returns it from any
    /// attribute. Any other element throws XmlException, and an empty element adds nothing.
    /// </summary>
    private void ReadParagraphItems2(XmlReader reader, ParagraphItemCollection items)
    {
        reader.MoveToElement();
        if (reader.LocalName != BookmarkStart.b("", 0))
        {
            throw new XmlException(BookmarkStart.b("", 0));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        SkipWhitespace(reader);
        // Each pass ends with Read and SkipWhitespace so LocalName names the next node. Children
        // matching neither recognised name are passed over.
        while (reader.LocalName != BookmarkStart.b("", 0))
        {
            string str = reader.LocalName;
            if (str != null)
            {
                if (str == BookmarkStart.b("", 0))
                {
                    ReadField(reader, items);
                }
                else if (str == BookmarkStart.b("", 0))
                {
                    ReadParagraphItems(reader, items);
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
        // Clearing characterFormat here means content read after this container does not pick up
        // formatting set inside it.
        characterFormat = null;
    }

    /// <summary>
    /// The field code comes from an attribute, or from the inner XML with special characters
    /// replaced when the attribute is missing or empty. Returns false only on the empty-element
    /// path and true on every other path.
    /// </summary>
    private bool ReadField(XmlReader reader, ParagraphItemCollection items)
    {
        string attribute = reader.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
        if (string.IsNullOrEmpty(attribute))
        {
            attribute = ReplaceSpecialCharacters(reader.ReadInnerXml());
        }
        Field topField = CreateField(attribute);
        topField.UpdateFieldCode(topField.Code);
        if (characterFormat != null)
        {
            topField.ApplyCharacterFormat(characterFormat);
        }
        AppendParagraph(topField, items);

        // An element with no content gets no result region, except page and page-count fields.
        // These receive a separator, an empty run and an end mark, so they keep the start,
        // separator, result, end sequence.
        if (reader.IsEmptyElement)
        {
            FieldType fieldType = topField.Type;
            if (fieldType == FieldType.FieldNumPages || fieldType == FieldType.FieldPage)
            {
                FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
                AppendParagraph(separator, items);
                topField.Separator = separator;
                TextRange runPage = new TextRange(document);
                runPage.ApplyCharacterFormat(characterFormat);
                AppendParagraph(runPage, items);
                separator = new FieldMark(document, FieldMarkType.FieldEnd);
                AppendParagraph(separator, items);
                topField.End = separator;
            }
            return false;
        }

        // A merge field is pushed on the field stack, and fieldCharType is set to SimpleField
        // while its children are read straight into items. No separator or end mark is created,
        // and the stack and flag are restored afterwards.
        if (topField.Type == FieldType.FieldMergeField)
        {
            GetFieldStack().Push(topField);
            fieldCharType = FieldCharType.SimpleField;
            reader.Read();
            while (reader.LocalName != BookmarkStart.b("", 11))
            {
                ReadParagraphItems(reader, items);
                reader.Read();
                SkipWhitespace(reader);
            }
            GetFieldStack().Pop();
            fieldCharType = FieldCharType.Unknown;
            return true;
        }

        if (topField.Type == FieldType.FieldNext)
        {
            // The children of a Next field go into this scratch paragraph, which is never added to
            // items. Its combined text becomes both the FormattingString and the Text of the
            // field.
            Paragraph fieldSeparatorPara = new Paragraph(document);
            GetFieldStack().Push(topField);
            fieldCharType = FieldCharType.SimpleField;
            reader.Read();
            while (reader.LocalName != BookmarkStart.b("", 11))
            {
                ReadParagraphItems(reader, fieldSeparatorPara.Items);
                reader.Read();
                SkipWhitespace(reader);
            }
            topField.FormattingString = fieldSeparatorPara.Text;
            topField.Text = fieldSeparatorPara.Text;
            GetFieldStack().Pop();
            fieldCharType = FieldCharType.Unknown;
            return true;
        }

        // In the general case, the separator is appended before the result items and the end mark
        // after them. The collection ends up holding field, separator, result and end in that
        // order.
        FieldMark fieldSeparator = new FieldMark(document, FieldMarkType.FieldSeparator);
        AppendParagraph(fieldSeparator, items);
        topField.Separator = fieldSeparator;
        bool fieldResult = false;
        reader.Read();
        // Reading stops at either of two closing element names.
        while (reader.LocalName != BookmarkStart.b("", 11) && reader.LocalName != BookmarkStart.b("", 11))
        {
            if (reader.LocalName == BookmarkStart.b("", 11))
            {
                // The inline content control is appended before its content is read, so its items
                // follow the separator in order. Its owning paragraph is flagged as holding an
                // inline tag.
                StructureDocumentTagInline inlineSdt = new StructureDocumentTagInline(document);
                AppendParagraph(inlineSdt, items);
                if (items.OwnerBase is Paragraph)
                {
                    (items.OwnerBase as Paragraph).HasInlineSdt = true;
                }
                ReadStructureTagInline(reader, inlineSdt);
            }
            else
            {
                ReadParagraphItems(reader, items);
            }
            reader.Read();
            SkipWhitespace(reader);
            fieldResult = true;
        }
        // When no child was read, an empty run carrying the current character format is added, so
        // the separator and end mark still enclose a result.
        if (!fieldResult)
        {
            TextRange txtRangField = new TextRange(document);
            if (characterFormat != null)
            {
                txtRangField.ApplyCharacterFormat(characterFormat);
            }
            AppendParagraph(txtRangField, items);
        }
        FieldMark fieldEnd = new FieldMark(document, FieldMarkType.FieldEnd);
        AppendParagraph(fieldEnd, items);
        topField.End = fieldEnd;
        return true;
    }

    /// <summary>
    /// Adds a bookmark end only when a start with that name has already been registered; unknown
    /// names are ignored.
    /// </summary>
    private void ReadBookmarkRef(XmlReader reader, ParagraphItemCollection items)
    {
        string attribute = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
        if (GetBookmarkStarts().ContainsKey(attribute))
        {
            AddBookmarkEnd(attribute, items);
        }
    }

    /// <summary>
    /// Picks the paragraph that receives the bookmark end. It uses the owner paragraph itself. With
    /// no owner, it uses the last paragraph of a trailing structure tag, else the document's last
    /// paragraph. For table, cell or row owners it looks for a paragraph only when the name is
    /// absent from bookmarks.
    /// </summary>
    private void ReadDocumentObject(XmlReader reader, IDocumentObject owner)
    {
        Paragraph para = null;
        string attribute = reader.GetAttribute(BookmarkStart.b("", 4), attributeNames[BookmarkStart.b("", 4)]);
        if (!GetBookmarkStarts().ContainsKey(attribute))
        {
            return;
        }
        if (owner is Paragraph)
        {
            para = owner as Paragraph;
        }
        else if (owner == null && document.LastSection.Body.LastChild is StructureDocumentTag)
        {
            para = document.LastSection.Body.LastChild.LastChild as Paragraph;
        }
        else if (owner == null)
        {
            para = document.LastParagraph;
        }
        else if (!bookmarks.ContainsKey(attribute))
        {
            if (owner is Table && (owner as Table).OwnerTextBody != null)
            {
                TableRow lastRow = (owner as Table).LastRow;
                if (lastRow == null)
                {
                    // A table without rows gets a new paragraph added to its owning body to hold
                    // the end.
                    para = (owner as Table).OwnerTextBody.AddParagraph();
                }
                else
                {
                    para = GetLastParagraph(lastRow);
                }
            }
            else if (owner is TableCell)
            {
                para = GetLastParagraph(owner as TableCell);
            }
            else if (owner is TableRow)
            {
                para = GetLastParagraph(owner as TableRow);
            }
        }
        if (para == null)
        {
            // When no paragraph is found, the name is queued in pendingNames instead of being
            // dropped.
            pendingNames.Add(attribute);
            return;
        }
        AddBookmarkEnd(attribute, para.Items);
    }

    private void AddBookmarkEnd(string name, ParagraphItemCollection items)
    {
        if (!GetBookmarkStarts().ContainsKey(name))
        {
            return;
        }
        BookmarkStart bookmarkStart = GetBookmarkStarts()[name];
        BookmarkEnd bookmarkend_3 = new BookmarkEnd(document, bookmarkStart.Name);
        // Only a start with both column bounds parsed to values above -1 yields a cell-group end.
        // For example, ColumnFirst 0 and ColumnLast 2 set the flag, but if either bound is -1 it
        // stays unset.
        if (bookmarkStart.ColumnFirst > -1 && bookmarkStart.ColumnLast > -1)
        {
            bookmarkend_3.IsCellGroupBkmk = true;
        }
        items.Add(bookmarkend_3);
    }

    /// <summary>
    /// Returns null when the cell has no items or its last item is neither a paragraph nor a
    /// structure tag. For a structure tag, the result is the tag's last child if that child is a
    /// paragraph.
    /// </summary>
    private Paragraph GetLastParagraph(TableCell cell)
    {
        if (cell.Items == null)
        {
            return null;
        }
        if (cell.Items.Count <= 0)
        {
            return null;
        }
        DocumentObject retItem = cell.Items[cell.Items.Count - 1];
        if (!(retItem is Paragraph))
        {
            if (!(retItem is StructureDocumentTag))
            {
                return null;
            }
            return ((retItem as StructureDocumentTag).ChildObjects.LastItem as Paragraph);
        }
        return (retItem as Paragraph);
    }

    /// <summary>
    /// Delegates to the last cell of the row, so a row with three cells is resolved through its
    /// third cell.
    /// </summary>
    private Paragraph GetLastParagraph(TableRow row)
    {
        if (row.Cells.Count <= 0)
        {
            return null;
        }
        return this.GetLastParagraph(row.Cells[row.Cells.Count - 1]);
    }

    /// <summary>
    /// int.Parse throws FormatException on non-numeric column values. Registering a name that
    /// already exists replaces the earlier start, so later ends are built from the newest one.
    /// </summary>
    private void ReadBookmarkStart(XmlReader reader, ParagraphItemCollection items)
    {
        string attribute = reader.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]);
        string temName = reader.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]);
        BookmarkStart bookmark = new BookmarkStart(document, attribute);
        string temCol = reader.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]);
        if (!string.IsNullOrEmpty(temCol))
        {
            bookmark.ColumnFirst = int.Parse(temCol);
        }
        temCol = reader.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]);
        if (!string.IsNullOrEmpty(temCol))
        {
            bookmark.ColumnLast = int.Parse(temCol);
        }
        if (GetBookmarkStarts().ContainsKey(temName))
        {
            GetBookmarkStarts()[temName] = bookmark;
        }
        else
        {
            GetBookmarkStarts().Add(temName, bookmark);
        }
        if (items != null)
        {
            items.Add(bookmark);
            return;
        }
        // With no item collection, the start is kept in bookmarks. ReadDocumentObject checks that
        // table to decide how to place the matching end.
        bookmarks.Add(temName, bookmark);
    }

    private void ReadPermissionStart(XmlReader reader, ParagraphItemCollection items)
    {
        string id = reader.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]);
        PermissionStart mark = new PermissionStart(document, id);
        mark.EditorGroup = ReadEditingGroup(reader);
        mark.DisplacedByCustomXml = ReadDisplacedByCustomXml(reader);
        mark.Editor = reader.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]);
        string str2 = reader.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]);
        // A single column attribute sets both ColumnFirst and ColumnLast to the same value.
        if (!string.IsNullOrEmpty(str2))
        {
            mark.ColumnFirst = int.Parse(str2);
            mark.ColumnLast = int.Parse(str2);
        }
        if (items != null)
        {
            items.Add(mark);
            return;
        }
        // With no item collection, the permission start is kept by id in permissionStarts instead
        // of being placed in a paragraph.
        permissionStarts.Add(id, mark);
    }
}
