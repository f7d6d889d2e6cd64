/*
 * Reads table, row, cell and structured-document-tag markup from a forward-only XmlReader into the
 * WelriTec document model, and records comment end marks. Each reader method skips to the next
 * element and remembers its local name. It returns at once on an empty element, then consumes
 * child nodes until the reader again sits on a node with that name. ReadTable builds rows,
 * ReadTableRow builds cells, and the Sdt methods recurse into nested tag rows and cells. All of
 * them share the GridColumn and depth counters, which are reset before each row is read.
 */
using System;
using System.Collections;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class HtmlDeserializer : IDisposable
{
	/// <summary>
	/// Reads the content of a tag row: plain rows are loaded into the tag row itself, and nested
	/// tag rows get a new StructureDocumentTagRow parented to it and recurse through
	/// ReadSdtRowContent. The caller's execLoadTableRow flag is cleared once a row has been read.
	/// </summary>
	private void ReadSdtRowContentTracked(XmlReader reader, StructureDocumentTagRow structureDocumentTagRow, Table table, ref bool execLoadTableRow)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 15));
		}
		// Skips whitespace and other non-element nodes so that LocalName and IsEmptyElement
		// describe the start tag.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		// An empty element has no closing tag to stop the loop, so it returns before reading any
		// children.
		string endTag = reader.LocalName;
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != endTag)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == BookmarkStart.b("", 15))
				{
					ApplyTableBorders(structureDocumentTagRow, table);
					// GridColumn starts at -1 so the first cell's increment makes it 0, and depth
					// then sums GridSpan; for example, cells spanning 2 and 1 leave GridColumn 1
					// and depth 3.
					GridColumn = -1;
					depth = 0;
					ReadTableRow(reader, structureDocumentTagRow);
					if (execLoadTableRow)
					{
						execLoadTableRow = false;
					}
				}
				else if (name == BookmarkStart.b("", 15))
				{
					StructureDocumentTagRow nestedRow = new StructureDocumentTagRow(structureDocumentTagRow);
					ReadSdtRowContent(reader, nestedRow, table);
				}
			}
			reader.Read();
		}
	}

	/// <summary>
	/// Sends tag properties to SDTProperties, content to ReadSdtCellContent, and character
	/// formatting to BreakCharacterFormat.
	/// </summary>
	private void ReadSdtCell(XmlReader reader, StructureDocumentTagCell structureDocumentTagCell, TableRow tableRow)
	{
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string endTag = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != endTag)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == BookmarkStart.b("", 1))
				{
					ParseSdtProperties(reader, structureDocumentTagCell.SDTProperties);
				}
				else if (name == BookmarkStart.b("", 1))
				{
					ReadSdtCellContent(reader, structureDocumentTagCell, tableRow);
				}
				else if (name == BookmarkStart.b("", 1))
				{
					ReadCharacterFormat2(reader, structureDocumentTagCell.BreakCharacterFormat);
				}
			}
			reader.Read();
		}
	}

	/// <summary>
	/// Each cell element advances GridColumn and is read into sdtCell; a nested tag cell gets a new
	/// StructureDocumentTagCell on the same tableRow and recurses through ReadSdtCell.
	/// </summary>
	private void ReadSdtCellContent(XmlReader reader, StructureDocumentTagCell sdtCell, TableRow tableRow)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 18));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		string endTag = reader.LocalName;
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != endTag)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == BookmarkStart.b("", 18))
				{
					GridColumn++;
					ReadCellContent(reader, sdtCell);
				}
				else if (name == BookmarkStart.b("", 18))
				{
					StructureDocumentTagCell nestedCell = new StructureDocumentTagCell(tableRow);
					ReadSdtCell(reader, nestedCell, tableRow);
				}
			}
			reader.Read();
		}
	}

	private void ReadSdtRowContent(XmlReader reader, StructureDocumentTagRow structureDocumentTagRow, Table table)
	{
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string endTag = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		// Starts true for each tag row and is passed by reference, so the tracked reader can clear
		// it after its first row.
		bool execLoadTableRow = true;
		while (reader.LocalName != endTag)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == BookmarkStart.b("", 15))
				{
					ParseSdtProperties(reader, structureDocumentTagRow.SDTProperties);
				}
				else if (name == BookmarkStart.b("", 15))
				{
					ReadSdtRowContentTracked(reader, structureDocumentTagRow, table, ref execLoadTableRow);
				}
				else if (name == BookmarkStart.b("", 15))
				{
					ReadCharacterFormat2(reader, structureDocumentTagRow.BreakCharacterFormat);
				}
			}
			reader.Read();
		}
	}

	/// <summary>
	/// int.Parse throws if the id attribute is missing or not numeric. The mark goes into the
	/// paragraph list only when that list has an owner, and is otherwise kept in commentMarks.
	/// </summary>
	private void ReadCommentEnd(XmlReader reader, ParagraphItemCollection lists)
	{
		int commentId = int.Parse(reader.GetAttribute(BookmarkStart.b("", 7), namespaceUris[BookmarkStart.b("", 7)]));
		CommentMark commentEnd = new CommentMark(document, commentId, CommentMarkType.CommentEnd);
		if (lists != null && lists.OwnerBase != null)
		{
			lists.Add(commentEnd);
		}
		else
		{
			commentMarks.Add(commentEnd);
		}
		// Pops the most recent open comment whatever its id, then links the end mark only when the
		// context knows that id.
		if (commentStack != null && commentStack.Count > 0)
		{
			commentStack.Pop();
		}
		if (Context().ContainsComment(commentId))
		{
			commentRegistry.Find(commentId).SetCommentEnd(commentEnd);
		}
	}

	/// <summary>
	/// The element name is checked before the table, so an empty element returns even when table is
	/// null.
	/// </summary>
	private void ReadTable(XmlReader reader, Table table)
	{
		if (reader.LocalName != BookmarkStart.b("", 4))
		{
			throw new XmlException(BookmarkStart.b("", 4));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		if (table == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 4));
		}
		reader.Read();
		SkipToElement(reader);
		// Paddings are reset before any property child is read, so only values from this element
		// remain.
		table.TableFormat.Paddings.Reset();
		while (reader.LocalName != BookmarkStart.b("", 4))
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == BookmarkStart.b("", 4))
				{
					ParseNode(reader, table);
				}
				else if (name == BookmarkStart.b("", 4))
				{
					ArrayList grid = new ArrayList();
					// A fresh list is stored under attribute 5103; when the grid element has
					// children, a leading 0 is added to TableGrid before ReadTableGrid fills it.
					table.TableFormat.SetAttr(5103, grid);
					if (!reader.IsEmptyElement)
					{
						table.TableGrid.Add(0f);
						ReadTableGrid(reader, table, false);
					}
				}
				else if (name == BookmarkStart.b("", 4))
				{
					TableRow tableRow = new TableRow(document);
					table.Rows.Add(tableRow);
					ApplyTableBorders(tableRow, table);
					GridColumn = -1;
					depth = 0;
					ReadTableRow(reader, tableRow);
					// A row that produced no cells is taken out of the table, but FinishLoading
					// still runs on it.
					if (tableRow.Cells.Count <= 0)
					{
						table.Rows.Remove(tableRow);
					}
					tableRow.FinishLoading();
				}
				else if (name == BookmarkStart.b("", 4))
				{
					StructureDocumentTagRow sdtRow = new StructureDocumentTagRow(table);
					ReadSdtRowContent(reader, sdtRow, table);
					// Removes the tag row when reading left it with no cells.
					if (sdtRow.Cells.Count <= 0)
					{
						table.Rows.Remove(sdtRow);
					}
				}
				else if (name == BookmarkStart.b("", 4))
				{
					ReadMarks(reader, null);
				}
				else if (name == BookmarkStart.b("", 4))
				{
					ReadMarkupElement(reader, table);
				}
			}
			reader.Read();
		}
	}

	/// <summary>
	/// Unlike the Sdt readers, this loop calls SkipToElement after every Read, so it moves straight
	/// between elements.
	/// </summary>
	private void ReadTableRow(XmlReader reader, TableRow tableRow)
	{
		if (reader.LocalName != BookmarkStart.b("", 1))
		{
			throw new XmlException(BookmarkStart.b("", 1));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		if (tableRow == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 1));
		}
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != BookmarkStart.b("", 1))
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == BookmarkStart.b("", 1))
				{
					ReadRowFormat(reader, tableRow);
				}
				else if (name == BookmarkStart.b("", 1))
				{
					tableRow.HasTblPrEx = true;
					ParseNode(reader, tableRow);
				}
				else if (name == BookmarkStart.b("", 1))
				{
					StructureDocumentTagCell sdtCell = new StructureDocumentTagCell(tableRow);
					ReadSdtCell(reader, sdtCell, tableRow);
				}
				else if (name == BookmarkStart.b("", 1))
				{
					TableCell cell = tableRow.AddCell(false);
					GridColumn++;
					ReadCellContent(reader, cell);
					// depth counts grid columns consumed, so a merged cell adds its full span.
					depth += cell.GridSpan;
				}
				else if (name == BookmarkStart.b("", 1))
				{
					ReadMarks(reader, null);
				}
				else if (name == BookmarkStart.b("", 1))
				{
					ReadMarkupElement(reader, tableRow);
				}
			}
			reader.Read();
			SkipToElement(reader);
		}
		// Only plain rows are normalized; tag rows skip it.
		if (!(tableRow is StructureDocumentTagRow))
		{
			TableRowHelper.Normalize(tableRow);
		}
	}

	/// <summary>
	/// Items are added only while a comment is open and are otherwise not stored here.
	/// </summary>
	private void AddParagraphItem(ParagraphBase paraBase)
	{
		if (CurrentComment() != null)
		{
			CurrentComment().Items.Add(paraBase);
		}
	}
}
