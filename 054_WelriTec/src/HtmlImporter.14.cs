/*
 * Converts the children of an HTML table node into rows and cells of currentTable, recursing into
 * grouping children and carrying rowIndex by reference so the count runs across recursive calls.
 * Grouping children save a clone of TableFormat on RowFormatStack, apply their own attributes,
 * recurse, and then restore the saved format. Column-definition children append attribute
 * dictionaries to StyleAttributeStack, one entry per spanned column. Each "tr" row adds cells
 * whose content is converted into the cell's Items. After each row, the top entry of CurrentSpan's
 * width stack is popped, extended with ColumnWidths and pushed back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
    /// <summary>
    /// The recursive call passes copyRowFormat as false, so only top-level rows can take their
    /// first-row format from TableFormat.
    /// </summary>
    void ParseHtmlTableNode(XmlNode tableNode, ref int rowIndex, CellContext cellContext, BorderProperties borders, bool copyRowFormat)
    {
      // Every element name this method compares against comes from ClipboardData.DecryptString
      // with this same key.
      int stringKey = 14;
      foreach (XmlNode xmlNode in tableNode.ChildNodes)
      {
        // Whitespace nodes are skipped here; otherwise indentation between elements would reach
        // the final else and throw NotSupportedException.
        if (xmlNode.NodeType == XmlNodeType.Whitespace)
          continue;
        if (xmlNode.Name == ClipboardData.DecryptString("", stringKey) || xmlNode.Name == ClipboardData.DecryptString("", stringKey) || xmlNode.Name == ClipboardData.DecryptString("", stringKey))
        {
          // The clone is pushed before ApplyTableNode changes TableFormat and popped after the
          // recursive call, so a group's attributes reach only its own rows.
          this.RowFormatStack.Push(this.currentTable.TableFormat.CloneFormat());
          this.ApplyTableNode(xmlNode, cellContext, borders);
          this.ParseHtmlTableNode(xmlNode, ref rowIndex, cellContext, borders, false);
          this.currentTable.TableFormat.CopyFrom(this.RowFormatStack.Pop());
        }
        else if (xmlNode.Name.ToLower() == ClipboardData.DecryptString("", stringKey))
        {
          Dictionary<string, string> tableAttribute = new Dictionary<string, string>((IEqualityComparer<string>) StringComparer.InvariantCultureIgnoreCase);
          // ReadAttributes fills the case-insensitive dictionary and returns a span, used below as
          // the number of column entries this node covers.
          int span = this.ReadAttributes(xmlNode, tableAttribute);
          // When the node has children, only matching children add entries, and the parent's own
          // attributes and span are discarded.
          if (xmlNode.ChildNodes.Count > 0)
          {
            foreach (XmlNode columnNode in xmlNode.ChildNodes)
            {
              if (columnNode.NodeType == XmlNodeType.Whitespace || columnNode.Name.ToLower() != ClipboardData.DecryptString("", stringKey))
                continue;
              tableAttribute = new Dictionary<string, string>((IEqualityComparer<string>) StringComparer.InvariantCultureIgnoreCase);
              span = this.ReadAttributes(columnNode, tableAttribute);
              if (this.StyleAttributeStack == null)
                this.StyleAttributeStack = new List<Dictionary<string, string>>();
              // The same dictionary instance is added span times, so StyleAttributeStack holds one
              // entry per column; for example, a span of 3 adds three references to one
              // dictionary.
              for (int i = 0; i < span; ++i)
                this.StyleAttributeStack.Add(tableAttribute);
            }
          }
          else
          {
            // A childless node contributes its own attributes; a span of 0 adds nothing.
            if (this.StyleAttributeStack == null)
              this.StyleAttributeStack = new List<Dictionary<string, string>>();
            for (int i = 0; i < span; ++i)
              this.StyleAttributeStack.Add(tableAttribute);
          }
        }
        else if (xmlNode.Name.ToLower() == ClipboardData.DecryptString("", stringKey))
        {
          Dictionary<string, string> tableAttribute = new Dictionary<string, string>((IEqualityComparer<string>) StringComparer.InvariantCultureIgnoreCase);
          int span = this.ReadAttributes(xmlNode, tableAttribute);
          if (this.StyleAttributeStack == null)
            this.StyleAttributeStack = new List<Dictionary<string, string>>();
          for (int i = 0; i < span; ++i)
            this.StyleAttributeStack.Add(tableAttribute);
        }
        else if (xmlNode.Name.ToLower() == ClipboardData.DecryptString("", stringKey))
        {
          // This branch adds a row through AddCaptionRow and counts it in rowIndex like any other
          // row.
          this.AddCaptionRow(xmlNode, borders);
          // The top dictionary of the width stack is popped, the current ColumnWidths is added
          // under a key equal to its count before the add, and it is pushed back; for example,
          // with keys 0 and 1 present, the new entry gets key 2.
          cellContext.SetWidthsByLevel(this.CurrentSpan.GetWidthStack().Pop());
          cellContext.WidthsByLevel().Add(cellContext.WidthsByLevel().Count, cellContext.ColumnWidths);
          this.CurrentSpan.GetWidthStack().Push(cellContext.WidthsByLevel());
          ++rowIndex;
        }
        else if (xmlNode.Name.ToLower() == "tr")
        {
          TableRow tr = this.currentTable.AddRow(copyRowFormat, false);
          ++rowIndex;
          // Only the first row of the table takes TableFormat, and only when copyRowFormat is
          // true.
          if (ReferenceEquals(tr, this.currentTable.FirstRow) && copyRowFormat)
            tr.RowFormat.CopyFrom(this.currentTable.TableFormat);
          // The parent's name decides the row's role: one parent marks it as a header, another
          // stores its zero-based index (Rows.Count - 1) in TableIndex.
          if (xmlNode.ParentNode.Name == ClipboardData.DecryptString("", stringKey))
            tr.IsHeader = true;
          else if (xmlNode.ParentNode.Name == ClipboardData.DecryptString("", stringKey))
            this.TableIndex = this.currentTable.Rows.Count - 1;
          // The current element state is duplicated and saved here, then restored after the row,
          // so formatting applied by row and cell attributes does not outlast the row.
          this.SavedElements.Push(this.GetCurrentElement().Duplicate());
          this.ApplyRowAttributes(xmlNode, tr);
          cellContext.ResetRowCount();
          foreach (XmlNode current in xmlNode.ChildNodes)
          {
            if (current.NodeType == XmlNodeType.Whitespace)
              continue;
            if (current.Name.ToLower() == "td" || current.Name.ToLower() == "th")
            {
              // The column index for this cell comes from cellContext for the current rowIndex and
              // is stored on the cell as HTMLColIndex.
              int colIndex = cellContext.GetBitIndex(rowIndex);
              TableCell cell = tr.AddCell(false);
              cell.HTMLColIndex = colIndex;
              this.IsStrikethroughActive = false;
              // BodyRegions is pointed at the cell's Items so that ConvertChildNodes writes the
              // cell content into this cell.
              this.BodyRegions = cell.Items;
              cell.CellFormat.IsAutoResized = true;
              this.currentParagraph = null;
              this.ApplyCellAttributes(current, cell, rowIndex, cellContext, borders);
              // Header cells ("th") are centered and bold; cellAlignment is set back to Left once
              // the cell is finished.
              bool flag1 = current.Name.ToLower() == "th";
              if (flag1)
              {
                FormatSnapshot format = this.GetOrCreateContext();
                format.SetAlignment(HorizontalAlignment.Center);
                this.cellAlignment = HorizontalAlignment.Center;
                format.Bold(true);
              }
              if (!cell.CellFormat.BackColor.IsEmpty || !tr.RowFormat.BackColor.IsEmpty || !(tr.Owner as Table).TableFormat.BackColor.IsEmpty)
                this.GetCurrentElement().BackColor(Color.Empty);
              this.ConvertChildNodes(current.ChildNodes);
              this.EndElement(this.IsStrikethroughActive);
              // For each child with the matched name, currentCellWidth and the cell's HtmlRowSpan
              // are recorded once, so a cell with two such children records them twice.
              for (int index = 0; index < current.ChildNodes.Count; ++index)
              {
                if (current.ChildNodes.Item(index).Name == ClipboardData.DecryptString("", stringKey))
                {
                  cellContext.ColumnWidths.Add(this.currentCellWidth);
                  cellContext.EnqueueRowSpan(cell.HtmlRowSpan);
                }
              }
              this.ApplyElementFormatting(tableNode);
              this.EndElement(flag1);
              this.cellAlignment = HorizontalAlignment.Left;
              continue;
            }
            // A child with this name under a parent with the given name is split out into new
            // rows. The row gets at least one cell first, and the loop ends afterwards, so later
            // children are not handled by this loop.
            if (current.Name.ToLower() == ClipboardData.DecryptString("", stringKey) && current.ParentNode.Name.ToLower() == ClipboardData.DecryptString("", stringKey))
            {
              XmlNode previousNode = this.FindPreviousNonWhitespace(current);
              XmlNode nextNode = this.FindNextNonWhitespace(current);
              if (tr.Cells.Count == 0)
                tr.AddCell(false);
              if (previousNode != null || nextNode != null)
              {
                XmlNode rowClone = current.CloneNode(false);
                // Two substrings are removed from both strings so that IndexOf can find the
                // child's XML inside the row's XML; Substring then keeps the child and everything
                // after it.
                string rowXml = xmlNode.InnerXml.Replace(ClipboardData.DecryptString("", stringKey), string.Empty).Replace(ClipboardData.DecryptString("", stringKey), string.Empty);
                string innerRowXml = current.OuterXml.Replace(ClipboardData.DecryptString("", stringKey), string.Empty).Replace(ClipboardData.DecryptString("", stringKey), string.Empty);
                int start = rowXml.IndexOf(innerRowXml);
                rowClone.InnerXml = rowXml.Substring(start);
                StringBuilder stringBuilder = new StringBuilder();
                // The child list is rebuilt. Items with the first name are copied unchanged. Each
                // run of adjacent items with either of the two other names is enclosed by one
                // opening and one closing string, which are appended only at the edges of the run.
                // All other items are dropped.
                foreach (XmlNode item in rowClone.ChildNodes)
                {
                  if (item.NodeType == XmlNodeType.Whitespace)
                    continue;
                  if (item.LocalName.ToLower() == ClipboardData.DecryptString("", stringKey))
                  {
                    stringBuilder.Append(item.OuterXml);
                    continue;
                  }
                  if (item.LocalName.ToLower() != ClipboardData.DecryptString("", stringKey) && item.LocalName.ToLower() != ClipboardData.DecryptString("", stringKey))
                    continue;
                  XmlNode itemBefore = this.FindPreviousNonWhitespace(item);
                  XmlNode itemAfter = this.FindNextNonWhitespace(item);
                  if (itemBefore.LocalName.ToLower() != ClipboardData.DecryptString("", stringKey) && itemBefore.LocalName.ToLower() != ClipboardData.DecryptString("", stringKey))
                    stringBuilder.Append(ClipboardData.DecryptString("", stringKey));
                  stringBuilder.Append(item.OuterXml);
                  if (itemAfter == null)
                  {
                    if (item.LocalName.ToLower() == ClipboardData.DecryptString("", stringKey) || item.LocalName.ToLower() == ClipboardData.DecryptString("", stringKey))
                      stringBuilder.Append(ClipboardData.DecryptString("", stringKey));
                  }
                  else if (itemAfter.LocalName.ToLower() != ClipboardData.DecryptString("", stringKey) && itemAfter.LocalName.ToLower() != ClipboardData.DecryptString("", stringKey))
                    stringBuilder.Append(ClipboardData.DecryptString("", stringKey));
                }
                rowClone.InnerXml = stringBuilder.ToString();
                // Each child of the rebuilt clone becomes its own new row, and the width
                // bookkeeping runs before each one is added.
                foreach (XmlNode splitRow in rowClone.ChildNodes)
                {
                  cellContext.SetWidthsByLevel(this.CurrentSpan.GetWidthStack().Pop());
                  cellContext.WidthsByLevel().Add(cellContext.WidthsByLevel().Count, cellContext.ColumnWidths);
                  this.CurrentSpan.GetWidthStack().Push(cellContext.WidthsByLevel());
                  TableRow newRow = this.currentTable.AddRow(true, false);
                  ++rowIndex;
                  this.ApplyRowAttributes(splitRow, newRow);
                  cellContext.ResetRowCount();
                  this.FillRow(splitRow, newRow, rowIndex, cellContext, borders);
                }
              }
              else
              {
                // When the child has no non-whitespace siblings, the child itself is filled as a
                // single new row.
                cellContext.SetWidthsByLevel(this.CurrentSpan.GetWidthStack().Pop());
                cellContext.WidthsByLevel().Add(cellContext.WidthsByLevel().Count, cellContext.ColumnWidths);
                this.CurrentSpan.GetWidthStack().Push(cellContext.WidthsByLevel());
                TableRow newRow = this.currentTable.AddRow(true, false);
                ++rowIndex;
                this.ApplyRowAttributes(current, newRow);
                cellContext.ResetRowCount();
                this.FillRow(current, newRow, rowIndex, cellContext, borders);
              }
              break;
            }
            // Any other child must match the given name under a parent with the given name;
            // otherwise the row is rejected with NotSupportedException.
            if (current.Name.ToLower() != ClipboardData.DecryptString("", stringKey) || current.ParentNode.Name.ToLower() != ClipboardData.DecryptString("", stringKey))
              throw new NotSupportedException(ClipboardData.DecryptString("", stringKey));
            XmlNode previous = this.FindPreviousNonWhitespace(current);
            XmlNode next = this.FindNextNonWhitespace(current);
            // A lone child is written into a new cell. The existing BodyRegions items are saved
            // aside, WriteNode output is cloned into the cell, and the saved items are then copied
            // back.
            if (previous == null && next == null)
            {
              BodyRegionCollection savedRegions = new BodyRegionCollection(this.BodyRegions.Document);
              this.BodyRegions.CopyItemsTo(savedRegions);
              this.BodyRegions.Clear();
              TableCell tableCell = tr.AddCell(false);
              this.WriteNode(current);
              this.BodyRegions.CloneToImpl(tableCell.Items);
              this.BodyRegions.Clear();
              savedRegions.CopyItemsTo(this.BodyRegions);
              continue;
            }
            // If a previous sibling exists and is not of the given name, or an earlier element is
            // found, or there is no next sibling, the node is written in place.
            if (previous != null && (previous.LocalName.ToLower() != ClipboardData.DecryptString("", stringKey) || this.FindPreviousElement(current) != null || next == null))
            {
              this.WriteNode(current);
              continue;
            }
            // Otherwise the node's XML is moved into a following sibling, inserted right after the
            // previous sibling's XML, or at the start when there is none. For example, previous
            // XML of length 10 found at position 5 gives an insertion point of 15.
            string nextXml = next.InnerXml.Replace(ClipboardData.DecryptString("", stringKey), string.Empty).Replace(ClipboardData.DecryptString("", stringKey), string.Empty);
            string tableXml = current.OuterXml.Replace(ClipboardData.DecryptString("", stringKey), string.Empty).Replace(ClipboardData.DecryptString("", stringKey), string.Empty);
            if (next.LocalName.ToLower() == ClipboardData.DecryptString("", stringKey) || next.LocalName.ToLower() == ClipboardData.DecryptString("", stringKey))
            {
              if (previous != null)
              {
                string previousXml = previous.OuterXml.Replace(ClipboardData.DecryptString("", stringKey), string.Empty).Replace(ClipboardData.DecryptString("", stringKey), string.Empty);
                int position = nextXml.IndexOf(previousXml, 0);
                next.InnerXml = nextXml.Insert(position + previousXml.Length, tableXml);
              }
              else
                next.InnerXml = nextXml.Insert(0, tableXml);
            }
            else if (next.LocalName.ToLower() == ClipboardData.DecryptString("", stringKey))
            {
              // For a next sibling of this name, the siblings after it are scanned for the first
              // one with either of the two cell names, and the XML is inserted into that node
              // instead.
              XmlNode cellNode = next.NextSibling;
              while (cellNode != null && cellNode.LocalName.ToLower() != ClipboardData.DecryptString("", stringKey) && cellNode.LocalName.ToLower() != ClipboardData.DecryptString("", stringKey))
                cellNode = cellNode.NextSibling;
              if (cellNode != null && (cellNode.LocalName.ToLower() == ClipboardData.DecryptString("", stringKey) || cellNode.LocalName.ToLower() == ClipboardData.DecryptString("", stringKey)))
              {
                if (previous != null)
                {
                  string previousXml = previous.OuterXml.Replace(ClipboardData.DecryptString("", stringKey), string.Empty).Replace(ClipboardData.DecryptString("", stringKey), string.Empty);
                  string cellXml = cellNode.InnerXml.Replace(ClipboardData.DecryptString("", stringKey), string.Empty).Replace(ClipboardData.DecryptString("", stringKey), string.Empty);
                  int position = cellXml.IndexOf(previousXml, 0);
                  cellNode.InnerXml = cellXml.Insert(position + previousXml.Length, tableXml);
                }
                else
                {
                  string cellXml = cellNode.InnerXml.Replace(ClipboardData.DecryptString("", stringKey), string.Empty).Replace(ClipboardData.DecryptString("", stringKey), string.Empty);
                  cellNode.InnerXml = cellXml.Insert(0, tableXml);
                }
              }
            }
          }
          // This restores the element state saved before the row; the widths are then recorded for
          // the finished row and PendingAlignment is reset to Left.
          this.SetCurrentElement(this.SavedElements.Pop());
          cellContext.SetWidthsByLevel(this.CurrentSpan.GetWidthStack().Pop());
          cellContext.WidthsByLevel().Add(cellContext.WidthsByLevel().Count, cellContext.ColumnWidths);
          this.CurrentSpan.GetWidthStack().Push(cellContext.WidthsByLevel());
          this.PendingAlignment = HorizontalAlignment.Left;
        }
        else
        {
          // Any other non-whitespace child of the table node is rejected.
          throw new NotSupportedException(ClipboardData.DecryptString("", stringKey));
        }
      }
    }
}
