/*
 * Walks the child elements of a table node in an XmlDocument and builds rows and cells on
 * currentTable, recursing into nested grouping elements. Grouping elements save the table format
 * on RowFormatStack, apply their own attributes, recurse and restore the format.
 * Column-description elements append one attribute dictionary per spanned column to
 * AttributeScopes. After a row, and after the element handled by ConvertCaption, the width map on
 * top of CurrentStyleContext.MergeStack is popped, extended and pushed back. rowIndex is passed by
 * reference, so recursive calls and rows built from stray row content all share one running count.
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

internal partial class BorderStyleParser : ConverterBase, IDisposable
{
	private void ConvertTableNode(XmlNode tableNode, ref int rowIndex, ColumnLayout layout, BorderSet borders, bool copyRowFormat)
	{
		foreach (XmlNode node in tableNode.ChildNodes)
		{
			if (node.NodeType == XmlNodeType.Whitespace)
			{
				continue;
			}

			if (node.Name == ClipboardData.b("", 3) || node.Name == ClipboardData.b("", 3) || node.Name == ClipboardData.b("", 3))
			{
				// The clone is saved before ApplyTableNode changes the table format and is
				// restored after the recursion, so a group's attributes reach only its own rows;
				// the push and pop must stay paired.
				RowFormatStack.Push(currentTable.TableFormat.CloneFormat());
				ApplyTableNode(node, layout, borders);
				ConvertTableNode(node, ref rowIndex, layout, borders, false);
				currentTable.TableFormat.CopyFrom(RowFormatStack.Pop());
				continue;
			}

			if (node.Name.ToLower() == ClipboardData.b("", 3))
			{
				Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
				// ParseColumnAttributes fills the dictionary and returns a span; with a span of 3
				// the same dictionary is added three times, so each column has its own list entry,
				// and a span of 0 adds nothing.
				int span = ParseColumnAttributes(node, attributes);

				// When the element has matching children, the attributes parsed from the element
				// itself are dropped and only the children contribute entries.
				if (node.ChildNodes.Count > 0)
				{
					foreach (XmlNode column in node.ChildNodes)
					{
						if (column.NodeType == XmlNodeType.Whitespace)
						{
							continue;
						}

						if (column.Name.ToLower() != ClipboardData.b("", 3))
						{
							continue;
						}

						// A new dictionary is made for each child because the list stores
						// references; reusing one would make every entry change together.
						attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
						span = ParseColumnAttributes(column, attributes);

						if (AttributeScopes == null)
						{
							AttributeScopes = new List<Dictionary<string, string>>();
						}

						for (int i = 0; i < span; i++)
						{
							AttributeScopes.Add(attributes);
						}
					}
				}
				else
				{
					if (AttributeScopes == null)
					{
						AttributeScopes = new List<Dictionary<string, string>>();
					}

					for (int i = 0; i < span; i++)
					{
						AttributeScopes.Add(attributes);
					}
				}

				continue;
			}

			if (node.Name.ToLower() == ClipboardData.b("", 3))
			{
				Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
				int span = ParseColumnAttributes(node, attributes);

				if (AttributeScopes == null)
				{
					AttributeScopes = new List<Dictionary<string, string>>();
				}

				for (int i = 0; i < span; i++)
				{
					AttributeScopes.Add(attributes);
				}

				continue;
			}

			if (node.Name.ToLower() == ClipboardData.b("", 3))
			{
				ConvertCaption(node, borders);
				// The top map is popped, the current ColumnWidths are added under a key equal to
				// the map's count, and the map is pushed back. With 2 entries, the new widths get
				// key 2.
				layout.NestedColumnWidths = CurrentStyleContext.MergeStack.Pop();
				layout.NestedColumnWidths.Add(layout.NestedColumnWidths.Count, layout.ColumnWidths);
				CurrentStyleContext.MergeStack.Push(layout.NestedColumnWidths);
				rowIndex++;
				continue;
			}

			// Any element not matched above must be a tr; every other name throws.
			if (node.Name.ToLower() != "tr")
			{
				throw new NotSupportedException(ClipboardData.b("", 3));
			}

			TableRow row = currentTable.AddRow(copyRowFormat, false);
			rowIndex++;

			// Only the table's first row copies TableFormat, and only when copyRowFormat is true.
			if (row == currentTable.FirstRow && copyRowFormat)
			{
				row.RowFormat.CopyFrom(currentTable.TableFormat);
			}

			if (node.ParentNode.Name == ClipboardData.b("", 3))
			{
				row.IsHeader = true;
			}
			else if (node.ParentNode.Name == ClipboardData.b("", 3))
			{
				// RowIndex gets the zero-based position of this row in currentTable.Rows.
				RowIndex = currentTable.Rows.Count - 1;
			}

			PendingElements.Push(GetCurrentElement().Clone());
			ApplyRowNode(node, row);
			layout.ResetRowCounter();

			foreach (XmlNode cellNode in node.ChildNodes)
			{
				if (cellNode.NodeType == XmlNodeType.Whitespace)
				{
					continue;
				}

				string cellName = cellNode.Name.ToLower();

				if (cellName == "td" || cellName == "th")
				{
					// The layout yields a column index for this cell, which is stored as
					// HTMLColIndex.
					int columnIndex = layout.GetBitValue(rowIndex);
					TableCell cell = row.AddCell(false);
					cell.HTMLColIndex = columnIndex;
					IsInsideCell = false;
					// bodyRegions is pointed at the cell's items, so ConvertNodes writes the
					// content into this cell.
					bodyRegions = cell.Items;
					cell.CellFormat.IsAutoResized = true;
					currentParagraph = null;
					ConvertCell(cellNode, cell, rowIndex, layout, borders);
					bool isHeaderCell = cellNode.Name.ToLower() == "th";

					if (isHeaderCell)
					{
						ElementContext context = EnterContext();
						context.SetAlignment(HorizontalAlignment.Center);
						PendingAlignment = HorizontalAlignment.Center;
						context.Bold = true;
					}

					// Highlighting is cleared when the cell, row or table has a background color.
					if (!cell.CellFormat.BackColor.IsEmpty
						|| !row.RowFormat.BackColor.IsEmpty
						|| !(row.Owner as Table).TableFormat.BackColor.IsEmpty)
					{
						GetCurrentElement().HighlightColor = Color.Empty;
					}

					ConvertNodes(cellNode.ChildNodes);
					ExitScope(IsInsideCell);

					// For each child with the matched name, the current indent and the cell's
					// column span are recorded in the layout.
					for (int i = 0; i < cellNode.ChildNodes.Count; i++)
					{
						if (cellNode.ChildNodes.Item(i).Name == ClipboardData.b("", 3))
						{
							layout.ColumnWidths.Add(CurrentIndent);
							layout.EnqueueSpan(cell.HtmlColSpan);
						}
					}

					ApplySpacingRules(tableNode);
					ExitScope(isHeaderCell);
					PendingAlignment = HorizontalAlignment.Left;
					continue;
				}

				// This branch handles non-cell content directly inside a row by turning it into
				// one or more extra rows.
				if (cellNode.Name.ToLower() == ClipboardData.b("", 3) && cellNode.ParentNode.Name.ToLower() == ClipboardData.b("", 3))
				{
					XmlNode previousNode = FindPreviousNonWhitespace(cellNode);
					XmlNode nextNode = FindNextNonWhitespace(cellNode);

					// The row gets an empty cell first, so it is never left without cells.
					if (row.Cells.Count == 0)
					{
						row.AddCell(false);
					}

					// When this node is the row's only non-whitespace child, it becomes a new row
					// by itself, and the break skips the rest of the loop.
					if (previousNode == null && nextNode == null)
					{
						layout.NestedColumnWidths = CurrentStyleContext.MergeStack.Pop();
						layout.NestedColumnWidths.Add(layout.NestedColumnWidths.Count, layout.ColumnWidths);
						CurrentStyleContext.MergeStack.Push(layout.NestedColumnWidths);
						TableRow newRow = currentTable.AddRow(true, false);
						rowIndex++;
						ApplyRowNode(cellNode, newRow);
						layout.ResetRowCounter();
						ConvertRow(cellNode, newRow, rowIndex, layout, borders);
						break;
					}

					XmlNode container = cellNode.CloneNode(false);
					// CR and LF are removed from both strings so IndexOf can find the node's
					// markup inside the row's markup; the remainder from that point is then parsed
					// into a shallow clone of the node.
					string rowXml = node.InnerXml.Replace("\r", string.Empty).Replace("\n", string.Empty);
					string cellXml = cellNode.OuterXml.Replace("\r", string.Empty).Replace("\n", string.Empty);
					int start = rowXml.IndexOf(cellXml);
					container.InnerXml = rowXml.Substring(start);
					StringBuilder builder = new StringBuilder();

					foreach (XmlNode child in container.ChildNodes)
					{
						if (child.NodeType == XmlNodeType.Whitespace)
						{
							continue;
						}

						string childName = child.LocalName.ToLower();

						if (childName == ClipboardData.b("", 3))
						{
							builder.Append(child.OuterXml);
							continue;
						}

						if (childName != ClipboardData.b("", 3) && childName != ClipboardData.b("", 3))
						{
							continue;
						}

						XmlNode before = FindPreviousNonWhitespace(child);
						XmlNode after = FindNextNonWhitespace(child);

						if (before.LocalName.ToLower() != ClipboardData.b("", 3) && before.LocalName.ToLower() != ClipboardData.b("", 3))
						{
							builder.Append(ClipboardData.b("", 3));
						}

						builder.Append(child.OuterXml);

						if (after == null)
						{
							if (childName == ClipboardData.b("", 3) || childName == ClipboardData.b("", 3))
							{
								builder.Append(ClipboardData.b("", 3));
							}

							continue;
						}

						if (after.LocalName.ToLower() != ClipboardData.b("", 3) && after.LocalName.ToLower() != ClipboardData.b("", 3))
						{
							builder.Append(ClipboardData.b("", 3));
						}
					}

					// The rebuilt markup is parsed again, and each top-level node becomes a new
					// row with its own width-map update.
					container.InnerXml = builder.ToString();

					foreach (XmlNode extraRow in container.ChildNodes)
					{
						layout.NestedColumnWidths = CurrentStyleContext.MergeStack.Pop();
						layout.NestedColumnWidths.Add(layout.NestedColumnWidths.Count, layout.ColumnWidths);
						CurrentStyleContext.MergeStack.Push(layout.NestedColumnWidths);
						TableRow addedRow = currentTable.AddRow(true, false);
						rowIndex++;
						ApplyRowNode(extraRow, addedRow);
						layout.ResetRowCounter();
						ConvertRow(extraRow, addedRow, rowIndex, layout, borders);
					}

					// The break stops the original loop, because the remaining children were
					// already copied into the container and would otherwise be converted twice.
					break;
				}

				if (!(cellNode.Name.ToLower() == ClipboardData.b("", 3) && cellNode.ParentNode.Name.ToLower() == ClipboardData.b("", 3)))
				{
					throw new NotSupportedException(ClipboardData.b("", 3));
				}

				XmlNode previous = FindPreviousNonWhitespace(cellNode);
				XmlNode next = FindNextNonWhitespace(cellNode);

				// For a lone node, the existing body items are saved, the node is converted into
				// emptied regions, the result is cloned into a new cell, and the saved items are
				// put back.
				if (previous == null && next == null)
				{
					BodyRegionCollection savedRegions = new BodyRegionCollection(bodyRegions.Document);
					bodyRegions.CopyItemsTo(savedRegions);
					bodyRegions.Clear();
					TableCell newCell = row.AddCell(false);
					ConvertNode2(cellNode);
					bodyRegions.CloneToImpl(newCell.Items);
					bodyRegions.Clear();
					savedRegions.CopyItemsTo(bodyRegions);
					continue;
				}

				// If there is a previous sibling, the node is converted in place unless it meets
				// the special case tested on the next line.
				if (previous != null
					&& !(previous.LocalName.ToLower() == ClipboardData.b("", 3) && FindPreviousCellNode(cellNode) == null && next != null))
				{
					ConvertNode2(cellNode);
					continue;
				}

				// Otherwise the node's markup is inserted into a following sibling, either right
				// after the previous sibling's markup or at the start, so it is converted when
				// that sibling is reached.
				string nextXml = next.InnerXml.Replace("\r", string.Empty).Replace("\n", string.Empty);
				string nodeXml = cellNode.OuterXml.Replace("\r", string.Empty).Replace("\n", string.Empty);
				string nextName = next.LocalName.ToLower();

				if (nextName == ClipboardData.b("", 3) || nextName == ClipboardData.b("", 3))
				{
					if (previous != null)
					{
						string previousXml = previous.OuterXml.Replace("\r", string.Empty).Replace("\n", string.Empty);
						int position = nextXml.IndexOf(previousXml, 0);
						next.InnerXml = nextXml.Insert(position + previousXml.Length, nodeXml);
					}
					else
					{
						next.InnerXml = nextXml.Insert(0, nodeXml);
					}

					continue;
				}

				if (nextName != ClipboardData.b("", 3))
				{
					continue;
				}

				// The search moves forward to the first later sibling with one of the two names,
				// and stops with nothing found when no such sibling exists.
				XmlNode target = next.NextSibling;

				while (target != null
					&& target.LocalName.ToLower() != ClipboardData.b("", 3)
					&& target.LocalName.ToLower() != ClipboardData.b("", 3))
				{
					target = target.NextSibling;
				}

				if (target == null)
				{
					continue;
				}

				if (target.LocalName.ToLower() != ClipboardData.b("", 3) && target.LocalName.ToLower() != ClipboardData.b("", 3))
				{
					continue;
				}

				string targetXml = target.InnerXml.Replace("\r", string.Empty).Replace("\n", string.Empty);

				if (previous != null)
				{
					string previousXml = previous.OuterXml.Replace("\r", string.Empty).Replace("\n", string.Empty);
					int position = targetXml.IndexOf(previousXml, 0);
					target.InnerXml = targetXml.Insert(position + previousXml.Length, nodeXml);
				}
				else
				{
					target.InnerXml = targetXml.Insert(0, nodeXml);
				}
			}

			SetCurrentElement(PendingElements.Pop());
			layout.NestedColumnWidths = CurrentStyleContext.MergeStack.Pop();
			layout.NestedColumnWidths.Add(layout.NestedColumnWidths.Count, layout.ColumnWidths);
			CurrentStyleContext.MergeStack.Push(layout.NestedColumnWidths);
			DefaultAlignment = HorizontalAlignment.Left;
		}
	}
}
