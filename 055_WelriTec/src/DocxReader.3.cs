/*
 * Builds comment markers and table objects from document XML read with an XmlReader. Comment start
 * and end markers go into the current paragraph's items, or into commentMarks when no owned list
 * is given; a start-and-end range is kept per comment id, and a comment stack is pushed on start
 * and popped on end. ReadTable walks a table's child elements and hands rows to ReadTableRow2,
 * which reads cells. Content controls around rows and cells go through ReadSdtRow, ReadSdtCell and
 * ReadCell, which can recurse into nested controls. The fields cellCounter and currentRow are
 * reset for each plain row and advanced as its cells are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxReader : IDisposable
{
	#region Import
	// Reads a comment start marker and registers it with its comment.
	private void ReadCommentStart(XmlReader reader, ParagraphItemCollection items)
	{
		string idText = reader.GetAttribute(aja.ᜀ(0), attributeDefaults[aja.ᜀ(0)]);
		// int.Parse throws on a missing or non-numeric id, which stops the read.
		int commentId = int.Parse(idText);
		CommentMark mark = new CommentMark(document, commentId);
		// A marker is placed inline only when the item list belongs to an owner; otherwise it is
		// parked in commentMarks.
		if (items != null && items.OwnerBase != null)
			items.Add(mark);
		else
			commentMarks.Add(mark);

		// Comments() is looked up by the raw attribute text, not by the parsed integer.
		if (Comments().ContainsKey(idText))
			CommentStack().Push(Comments()[idText]);

		// Only the first start seen for an id creates a range, so a repeated start keeps the
		// earlier start mark.
		if (!Helper().Contains(commentId))
		{
			CommentRange range = new CommentRange();
			range.SetStart(mark);
			Helper().Add(commentId, range);
		}
	}

	// Reads a comment end marker and closes the open comment.
	private void ReadCommentEnd(XmlReader reader, ParagraphItemCollection items)
	{
		int commentId = int.Parse(reader.GetAttribute(aja.ᜀ(0), attributeDefaults[aja.ᜀ(0)]));
		CommentMark mark = new CommentMark(document, commentId, CommentMarkType.CommentEnd);
		if (items != null && items.OwnerBase != null)
			items.Add(mark);
		else
			commentMarks.Add(mark);

		// The top entry is popped whatever its id, so ends are matched to starts by nesting order.
		if (commentStack != null && commentStack.Count > 0)
			commentStack.Pop();

		// An end with no recorded start still gets a marker but sets no range end.
		if (Helper().Contains(commentId))
			commentIndex.Get(commentId).SetEnd(mark);
	}

	// Adds a paragraph item to the comment being read.
	private void AppendParagraph(ParagraphBase item)
	{
		// Items read while no comment is current are dropped.
		if (CurrentComment() != null)
			CurrentComment().Items.Add(item);
	}

	// Reads a table element.
	private void ReadTable(XmlReader reader, Table table)
	{
		if (reader.LocalName != aja.ᜀ(4))
			throw new XmlException(aja.ᜀ(5));
		// An empty element returns before the null check, so a null table is accepted in that
		// case.
		if (reader.IsEmptyElement)
			return;
		if (table == null)
			throw new ArgumentException(aja.ᜀ(6));

		reader.Read();
		SkipToElement(reader);
		table.DocxTableFormat.Format.Paddings.Reset();

		// The loop ends when the reader reaches an element named like the table itself, which is
		// normally its closing tag.
		while (reader.LocalName != aja.ᜀ(4))
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == aja.ᜀ(7))
				{
					ReadElement(reader, table);
					// Properties are checked and then copied into TableFormat, so later rows see
					// the imported format.
					CheckTableFormat(table.DocxTableFormat);
					table.TableFormat.ImportContainer(table.DocxTableFormat.Format);
				}
				else if (name == aja.ᜀ(8))
				{
					ArrayList gridColumns = new ArrayList();
					// A new empty list is stored under attribute 5103 before parsing. For a
					// non-empty grid, a leading 0 is added to TableGrid first.
					table.TableFormat.SetAttr(5103, gridColumns);
					if (!reader.IsEmptyElement)
					{
						table.TableGrid.Add(0f);
						ParseTableGrid(reader, table, false);
					}
				}
				else if (name == aja.ᜀ(9))
				{
					TableRow row = new TableRow(document);
					table.Rows.Add(row);
					ApplyRowFormat(row, table);
					// cellCounter starts at -1 so that the first cell brings it to 0.
					cellCounter = -1;
					currentRow = 0;
					ReadTableRow2(reader, row);
					// Rows that end up with no cells are taken out of the table.
					if (row.Cells.Count <= 0)
						table.Rows.Remove(row);
					row.CompleteLoading();
				}
				else if (name == aja.ᜀ(10))
				{
					StructureDocumentTagRow sdtRow = new StructureDocumentTagRow(table);
					ReadSdtRow(reader, sdtRow, table);
					if (sdtRow.Cells.Count <= 0)
						table.Rows.Remove(sdtRow);
				}
				else if (name == aja.ᜀ(11))
				{
					ReadBookmarkStart(reader, null);
				}
				else if (name == aja.ᜀ(12))
				{
					ReadBlockObject(reader, table);
				}
			}
			reader.Read();
		}
	}

	// Reads a table row element.
	private void ReadTableRow2(XmlReader reader, TableRow row)
	{
		if (reader.LocalName != aja.ᜀ(6))
			throw new XmlException(aja.ᜀ(7));
		if (reader.IsEmptyElement)
			return;
		if (row == null)
			throw new ArgumentException(aja.ᜀ(8));

		reader.Read();
		SkipToElement(reader);

		while (reader.LocalName != aja.ᜀ(6))
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == aja.ᜀ(0))
				{
					ReadTableRow(reader, row);
				}
				else if (name == aja.ᜀ(1))
				{
					// The flag is set before reading, so the row is marked even if the element has
					// no content.
					row.HasTblPrEx = true;
					ReadElement(reader, row);
				}
				else if (name == aja.ᜀ(2))
				{
					StructureDocumentTagCell sdtCell = new StructureDocumentTagCell(row);
					ReadSdtCell(reader, sdtCell, row);
				}
				else if (name == aja.ᜀ(3))
				{
					TableCell cell = row.AddCell(false);
					cellCounter++;
					ReadCellContent(reader, cell);
					// currentRow adds up grid spans, not rows. For example, cells spanning 1 and 2
					// columns leave it at 3.
					currentRow += cell.GridSpan;
				}
				else if (name == aja.ᜀ(4))
				{
					ReadBookmarkStart(reader, null);
				}
				else if (name == aja.ᜀ(5))
				{
					ReadBlockObject(reader, row);
				}
			}
			reader.Read();
			// This loop skips to the next element after each step, unlike the table loop.
			SkipToElement(reader);
		}

		// Row-format fix-up runs only for plain rows, not for content-control rows.
		if (!(row is StructureDocumentTagRow))
			RowFormatHelper.Apply(row);
	}

	// Reads a content control that wraps a table cell.
	private void ReadSdtCell(XmlReader reader, StructureDocumentTagCell cell, TableRow row)
	{
		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();
		if (reader.IsEmptyElement)
			return;

		// The element name is saved so the loop stops at its matching closing tag. Nested controls
		// are consumed by the recursive call.
		string elementName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);

		while (reader.LocalName != elementName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == aja.ᜀ(0))
					ReadSdtProperties(reader, cell.SDTProperties);
				else if (name == aja.ᜀ(1))
					ReadCell(reader, cell, row);
				else if (name == aja.ᜀ(2))
					ReadCharacterFormat(reader, cell.BreakCharacterFormat);
			}
			reader.Read();
		}
	}

	// Reads the content of a content control that wraps a table cell.
	private void ReadCell(XmlReader reader, StructureDocumentTagCell cell, TableRow row)
	{
		if (reader == null)
			throw new ArgumentNullException(aja.ᜀ(0));

		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();

		string elementName = reader.LocalName;
		if (reader.IsEmptyElement)
			return;

		reader.Read();
		SkipToElement(reader);

		while (reader.LocalName != elementName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == aja.ᜀ(1))
				{
					// Cells inside a content control advance cellCounter but leave currentRow
					// unchanged.
					cellCounter++;
					ReadCellContent(reader, cell);
				}
				else if (name == aja.ᜀ(2))
				{
					StructureDocumentTagCell nestedCell = new StructureDocumentTagCell(row);
					ReadSdtCell(reader, nestedCell, row);
				}
			}
			reader.Read();
		}
	}

	// Reads a content control that wraps a table row.
	private void ReadSdtRow(XmlReader reader, StructureDocumentTagRow sdtRow, Table table)
	{
		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();
		if (reader.IsEmptyElement)
			return;

		string elementName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		// Passed by reference, so any change made by ReadStructureRow carries over to later rows
		// in the same control.
		bool isFirstRow = true;

		while (reader.LocalName != elementName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == aja.ᜀ(0))
					ReadSdtProperties(reader, sdtRow.SDTProperties);
				else if (name == aja.ᜀ(1))
					ReadStructureRow(reader, sdtRow, table, ref isFirstRow);
				else if (name == aja.ᜀ(2))
					ReadCharacterFormat(reader, sdtRow.BreakCharacterFormat);
			}
			reader.Read();
		}
	}
	#endregion
}
