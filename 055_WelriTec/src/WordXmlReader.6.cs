/*
 * Reads paragraph-level WordprocessingML markup from an XmlReader and turns fields, bookmarks and
 * runs into document items. ReadParagraph walks the child elements and hands each one to
 * ReadField2 or to ReadParagraphContent2, the general content reader. ReadField2 builds the
 * field's separator, result and end marks, and uses the shared FieldStack and fieldCharState
 * around nested content. Bookmark starts are recorded in the Bookmarks() map, so the readers for
 * bookmark ends and block objects can match on name. The characterFormat field carries run
 * formatting across these calls and is cleared when a paragraph finishes.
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

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Finds the dictionary entry for key s. When MarkupPrefix matches one of several prefixes, or
    /// the reader is inside a field, it picks a part name and looks the key up in the entries that
    /// LoadPartEntries returns for that part. Otherwise it looks in entryCache. A miss returns a
    /// default DictionaryEntry, whose Key and Value are null.
    /// </summary>
    private DictionaryEntry LookupEntry(string s)
    {
        DictionaryEntry dic = new DictionaryEntry();
        string name = null;
        Dictionary<string, DictionaryEntry> currentDictionary = null;
        if (MarkupPrefix.StartsWith(ColumnCollection.b("", 12))
            || MarkupPrefix.StartsWith(ColumnCollection.b("", 12))
            || MarkupPrefix.StartsWith(ColumnCollection.b("", 12))
            || inField
            || MarkupPrefix.StartsWith(ColumnCollection.b("", 12))
            || MarkupPrefix.StartsWith(ColumnCollection.b("", 12)))
        {
            // In this branch the prefix itself is the part name. The branches below use fixed
            // names instead.
            if (MarkupPrefix.StartsWith(ColumnCollection.b("", 12)) || MarkupPrefix.StartsWith(ColumnCollection.b("", 12)))
            {
                name = MarkupPrefix;
            }
            else if (MarkupPrefix.StartsWith(ColumnCollection.b("", 12)))
            {
                name = ColumnCollection.b("", 12);
            }
            else if (inField)
            {
                name = ColumnCollection.b("", 12);
            }
            else
            {
                name = ColumnCollection.b("", 12);
            }
            currentDictionary = LoadPartEntries(name);
            // LoadPartEntries may return null, and that counts as a miss.
            if (currentDictionary != null)
            {
                if (currentDictionary.ContainsKey(s))
                {
                    dic = currentDictionary[s];
                }
            }
        }
        else if (entryCache.ContainsKey(s))
        {
            dic = entryCache[s];
        }
        return dic;
    }

    private void ReadParagraph(XmlReader reader, ParagraphItemCollection children)
    {
        // Brings the reader back from any attribute to its element, so that LocalName and
        // IsEmptyElement describe the element itself.
        reader.MoveToElement();
        if (reader.LocalName != ColumnCollection.b("", 19))
        {
            throw new XmlException(ColumnCollection.b("", 19));
        }
        // A self-closing element has no children, so there is nothing to read and characterFormat
        // is left as it is.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        SkipToElement(reader);
        // Each pass handles one child element. Reading past it and calling SkipToElement puts the
        // reader on the next element, or on the closing tag that ends the loop.
        while (reader.LocalName != ColumnCollection.b("", 19))
        {
            string elementName = reader.LocalName;
            if (elementName == ColumnCollection.b("", 19))
            {
                ReadField2(reader, children);
            }
            else if (elementName == ColumnCollection.b("", 19))
            {
                ReadParagraphContent2(reader, children);
            }
            reader.Read();
            SkipToElement(reader);
        }
        // Clears the run formatting so that it does not carry over to the next paragraph.
        if (characterFormat != null)
        {
            characterFormat = null;
        }
    }

    /// <summary>
    /// Returns false when the field element is self-closing and true when its body was read. The
    /// field is appended before any of its marks, so children ends up in the order field,
    /// separator, result, end.
    /// </summary>
    private bool ReadField2(XmlReader reader, ParagraphItemCollection children)
    {
        string code = reader.GetAttribute(ColumnCollection.b("", 14), attributeDefaults[ColumnCollection.b("", 14)]);
        if (string.IsNullOrEmpty(code))
        {
            // Without the attribute, the field code comes from the element's inner markup.
            // ReadInnerXml consumes that markup and moves the reader past it.
            code = CleanText(reader.ReadInnerXml());
        }
        Field field = CreateFieldFromCode(code);
        // The code is parsed after the field object is created from it, so its switches and
        // arguments are filled in.
        field.ParseFieldCode(field.Code);
        if (characterFormat != null)
        {
            field.ApplyCharacterFormat(characterFormat);
        }
        AppendParagraphItem(field, children);

        if (reader.IsEmptyElement)
        {
            FieldType fieldType = field.Type;
            // Only page and page-count fields get a placeholder result. Other self-closing fields
            // get no separator or end mark.
            if (fieldType == FieldType.FieldNumPages || fieldType == FieldType.FieldPage)
            {
                FieldMark separateMark = new FieldMark(document, FieldMarkType.FieldSeparator);
                AppendParagraphItem(separateMark, children);
                field.Separator = separateMark;
                TextRange txtRg = new TextRange(document);
                txtRg.ApplyCharacterFormat(characterFormat);
                AppendParagraphItem(txtRg, children);
                FieldMark fieldEndMark = new FieldMark(document, FieldMarkType.FieldEnd);
                AppendParagraphItem(fieldEndMark, children);
                field.End = fieldEndMark;
            }
            return false;
        }

        // A merge field's inner content is read into the same children. While that happens the
        // field is on the stack and fieldCharState is SimpleField, so nested reads can see the
        // enclosing field. The state is reset afterwards. No marks are added.
        if (field.Type == FieldType.FieldMergeField)
        {
            FieldStack().Push(field);
            fieldCharState = FieldCharType.SimpleField;
            reader.Read();
            while (reader.LocalName != ColumnCollection.b("", 14))
            {
                ReadParagraphContent2(reader, children);
                reader.Read();
                SkipToElement(reader);
            }
            FieldStack().Pop();
            fieldCharState = FieldCharType.Unknown;
            return true;
        }

        // The body of this field type is read into a detached paragraph. Its text becomes both the
        // formatting string and the field text, and none of that content is added to children.
        if (field.Type == FieldType.FieldNext)
        {
            Paragraph _paragraph = new Paragraph(document);
            FieldStack().Push(field);
            fieldCharState = FieldCharType.SimpleField;
            reader.Read();
            while (reader.LocalName != ColumnCollection.b("", 14))
            {
                ReadParagraphContent2(reader, _paragraph.Items);
                reader.Read();
                SkipToElement(reader);
            }
            field.m_formattingString = _paragraph.Text;
            field.Text = _paragraph.Text;
            FieldStack().Pop();
            fieldCharState = FieldCharType.Unknown;
            return true;
        }

        FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
        AppendParagraphItem(separator, children);
        field.Separator = separator;
        bool hasResult = false;
        reader.Read();
        // The result content runs until one of two closing names is reached.
        while (reader.LocalName != ColumnCollection.b("", 14) && reader.LocalName != ColumnCollection.b("", 14))
        {
            if (reader.LocalName == ColumnCollection.b("", 14))
            {
                // An inline structure tag gets its own object and is appended before it is read.
                // Its owner paragraph, when there is one, is flagged.
                IStructureDocument sdt = new StructureDocumentTagInline(document);
                AppendParagraphItem(sdt as ParagraphBase, children);
                if (children.OwnerBase is Paragraph)
                {
                    (children.OwnerBase as Paragraph).m_isEndAtLocalPosition = true;
                }
                ReadInlineTag(reader, sdt as StructureDocumentTagInline);
            }
            else
            {
                ReadParagraphContent2(reader, children);
            }
            reader.Read();
            SkipToElement(reader);
            hasResult = true;
        }
        // When the field has no result content, an empty text range is inserted so that there is
        // always one item between the separator and the end mark.
        if (!hasResult)
        {
            TextRange txtRg1 = new TextRange(document);
            if (characterFormat != null)
            {
                txtRg1.ApplyCharacterFormat(characterFormat);
            }
            AppendParagraphItem(txtRg1, children);
        }
        FieldMark endMark = new FieldMark(document, FieldMarkType.FieldEnd);
        AppendParagraphItem(endMark, children);
        field.End = endMark;
        return true;
    }

    /// <summary>
    /// Closes a bookmark only when a start with the same name has already been read. Unknown names
    /// are ignored.
    /// </summary>
    private void ReadBookmarkReference(XmlReader reader, ParagraphItemCollection children)
    {
        string name = reader.GetAttribute(ColumnCollection.b("", 16), attributeDefaults[ColumnCollection.b("", 16)]);
        if (Bookmarks().ContainsKey(name))
        {
            AddBookmarkEnd(name, children);
        }
    }

    /// <summary>
    /// Adds a bookmark end for a block-level element. First it finds the paragraph that should hold
    /// the end: the object itself when it is a paragraph, the last paragraph of the document when
    /// there is no object, or the last paragraph of a table, row or cell.
    /// </summary>
    private void ReadBlockObject(XmlReader reader, IDocumentObject documentObject)
    {
        Paragraph _paragraph;
        TableRow _tableRow;
        string name = reader.GetAttribute(ColumnCollection.b("", 11), attributeDefaults[ColumnCollection.b("", 11)]);
        if (!Bookmarks().ContainsKey(name))
        {
            return;
        }

        _paragraph = null;
        if (documentObject is Paragraph)
        {
            _paragraph = documentObject as Paragraph;
        }
        else if (documentObject == null)
        {
            // When the body ends with a structure tag, its last child is tried first.
            if (document.LastSection.Body.LastChild is StructureDocumentTag)
            {
                _paragraph = document.LastSection.Body.LastChild.LastChild as Paragraph;
            }
            else
            {
                _paragraph = document.LastParagraph;
            }
        }
        else if (!bookmarkStarts.ContainsKey(name))
        {
            if (documentObject is Table && (documentObject as Table).OwnerTextBody != null)
            {
                _tableRow = (documentObject as Table).LastRow;
                // A table with no rows gives no paragraph to use, so a new one is added to the
                // table's owner body.
                if (_tableRow == null)
                {
                    _paragraph = (documentObject as Table).OwnerTextBody.AddParagraph();
                }
                else
                {
                    _paragraph = GetLastParagraph(_tableRow);
                }
            }
            else if (documentObject is TableCell)
            {
                _paragraph = GetLastParagraph(documentObject as TableCell);
            }
            else if (documentObject is TableRow)
            {
                _paragraph = GetLastParagraph(documentObject as TableRow);
            }
        }

        // Names with no target paragraph go into pendingNames for later handling.
        if (_paragraph == null)
        {
            pendingNames.Add(name);
            return;
        }
        AddBookmarkEnd(name, _paragraph.Items);
    }

    private void AddBookmarkEnd(string bookmarkEndId, ParagraphItemCollection children)
    {
        if (Bookmarks().ContainsKey(bookmarkEndId))
        {
            BookmarkStart getBookmarkStart = Bookmarks()[bookmarkEndId];
            BookmarkEnd bookmarkEnd = new BookmarkEnd(document, getBookmarkStart.Name);
            // A start that has both column bounds set (both are above -1) makes this a cell-group
            // bookmark end. For example, ColumnFirst 0 and ColumnLast 2 give a cell-group end.
            if (getBookmarkStart.ColumnFirst > -1 && getBookmarkStart.ColumnLast > -1)
            {
                bookmarkEnd.IsCellGroupBkmk = true;
            }
            children.Add(bookmarkEnd);
        }
    }

    /// <summary>
    /// Returns the cell's last paragraph. If the last item is a structure tag, its last child is
    /// used. The result is null for an empty cell or for any other kind of last item.
    /// </summary>
    private Paragraph GetLastParagraph(TableCell tableCell)
    {
        Paragraph paragraph = null;
        if (tableCell.Items != null && tableCell.Items.Count > 0)
        {
            IDocumentObject documentObject = tableCell.Items[tableCell.Items.Count - 1];
            paragraph = documentObject as Paragraph;
            if (paragraph == null)
            {
                if (documentObject is StructureDocumentTag)
                    paragraph = (documentObject as StructureDocumentTag).ChildObjects.LastItem as Paragraph;
            }
        }
        return paragraph;
    }
    /// <summary>
    /// Delegates to the last cell of the row. A row with no cells gives null.
    /// </summary>
    private Paragraph GetLastParagraph(TableRow tableRow)
    {
        Paragraph paragraph = null;
        if (tableRow.Cells.Count > 0)
        {
            paragraph = GetLastParagraph(tableRow.Cells[tableRow.Cells.Count - 1]);
        }
        return paragraph;
    }

    /// <summary>
    /// Builds a bookmark start from its id and optional column bounds, and records it under its
    /// name.
    /// </summary>
    private void ReadBookmarkStart(XmlReader reader, ParagraphItemCollection children)
    {
        string id;
        string colFirst;
        string name;
        string colLast;
        id = reader.GetAttribute(ColumnCollection.b("", 12), attributeDefaults[ColumnCollection.b("", 12)]);
        name = reader.GetAttribute(ColumnCollection.b("", 12), attributeDefaults[ColumnCollection.b("", 12)]);

        BookmarkStart bookmarkStart = new BookmarkStart(document, id);
        colFirst = reader.GetAttribute(ColumnCollection.b("", 12), attributeDefaults[ColumnCollection.b("", 12)]);
        if (!string.IsNullOrEmpty(colFirst))
        {
            // int.Parse throws a FormatException for non-numeric text. Missing or empty values
            // leave the column bounds unchanged.
            bookmarkStart.ColumnFirst = int.Parse(colFirst);
        }
        colLast = reader.GetAttribute(ColumnCollection.b("", 12), attributeDefaults[ColumnCollection.b("", 12)]);

        if (!string.IsNullOrEmpty(colLast))
        {
            bookmarkStart.ColumnLast = int.Parse(colLast);
        }
        // A repeated name replaces the earlier start, so later ends match the most recent one.
        if (Bookmarks().ContainsKey(name))
        {
            Bookmarks()[name] = bookmarkStart;
        }
        else
        {
            Bookmarks().Add(name, bookmarkStart);
        }
        // Without a target collection, the start is parked in bookmarkStarts. Dictionary.Add there
        // throws if the same name is parked twice.
        if (children != null)
        {
            children.Add(bookmarkStart);
        }
        else
        {
            bookmarkStarts.Add(name, bookmarkStart);
        }
    }

    /// <summary>
    /// Passes false for both flags and no DocumentBuilder to the general content reader.
    /// </summary>
    private void ReadParagraphContent2(XmlReader reader, ParagraphItemCollection children)
    {
        ReadParagraphContent(reader, children, false, false, (DocumentBuilder)null);
    }
}
