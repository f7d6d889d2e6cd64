/*
 * Converts HTML table captions, row groups and rows into the document's table rows and cells
 * during import. For a caption, the code inserts a header row after any caption rows already
 * present, points bodyRegions at the new cell so the converted children land there, then restores
 * list and region state. ConvertRowContent walks a row's children. Matching cell elements get a
 * new cell, with list and formatting state pushed before their content and popped after it. Nested
 * row elements become new table rows, each of which first appends the tracker's column widths to
 * the span map kept on conversionState's span stack. Other elements are imported into their own
 * cell, imported in place, or moved by rewriting a later sibling's InnerXml.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class HtmlDocumentImporter {

	/// <summary>
	/// Adds the caption as a header row of the innermost open table on tableStack and does nothing
	/// when no table is open.
	/// </summary>
	private void ConvertCaption(XmlNode captionNode) {
		if (tableStack.Count == 0)
			return;

		Table table = tableStack.Peek();
		TableRow captionRow = new TableRow(table.Document);
		int insertIndex = 0;
		int rowCount = table.Rows.Count;
		// Skips rows already flagged as captions so that several captions keep their source order;
		// with caption rows at 0 and 1, the new row is inserted at 2.
		while (insertIndex < rowCount && table.Rows[insertIndex].IsHtmlCaption)
			insertIndex++;

		table.Rows.Insert(insertIndex, captionRow);
		captionRow.RowFormat.ImportFormat(table.TableFormat);
		captionRow.IsHeader = true;
		captionRow.IsHtmlCaption = true;
		TableCell captionCell = captionRow.AddCell();
		PushListState();
		ApplyCellStyle(captionNode, captionCell, cellStateStack.Peek());
		// The old bodyRegions is saved on regionStack so it can be restored once ConvertNodes has
		// written the caption content into the cell.
		regionStack.Push(bodyRegions);
		bodyRegions = captionCell.Items;
		currentParagraph = null;
		ConvertNodes(captionNode.ChildNodes);
		PopListLevel(true);
		bodyRegions = regionStack.Pop();
		ColumnWidthTracker tracker = rowStateStack.Peek();
		// Pops the span map, appends the current column widths under key Count, and pushes the map
		// back, so the caption row gets an entry like the other rows; with keys 0 to 2 present,
		// the new entry takes key 3.
		tracker.RowSpanMap(conversionState.SpanStack().Pop());
		tracker.RowSpanMap().Add(tracker.RowSpanMap().Count, tracker.ColumnWidths);
		conversionState.SpanStack().Push(tracker.RowSpanMap());
	}

	/// <summary>
	/// Inserts the caption the same way as ConvertCaption, but into currentTable with
	/// caller-supplied borders and through ImportNode; bodyRegions is not restored here and no
	/// span-map entry is added.
	/// </summary>
	private void AddCaptionRow(XmlNode captionNode, BorderFormat borders) {
		TableRow captionRow = new TableRow(currentTable.Document);
		int insertIndex = 0;
		int rowCount = currentTable.Rows.Count;
		while (insertIndex < rowCount && currentTable.Rows[insertIndex].IsHtmlCaption)
			insertIndex++;

		currentTable.Rows.Insert(insertIndex, captionRow);
		captionRow.RowFormat.ImportFormat(currentTable.TableFormat);
		captionRow.IsHeader = true;
		captionRow.IsHtmlCaption = true;
		TableCell captionCell = captionRow.AddCell();
		PushListState();
		ApplyCellStyle(captionNode, captionCell, borders);
		bodyRegions = captionCell.Items;
		currentParagraph = null;
		ImportNode(captionNode);
		PopListLevel(true);
	}

	private void ConvertRowGroup(XmlNode groupNode, ColumnWidthTracker tracker, BorderFormat borders) {
		// A fresh index of -1 is passed by reference, and its updated value is dropped after the
		// call.
		int index = -1;
		ConvertNode(groupNode, ref index, tracker, borders, true);
	}

	/// <summary>
	/// Stores each attribute under its lowercased name, so a later name that differs only in case
	/// overwrites an earlier one, and returns span, which defaults to 1; int.Parse throws on a
	/// non-numeric span.
	/// </summary>
	private int ParseAttributes(XmlNode node, Dictionary<string, string> attributes) {
		int span = 1;
		foreach (XmlAttribute attribute in node.Attributes) {
			string name = attribute.Name.ToLower();
			if (name == "span")
				span = int.Parse(attribute.Value);
			attributes[name] = attribute.Value;
		}

		return span;
	}

	/// <summary>
	/// rowIndex is the index of row; it is raised locally for each nested row so that each
	/// recursive call gets the next row number.
	/// </summary>
	private void ConvertRowContent(XmlNode rowNode, TableRow row, int rowIndex, ColumnWidthTracker tracker, BorderFormat borders) {
		foreach (XmlNode child in rowNode.ChildNodes) {
			// Whitespace nodes are skipped so that the formatting between tags creates no cells.
			if (child.NodeType == XmlNodeType.Whitespace)
				continue;

			string name = child.Name.ToLower();
			if (name == ColumnCollection.ᝎ || name == ColumnCollection.ᝎ) {
				int columnIndex = tracker.GetCellSpan(rowIndex);
				TableCell cell = row.AddCell(false);
				cell.HTMLColIndex = columnIndex;
				HasPendingBreak = false;
				bodyRegions = cell.Items;
				cell.CellFormat.IsAutoResized = true;
				currentParagraph = null;
				PushListState();
				// In the header case, centered alignment and bold are set before the attributes
				// are applied and before the state is cloned, so the cell content inherits them.
				bool isHeaderCell = child.Name.ToLower() == ColumnCollection.ᝎ;
				if (isHeaderCell) {
					GetOrCreateState().Alignment(HorizontalAlignment.Center);
					GetOrCreateState().Bold(true);
				}

				ApplyCellAttributes(child, cell, rowIndex, tracker, borders);
				// currentState is saved and replaced by a clone so that formatting changes inside
				// the cell do not carry over to the next cell.
				savedStates.Push(currentState);
				currentState = GetOrCreateState().Clone();
				ConvertNodes(child.ChildNodes);
				if (savedStates.Count > 0)
					currentState = savedStates.Pop();
				PopListLevel(true);
				continue;
			}

			// Content from this element onward becomes further table rows, and the loop then
			// breaks so that later siblings are not read as cells of row.
			if (name == ColumnCollection.ᝎ && child.ParentNode.Name.ToLower() == ColumnCollection.ᝎ) {
				XmlNode previousRow = FindPreviousMatchingSibling(child);
				XmlNode nextRow = FindNextMatchingSibling(child);
				// An empty row gets one cell before the new rows follow it.
				if (row.Cells.Count == 0)
					row.AddCell(false);

				// With no matching sibling on either side, the element becomes one new row that is
				// converted recursively.
				if (previousRow == null && nextRow == null) {
					tracker.RowSpanMap(conversionState.SpanStack().Pop());
					tracker.RowSpanMap().Add(tracker.RowSpanMap().Count, tracker.ColumnWidths);
					conversionState.SpanStack().Push(tracker.RowSpanMap());
					TableRow newRow = currentTable.AddRow(true, false);
					rowIndex++;
					ProcessRowAttributes(child, newRow, borders);
					tracker.ResetCellIndex();
					ConvertRowContent(child, newRow, rowIndex, tracker, borders);
					break;
				}

				// A shallow clone receives rowNode's inner XML from the child's position onward;
				// the same strings are removed from both sides so that IndexOf can find the
				// child's markup.
				XmlNode wrapper = child.CloneNode(false);
				string rowXml = rowNode.InnerXml.Replace(ColumnCollection.ᝎ, string.Empty).Replace(ColumnCollection.ᝎ, string.Empty);
				string childXml = child.OuterXml.Replace(ColumnCollection.ᝎ, string.Empty).Replace(ColumnCollection.ᝎ, string.Empty);
				wrapper.InnerXml = rowXml.Substring(rowXml.IndexOf(childXml));
				StringBuilder rowsXml = new StringBuilder();
				// Rebuilds that tail: items named ColumnCollection.ᝎ pass through as they are, and
				// other matching items get ColumnCollection.ᝎ markup appended before or after them
				// wherever a neighbouring matching sibling has a different name.
				foreach (XmlNode item in wrapper.ChildNodes) {
					if (item.NodeType == XmlNodeType.Whitespace)
						continue;

					string itemName = item.LocalName.ToLower();
					if (itemName == ColumnCollection.ᝎ) {
						rowsXml.Append(item.OuterXml);
						continue;
					}

					if (itemName != ColumnCollection.ᝎ && itemName != ColumnCollection.ᝎ)
						continue;

					XmlNode previousItem = FindPreviousMatchingSibling(item);
					XmlNode nextItem = FindNextMatchingSibling(item);
					if (previousItem.LocalName.ToLower() != ColumnCollection.ᝎ && previousItem.LocalName.ToLower() != ColumnCollection.ᝎ)
						rowsXml.Append(ColumnCollection.ᝎ);

					rowsXml.Append(item.OuterXml);
					if (nextItem == null) {
						if (itemName == ColumnCollection.ᝎ || itemName == ColumnCollection.ᝎ)
							rowsXml.Append(ColumnCollection.ᝎ);
					}
					else if (nextItem.LocalName.ToLower() != ColumnCollection.ᝎ && nextItem.LocalName.ToLower() != ColumnCollection.ᝎ) {
						rowsXml.Append(ColumnCollection.ᝎ);
					}
				}

				wrapper.InnerXml = rowsXml.ToString();
				foreach (XmlNode nestedRowNode in wrapper.ChildNodes) {
					tracker.RowSpanMap(conversionState.SpanStack().Pop());
					tracker.RowSpanMap().Add(tracker.RowSpanMap().Count, tracker.ColumnWidths);
					conversionState.SpanStack().Push(tracker.RowSpanMap());
					TableRow nestedRow = currentTable.AddRow(true, false);
					rowIndex++;
					// borders is cloned before ProcessRowAttributes and restored after the
					// recursion, so one nested row's border changes do not reach the next row.
					BorderFormat savedBorders = borders.Clone();
					ProcessRowAttributes(nestedRowNode, nestedRow, borders);
					tracker.ResetCellIndex();
					ConvertRowContent(nestedRowNode, nestedRow, rowIndex, tracker, borders);
					borders = savedBorders;
				}

				break;
			}

			// Any element not handled above throws NotSupportedException.
			if (name != ColumnCollection.ᝎ || child.ParentNode.Name.ToLower() != ColumnCollection.ᝎ)
				throw new NotSupportedException(ColumnCollection.ᝊ);

			XmlNode previous = FindPreviousMatchingSibling(child);
			XmlNode next = FindNextMatchingSibling(child);
			// A lone element gets its own cell: the current items are stashed, ImportNode fills
			// the emptied collection, the result is cloned into the cell, and the stashed items
			// are put back.
			if (previous == null && next == null) {
				BodyRegionCollection savedRegions = new BodyRegionCollection(bodyRegions.Document);
				bodyRegions.CopyItemsTo(savedRegions);
				bodyRegions.Clear();
				TableCell cell = row.AddCell(false);
				ImportNode(child);
				bodyRegions.CloneToImpl(cell.Items);
				bodyRegions.Clear();
				savedRegions.CopyItemsTo(bodyRegions);
				continue;
			}

			// The element is imported in place when its preceding sibling has another name, when a
			// preceding column exists, or when nothing follows it.
			if (previous != null && (previous.LocalName.ToLower() != ColumnCollection.ᝎ || FindPreviousColumn(child) != null || next == null)) {
				ImportNode(child);
				continue;
			}

			// Otherwise the element's markup is moved into a following sibling, placed right after
			// previous's markup when previous exists and at the start otherwise.
			string nextXml = next.InnerXml.Replace(ColumnCollection.ᝎ, string.Empty).Replace(ColumnCollection.ᝎ, string.Empty);
			string movedXml = child.OuterXml.Replace(ColumnCollection.ᝎ, string.Empty).Replace(ColumnCollection.ᝎ, string.Empty);
			string nextName = next.LocalName.ToLower();
			if (nextName == ColumnCollection.ᝎ || nextName == ColumnCollection.ᝎ) {
				if (previous != null) {
					string previousXml = previous.OuterXml.Replace(ColumnCollection.ᝎ, string.Empty).Replace(ColumnCollection.ᝎ, string.Empty);
					int position = nextXml.IndexOf(previousXml, 0);
					next.InnerXml = nextXml.Insert(position + previousXml.Length, movedXml);
				}
				else {
					next.InnerXml = nextXml.Insert(0, movedXml);
				}

				continue;
			}

			if (nextName != ColumnCollection.ᝎ)
				continue;

			// When next has this name, the search moves on to the first later sibling with a
			// matching name and inserts the markup there in the same way.
			XmlNode target = next.NextSibling;
			while (target != null && target.LocalName.ToLower() != ColumnCollection.ᝎ && target.LocalName.ToLower() != ColumnCollection.ᝎ)
				target = target.NextSibling;

			if (target == null)
				continue;

			string targetName = target.LocalName.ToLower();
			if (targetName != ColumnCollection.ᝎ && targetName != ColumnCollection.ᝎ)
				continue;

			if (previous != null) {
				string previousXml = previous.OuterXml.Replace(ColumnCollection.ᝎ, string.Empty).Replace(ColumnCollection.ᝎ, string.Empty);
				string targetXml = target.InnerXml.Replace(ColumnCollection.ᝎ, string.Empty).Replace(ColumnCollection.ᝎ, string.Empty);
				int position = targetXml.IndexOf(previousXml, 0);
				target.InnerXml = targetXml.Insert(position + previousXml.Length, movedXml);
			}
			else {
				string targetXml = target.InnerXml.Replace(ColumnCollection.ᝎ, string.Empty).Replace(ColumnCollection.ᝎ, string.Empty);
				target.InnerXml = targetXml.Insert(0, movedXml);
			}
		}

		// Clears currentParagraph so that later content does not append to a paragraph left inside
		// the last cell.
		currentParagraph = null;
	}
}
