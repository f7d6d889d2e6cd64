internal partial class TextBoxParser : System.IDisposable {
  /// <summary>
  /// Handles a comment-end element. It parses the integer comment id from an attribute; int.Parse
  /// throws if that attribute is missing or not numeric. It then builds a CommentEnd mark and sends
  /// it to the item collection or to the pending marks, and also to the stored comment entry.
  /// </summary>
  private void ReadCommentEnd(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items) {
    int key = 10;
    int commentId = int.Parse(reader.GetAttribute(WelriTec.BookmarkStart.b("", key), namespaceUris[WelriTec.BookmarkStart.b("", key)]));
    WelriTec.Documents.CommentMark mark = new WelriTec.Documents.CommentMark(document, commentId, WelriTec.Documents.CommentMarkType.CommentEnd);
    // The mark goes into items only when that collection has an owner; a null collection and an
    // unowned one both fall through to commentMarks.
    if (items != null && items.OwnerBase != null)
      items.Add(mark);
    else
      commentMarks.Add(mark);
    // One open comment is popped per end mark, and a null or empty stack is tolerated so an
    // unmatched end does not throw.
    if (commentStack != null && commentStack.Count > 0)
      commentStack.Pop();
    // The mark is added to the stored comment entry only when the current context reports this
    // comment id.
    if (CurrentContext().HasComment(commentId))
      commentStore.GetEntry(commentId).AddMark(mark);
  }
  /// <summary>
  /// The item is recorded only while a comment is current; with no current comment this method does
  /// nothing.
  /// </summary>
  private void AddParagraphItem(WelriTec.Fields.ParagraphBase item) {
    if (CurrentComment() != null)
      CurrentComment().Items.Add(item);
  }
  /// <summary>
  /// Reads a table element and dispatches each child element by its local name. A wrong element
  /// name throws XmlException. An empty element returns before the null check, so a null table is
  /// accepted in that case.
  /// </summary>
  private void ReadTable(System.Xml.XmlReader reader, WelriTec.Table table) {
    int key = 1;
    if (reader.LocalName != WelriTec.BookmarkStart.b("", key))
      throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", key));
    if (reader.IsEmptyElement)
      return;
    if (table == null)
      throw new System.ArgumentException(WelriTec.BookmarkStart.b("", key));
    reader.Read();
    SkipWhitespace(reader);
    // Paddings are cleared before the children are read, so padding values from this element
    // replace any existing ones.
    table.TableFormat.Paddings.Clear();
    // The loop runs until the reader reaches a node with the table element's name again, which is
    // its end tag. Nodes that are not elements are skipped.
    while (reader.LocalName != WelriTec.BookmarkStart.b("", key)) {
      if (reader.NodeType != System.Xml.XmlNodeType.Element) {
        reader.Read();
        continue;
      }
      string name = reader.LocalName;
      if (name != null) {
        if (name == WelriTec.BookmarkStart.b("", key)) {
          ReadChildElements(reader, table);
        } else if (name == WelriTec.BookmarkStart.b("", key)) {
          System.Collections.ArrayList gridColumns = new System.Collections.ArrayList();
          // A new empty list is stored under attribute key 5103 before any grid columns are read.
          table.TableFormat.SetAttr(5103, gridColumns);
          if (!reader.IsEmptyElement) {
            // A leading 0 entry is added to TableGrid only when the grid element has content, and
            // this happens before its columns are read.
            table.TableGrid.Add(0f);
            ReadGridColumns(reader, table, false);
          }
        } else if (name == WelriTec.BookmarkStart.b("", key)) {
          WelriTec.TableRow row = new WelriTec.TableRow(document);
          table.Rows.Add(row);
          ApplyTableBorders(row, table);
          // The per-row counters are reset here. ReadTableRow increments cellIndex before each
          // cell, so the first cell gets index 0, and it adds each cell's GridSpan to gridColumn.
          // For example, cells spanning 2 and 1 leave gridColumn at 3.
          cellIndex = -1;
          gridColumn = 0;
          ReadTableRow(reader, row);
          // A row that ends with no cells is removed from the table. Normalize is still called on
          // that row afterwards.
          if (row.Cells.Count <= 0)
            table.Rows.Remove(row);
          row.Normalize();
        } else if (name == WelriTec.BookmarkStart.b("", key)) {
          WelriTec.Documents.StructureDocumentTagRow sdtRow = new WelriTec.Documents.StructureDocumentTagRow(table);
          ReadSdtRow(reader, sdtRow, table);
          // The content-control row is removed from table.Rows when reading left it with no cells.
          if (sdtRow.Cells.Count <= 0)
            table.Rows.Remove(sdtRow);
        } else if (name == WelriTec.BookmarkStart.b("", key)) {
          // Bookmark starts are read with no owner, while bookmark ends are given the table.
          ReadBookmarkStart(reader, null);
        } else if (name == WelriTec.BookmarkStart.b("", key)) {
          ReadBookmarkEnd(reader, table);
        }
      }
      // Moves past the child element that was just handled, or past its last node.
      reader.Read();
    }
  }
  /// <summary>
  /// Reads one row element into row, with the same name, empty-element and null checks as
  /// ReadTable. Child elements are dispatched through a name-to-index lookup, and names not found
  /// in it are ignored.
  /// </summary>
  private void ReadTableRow(System.Xml.XmlReader reader, WelriTec.TableRow row) {
    int key = 14;
    if (reader.LocalName != WelriTec.BookmarkStart.b("", key))
      throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", key));
    if (reader.IsEmptyElement)
      return;
    if (row == null)
      throw new System.ArgumentException(WelriTec.BookmarkStart.b("", key));
    reader.Read();
    SkipWhitespace(reader);
    while (reader.LocalName != WelriTec.BookmarkStart.b("", key)) {
      if (reader.NodeType == System.Xml.XmlNodeType.Element) {
        string name = reader.LocalName;
        int index;
        if (name != null) {
          // The lookup is built once, on first use, and cached in LookupTables.TableRowElements;
          // later calls reuse it.
          if (LookupTables.TableRowElements == null) {
            System.Collections.Generic.Dictionary<string, int> elements = new System.Collections.Generic.Dictionary<string, int>(6);
            elements.Add(WelriTec.BookmarkStart.b("", key), 0);
            elements.Add(WelriTec.BookmarkStart.b("", key), 1);
            elements.Add(WelriTec.BookmarkStart.b("", key), 2);
            elements.Add(WelriTec.BookmarkStart.b("", key), 3);
            elements.Add(WelriTec.BookmarkStart.b("", key), 4);
            elements.Add(WelriTec.BookmarkStart.b("", key), 5);
            LookupTables.TableRowElements = elements;
          }
          if (LookupTables.TableRowElements.TryGetValue(name, out index)) {
            switch (index) {
              case 0:
                ReadRowFormat(reader, row);
                break;
              case 1:
                // HasTblPrEx is set before the exception properties are read into the row.
                row.HasTblPrEx = true;
                ReadChildElements(reader, row);
                break;
              case 2:
                WelriTec.Documents.StructureDocumentTagCell sdtCell = new WelriTec.Documents.StructureDocumentTagCell(row);
                ReadSdtCellContent(reader, sdtCell, row);
                break;
              case 3:
                // The cell is appended first, then cellIndex advances and its content is read.
                // gridColumn advances by the cell's GridSpan only after reading, so GridSpan
                // reflects what the content set.
                WelriTec.TableCell cell = row.AddCell(false);
                cellIndex++;
                ReadCellContent(reader, cell);
                gridColumn += cell.GridSpan;
                break;
              case 4:
                ReadBookmarkStart(reader, null);
                break;
              case 5:
                ReadBookmarkEnd(reader, row);
                break;
            }
          }
        }
      }
      reader.Read();
      // Whitespace is skipped after every advance, so the loop condition tests the next
      // significant node.
      SkipWhitespace(reader);
    }
    // RowFinalizer.Complete runs only for ordinary rows. Rows read as content-control rows are not
    // passed to it here.
    if (!(row is WelriTec.Documents.StructureDocumentTagRow))
      RowFinalizer.Complete(row);
  }
  /// <summary>
  /// Reads a content-control wrapper around cells. It moves to the first element node and records
  /// that element's name as the end marker. It then handles properties, inner cell content and the
  /// break character format until it reaches a node with that name again.
  /// </summary>
  private void ReadSdtCellContent(System.Xml.XmlReader reader, WelriTec.Documents.StructureDocumentTagCell sdtCell, WelriTec.TableRow row) {
    int key = 13;
    while (reader.NodeType != System.Xml.XmlNodeType.Element)
      reader.Read();
    if (reader.IsEmptyElement)
      return;
    string endName = reader.LocalName;
    reader.Read();
    SkipWhitespace(reader);
    while (reader.LocalName != endName) {
      if (reader.NodeType != System.Xml.XmlNodeType.Element) {
        reader.Read();
        continue;
      }
      string name = reader.LocalName;
      if (name != null) {
        if (name == WelriTec.BookmarkStart.b("", key))
          ReadSdtProperties(reader, sdtCell.SDTProperties);
        else if (name == WelriTec.BookmarkStart.b("", key))
          ReadSdtCell(reader, sdtCell, row);
        else if (name == WelriTec.BookmarkStart.b("", key))
          ReadCharacterFormat(reader, sdtCell.BreakCharacterFormat);
      }
      reader.Read();
    }
  }
  /// <summary>
  /// Reads the content part of a cell wrapper. A cell element advances cellIndex and is read
  /// straight into sdtCell. A nested wrapper gets a new StructureDocumentTagCell on the same row
  /// and recurses through ReadSdtCellContent.
  /// </summary>
  private void ReadSdtCell(System.Xml.XmlReader reader, WelriTec.Documents.StructureDocumentTagCell sdtCell, WelriTec.TableRow row) {
    int key = 9;
    if (reader == null)
      throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", key));
    while (reader.NodeType != System.Xml.XmlNodeType.Element)
      reader.Read();
    string endName = reader.LocalName;
    if (reader.IsEmptyElement)
      return;
    reader.Read();
    SkipWhitespace(reader);
    while (reader.LocalName != endName) {
      if (reader.NodeType != System.Xml.XmlNodeType.Element) {
        reader.Read();
        continue;
      }
      string name = reader.LocalName;
      if (name != null) {
        if (name == WelriTec.BookmarkStart.b("", key)) {
          cellIndex++;
          ReadCellContent(reader, sdtCell);
        } else if (name == WelriTec.BookmarkStart.b("", key)) {
          WelriTec.Documents.StructureDocumentTagCell nestedCell = new WelriTec.Documents.StructureDocumentTagCell(row);
          ReadSdtCellContent(reader, nestedCell, row);
        }
      }
      reader.Read();
    }
  }
  /// <summary>
  /// Reads a content-control wrapper around rows, at the row level in the same way as
  /// ReadSdtCellContent. isFirstRow starts true and is passed by reference, so ReadNestedSdtRow can
  /// clear it once a row has been read.
  /// </summary>
  private void ReadSdtRow(System.Xml.XmlReader reader, WelriTec.Documents.StructureDocumentTagRow sdtRow, WelriTec.Table table) {
    int key = 19;
    while (reader.NodeType != System.Xml.XmlNodeType.Element)
      reader.Read();
    if (reader.IsEmptyElement)
      return;
    string endName = reader.LocalName;
    reader.Read();
    SkipWhitespace(reader);
    bool isFirstRow = true;
    while (reader.LocalName != endName) {
      if (reader.NodeType != System.Xml.XmlNodeType.Element) {
        reader.Read();
        continue;
      }
      string name = reader.LocalName;
      if (name != null) {
        if (name == WelriTec.BookmarkStart.b("", key))
          ReadSdtProperties(reader, sdtRow.SDTProperties);
        else if (name == WelriTec.BookmarkStart.b("", key))
          ReadNestedSdtRow(reader, sdtRow, table, ref isFirstRow);
        else if (name == WelriTec.BookmarkStart.b("", key))
          ReadCharacterFormat(reader, sdtRow.BreakCharacterFormat);
      }
      reader.Read();
    }
  }
  /// <summary>
  /// Reads the content part of a row wrapper. Each row element is read into the same sdtRow, with
  /// table borders applied and the cell counters reset first, as for plain rows. A nested wrapper
  /// creates a StructureDocumentTagRow built from sdtRow and recurses through ReadSdtRow.
  /// </summary>
  private void ReadNestedSdtRow(System.Xml.XmlReader reader, WelriTec.Documents.StructureDocumentTagRow sdtRow, WelriTec.Table table, ref bool isFirstRow) {
    int key = 5;
    if (reader == null)
      throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", key));
    while (reader.NodeType != System.Xml.XmlNodeType.Element)
      reader.Read();
    string endName = reader.LocalName;
    if (reader.IsEmptyElement)
      return;
    reader.Read();
    SkipWhitespace(reader);
    while (reader.LocalName != endName) {
      if (reader.NodeType != System.Xml.XmlNodeType.Element) {
        reader.Read();
        continue;
      }
      string name = reader.LocalName;
      if (name != null) {
        if (name == WelriTec.BookmarkStart.b("", key)) {
          ApplyTableBorders(sdtRow, table);
          cellIndex = -1;
          gridColumn = 0;
          ReadTableRow(reader, sdtRow);
          // The flag is cleared after the first row is read, and the caller sees the change
          // because it is a ref parameter.
          isFirstRow = false;
        } else if (name == WelriTec.BookmarkStart.b("", key)) {
          WelriTec.Documents.StructureDocumentTagRow nestedRow = new WelriTec.Documents.StructureDocumentTagRow(sdtRow);
          ReadSdtRow(reader, nestedRow, table);
        }
      }
      reader.Read();
    }
  }
}
