/*
 * Builds Table, TableRow and TableCell objects from table-related XML nodes while the importer
 * walks the HTML tree. Opening a row or cell pushes onto parallel stacks (rowStack, cellStack,
 * nodeStack, BodyStack, RunStack, SavedElements and the style stack), and the matching close pops
 * them in reverse order, so each open must be paired with its close. ProcessRowNode and
 * ProcessCellNode recurse through ProcessChildNodes and then close themselves. ApplyColumnSpans
 * closes a row, and ProcessTableNode closes the table and adds it to the enclosing body. Column
 * grid data comes from the BitTables on top of NoteStack, and per-column attribute dictionaries
 * collect in AttributeSets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
	/// <summary>
	/// Acts only when table is on top of tableStack, so a close for any other table does nothing.
	/// </summary>
	private void ProcessTableNode(XmlNode node, BitTables columns, Table table)
	{
		if (tableStack.Count == 0 || tableStack.Peek() != table)
		{
			return;
		}
		// A still-open row of this table is closed first, so its run, context and style entries
		// are popped before the table's own.
		if (rowStack.Count > 0 && rowStack.Peek().OwnerTable == table)
		{
			ApplyColumnSpans(rowStack.Peek(), table);
		}
		if (RunStack.Count > 0)
		{
			RunStack.Pop();
		}
		if (NoteStack.Count > 0)
		{
			// The grid popped from NoteStack replaces the columns argument whenever one is
			// present.
			columns = NoteStack.Pop();
		}
		if (SavedElements.Count > 0)
		{
			currentContext = SavedElements.Pop();
		}
		PopStyle(true);
		columns.ApplyNestedTableLayout(table, TextState.Spans);
		// Content after a table whose parent name matches this decoded constant is offset by the
		// table width; in every other case the margin goes back to zero.
		if (node.ParentNode.Name == ColumnCollection.b("~H|Œ", 6))
		{
			CurrentMarginLeft = table.Width;
		}
		else
		{
			CurrentMarginLeft = 0f;
		}
		// ProcessRowNode records CurrentRowIndex for rows under the same constant parent; that row
		// is added again at the end, and -1 marks that none is pending.
		if (CurrentRowIndex != -1)
		{
			table.Rows.Add(table.Rows[CurrentRowIndex]);
			CurrentRowIndex = -1;
		}
		// The finished table joins the body on top of BodyStack, which is the enclosing cell or
		// the outer body.
		bodyRegions = BodyStack.Peek();
		currentTable = table;
		bodyRegions.Add(table);
		tableStack.Pop();
		// The second PopStyle runs only when the outermost table closes.
		if (tableStack.Count == 0)
		{
			PopStyle(true);
		}
		nodeStack.Pop();
		// Column attributes are restored from the min stack, or cleared when it is empty, so they
		// do not carry over into the next table.
		if (min.Count > 0)
		{
			AttributeSets = min.Pop();
		}
		else
		{
			AttributeSets = null;
		}
		RestoreTableState();
	}

	private void ProcessNestedTable(XmlNode node)
	{
		if (tableStack.Count == 0)
		{
			return;
		}
		Table table = tableStack.Peek();
		// The value returned by nzx is held on RowFormats and handed to uyn once the children are
		// processed.
		RowFormats.Push(table.TableFormat.nzx());
		RunStack.Push(RunStack.Peek().Clone());
		ApplyTableAttributes(node, NoteStack.Peek(), RunStack.Peek());
		ProcessChildNodes(node.ChildNodes);
		RunStack.Pop();
		table.TableFormat.uyn(RowFormats.Pop());
	}

	private void CollectRowAttributes(XmlNode node)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
		// ReadAttributes returns a count, and the dictionary is added that many times, one entry
		// per column. With a count of 3, the same dictionary fills three slots.
		int num = ReadAttributes(node, dictionary);
		if (node.ChildNodes.Count > 0)
		{
			// When the node has children, only non-whitespace children whose name matches the
			// constant add entries, and the node's own dictionary is dropped.
			foreach (XmlNode childNode in node.ChildNodes)
			{
				if (childNode.NodeType == XmlNodeType.Whitespace || !(childNode.Name.ToLower() == ColumnCollection.b("\"\u0006\u001f\u0007\u000b\u0019\u0017\u001d", 14)))
				{
					continue;
				}
				dictionary = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
				num = ReadAttributes(childNode, dictionary);
				if (AttributeSets == null)
				{
					AttributeSets = new List<Dictionary<string, string>>();
				}
				for (int i = 0; i < num; i++)
				{
					AttributeSets.Add(dictionary);
				}
			}
			return;
		}
		if (AttributeSets == null)
		{
			AttributeSets = new List<Dictionary<string, string>>();
		}
		for (int j = 0; j < num; j++)
		{
			AttributeSets.Add(dictionary);
		}
	}

	private void ReadTableAttributes(XmlNode node)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
		int num = ReadAttributes(node, dictionary);
		if (AttributeSets == null)
		{
			AttributeSets = new List<Dictionary<string, string>>();
		}
		for (int i = 0; i < num; i++)
		{
			AttributeSets.Add(dictionary);
		}
	}

	private void ProcessCellNode(XmlNode node)
	{
		// A cell of the top table that is still open is closed before the new one starts.
		if (BodyStack.Count > 0 && BodyStack.Peek().Owner is TableCell && tableStack.Peek() == BodyStack.Peek().Owner.Owner.Owner as Table)
		{
			ExitTableCell(nodeStack.Peek(), cellStack.Peek());
		}
		TableRow tableRow;
		// With no open row for the top table, an implicit row is created with its own style and
		// run entries, which ApplyColumnSpans later pops.
		if (tableStack.Count > 0 && (rowStack.Count == 0 || rowStack.Peek().OwnerTable != tableStack.Peek()))
		{
			PushStyle();
			tableRow = tableStack.Peek().AddRow(true, false);
			rowStack.Push(tableRow);
			RunStack.Push(RunStack.Peek().Clone());
		}
		else
		{
			// The row stack must be exactly one deeper than the cell stack; otherwise the node's
			// children are treated as ordinary content.
			if (rowStack.Count <= 0 || rowStack.Count != cellStack.Count + 1)
			{
				ProcessChildNodes(node.ChildNodes);
				return;
			}
			tableRow = rowStack.Peek();
		}
		// The cell's HTML column comes from the grid for the current last row.
		int num = NoteStack.Peek().GetGridValue(tableRow.OwnerTable.Rows.Count - 1);
		TableCell tableCell = tableRow.AddCell(false);
		tableCell.HTMLColIndex = num;
		IsUnderlineText = false;
		bodyRegions = tableCell.Items;
		cellStack.Push(tableCell);
		nodeStack.Push(node);
		BodyStack.Push(bodyRegions);
		tableCell.CellFormat.IsAutoResized = true;
		currentParagraph = null;
		PushStyle();
		// Cells whose name matches this constant start out centred and bold.
		if (node.Name.ToLower() == ColumnCollection.b("\"\u0006\u001f\u0007\u000b\u0019\u0017\u001d", 10))
		{
			GetOrCreateCurrentElement().SetAlignment(HorizontalAlignment.Center);
			GetOrCreateCurrentElement().SetIsBold(true);
		}
		RunStack.Push(RunStack.Peek().Clone());
		ApplyCellAttributes(node, tableCell, tableRow.OwnerTable.Rows.Count - 1, NoteStack.Peek(), RunStack.Peek());
		SavedElements.Push(currentContext);
		currentContext = GetOrCreateCurrentElement().Clone();
		ParagraphStates.Push(true);
		ProcessChildNodes(node.ChildNodes);
		ExitTableCell(node, tableCell);
		// A paragraph follows a trailing nested table, so the cell does not end with a table.
		if (tableCell.ChildObjects.LastItem is Table)
		{
			tableCell.AddParagraph();
		}
	}

	private void ExitTableCell(XmlNode node, TableCell cell)
	{
		// Ignored unless cell is the open top cell; BodyStack always keeps at least one entry.
		if (cellStack.Count == 0 || cell != cellStack.Peek())
		{
			return;
		}
		if (BodyStack.Count > 1)
		{
			BodyStack.Pop();
			bodyRegions = BodyStack.Peek();
		}
		ParagraphStates.Pop();
		if (SavedElements.Count > 0)
		{
			currentContext = SavedElements.Pop();
		}
		PopStyle(true);
		cellStack.Pop();
		nodeStack.Pop();
		RunStack.Pop();
	}

	private void ProcessRowNode(XmlNode node)
	{
		// Nodes matching this constant, and rows outside any table, pass straight through to their
		// children.
		if (node.Name.ToLower() == ColumnCollection.b("\"\u0006\u001f\u0007\u000b\u0019\u0017\u001d", 16) || tableStack.Count == 0)
		{
			ProcessChildNodes(node.ChildNodes);
			return;
		}
		Table table = tableStack.Peek();
		if (rowStack.Count > 0 && rowStack.Peek() == table.LastRow)
		{
			ApplyColumnSpans(rowStack.Peek(), tableStack.Peek());
		}
		TableRow tableRow = table.AddRow(true, false);
		rowStack.Push(tableRow);
		nodeStack.Push(node);
		// Only the first row takes the table format.
		if (tableRow == table.FirstRow)
		{
			tableRow.RowFormat.uyn(table.TableFormat);
		}
		if (node.ParentNode.Name == ColumnCollection.b("~H|Œ", 16))
		{
			tableRow.IsHeader = true;
		}
		else if (tableRow.IsHeader)
		{
			tableRow.IsHeader = false;
		}
		if (node.ParentNode.Name == ColumnCollection.b("~H|Œ", 16))
		{
			CurrentRowIndex = table.Rows.Count - 1;
		}
		PushStyle();
		RunStack.Push(RunStack.Peek().Clone());
		ApplyRowAttributes(node, tableRow, RunStack.Peek());
		SavedElements.Push(currentContext);
		currentContext = GetOrCreateCurrentElement().Clone();
		// The grid is reset before this row's cells are read.
		NoteStack.Peek().Reset();
		ProcessChildNodes(node.ChildNodes);
		ApplyColumnSpans(tableRow, table);
	}

	private void ApplyColumnSpans(TableRow row, Table table)
	{
		if (rowStack.Count == 0 || row != rowStack.Peek())
		{
			return;
		}
		BitTables columns = NoteStack.Peek();
		// A row with no cells gets a borderless filler spanning the previous row's cells. If that
		// row had 3 cells, a Start cell gets bmb 3 and is followed by two Continue cells with
		// consecutive column indexes.
		if (row.Cells.Count == 0)
		{
			TableCell tableCell = row.AddCell(true);
			tableCell.CellFormat.Borders.BorderType = BorderStyle.None;
			int num = table.Rows[table.Rows.Count - 2].Cells.Count;
			if (num > 1)
			{
				tableCell.CellFormat.HorizontalMerge = CellMerge.Start;
				tableCell.bmb = num;
				int colIndex = tableCell.HTMLColIndex;
				while (num > 1)
				{
					TableCell mergedCell = tableCell.OwnerRow.AddCell(false);
					mergedCell.HTMLColIndex = ++colIndex;
					mergedCell.CellFormat.ImportContainer(tableCell.CellFormat);
					mergedCell.CellFormat.HorizontalMerge = CellMerge.Continue;
					columns.EnsureColumnCount(tableCell.OwnerRow.Cells.Count);
					num--;
				}
			}
			tableCell.CellFormat.IsAutoResized = true;
			tableCell.CellFormat.SamePaddingsAsTable = true;
			columns.SetGridValue(table.Rows.Count - 1, tableCell.HTMLColIndex, 1, tableCell.bmb);
			columns.RecordCellWidth(tableCell);
		}
		RunStack.Pop();
		if (SavedElements.Count > 0)
		{
			currentContext = SavedElements.Pop();
		}
		PopStyle(true);
		// The span map on top of TextState.Spans gains an entry keyed by its current count,
		// holding a copy of this row's widths; the widths are then cleared for the next row.
		columns.SpanMap = TextState.Spans.Pop();
		columns.SpanMap.Add(columns.SpanMap.Count, columns.ColumnWidths.Clone() as ArrayList);
		columns.ColumnWidths.Clear();
		TextState.Spans.Push(columns.SpanMap);
		cellVerticalAlignment = VerticalAlignment.Middle;
		if (rowStack.Count > 0)
		{
			rowStack.Pop();
		}
	}
}
