internal partial class DocxReader : System.IDisposable {

    /// <summary>
    /// Process BookmarkEnd node outside a paragraph.
    /// </summary>
    /// <param name="reader">Xml reader.</param>
    /// <param name="item">DocumentObject item.</param>
    private void ReadBookmarkContainer(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject item)
    {
        string strBookmarkId = reader.GetAttribute(WelriTec.BookmarkStart.b("", 1), attributeNames[WelriTec.BookmarkStart.b("", 1)]);

        // An end with no recorded start is dropped here, so only ends whose start has already been
        // read are placed or queued.
        if (!GetBookmarkStarts().ContainsKey(strBookmarkId))
            return;

        // The target paragraph depends on the kind of item the end follows. When no branch finds
        // one, the id is queued in pendingNames instead.
        WelriTec.Documents.Paragraph paragraph = null;
        if (item is WelriTec.Documents.Paragraph)
        {
            paragraph = item as WelriTec.Documents.Paragraph;
        }
        else if (item == null && document.LastSection.Body.LastChild is WelriTec.Documents.StructureDocumentTag)
        {
            // With no current item and a content control closing the body, the end goes into that
            // control's last child, provided that child is a paragraph.
            paragraph = document.LastSection.Body.LastChild.LastChild as WelriTec.Documents.Paragraph;
        }
        else if (item == null)
        {
            // With no current item and no trailing content control, the end attaches to the
            // document's last paragraph.
            paragraph = document.LastParagraph;
        }
        else if (!bookmarks.ContainsKey(strBookmarkId))
        {
            // Table, row and cell items are handled only while the id is not yet in bookmarks. A
            // known id, a table with no owner body, or any other item type leaves paragraph null,
            // so the id goes to pendingNames.
            if (item is WelriTec.Table && (item as WelriTec.Table).OwnerTextBody != null)
            {
                WelriTec.TableRow tableRow = (item as WelriTec.Table).LastRow;

                // A table with no rows has no cell paragraph, so a new paragraph is created
                // through the table's owner body to hold the end.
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

        // pendingNames collects the ids whose end could not be placed in any paragraph at this
        // point.
        if (paragraph != null)
            AddBookmarkEnd(strBookmarkId, paragraph.Items);
        else
            pendingNames.Add(strBookmarkId);
    }

    /// <summary>
    /// Gets the last paragraph of a table cell.
    /// </summary>
    /// <param name="cell">Table cell.</param>
    /// <returns>Last paragraph of the cell.</returns>
    private WelriTec.Documents.Paragraph GetLastCellParagraph(WelriTec.TableCell cell)
    {
        // Only the cell's last item is examined. A paragraph is returned directly, and a content
        // control yields its last child if that child is a paragraph. Null or empty Items, or any
        // other kind of last item, returns null, and earlier paragraphs are never searched.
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
        // Only the row's last cell is searched. A row with no cells, or whose last cell does not
        // end in a paragraph, yields null.
        if (row.Cells.Count > 0)
            paragraph = GetLastCellParagraph(row.Cells[row.Cells.Count - 1]);

        return paragraph;
    }

    /// <summary>
    /// Processes permission end of XML in Paragrpah.
    /// </summary>
    /// <param name="reader">Xml reader.</param>
    /// <param name="item">DocumentObject item.</param>
    private void ReadPermissionEnd(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject item)
    {
        // The permission end keeps the raw id attribute, which also serves as its key in
        // permissionEnds when no paragraph can take it.
        var id = reader.GetAttribute(WelriTec.BookmarkStart.b("", 17), attributeNames[WelriTec.BookmarkStart.b("", 17)]);
        var structurePermissionEnd = new WelriTec.PermissionEnd((WelriTec.Interface.IDocument)document, id);
        structurePermissionEnd.DisplacedByCustomXml = ReadDisplacedByCustomXml(reader);
        WelriTec.Documents.Paragraph paragraph;

        // For a content control, the paragraph used is the last child of the last object among the
        // control owner's children. That object is not necessarily the control itself.
        if (item == null)
            paragraph = document.LastParagraph;
        else if (item is WelriTec.Documents.Paragraph)
            paragraph = item as WelriTec.Documents.Paragraph;
        else if (item is WelriTec.Documents.StructureDocumentTag)
            paragraph = item.Owner.ChildObjects.LastItem.LastChild as WelriTec.Documents.Paragraph;
        else
            paragraph = null;

        // An end that finds no paragraph is stored by id in permissionEnds rather than discarded.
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

        // A null collection means there is no paragraph to add to, so the end is stored by id in
        // permissionEnds, as ReadPermissionEnd does.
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
        // A missing or empty group attribute means the range has no editing group.
        if (string.IsNullOrEmpty(group))
        {
            return WelriTec.Documents.EditingGroup.None;
        }

        // The name-to-index table is built only on first use and cached on
        // AttributeLookup.EditingGroupIndex, so later calls reuse it instead of rebuilding it.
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
        // A group value that is not in the table falls back to None rather than failing.
        if (!AttributeLookup.EditingGroupIndex.TryGetValue(group, out index))
            return WelriTec.Documents.EditingGroup.None;

        // Indices 0 to 5 map to the six named groups in the order their names were added. For
        // example, index 4 gives Everyone. The default branch is reached only by an index outside
        // that range.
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
