internal partial class DocxReader : System.IDisposable {
    /// <summary>
    /// Process SimpleField node.
    /// </summary>
    /// <param name="reader">Xml reader.</param>
    /// <param name="collection">Paragraph item collection.</param>
    private bool ReadField(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection collection)
    {
        string fieldCode = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), attributeNames[WelriTec.BookmarkStart.b("", 0)]);
        if (string.IsNullOrEmpty(fieldCode))
            fieldCode = ReplaceSpecialCharacters(reader.ReadInnerXml());
        WelriTec.Fields.Field field = CreateField(fieldCode);
        field.ParseFieldCode(field.Code);
        if (characterFormat != null)
            field.ApplyCharacterFormat(characterFormat);

        // Attach field start
        AddParagraphItem(field, collection);

        if (reader.IsEmptyElement)
        {
            WelriTec.FieldType fieldType = field.Type;
            if (fieldType == WelriTec.FieldType.FieldNumPages || fieldType == WelriTec.FieldType.FieldPage)
            {
                var fieldSepartor = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)document, WelriTec.Documents.FieldMarkType.FieldSeparator);
                AddParagraphItem(fieldSepartor, collection);
                field.Separator = fieldSepartor;
                var textRange = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)document);
                textRange.ApplyCharacterFormat(characterFormat);

                // Attach field result
                AddParagraphItem(textRange, collection);

                // Attach field end.
                fieldSepartor = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)document, WelriTec.Documents.FieldMarkType.FieldEnd);
                AddParagraphItem(fieldSepartor, collection);
                field.End = fieldSepartor;
            }
            return false;
        }

        if (field.Type == WelriTec.FieldType.FieldMergeField)
        {
            FieldStack().Push(field);
            fieldCharType = WelriTec.Documents.FieldCharType.SimpleField;
            reader.Read();
            while (reader.LocalName != WelriTec.BookmarkStart.b("", 0))
            {
                ReadInlineElement(reader, collection);
                reader.Read();
                SkipWhitespaceNodes(reader);
            }
            FieldStack().Pop();
            fieldCharType = WelriTec.Documents.FieldCharType.Unknown;
            return true;
        }

        if (field.Type == WelriTec.FieldType.FieldNext)
        {
            var resultParagraph = new WelriTec.Documents.Paragraph(document);
            FieldStack().Push(field);
            fieldCharType = WelriTec.Documents.FieldCharType.SimpleField;
            reader.Read();
            while (reader.LocalName != WelriTec.BookmarkStart.b("", 0))
            {
                ReadInlineElement(reader, resultParagraph.Items);
                reader.Read();
                SkipWhitespaceNodes(reader);
            }
            field.m_formattingString = resultParagraph.Text;
            field.Text = resultParagraph.Text;
            FieldStack().Pop();
            fieldCharType = WelriTec.Documents.FieldCharType.Unknown;
            return true;
        }

        var separator = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)document, WelriTec.Documents.FieldMarkType.FieldSeparator);
        AddParagraphItem(separator, collection);
        field.Separator = separator;
        var item = false;
        reader.Read();
        while (reader.LocalName != WelriTec.BookmarkStart.b("", 0) && reader.LocalName != WelriTec.BookmarkStart.b("", 0))
        {
            if (reader.LocalName == WelriTec.BookmarkStart.b("", 0))
            {
                var sdtInline = new WelriTec.Documents.StructureDocumentTagInline(document);
                AddParagraphItem(sdtInline, collection);
                if (collection.OwnerBase is WelriTec.Documents.Paragraph)
                    (collection.OwnerBase as WelriTec.Documents.Paragraph).ContainsInlineSdt = true;
                ReadStructureTagInline(reader, sdtInline);
            }
            else
            {
                ReadInlineElement(reader, collection);
            }
            reader.Read();
            SkipWhitespaceNodes(reader);
            item = true;
        }

        if (!item)
        {
            var textRange = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)document);
            if (characterFormat != null)
                textRange.ApplyCharacterFormat(characterFormat);

            // Attach field result
            AddParagraphItem(textRange, collection);
        }

        // Attach field end.
        var fieldEnd = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)document, WelriTec.Documents.FieldMarkType.FieldEnd);
        AddParagraphItem(fieldEnd, collection);
        field.End = fieldEnd;
        return true;
    }

    /// <summary>
    /// Processes bookmark ends inside a paragraph.
    /// </summary>
    /// <param name="reader">Xml reader.</param>
    /// <param name="collection">Paragraph item collection.</param>
    private void ReadBookmarkRef(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection collection)
    {
        string strBookmarkId = reader.GetAttribute(WelriTec.BookmarkStart.b("", 0), attributeNames[WelriTec.BookmarkStart.b("", 0)]);

        if (Bookmarks().ContainsKey(strBookmarkId))
            AddBookmarkEnd(strBookmarkId, collection);
    }

    /// <summary>
    /// Process BookmarkEnd node outside a paragraph.
    /// </summary>
    /// <param name="reader">Xml reader.</param>
    /// <param name="item">DocumentObject item.</param>
    private void ReadBookmarkContainer(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject item)
    {
        string strBookmarkId = reader.GetAttribute(WelriTec.BookmarkStart.b("", 1), attributeNames[WelriTec.BookmarkStart.b("", 1)]);

        if (!Bookmarks().ContainsKey(strBookmarkId))
            return;

        WelriTec.Documents.Paragraph paragraph = null;
        if (item is WelriTec.Documents.Paragraph)
        {
            paragraph = item as WelriTec.Documents.Paragraph;
        }
        else if (item == null && document.LastSection.Body.LastChild is WelriTec.Documents.StructureDocumentTag)
        {
            paragraph = document.LastSection.Body.LastChild.LastChild as WelriTec.Documents.Paragraph;
        }
        else if (item == null)
        {
            paragraph = document.LastParagraph;
        }
        else if (!bookmarkStarts2.ContainsKey(strBookmarkId))
        {
            if (item is WelriTec.Table && (item as WelriTec.Table).OwnerTextBody != null)
            {
                WelriTec.TableRow tableRow = (item as WelriTec.Table).LastRow;

                if (tableRow != null)
                    paragraph = GetLastRowParagraph(tableRow);
                else
                    paragraph = (item as WelriTec.Table).OwnerTextBody.AddParagraph();
            }
            else if (item is WelriTec.TableCell)
            {
                paragraph = GetLastCellParagraph(item as WelriTec.TableCell);
            }
            else if (item is WelriTec.TableRow)
            {
                paragraph = GetLastRowParagraph(item as WelriTec.TableRow);
            }
        }

        if (paragraph != null)
            AddBookmarkEnd(strBookmarkId, paragraph.Items);
        else
            pendingNames.Add(strBookmarkId);
    }

    /// <summary>
    /// Attach BookmarkEnd node.
    /// </summary>
    /// <param name="id">Id.</param>
    /// <param name="collection">Paragraph item collection.</param>
    private void AddBookmarkEnd(string id, WelriTec.Collections.ParagraphItemCollection collection)
    {
        if (Bookmarks().ContainsKey(id))
        {
            WelriTec.BookmarkStart bookmarkStart = Bookmarks()[id];
            WelriTec.BookmarkEnd bookmarkEnd = new WelriTec.BookmarkEnd((WelriTec.Interface.IDocument)document, bookmarkStart.Name);

            if (bookmarkStart.ColumnFirst > -1 && bookmarkStart.ColumnLast > -1)
            {
                bookmarkEnd.IsCellGroupBkmk = true;
            }

            collection.Add(bookmarkEnd);
        }
    }

    /// <summary>
    /// Gets the last paragraph of a table cell.
    /// </summary>
    /// <param name="cell">Table cell.</param>
    /// <returns>Last paragraph of the cell.</returns>
    private WelriTec.Documents.Paragraph GetLastCellParagraph(WelriTec.TableCell cell)
    {
        WelriTec.Documents.Paragraph paragraph = null;
        if (cell.Items != null)
            if (cell.Items.Count > 0)
            {
                var item = cell.Items[cell.Items.Count - 1];
                if (item is WelriTec.Documents.Paragraph)
                    paragraph = item as WelriTec.Documents.Paragraph;
                else if (item is WelriTec.Documents.StructureDocumentTag)
                    paragraph = (item as WelriTec.Documents.StructureDocumentTag).ChildObjects.LastItem as WelriTec.Documents.Paragraph;
            }
        return paragraph;
    }

    /// <summary>
    /// Gets the last paragraph of a table row.
    /// </summary>
    /// <param name="row">Table row.</param>
    /// <returns>Last paragraph of the row.</returns>
    private WelriTec.Documents.Paragraph GetLastRowParagraph(WelriTec.TableRow row)
    {
        WelriTec.Documents.Paragraph paragraph = null;
        if (row.Cells.Count > 0)
            paragraph = GetLastCellParagraph(row.Cells[row.Cells.Count - 1]);

        return paragraph;
    }

    /// <summary>
    /// Processes bookmark start of XML.
    /// </summary>
    /// <param name="reader">Xml reader.</param>
    /// <param name="collection">Paragraph item collection.</param>
    private void ReadBookmarkStart(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection collection)
    {
        var name = reader.GetAttribute(WelriTec.BookmarkStart.b("", 17), attributeNames[WelriTec.BookmarkStart.b("", 17)]);
        var id = reader.GetAttribute(WelriTec.BookmarkStart.b("", 17), attributeNames[WelriTec.BookmarkStart.b("", 17)]);
        var bookmarkStart = new WelriTec.BookmarkStart((WelriTec.Interface.IDocument)document, name);
        var column = reader.GetAttribute(WelriTec.BookmarkStart.b("", 17), attributeNames[WelriTec.BookmarkStart.b("", 17)]);
        if (!string.IsNullOrEmpty(column))
            bookmarkStart.ColumnFirst = int.Parse(column);

        column = reader.GetAttribute(WelriTec.BookmarkStart.b("", 17), attributeNames[WelriTec.BookmarkStart.b("", 17)]);
        if (!string.IsNullOrEmpty(column))
            bookmarkStart.ColumnLast = int.Parse(column);

        if (Bookmarks().ContainsKey(id))
            Bookmarks()[id] = bookmarkStart;
        else
            Bookmarks().Add(id, bookmarkStart);

        if (collection != null)
            collection.Add(bookmarkStart);
        else
            bookmarkStarts2.Add(id, bookmarkStart);
    }

    /// <summary>
    /// Processes permission start of XML.
    /// </summary>
    /// <param name="reader">Xml reader.</param>
    /// <param name="collection">Paragraph item collection.</param>
    private void ReadPermissionStart(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection collection)
    {
        var id = reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), attributeNames[WelriTec.BookmarkStart.b("", 7)]);
        var structurePermissionStart = new WelriTec.PermissionStart((WelriTec.Interface.IDocument)document, id);
        structurePermissionStart.EditorGroup = ParseEditingGroup(reader);
        structurePermissionStart.DisplacedByCustomXml = ReadDisplacedByCustomXml(reader);
        structurePermissionStart.Editor = reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), attributeNames[WelriTec.BookmarkStart.b("", 7)]);

        var name = reader.GetAttribute(WelriTec.BookmarkStart.b("", 7), attributeNames[WelriTec.BookmarkStart.b("", 7)]);
        if (!string.IsNullOrEmpty(name))
            structurePermissionStart.ColumnFirst = int.Parse(name);

        if (!string.IsNullOrEmpty(name))
            structurePermissionStart.ColumnLast = int.Parse(name);

        if (collection != null)
            collection.Add(structurePermissionStart);
        else
            permissionStarts.Add(id, structurePermissionStart);
    }

    /// <summary>
    /// Processes permission end of XML in Paragrpah.
    /// </summary>
    /// <param name="reader">Xml reader.</param>
    /// <param name="item">DocumentObject item.</param>
    private void ReadPermissionEnd(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject item)
    {
        var id = reader.GetAttribute(WelriTec.BookmarkStart.b("", 17), attributeNames[WelriTec.BookmarkStart.b("", 17)]);
        var structurePermissionEnd = new WelriTec.PermissionEnd((WelriTec.Interface.IDocument)document, id);
        structurePermissionEnd.DisplacedByCustomXml = ReadDisplacedByCustomXml(reader);
        WelriTec.Documents.Paragraph paragraph;

        if (item == null)
            paragraph = document.LastParagraph;
        else if (item is WelriTec.Documents.Paragraph)
            paragraph = item as WelriTec.Documents.Paragraph;
        else if (item is WelriTec.Documents.StructureDocumentTag)
            paragraph = item.Owner.ChildObjects.LastItem.LastChild as WelriTec.Documents.Paragraph;
        else
            paragraph = null;

        if (paragraph != null)
            paragraph.Items.Add(structurePermissionEnd);
        else
            permissionEnds.Add(id, structurePermissionEnd);
    }

    /// <summary>
    /// Processes permission end of XML outside paragraph.
    /// </summary>
    /// <param name="reader">Xml reader.</param>
    /// <param name="collection">Paragraph item collection.</param>
    private void ReadPermissionEndInline(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection collection)
    {
        var id = reader.GetAttribute(WelriTec.BookmarkStart.b("", 4), attributeNames[WelriTec.BookmarkStart.b("", 4)]);
        var structurePermissionEnd = new WelriTec.PermissionEnd((WelriTec.Interface.IDocument)document, id);
        structurePermissionEnd.DisplacedByCustomXml = ReadDisplacedByCustomXml(reader);

        if (collection == null)
            permissionEnds.Add(id, structurePermissionEnd);
        else
            collection.Add(structurePermissionEnd);
    }

    /// <summary>
    /// get editing group
    /// </summary>
    /// <param name="reader">Xml reader.</param>
    /// <returns>Editing group.</returns>
    private WelriTec.Documents.EditingGroup ParseEditingGroup(System.Xml.XmlReader reader)
    {
        var group = reader.GetAttribute(WelriTec.BookmarkStart.b("", 11), attributeNames[WelriTec.BookmarkStart.b("", 11)]);
        if (string.IsNullOrEmpty(group))
        {
            return WelriTec.Documents.EditingGroup.None;
        }

        if (AttributeLookup.EditingGroupIndex == null)
        {
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
            dictionary.Add(WelriTec.BookmarkStart.b("", 11), 0);
            dictionary.Add(WelriTec.BookmarkStart.b("", 11), 1);
            dictionary.Add(WelriTec.BookmarkStart.b("", 11), 2);
            dictionary.Add(WelriTec.BookmarkStart.b("", 11), 3);
            dictionary.Add(WelriTec.BookmarkStart.b("", 11), 4);
            dictionary.Add(WelriTec.BookmarkStart.b("", 11), 5);
            AttributeLookup.EditingGroupIndex = dictionary;
        }

        int index;
        if (!AttributeLookup.EditingGroupIndex.TryGetValue(group, out index))
            return WelriTec.Documents.EditingGroup.None;

        switch (index)
        {
            case 0:
                return WelriTec.Documents.EditingGroup.Administrators;
            case 1:
                return WelriTec.Documents.EditingGroup.Contributors;
            case 2:
                return WelriTec.Documents.EditingGroup.Current;
            case 3:
                return WelriTec.Documents.EditingGroup.Editors;
            case 4:
                return WelriTec.Documents.EditingGroup.Everyone;
            case 5:
                return WelriTec.Documents.EditingGroup.Owners;
            default:
                return WelriTec.Documents.EditingGroup.None;
        }
    }
}
