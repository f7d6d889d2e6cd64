/*
 * Builds the document model's tables from WordprocessingML by walking an XmlReader and dispatching
 * on each child element's local name, whose expected values come from BookmarkStart.b. ReadTable
 * creates rows and passes them to ReadRow. ReadRow reads row properties, cells and cell-level
 * content controls. Content-control rows go through ReadRowContent and ReadRowSdtContent, and
 * content-control cells go through ReadCellSdt and ReadCellContent; both pairs recurse for nested
 * controls. Each loop stops when the reader reaches a node with the same local name as the element
 * it started on, which is that element's closing tag. The fields cellIndex and rowIndex are shared
 * across these methods and are reset at the start of every row.
 */
using System;
using System.Collections;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Closes a comment range. It adds a CommentMark to the given collection, or to the pending
    /// commentMarks list when the collection has no owner. It then pops one open comment and
    /// attaches the mark to the range with the same id.
    /// </summary>
    private void ReadCommentEnd(XmlReader A_0, ParagraphItemCollection A_1)
    {
        // The attribute is looked up by a name and a namespace taken from attributeNames.
        // int.Parse throws if the attribute is missing or is not an integer.
        int num = int.Parse(A_0.GetAttribute(BookmarkStart.b("", 1), this.attributeNames[BookmarkStart.b("", 1)]));
        CommentMark item = new CommentMark(this.document, num, CommentMarkType.CommentEnd);
        if (A_1 != null && A_1.OwnerBase != null)
        {
            A_1.Add(item);
        }
        else
        {
            this.commentMarks.Add(item);
        }
        // The count check keeps Pop from running when no comment is open.
        if (this.openComments != null && this.openComments.Count > 0)
        {
            this.openComments.Pop();
        }
        // Ids with no registered range still get the mark added, but nothing else is linked.
        if (this.CommentRangeIndex.Contains(num))
        {
            this.commentRangeIndex.Get(num).SetEnd(item);
        }
    }

    /// <summary>
    /// Does nothing when no comment is being read; otherwise the item joins that comment's items.
    /// </summary>
    private void AddParagraph2(ParagraphBase A_0)
    {
        if (this.CurrentComment != null)
        {
            this.CurrentComment.Items.Add(A_0);
        }
    }

    /// <summary>
    /// Fills A_1 from the table element under the reader. The reader must be positioned on that
    /// element or an XmlException is thrown.
    /// </summary>
    private void ReadTable(XmlReader A_0, Table A_1)
    {
        bool flag = false;
        if (A_0.LocalName != BookmarkStart.b("", 18))
        {
            throw new XmlException(BookmarkStart.b("", 18));
        }
        // An empty element returns before the null check on A_1, so a null table only throws when
        // the element has children.
        if (A_0.IsEmptyElement)
        {
            return;
        }
        if (A_1 == null)
        {
            throw new ArgumentException(BookmarkStart.b("", 18));
        }
        flag = false;
        A_0.Read();
        this.SkipWhitespace(A_0);
        // Paddings are cleared so that only padding read from this element's children ends up in
        // the table.
        A_1.TableFormat.Paddings.ClearFormatting();
        while (A_0.LocalName != BookmarkStart.b("", 18))
        {
            flag = false;
            // Text, whitespace and child end tags are read past without dispatch.
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }
            string localName = A_0.LocalName;
            if (localName != null)
            {
                if (localName == BookmarkStart.b("", 18))
                {
                    this.ReadTableElement(A_0, A_1);
                }
                else if (localName == BookmarkStart.b("", 18))
                {
                    // The column list is stored as attribute 5103 even for an empty grid. A
                    // non-empty grid first gets a leading 0 entry in TableGrid before
                    // ReadTableGrid adds the rest.
                    ArrayList gridColumns = new ArrayList();
                    A_1.TableFormat.SetAttr(5103, gridColumns);
                    if (!A_0.IsEmptyElement)
                    {
                        A_1.TableGrid.Add(0f);
                        this.ReadTableGrid(A_0, A_1, false);
                    }
                }
                else if (localName == BookmarkStart.b("", 18))
                {
                    // The row is added to the table before its cells are read and takes the
                    // table's formatting as its starting point. cellIndex starts at -1 so the
                    // first cell increments it to 0. rowIndex counts grid columns: cells spanning
                    // 2 and 1 leave it at 3.
                    TableRow row = new TableRow(this.document);
                    A_1.Rows.Add(row);
                    this.CopyTableFormatToRow(row, A_1);
                    this.cellIndex = -1;
                    this.rowIndex = 0;
                    this.ReadRow(A_0, row);
                    // A row that produced no cells is taken out of the table, though CompleteRow
                    // still runs on it.
                    if (row.Cells.Count <= 0)
                    {
                        A_1.Rows.Remove(row);
                    }
                    row.CompleteRow();
                }
                else if (localName == BookmarkStart.b("", 18))
                {
                    // The content-control row is built against the table and removed from A_1.Rows
                    // if it ends with no cells.
                    StructureDocumentTagRow sdtRow = new StructureDocumentTagRow(A_1);
                    this.ReadRowContent(A_0, sdtRow, A_1);
                    if (sdtRow.Cells.Count <= 0)
                    {
                        A_1.Rows.Remove(sdtRow);
                    }
                }
                else if (localName == BookmarkStart.b("", 18))
                {
                    // Bookmark starts at table level are read with no target collection.
                    this.ReadBookmarkStart(A_0, null);
                }
                else if (localName == BookmarkStart.b("", 18))
                {
                    this.ReadDocumentObject(A_0, A_1);
                }
            }
            if (!flag)
            {
                A_0.Read();
            }
        }
    }

    /// <summary>
    /// Reads one row element into A_1 with the same checks and loop shape as ReadTable. Plain rows
    /// get grid defaults at the end.
    /// </summary>
    private void ReadRow(XmlReader A_0, TableRow A_1)
    {
        bool flag = false;
        if (A_0.LocalName != BookmarkStart.b("", 8))
        {
            throw new XmlException(BookmarkStart.b("", 8));
        }
        if (A_0.IsEmptyElement)
        {
            return;
        }
        if (A_1 == null)
        {
            throw new ArgumentException(BookmarkStart.b("", 8));
        }
        flag = false;
        A_0.Read();
        this.SkipWhitespace(A_0);
        while (A_0.LocalName != BookmarkStart.b("", 8))
        {
            flag = false;
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
            }
            else
            {
                string localName = A_0.LocalName;
                if (localName != null)
                {
                    if (localName == BookmarkStart.b("", 8))
                    {
                        this.ReadRowProperties(A_0, A_1);
                    }
                    else if (localName == BookmarkStart.b("", 8))
                    {
                        // The flag is set before the exception properties are read, marking that
                        // this row carries its own table-level overrides.
                        A_1.HasTblPrEx = true;
                        this.ReadTableElement(A_0, A_1);
                    }
                    else if (localName == BookmarkStart.b("", 8))
                    {
                        StructureDocumentTagCell sdtCell = new StructureDocumentTagCell(A_1);
                        this.ReadCellSdt(A_0, sdtCell, A_1);
                    }
                    else if (localName == BookmarkStart.b("", 8))
                    {
                        // The cell is created by the row before reading. rowIndex grows by the
                        // cell's GridSpan, not by one, so it tracks the grid column where the next
                        // cell starts.
                        TableCell cell = A_1.AddCell(false);
                        this.cellIndex++;
                        this.ReadCell(A_0, cell);
                        this.rowIndex += cell.GridSpan;
                    }
                    else if (localName == BookmarkStart.b("", 8))
                    {
                        this.ReadBookmarkStart(A_0, null);
                    }
                    else if (localName == BookmarkStart.b("", 8))
                    {
                        this.ReadDocumentObject(A_0, A_1);
                    }
                }
                if (!flag)
                {
                    A_0.Read();
                }
            }
            // Skipping whitespace after every step lets the loop condition see the next meaningful
            // node.
            this.SkipWhitespace(A_0);
        }
        // Content-control rows are left without the defaults that plain rows receive here.
        if (!(A_1 is StructureDocumentTagRow))
        {
            TableGridWriter.ApplyRowDefaults(A_1);
        }
    }

    /// <summary>
    /// Reads a cell-level content control. It moves to the first element, keeps its local name as
    /// the end marker, and routes properties, content and break formatting into A_1.
    /// </summary>
    private void ReadCellSdt(XmlReader A_0, StructureDocumentTagCell A_1, TableRow A_2)
    {
        bool flag = false;
        while (A_0.NodeType != XmlNodeType.Element)
        {
            A_0.Read();
        }
        if (A_0.IsEmptyElement)
        {
            return;
        }
        flag = false;
        string endName = A_0.LocalName;
        A_0.Read();
        this.SkipWhitespace(A_0);
        while (A_0.LocalName != endName)
        {
            flag = false;
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }
            string localName = A_0.LocalName;
            if (localName != null)
            {
                if (localName == BookmarkStart.b("", 18))
                {
                    this.ParseSdtProperties(A_0, A_1.SDTProperties);
                }
                else if (localName == BookmarkStart.b("", 18))
                {
                    this.ReadCellContent(A_0, A_1, A_2);
                }
                else if (localName == BookmarkStart.b("", 18))
                {
                    this.ReadCharacterFormat(A_0, A_1.BreakCharacterFormat);
                }
            }
            if (!flag)
            {
                A_0.Read();
            }
        }
    }

    /// <summary>
    /// Reads the body of a cell content control. Cells are read straight into the content-control
    /// cell A_1; unlike ReadRow, rowIndex is not advanced by grid span here.
    /// </summary>
    private void ReadCellContent(XmlReader A_0, StructureDocumentTagCell A_1, TableRow A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 8));
        }
        while (A_0.NodeType != XmlNodeType.Element)
        {
            A_0.Read();
        }
        // The end name is captured before the empty check, so an empty element returns with the
        // reader still on it.
        string endName = A_0.LocalName;
        if (A_0.IsEmptyElement)
        {
            return;
        }
        bool flag = false;
        A_0.Read();
        this.SkipWhitespace(A_0);
        while (A_0.LocalName != endName)
        {
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }
            string localName = A_0.LocalName;
            if (localName != null)
            {
                if (localName == BookmarkStart.b("", 8))
                {
                    this.cellIndex++;
                    this.ReadCell(A_0, A_1);
                }
                else if (localName == BookmarkStart.b("", 8))
                {
                    // Nested cell controls get a fresh StructureDocumentTagCell tied to the same
                    // row and are read recursively.
                    StructureDocumentTagCell sdtCell = new StructureDocumentTagCell(A_2);
                    this.ReadCellSdt(A_0, sdtCell, A_2);
                }
            }
            if (!flag)
            {
                A_0.Read();
            }
        }
    }

    /// <summary>
    /// Reads a row-level content control into A_1. firstRow starts true and is handed by reference
    /// to ReadRowSdtContent, which clears it after the first row it reads.
    /// </summary>
    private void ReadRowContent(XmlReader A_0, StructureDocumentTagRow A_1, Table A_2)
    {
        bool flag = false;
        bool firstRow = false;
        while (A_0.NodeType != XmlNodeType.Element)
        {
            A_0.Read();
        }
        if (A_0.IsEmptyElement)
        {
            return;
        }
        flag = false;
        string endName = A_0.LocalName;
        A_0.Read();
        this.SkipWhitespace(A_0);
        firstRow = true;
        while (A_0.LocalName != endName)
        {
            flag = false;
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }
            string localName = A_0.LocalName;
            if (localName != null)
            {
                if (localName == BookmarkStart.b("", 7))
                {
                    this.ParseSdtProperties(A_0, A_1.SDTProperties);
                }
                else if (localName == BookmarkStart.b("", 7))
                {
                    this.ReadRowSdtContent(A_0, A_1, A_2, ref firstRow);
                }
                else if (localName == BookmarkStart.b("", 7))
                {
                    this.ReadCharacterFormat(A_0, A_1.BreakCharacterFormat);
                }
            }
            if (!flag)
            {
                A_0.Read();
            }
        }
    }

    /// <summary>
    /// Reads the body of a row content control. Every row element found is read into the same A_1
    /// after its format is copied from A_2. Nested row controls are read recursively through
    /// ReadRowContent.
    /// </summary>
    private void ReadRowSdtContent(XmlReader A_0, StructureDocumentTagRow A_1, Table A_2, ref bool A_3)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 11));
        }
        while (A_0.NodeType != XmlNodeType.Element)
        {
            A_0.Read();
        }
        string endName = A_0.LocalName;
        if (A_0.IsEmptyElement)
        {
            return;
        }
        bool flag = false;
        A_0.Read();
        this.SkipWhitespace(A_0);
        while (A_0.LocalName != endName)
        {
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                continue;
            }
            string localName = A_0.LocalName;
            if (localName != null)
            {
                if (localName == BookmarkStart.b("", 11))
                {
                    this.CopyTableFormatToRow(A_1, A_2);
                    // Indexes are reset per row element exactly as ReadTable does before calling
                    // ReadRow.
                    this.cellIndex = -1;
                    this.rowIndex = 0;
                    this.ReadRow(A_0, A_1);
                    if (A_3)
                    {
                        A_3 = false;
                    }
                }
                else if (localName == BookmarkStart.b("", 11))
                {
                    // The nested row control is constructed with the table and read in full before
                    // the loop continues.
                    StructureDocumentTagRow sdtRow = new StructureDocumentTagRow(A_2);
                    this.ReadRowContent(A_0, sdtRow, A_2);
                }
            }
            if (!flag)
            {
                A_0.Read();
            }
        }
    }
}
