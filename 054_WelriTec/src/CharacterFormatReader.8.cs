/*
 * Reads comment-end marks and table markup from an XmlReader into the document model. ReadTable
 * walks a table element's children and passes each row to ReadTableRow, which adds cells and
 * updates the shared cellIndex and gridColumn counters. Structured document tag rows and cells go
 * through ReadSdtRow, ReadSdtRowBody, ReadSdtCell and ReadCell, which call each other for nested
 * tags. Each reader method expects the reader to be on its own start element. It then loops until
 * the reader reaches a node with that same local name again, which is the end tag for well-formed
 * input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class CharacterFormatReader : IDisposable
{
   /// <summary>
   /// Builds a comment-end mark from the element's id attribute. The mark goes into the given items
   /// when they have an owner; when there are no items, or the items have no owner yet, it goes
   /// into the pending commentMarks list.
   /// </summary>
   private void ReadCommentEnd(XmlReader reader, ParagraphItemCollection obj)
   {
      // The attribute is looked up with the namespace stored under the same key in namespaceUris.
      // int.Parse throws if the attribute is missing or is not an integer.
      int bm = int.Parse(reader.GetAttribute(BookmarkStart.b("漢", 14), this.namespaceUris[BookmarkStart.b("漢", 14)]));
      CommentMark commentMark = new CommentMark(this.document, bm, CommentMarkType.CommentEnd);
      if (obj == null)
         this.commentMarks.Add(commentMark);
      else if (obj.OwnerBase != null)
         obj.Add(commentMark);
      else
         this.commentMarks.Add(commentMark);
      // Ending a comment pops the innermost open comment. A null or empty stack is left alone.
      if (this.commentStack != null && this.commentStack.Count > 0)
      {
         this.commentStack.Pop();
      }
      // The mark is passed to the registry entry from vlp only when Tracker().vln accepts the id.
      if (this.Tracker().vln(bm))
         this.commentRegistry.vlp(bm).vlk(commentMark);
   }

   /// <summary>
   /// Adds the item to the current comment's Items, and does nothing when no comment is open.
   /// </summary>
   private void AddParagraph2(ParagraphBase e)
   {
      if (this.CurrentComment() == null)
         return;
      this.CurrentComment().Items.Add(e);
   }

   /// <summary>
   /// An empty element returns before the null check, so a null table is rejected only when the
   /// element has content.
   /// </summary>
   private void ReadTable(XmlReader reader, Table obj)
   {
      if (reader.LocalName != BookmarkStart.b("틤틥", 13))
         throw new XmlException(BookmarkStart.b("틤틥", 13));
      if (reader.IsEmptyElement)
         return;
      if (obj == null)
         throw new ArgumentException(BookmarkStart.b("틤틥", 13));

      bool flag = false;
      reader.Read();
      this.SkipWhitespace(reader);
      obj.TableFormat.Paddings.ajks();
      // Nodes that are not elements are skipped one Read at a time until the table's end tag is
      // reached.
      while (reader.LocalName != BookmarkStart.b("틤틥", 13))
      {
         flag = false;
         if (reader.NodeType != XmlNodeType.Element)
         {
            reader.Read();
            continue;
         }
         string localName = reader.LocalName;
         if (localName == BookmarkStart.b("틤틥", 13))
         {
            this.ReadTableElement(reader, obj);
         }
         else if (localName == BookmarkStart.b("틤틥", 13))
         {
            // Attribute 5103 always gets a fresh empty list. A non-empty grid first adds a 0.0
            // entry to TableGrid, and then ReadTableGrid fills in the rest.
            ArrayList list = new ArrayList();
            obj.TableFormat.SetAttr(5103, list);
            if (!reader.IsEmptyElement)
            {
               obj.TableGrid.Add(0.0f);
               this.ReadTableGrid(reader, obj, false);
            }
         }
         else if (localName == BookmarkStart.b("틤틥", 13))
         {
            // The row is attached to the table before formatting and reading. cellIndex restarts
            // at -1 so that the first cell becomes index 0, and gridColumn restarts at 0. A row
            // that ends up with no cells is removed again.
            TableRow tableRow1 = new TableRow(this.document);
            obj.Rows.Add(tableRow1);
            this.ApplyTableFormatToRow(tableRow1, obj);
            this.cellIndex = -1;
            this.gridColumn = 0;
            this.ReadTableRow(reader, tableRow1);
            if (tableRow1.Cells.Count <= 0)
               obj.Rows.Remove(tableRow1);
            // axe runs on the row whether or not it was removed.
            tableRow1.axe();
         }
         else if (localName == BookmarkStart.b("틤틥", 13))
         {
            // A tag row is built from the table and is removed again if it ends up with no cells.
            StructureDocumentTagRow structureDocumentTagRow = new StructureDocumentTagRow(obj);
            this.ReadSdtRow(reader, structureDocumentTagRow, obj);
            if (structureDocumentTagRow.Cells.Count <= 0)
               obj.Rows.Remove(structureDocumentTagRow);
         }
         else if (localName == BookmarkStart.b("틤틥", 13))
         {
            this.ReadBookmarkStart(reader, null);
         }
         else if (localName == BookmarkStart.b("틤틥", 13))
         {
            this.ReadBlockAnchor(reader, obj);
         }
         // After each handled child, one Read moves the reader past that child.
         if (!flag)
            reader.Read();
      }
   }

   /// <summary>
   /// Like ReadTable, this returns early on an empty element and rejects a null row only when there
   /// is content.
   /// </summary>
   private void ReadTableRow(XmlReader reader, TableRow row)
   {
      if (reader.LocalName != BookmarkStart.b("틤틥", 3))
         throw new XmlException(BookmarkStart.b("틤틥", 3));
      if (reader.IsEmptyElement)
         return;
      if (row == null)
         throw new ArgumentException(BookmarkStart.b("틤틥", 3));

      bool flag = false;
      reader.Read();
      this.SkipWhitespace(reader);
      while (reader.LocalName != BookmarkStart.b("틤틥", 3))
      {
         flag = false;
         if (reader.NodeType != XmlNodeType.Element)
         {
            reader.Read();
            this.SkipWhitespace(reader);
            continue;
         }
         string localName = reader.LocalName;
         if (localName != null)
         {
            // The table that maps names to cases is built on first use and cached in
            // LookupTables.ahsm. Names not found in it match no case and are skipped.
            if (LookupTables.ahsm == null)
            {
               Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
               dictionary.Add(BookmarkStart.b("틤틥", 3), 0);
               dictionary.Add(BookmarkStart.b("틤틥", 3), 1);
               dictionary.Add(BookmarkStart.b("틤틥", 3), 2);
               dictionary.Add(BookmarkStart.b("틤틥", 3), 3);
               dictionary.Add(BookmarkStart.b("틤틥", 3), 4);
               dictionary.Add(BookmarkStart.b("틤틥", 3), 5);
               LookupTables.ahsm = dictionary;
            }
            int index;
            if (LookupTables.ahsm.TryGetValue(localName, out index))
            {
               switch (index)
               {
                  case 0:
                     this.ReadRow(reader, row);
                     break;
                  case 1:
                     // The row is flagged with HasTblPrEx before the exception properties are read
                     // into it.
                     row.HasTblPrEx = true;
                     this.ReadTableElement(reader, row);
                     break;
                  case 2:
                     StructureDocumentTagCell structureDocumentTagCell = new StructureDocumentTagCell(row);
                     this.ReadSdtCell(reader, structureDocumentTagCell, row);
                     break;
                  case 3:
                     // cellIndex goes up before the cell content is read, and gridColumn then
                     // moves forward by the cell's GridSpan. For example, cells spanning 1 and
                     // then 2 columns give cellIndex 0 then 1 and gridColumn 1 then 3.
                     TableCell tableCell = row.AddCell(false);
                     this.cellIndex++;
                     this.ReadTableContent(reader, tableCell);
                     this.gridColumn += tableCell.GridSpan;
                     break;
                  case 4:
                     this.ReadBookmarkStart(reader, null);
                     break;
                  case 5:
                     this.ReadBlockAnchor(reader, row);
                     break;
               }
            }
         }
         if (!flag)
            reader.Read();
         // Skipping whitespace after every step means the loop's name check lands on the next
         // element or on the end tag.
         this.SkipWhitespace(reader);
      }
      // RowFormatter.mgz runs once, after all the row's children have been read, and is skipped
      // for tag rows.
      if (!(row is StructureDocumentTagRow))
         RowFormatter.mgz(row);
   }

   /// <summary>
   /// Moves to the first element and records its local name, then reads children until that name
   /// appears again. Children go to the tag properties, the cell reader or the break character
   /// format.
   /// </summary>
   private void ReadSdtCell(XmlReader reader, StructureDocumentTagCell sdtContent, TableRow parentTableRow)
   {
      while (reader.NodeType != XmlNodeType.Element)
         reader.Read();
      if (reader.IsEmptyElement)
         return;

      bool flag = false;
      string str = reader.LocalName;
      reader.Read();
      this.SkipWhitespace(reader);
      while (reader.LocalName != str)
      {
         flag = false;
         if (reader.NodeType != XmlNodeType.Element)
         {
            reader.Read();
            continue;
         }
         string localName = reader.LocalName;
         if (localName == BookmarkStart.b("틤틥", 2))
            this.ReadSdtPropertiesElement(reader, sdtContent.SDTProperties);
         else if (localName == BookmarkStart.b("틤틥", 2))
            this.ReadCell(reader, sdtContent, parentTableRow);
         else if (localName == BookmarkStart.b("틤틥", 2))
            this.ReadCharacterFormat(reader, sdtContent.BreakCharacterFormat);
         if (!flag)
            reader.Read();
      }
   }

   /// <summary>
   /// One kind of child increments cellIndex and reads content into sdtContent. The other creates a
   /// new tag cell for the same row and recurses through ReadSdtCell. gridColumn is not changed on
   /// this path.
   /// </summary>
   private void ReadCell(XmlReader reader, StructureDocumentTagCell sdtContent, TableRow parentTableRow)
   {
      if (reader == null)
         throw new ArgumentNullException(BookmarkStart.b("틤틥", 3));
      while (reader.NodeType != XmlNodeType.Element)
         reader.Read();
      string str = reader.LocalName;
      // The element name is recorded before the empty check, so an empty element returns without
      // reading its children.
      if (reader.IsEmptyElement)
         return;

      bool flag = false;
      reader.Read();
      this.SkipWhitespace(reader);
      while (reader.LocalName != str)
      {
         if (reader.NodeType != XmlNodeType.Element)
         {
            reader.Read();
            continue;
         }
         string localName = reader.LocalName;
         if (localName == BookmarkStart.b("틤틥", 3))
         {
            this.cellIndex++;
            this.ReadTableContent(reader, sdtContent);
         }
         else if (localName == BookmarkStart.b("틤틥", 3))
         {
            StructureDocumentTagCell structureDocumentTagCell = new StructureDocumentTagCell(parentTableRow);
            this.ReadSdtCell(reader, structureDocumentTagCell, parentTableRow);
         }
         if (!flag)
            reader.Read();
      }
   }

   /// <summary>
   /// Uses the same loop shape as ReadSdtCell. The body branch passes isFirstRow by reference, so
   /// every body of this tag row shares one flag.
   /// </summary>
   private void ReadSdtRow(XmlReader reader, StructureDocumentTagRow sdtRow, Table table)
   {
      while (reader.NodeType != XmlNodeType.Element)
         reader.Read();
      if (reader.IsEmptyElement)
         return;

      bool flag = false;
      string str = reader.LocalName;
      reader.Read();
      this.SkipWhitespace(reader);
      // Each call starts with its own flag, so nested tag rows do not affect the outer one.
      bool isFirstRow = true;
      while (reader.LocalName != str)
      {
         flag = false;
         if (reader.NodeType != XmlNodeType.Element)
         {
            reader.Read();
            continue;
         }
         string localName = reader.LocalName;
         if (localName == BookmarkStart.b("틤틥", 3))
            this.ReadSdtPropertiesElement(reader, sdtRow.SDTProperties);
         else if (localName == BookmarkStart.b("틤틥", 3))
            this.ReadSdtRowBody(reader, sdtRow, table, ref isFirstRow);
         else if (localName == BookmarkStart.b("틤틥", 3))
            this.ReadCharacterFormat(reader, sdtRow.BreakCharacterFormat);
         if (!flag)
            reader.Read();
      }
   }

   /// <summary>
   /// When the body has no content, the method returns right after finding the start element.
   /// </summary>
   private void ReadSdtRowBody(XmlReader reader, StructureDocumentTagRow sdtRow, Table table, ref bool isFirstRow)
   {
      if (reader == null)
         throw new ArgumentNullException(BookmarkStart.b("틤틥", 9));
      while (reader.NodeType != XmlNodeType.Element)
         reader.Read();
      string str = reader.LocalName;
      if (reader.IsEmptyElement)
         return;

      bool flag = false;
      reader.Read();
      this.SkipWhitespace(reader);
      while (reader.LocalName != str)
      {
         if (reader.NodeType != XmlNodeType.Element)
         {
            reader.Read();
            continue;
         }
         string localName = reader.LocalName;
         // For each row child, the table's format is applied and the counters are reset to -1 and
         // 0. The cells are then read straight into sdtRow itself.
         if (localName == BookmarkStart.b("틤틥", 9))
         {
            this.ApplyTableFormatToRow(sdtRow, table);
            this.cellIndex = -1;
            this.gridColumn = 0;
            this.ReadTableRow(reader, sdtRow);
            // isFirstRow is cleared once a row has been read.
            if (isFirstRow)
               isFirstRow = false;
         }
         else if (localName == BookmarkStart.b("틤틥", 9))
         {
            // A nested tag row is built from the enclosing tag row and is read recursively against
            // the same table.
            StructureDocumentTagRow structureDocumentTagRow = new StructureDocumentTagRow(sdtRow);
            this.ReadSdtRow(reader, structureDocumentTagRow, table);
         }
         if (!flag)
            reader.Read();
      }
   }
}
