internal partial class WordXmlReader : System.IDisposable {
    /// <summary>
    /// Parses the integer id from an attribute looked up through the attributeNames map, so a
    /// missing or non-numeric value makes int.Parse throw before any mark is created. The end mark
    /// goes into the paragraph collection only when that collection has an owner; otherwise it is
    /// held in the commentMarks field. The comment stack is popped only when it is non-empty, so an
    /// end mark with no open comment does not touch the stack.
    /// </summary>
    private void ReadCommentEnd(System.Xml.XmlReader A_0, WelriTec.Collections.ParagraphItemCollection A_1) {
        int num = int.Parse(A_0.GetAttribute(WelriTec.BookmarkStart.b("", 17), attributeNames[WelriTec.BookmarkStart.b("", 17)]));
        WelriTec.Documents.CommentMark commentMark = new WelriTec.Documents.CommentMark(document, num, WelriTec.Documents.CommentMarkType.CommentEnd);
        if (A_1 != null && A_1.OwnerBase != null) {
            A_1.Add(commentMark);
        } else {
            commentMarks.Add(commentMark);
        }
        if (commentStack != null && commentStack.Count > 0) {
            commentStack.Pop();
        }
        // The same mark is also handed to the entry commentStore returns for this id, but only
        // when the check on the list writer succeeds for that id.
        if (GetListWriter().ᜁ(num)) {
            commentStore.ᜀ(num).ᜁ(commentMark);
        }
    }
    /// <summary>
    /// Adds the item to the innermost open comment; when no comment is open the item is not stored
    /// anywhere.
    /// </summary>
    private void AppendParagraph(WelriTec.Fields.ParagraphBase A_0) {
        if (CurrentComment() != null) {
            CurrentComment().Items.Add(A_0);
        }
    }
    /// <summary>
    /// Expects the reader on the table's start element and throws XmlException otherwise. An empty
    /// element returns before the null check, so a null table is accepted in that case. Children
    /// are read until the reader reaches a node whose local name matches the table's own name,
    /// which is the closing tag.
    /// </summary>
    private void ReadTable(System.Xml.XmlReader A_0, WelriTec.Table A_1) {
        if (A_0.LocalName != WelriTec.BookmarkStart.b("", 16)) {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 16));
        }
        if (A_0.IsEmptyElement) {
            return;
        }
        if (A_1 == null) {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 16));
        }
        A_0.Read();
        SkipWhitespaceNodes(A_0);
        // Runs once on the table's paddings before any child element is read.
        A_1.TableFormat.Paddings.ᜃ();
        while (A_0.LocalName != WelriTec.BookmarkStart.b("", 16)) {
            // Text, whitespace and other non-element nodes are stepped over without being
            // dispatched.
            if (A_0.NodeType != System.Xml.XmlNodeType.Element) {
                A_0.Read();
                continue;
            }
            string localName = A_0.LocalName;
            if (localName == WelriTec.BookmarkStart.b("", 16)) {
                ReadTableElement(A_0, A_1);
            } else if (localName == WelriTec.BookmarkStart.b("", 16)) {
                // An empty list is stored under key 5103 even when the grid element is empty; only
                // a non-empty grid gets a leading 0f in TableGrid before its columns are read.
                System.Collections.ArrayList grid = new System.Collections.ArrayList();
                A_1.TableFormat.SetAttr(5103, grid);
                if (!A_0.IsEmptyElement) {
                    A_1.TableGrid.Add(0f);
                    ReadTableGrid(A_0, A_1, false);
                }
            } else if (localName == WelriTec.BookmarkStart.b("", 16)) {
                // The row is attached to the table before borders are applied and before its
                // content is read. cellCount starts at -1 so that the first cell's increment makes
                // it 0, and gridColumn restarts at the row's first column.
                WelriTec.TableRow row = new WelriTec.TableRow(document);
                A_1.Rows.Add(row);
                ApplyTableBorders(row, A_1);
                cellCount = -1;
                gridColumn = 0;
                ReadTableRow(A_0, row);
                // A row that produced no cells is taken out of the table again, though ᜇ is still
                // called on it afterwards.
                if (row.Cells.Count <= 0) {
                    A_1.Rows.Remove(row);
                }
                row.ᜇ();
            } else if (localName == WelriTec.BookmarkStart.b("", 16)) {
                // A content-control row is built against the table and filled by ReadSdtRow; if it
                // ends with no cells, it is removed from the table's rows.
                WelriTec.Documents.StructureDocumentTagRow structureDocumentTagRow = new WelriTec.Documents.StructureDocumentTagRow(A_1);
                ReadSdtRow(A_0, structureDocumentTagRow, A_1);
                if (structureDocumentTagRow.Cells.Count <= 0) {
                    A_1.Rows.Remove(structureDocumentTagRow);
                }
            } else if (localName == WelriTec.BookmarkStart.b("", 16)) {
                ReadBookmarkStart(A_0, null);
            } else if (localName == WelriTec.BookmarkStart.b("", 16)) {
                ReadBookmarkContainer(A_0, A_1);
            }
            // Each dispatched child leaves the reader on its last node, so this Read moves on to
            // the next sibling.
            A_0.Read();
        }
    }
    /// <summary>
    /// Follows the same shape as ReadTable, but it also skips whitespace after every Read so that
    /// the name check at the loop head sees the next real node.
    /// </summary>
    private void ReadTableRow(System.Xml.XmlReader A_0, WelriTec.TableRow A_1) {
        if (A_0.LocalName != WelriTec.BookmarkStart.b("", 19)) {
            throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 19));
        }
        if (A_0.IsEmptyElement) {
            return;
        }
        if (A_1 == null) {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 19));
        }
        A_0.Read();
        SkipWhitespaceNodes(A_0);
        while (A_0.LocalName != WelriTec.BookmarkStart.b("", 19)) {
            if (A_0.NodeType != System.Xml.XmlNodeType.Element) {
                A_0.Read();
                SkipWhitespaceNodes(A_0);
                continue;
            }
            string localName = A_0.LocalName;
            if (localName == WelriTec.BookmarkStart.b("", 19)) {
                ReadRowFormat(A_0, A_1);
            } else if (localName == WelriTec.BookmarkStart.b("", 19)) {
                // The flag is set before the properties are read, so the row records that it
                // carries its own table-level properties.
                A_1.HasTblPrEx = true;
                ReadTableElement(A_0, A_1);
            } else if (localName == WelriTec.BookmarkStart.b("", 19)) {
                WelriTec.Documents.StructureDocumentTagCell cell = new WelriTec.Documents.StructureDocumentTagCell(A_1);
                ReadSdtCell(A_0, cell, A_1);
            } else if (localName == WelriTec.BookmarkStart.b("", 19)) {
                // Each plain cell advances gridColumn by its span: cells spanning 2 and then 1
                // move it from 0 to 2 and then to 3.
                WelriTec.TableCell cell = A_1.AddCell(false);
                cellCount++;
                ReadCellContent(A_0, cell);
                gridColumn += cell.GridSpan;
            } else if (localName == WelriTec.BookmarkStart.b("", 19)) {
                ReadBookmarkStart(A_0, null);
            } else if (localName == WelriTec.BookmarkStart.b("", 19)) {
                ReadBookmarkContainer(A_0, A_1);
            }
            A_0.Read();
            SkipWhitespaceNodes(A_0);
        }
        // The final step on spr᷌ is applied only to plain rows; rows that are content controls
        // skip it.
        if (!(A_1 is WelriTec.Documents.StructureDocumentTagRow)) {
            spr᷌.ᜀ(A_1);
        }
    }
    /// <summary>
    /// Steps forward to the first element and records its local name, so the loop ends at the end
    /// tag with that name. Properties, the body and the break character format each go to their own
    /// reader.
    /// </summary>
    private void ReadSdtCell(System.Xml.XmlReader A_0, WelriTec.Documents.StructureDocumentTagCell A_1, WelriTec.TableRow A_2) {
        while (A_0.NodeType != System.Xml.XmlNodeType.Element) {
            A_0.Read();
        }
        if (A_0.IsEmptyElement) {
            return;
        }
        string tagName = A_0.LocalName;
        A_0.Read();
        SkipWhitespaceNodes(A_0);
        while (A_0.LocalName != tagName) {
            if (A_0.NodeType != System.Xml.XmlNodeType.Element) {
                A_0.Read();
                continue;
            }
            string localName = A_0.LocalName;
            if (localName == WelriTec.BookmarkStart.b("", 13)) {
                ReadSdtProperties(A_0, A_1.SDTProperties);
            } else if (localName == WelriTec.BookmarkStart.b("", 13)) {
                ReadSdtCellBody(A_0, A_1, A_2);
            } else if (localName == WelriTec.BookmarkStart.b("", 13)) {
                ReadCharacterFormat2(A_0, A_1.BreakCharacterFormat);
            }
            A_0.Read();
        }
    }
    /// <summary>
    /// The body's cell content is read straight into the content-control cell A_1, and each cell
    /// counts toward cellCount.
    /// </summary>
    private void ReadSdtCellBody(System.Xml.XmlReader A_0, WelriTec.Documents.StructureDocumentTagCell A_1, WelriTec.TableRow A_2) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 0));
        }
        while (A_0.NodeType != System.Xml.XmlNodeType.Element) {
            A_0.Read();
        }
        string tagName = A_0.LocalName;
        if (A_0.IsEmptyElement) {
            return;
        }
        A_0.Read();
        SkipWhitespaceNodes(A_0);
        while (A_0.LocalName != tagName) {
            if (A_0.NodeType != System.Xml.XmlNodeType.Element) {
                A_0.Read();
                continue;
            }
            string localName = A_0.LocalName;
            if (localName == WelriTec.BookmarkStart.b("", 0)) {
                cellCount++;
                ReadCellContent(A_0, A_1);
            } else if (localName == WelriTec.BookmarkStart.b("", 0)) {
                // A nested content-control cell is created on the same row and read recursively,
                // so nesting can go to any depth.
                WelriTec.Documents.StructureDocumentTagCell cell = new WelriTec.Documents.StructureDocumentTagCell(A_2);
                ReadSdtCell(A_0, cell, A_2);
            }
            A_0.Read();
        }
    }
    /// <summary>
    /// The isFirstRow flag is local to this call and is passed by reference to each body that this
    /// element contains.
    /// </summary>
    private void ReadSdtRow(System.Xml.XmlReader A_0, WelriTec.Documents.StructureDocumentTagRow A_1, WelriTec.Table A_2) {
        while (A_0.NodeType != System.Xml.XmlNodeType.Element) {
            A_0.Read();
        }
        if (A_0.IsEmptyElement) {
            return;
        }
        string tagName = A_0.LocalName;
        A_0.Read();
        SkipWhitespaceNodes(A_0);
        bool isFirstRow = true;
        while (A_0.LocalName != tagName) {
            if (A_0.NodeType != System.Xml.XmlNodeType.Element) {
                A_0.Read();
                continue;
            }
            string localName = A_0.LocalName;
            if (localName == WelriTec.BookmarkStart.b("", 17)) {
                ReadSdtProperties(A_0, A_1.SDTProperties);
            } else if (localName == WelriTec.BookmarkStart.b("", 17)) {
                ReadSdtRowBody(A_0, A_1, A_2, ref isFirstRow);
            } else if (localName == WelriTec.BookmarkStart.b("", 17)) {
                ReadCharacterFormat2(A_0, A_1.BreakCharacterFormat);
            }
            A_0.Read();
        }
    }
    /// <summary>
    /// Each row found in the body is read into the content-control row A_1 itself. Its borders are
    /// applied from the table and the cell counters are reset first, exactly as ReadTable does for
    /// plain rows.
    /// </summary>
    private void ReadSdtRowBody(System.Xml.XmlReader A_0, WelriTec.Documents.StructureDocumentTagRow A_1, WelriTec.Table A_2, ref bool A_3) {
        if (A_0 == null) {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 16));
        }
        while (A_0.NodeType != System.Xml.XmlNodeType.Element) {
            A_0.Read();
        }
        string tagName = A_0.LocalName;
        if (A_0.IsEmptyElement) {
            return;
        }
        A_0.Read();
        SkipWhitespaceNodes(A_0);
        while (A_0.LocalName != tagName) {
            if (A_0.NodeType != System.Xml.XmlNodeType.Element) {
                A_0.Read();
                continue;
            }
            string localName = A_0.LocalName;
            if (localName == WelriTec.BookmarkStart.b("", 16)) {
                ApplyTableBorders(A_1, A_2);
                cellCount = -1;
                gridColumn = 0;
                ReadTableRow(A_0, A_1);
                // The caller's flag is cleared once the first row has been read, so later rows in
                // the same content control see it as false.
                if (A_3) {
                    A_3 = false;
                }
            } else if (localName == WelriTec.BookmarkStart.b("", 16)) {
                // A nested content-control row takes A_1 as its parent and is read recursively
                // against the same table.
                WelriTec.Documents.StructureDocumentTagRow row = new WelriTec.Documents.StructureDocumentTagRow(A_1);
                ReadSdtRow(A_0, row, A_2);
            }
            A_0.Read();
        }
    }
}
