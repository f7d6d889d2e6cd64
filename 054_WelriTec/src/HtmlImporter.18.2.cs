/*
 * Turns parsed HTML table markup into rows and cells of the current document table. Caption and
 * table imports insert a header row after any existing caption rows. They then point bodyRegions
 * at a fresh cell, so child content lands there. ImportRow walks a row's children: td and th
 * become cells placed by the BitTables grid, and qualifying nested tr elements become rows
 * appended to currentTable through recursion. Cell work brackets its content with PushStyle and
 * PopStyle, and it resets currentParagraph before output goes to a new cell. Each new row first
 * commits the span map on top of TextState.Spans.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
	#region Methods

	/// <summary>
	/// Does nothing when tableStack is empty; otherwise the caption row goes into the table on top
	/// of the stack.
	/// </summary>
	private void ImportCaption(XmlNode node)
	{
		if (tableStack.Count == 0) return;
		Table table = tableStack.Peek();
		TableRow newRow = new TableRow(table.Document);
		int rowIndex = 0;
		int rowCount = table.Rows.Count;
		// Skips leading caption rows so captions keep source order; for example, with two caption
		// rows already present, rowIndex ends at 2 and the new row goes in before the body rows.
		while (rowIndex < rowCount && table.Rows[rowIndex].IsHtmlCaption)
		{
			rowIndex++;
		}

		table.Rows.Insert(rowIndex, newRow);
		newRow.RowFormat.ApplyFormat(table.TableFormat);
		newRow.IsHeader = true;
		newRow.IsHtmlCaption = true;
		TableCell cell = newRow.AddCell();
		PushStyle();
		ApplyCellDefaults(node, cell, RunStack.Peek());
		// Saves the caller's output target so the caption's content goes into the cell, then
		// restores it once the children are processed.
		BodyStack.Push(bodyRegions);
		bodyRegions = cell.Items;
		currentParagraph = null;
		ProcessChildNodes(node.ChildNodes);
		PopStyle(true);
		bodyRegions = BodyStack.Pop();
		// Pops the top span map, hands it to the top BitTables of NoteStack, and adds ColumnWidths
		// under the next free key before pushing it back; a map holding 3 entries gets key 3.
		BitTables bitTables = NoteStack.Peek();
		bitTables.SpanMap(TextState.Spans().Pop());
		bitTables.SpanMap().Add(bitTables.SpanMap().Count, bitTables.ColumnWidths);
		TextState.Spans().Push(bitTables.SpanMap());
	}

	/// <summary>
	/// Works like ImportCaption, but uses currentTable and the given borders, and it does not push
	/// bodyRegions, so after return output still goes to the new cell's items.
	/// </summary>
	private void ImportTable(XmlNode node, BorderSettings borders)
	{
		TableRow newRow = new TableRow(currentTable.Document);
		int rowIndex = 0;
		int rowCount = currentTable.Rows.Count;
		while (rowIndex < rowCount && currentTable.Rows[rowIndex].IsHtmlCaption)
		{
			rowIndex++;
		}

		currentTable.Rows.Insert(rowIndex, newRow);
		newRow.RowFormat.ApplyFormat(currentTable.TableFormat);
		newRow.IsHeader = true;
		newRow.IsHtmlCaption = true;
		TableCell cell = newRow.AddCell();
		PushStyle();
		ApplyCellDefaults(node, cell, borders);
		bodyRegions = cell.Items;
		currentParagraph = null;
		ImportNodeContent(node);
		PopStyle(true);
	}

	private void ImportCellChildren(XmlNode node, BitTables bitTables, BorderSettings borders)
	{
		// rowIndex starts at -1 and is passed by ref so ConvertHtmlNodes can move it; its final
		// value is dropped here.
		int rowIndex = -1;
		ConvertHtmlNodes(node, ref rowIndex, bitTables, borders, true);
	}

	/// <summary>
	/// Copies every attribute under its lowercased name, so a later duplicate overwrites an earlier
	/// one; the result is 1 unless the attribute with the fixed name is present, in which case
	/// int.Parse throws on a non-numeric value.
	/// </summary>
	private int ReadAttributes(XmlNode node, Dictionary<string, string> attributes)
	{
		int span = 1;
		foreach (XmlAttribute attribute in node.Attributes)
		{
			string name = attribute.Name.ToLower();
			if (name == "")
			{
				span = int.Parse(attribute.Value);
			}
			attributes[name] = attribute.Value;
		}
		return span;
	}

	private void ImportRow(XmlNode node, TableRow row, int rowIndex, BitTables bitTables, BorderSettings borders)
	{
		foreach (XmlNode t in node.ChildNodes)
		{
			if (t.NodeType == XmlNodeType.Whitespace)
				continue;

			if (t.Name.ToLower() == Html.Td || t.Name.ToLower() == Html.Th)
			{
				// The grid column for this row comes from BitTables, so spans from earlier rows
				// shift where the cell lands.
				int colIndex = bitTables.GetGridValue(rowIndex);
				TableCell cell = row.AddCell(false);
				cell.HTMLColIndex = colIndex;
				IsUnderlineText = false;
				bodyRegions = cell.Items;
				cell.CellFormat.IsAutoResized = true;
				currentParagraph = null;
				PushStyle();

				// Header cells get centered bold text before the cell attributes are applied.
				bool isCaptionRow = t.Name.ToLower() == Html.Th;
				if (isCaptionRow)
				{
					GetOrCreateCurrentElement().SetAlignment(HorizontalAlignment.Center);
					GetOrCreateCurrentElement().SetIsBold(true);
				}

				ApplyCellAttributes(t, cell, rowIndex, bitTables, borders);
				// Cell content works on a clone of the current element, so its changes are dropped
				// when the saved context is popped; the pop only happens if the stack holds an
				// entry.
				SavedElements.Push(currentContext);
				currentContext = GetOrCreateCurrentElement().Clone();
				ProcessChildNodes(t.ChildNodes);
				if (SavedElements.Count > 0)
					currentContext = SavedElements.Pop();
				PopStyle(true);
				continue;
			}

			if (t.Name.ToLower() == Html.Tr && t.ParentNode.Name.ToLower() == "")
			{
				XmlNode previousRow = FindPreviousMatchingSibling(t);
				XmlNode nextRow = FindNextMatchingSibling(t);
				// Makes sure the enclosing row has a cell before rows are split off from it.
				if (row.Cells.Count == 0)
					row.AddCell(false);

				// A lone nested tr becomes one new row, filled by recursion; break then ignores
				// the remaining children.
				if (previousRow == null && nextRow == null)
				{
					bitTables.SpanMap(TextState.Spans().Pop());
					bitTables.SpanMap().Add(bitTables.SpanMap().Count, bitTables.ColumnWidths);
					TextState.Spans().Push(bitTables.SpanMap());
					TableRow newRow = currentTable.AddRow(true, false);
					rowIndex++;
					// borders is copied before ApplyRowAttributes and then put back, so later
					// steps use the copy taken before this row's attributes.
					Stack<BorderSettings> savedBorders = new Stack<BorderSettings>();
					savedBorders.Push(borders.Clone());
					ApplyRowAttributes(t, newRow, borders);
					bitTables.Reset();
					ImportRow(t, newRow, rowIndex, bitTables, borders);
					borders = savedBorders.Pop();
					break;
				}

				// Rebuilds the tr and its following siblings from the parent's markup, with
				// Html.Th and Html.Td removed from both strings; if t's text starts at offset 40,
				// everything from 40 on becomes secondTr's children.
				XmlNode secondTr = t.CloneNode(false);

				string trXmlString = node.InnerXml.Replace(Html.Th, string.Empty).Replace(Html.Td, string.Empty);
				string tdXmlString = t.OuterXml.Replace(Html.Th, string.Empty).Replace(Html.Td, string.Empty);

				// If the text is not found, IndexOf returns -1 and Substring throws
				// ArgumentOutOfRangeException.
				int index = trXmlString.IndexOf(tdXmlString);
				string remainingChildNodes = trXmlString.Substring(index);

				secondTr.InnerXml = remainingChildNodes;

				StringBuilder tdXml = new StringBuilder();
				foreach (XmlNode tdNode in secondTr.ChildNodes)
				{
					if (tdNode.NodeType == XmlNodeType.Whitespace)
						continue;
					if (tdNode.LocalName.ToLower() == "")
					{
						tdXml.Append(tdNode.OuterXml);
						continue;
					}
					if (tdNode.LocalName.ToLower() != "" && tdNode.LocalName.ToLower() != "")
						continue;

					XmlNode previousNode = FindPreviousMatchingSibling(tdNode);
					XmlNode nextNode = FindNextMatchingSibling(tdNode);
					if (previousNode.LocalName.ToLower() != "" && previousNode.LocalName.ToLower() != "")
						tdXml.Append("");
					tdXml.Append(tdNode.OuterXml);
					if (nextNode != null)
					{
						if (nextNode.LocalName.ToLower() != "" && nextNode.LocalName.ToLower() != "")
							tdXml.Append("");
					}
					else if (tdNode.LocalName.ToLower() == "" || tdNode.LocalName.ToLower() == "")
					{
						tdXml.Append("");
					}
				}

				secondTr.InnerXml = tdXml.ToString();

				// Each rebuilt child becomes its own row through the same steps as the lone case.
				foreach (XmlNode innerNode in secondTr.ChildNodes)
				{
					bitTables.SpanMap(TextState.Spans().Pop());
					bitTables.SpanMap().Add(bitTables.SpanMap().Count, bitTables.ColumnWidths);
					TextState.Spans().Push(bitTables.SpanMap());
					TableRow newRow = currentTable.AddRow(true, false);
					rowIndex++;
					Stack<BorderSettings> savedBorders = new Stack<BorderSettings>();
					savedBorders.Push(borders.Clone());
					ApplyRowAttributes(innerNode, newRow, borders);
					bitTables.Reset();
					ImportRow(innerNode, newRow, rowIndex, bitTables, borders);
					borders = savedBorders.Pop();
				}

				break;
			}

			// Any other child that fails the fixed name checks throws NotSupportedException.
			if (t.Name.ToLower() != "" || t.ParentNode.Name.ToLower() != "")
				throw new NotSupportedException("");

			XmlNode previous = FindPreviousMatchingSibling(t);
			XmlNode next = FindNextMatchingSibling(t);
			if (previous == null && next == null)
			{
				// The current body content is set aside so the child can be imported into an empty
				// collection; that content is cloned into the new cell, and then the original
				// content is put back.
				BodyRegionCollection savedRegions = new BodyRegionCollection(bodyRegions.Document);
				bodyRegions.CopyItemsTo(savedRegions);
				bodyRegions.Clear();
				TableCell newCell = row.AddCell(false);
				ImportNodeContent(t);
				bodyRegions.CloneToImpl(newCell.Items);
				bodyRegions.Clear();
				savedRegions.CopyItemsTo(bodyRegions);
				continue;
			}

			// Content with a qualifying earlier sibling, or with no next sibling, is imported in
			// place.
			if (previous != null && (previous.LocalName.ToLower() != "" || FindPreviousSiblingElement(t) != null || next == null))
			{
				ImportNodeContent(t);
				continue;
			}

			// Otherwise the child's markup is moved into a later sibling, right after the previous
			// sibling's text or at its start; for a match at offset 10 that is 20 characters long,
			// it is inserted at 30.
			string tableOuterXml = next.InnerXml.Replace(Html.Th, string.Empty).Replace(Html.Td, string.Empty);
			string cellXml = t.OuterXml.Replace(Html.Th, string.Empty).Replace(Html.Td, string.Empty);

			if (next.LocalName.ToLower() == "" || next.LocalName.ToLower() == "")
			{
				if (previous != null)
				{
					string nodeDecimalValue = previous.OuterXml.Replace(Html.Th, string.Empty).Replace(Html.Td, string.Empty);
					int beforeTableIndex = tableOuterXml.IndexOf(nodeDecimalValue, 0);
					next.InnerXml = tableOuterXml.Insert(beforeTableIndex + nodeDecimalValue.Length, cellXml);
				}
				else
				{
					next.InnerXml = tableOuterXml.Insert(0, cellXml);
				}
				continue;
			}

			if (next.LocalName.ToLower() != "")
				continue;

			// Scans forward to the first sibling that meets the fixed names, and skips the child
			// if none is found.
			XmlNode sibling = next.NextSibling;
			while (sibling != null && sibling.LocalName.ToLower() != "" && sibling.LocalName.ToLower() != "")
			{
				sibling = sibling.NextSibling;
			}

			if (sibling == null)
				continue;
			if (sibling.LocalName.ToLower() != "" && sibling.LocalName.ToLower() != "")
				continue;

			if (previous != null)
			{
				string nodeDecimalValue = previous.OuterXml.Replace(Html.Th, string.Empty).Replace(Html.Td, string.Empty);
				tableOuterXml = sibling.InnerXml.Replace(Html.Th, string.Empty).Replace(Html.Td, string.Empty);
				int beforeTableIndex = tableOuterXml.IndexOf(nodeDecimalValue, 0);
				sibling.InnerXml = tableOuterXml.Insert(beforeTableIndex + nodeDecimalValue.Length, cellXml);
			}
			else
			{
				tableOuterXml = sibling.InnerXml.Replace(Html.Th, string.Empty).Replace(Html.Td, string.Empty);
				sibling.InnerXml = tableOuterXml.Insert(0, cellXml);
			}
		}

		// Cleared so no paragraph from this row's cells stays current.
		currentParagraph = null;
	}

	/// <summary>
	/// Returns true only when the node's name matches and its first element child matches too;
	/// later elements are never checked.
	/// </summary>
	private bool HasMatchingChildElement(XmlNode node)
	{
		if (node.LocalName == "")
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType != XmlNodeType.Element)
					continue;
				return child.LocalName == "";
			}
		}
		return false;
	}

	#endregion
}
