/*
 * Builds tables from a forward-only XmlReader over WordprocessingML, along with their properties,
 * grid, rows and cells, and the content controls (sdt) that wrap rows or cells; it also records
 * comment end marks. Each Read method expects the reader to be on its start element, steps inside
 * and dispatches on child local names. Its loop ends at the first node with the same local name,
 * which is meant to be the closing tag. Row content controls recurse through ReadRowSdt,
 * ReadNestedRowSdt and ReadRow, and cell content controls through ReadCellSdt and ReadCell. The
 * shared ListLevel and TableDepth counters are reset before each row and advanced for each cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class WordXmlImporter
{
	/// <summary>
	/// The id attribute goes through int.Parse, so a missing or non-numeric id throws. The end mark
	/// goes into the paragraph items only when they have an owner; otherwise it is kept in
	/// CommentMarks.
	/// </summary>
	private void ReadCommentMark(XmlReader reader, ParagraphItemCollection items)
	{
		int num = int.Parse(reader.GetAttribute("id", this.attributeNames["id"]));
		CommentMark commentMark = new CommentMark(this.document, num, CommentMarkType.CommentEnd);
		if (items != null && items.OwnerBase != null)
		{
			items.Add(commentMark);
		}
		else
		{
			this.CommentMarks.Add(commentMark);
		}
		// Closing a comment pops the innermost open one, and an empty or null stack is passed over
		// without error.
		if (this.CommentStack != null && this.CommentStack.Count > 0)
		{
			this.CommentStack.Pop();
		}
		if (this.GetExporterState().vjs(num))
		{
			this.Exporter.vju(num).vjp(commentMark);
		}
	}

	/// <summary>
	/// Items are attached only while a comment is open; otherwise they are dropped.
	/// </summary>
	private void AddToCurrentComment(ParagraphBase item)
	{
		if (this.GetCurrentComment() != null)
		{
			this.GetCurrentComment().Items.Add(item);
		}
	}

	/// <summary>
	/// An empty &lt;tbl/&gt; returns before the null check and leaves the table untouched. On a
	/// normal return the reader is left on the &lt;/tbl&gt; node, and the caller must advance past
	/// it.
	/// </summary>
	private void ReadTable(XmlReader reader, Table table)
	{
		if (reader.LocalName != "tbl")
		{
			throw new XmlException("[ReadTable] ==> Caller expected to find an element of the form <tbl:...>, but did not.");
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		if (table == null)
		{
			throw new ArgumentException("[ReadTable] ==> Parameter 1 was null.");
		}
		reader.Read();
		this.SkipToElement(reader);
		table.TableFormat.Paddings.ajic();
		while (reader.LocalName != "tbl")
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "tblPr")
			{
				this.ReadTableContent(reader, table);
			}
			else if (localName == "tblGrid")
			{
				// The list is stored as a format attribute even when tblGrid is empty, so the
				// attribute exists for every table that has a grid element.
				ArrayList gridColumns = new ArrayList();
				table.TableFormat.SetAttr(5103, gridColumns);
				if (!reader.IsEmptyElement)
				{
					table.TableGrid.Add(0f);
					this.ReadGridColumns(reader, table, false);
				}
			}
			else if (localName == "tr")
			{
				TableRow tableRow = new TableRow(this.document);
				table.Rows.Add(tableRow);
				this.ApplyTableBorders(tableRow, table);
				// Starting ListLevel at -1 makes the first tc raise it to 0. TableDepth adds up
				// the GridSpan of each cell, so cells spanning 1 and 2 columns leave it at 3.
				this.ListLevel = -1;
				this.TableDepth = 0;
				this.ReadRow(reader, tableRow);
				// A row that ends with no cells, such as a tr holding only trPr, is taken out of
				// the table again.
				if (tableRow.Cells.Count <= 0)
				{
					table.Rows.Remove(tableRow);
				}
				tableRow.awh();
			}
			else if (localName == "sdt")
			{
				// Rows inside the content control are read by ReadRowSdt. If the control produced
				// no cells, it is removed from the table.
				StructureDocumentTagRow structureDocumentTagRow = new StructureDocumentTagRow(table);
				this.ReadRowSdt(reader, structureDocumentTagRow, table);
				if (structureDocumentTagRow.Cells.Count <= 0)
				{
					table.Rows.Remove(structureDocumentTagRow);
				}
			}
			else if (localName == "bookmarkStart")
			{
				this.ReadBookmarkStart(reader, null);
			}
			else if (localName == "bookmarkEnd")
			{
				this.ReadBookmarkTarget(reader, table);
			}
			// Every branch is followed by exactly one Read, so each nested reader must leave the
			// reader on its own closing tag.
			reader.Read();
		}
	}

	private void ReadRow(XmlReader reader, TableRow row)
	{
		if (reader.LocalName != "tr")
		{
			throw new XmlException("[ReadRow] ==> Caller expected to find an element of the form <tr:...>, but did not.");
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		if (row == null)
		{
			throw new ArgumentException("[ReadRow] ==> Parameter 1 was null.");
		}
		reader.Read();
		this.SkipToElement(reader);
		while (reader.LocalName != "tr")
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				this.SkipToElement(reader);
				continue;
			}
			string localName = reader.LocalName;
			// The name-to-case table is built on the first call and reused afterwards. Elements
			// not in it fall through and are skipped.
			if (LookupTables.ahqn == null)
			{
				LookupTables.ahqn = new Dictionary<string, int>(6)
				{
					{
						"trPr",
						0
					},
					{
						"tblPrEx",
						1
					},
					{
						"sdt",
						2
					},
					{
						"tc",
						3
					},
					{
						"bookmarkStart",
						4
					},
					{
						"bookmarkEnd",
						5
					}
				};
			}
			int num;
			if (localName != null && LookupTables.ahqn.TryGetValue(localName, out num))
			{
				switch (num)
				{
				case 0:
					this.ReadRowFormat(reader, row);
					break;
				case 1:
					// The flag marks that this row carries its own table property exceptions,
					// which are then read into the row itself.
					row.HasTblPrEx = true;
					this.ReadTableContent(reader, row);
					break;
				case 2:
					StructureDocumentTagCell structureDocumentTagCell = new StructureDocumentTagCell(row);
					this.ReadCellSdt(reader, structureDocumentTagCell, row);
					break;
				case 3:
					TableCell tableCell = row.AddCell(false);
					this.ListLevel++;
					this.ReadCellContent(reader, tableCell);
					// This uses the span read from the cell's properties, which is why it comes
					// after ReadCellContent.
					this.TableDepth += tableCell.GridSpan;
					break;
				case 4:
					this.ReadBookmarkStart(reader, null);
					break;
				case 5:
					this.ReadBookmarkTarget(reader, row);
					break;
				}
			}
			reader.Read();
			this.SkipToElement(reader);
		}
		// StructureDocumentTagRow instances also pass through here from ReadNestedRowSdt, and they
		// skip the row finalizer.
		if (!(row is StructureDocumentTagRow))
		{
			RowFinalizer.mfg(row);
		}
	}

	private void ReadCellSdt(XmlReader reader, StructureDocumentTagCell cell, TableRow row)
	{
		// This advances to the sdt element itself and remembers its name as the loop terminator.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string text = reader.LocalName;
		reader.Read();
		this.SkipToElement(reader);
		while (reader.LocalName != text)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "sdtPr")
			{
				this.ReadSdtProperties(reader, cell.SDTProperties);
			}
			else if (localName == "sdtContent")
			{
				this.ReadCell(reader, cell, row);
			}
			else if (localName == "sdtEndPr")
			{
				// sdtEndPr holds the run formatting for the control's end, which is read into
				// BreakCharacterFormat.
				this.ReadCharacterFormat(reader, cell.BreakCharacterFormat);
			}
			reader.Read();
		}
	}

	/// <summary>
	/// Each tc inside the content control is read into the same sdt cell object. Unlike ReadRow,
	/// this does not add the cell's GridSpan to TableDepth.
	/// </summary>
	private void ReadCell(XmlReader reader, StructureDocumentTagCell cell, TableRow row)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("[ReadCell] ==> Parameter 1 was null.");
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		string a = reader.LocalName;
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		this.SkipToElement(reader);
		while (reader.LocalName != a)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "tc")
			{
				this.ListLevel++;
				this.ReadCellContent(reader, cell);
			}
			else if (localName == "sdt")
			{
				// A nested content control gets a new sdt cell attached to the same row.
				StructureDocumentTagCell structureDocumentTagCell = new StructureDocumentTagCell(row);
				this.ReadCellSdt(reader, structureDocumentTagCell, row);
			}
			reader.Read();
		}
	}

	private void ReadRowSdt(XmlReader reader, StructureDocumentTagRow sdtRow, Table table)
	{
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string text = reader.LocalName;
		reader.Read();
		this.SkipToElement(reader);
		// The flag is passed by reference, so it stays cleared across later sdtContent blocks of
		// the same control.
		bool isFirstRow = true;
		while (reader.LocalName != text)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "sdtPr")
			{
				this.ReadSdtProperties(reader, sdtRow.SDTProperties);
			}
			else if (localName == "sdtContent")
			{
				this.ReadNestedRowSdt(reader, sdtRow, table, ref isFirstRow);
			}
			else if (localName == "sdtEndPr")
			{
				this.ReadCharacterFormat(reader, sdtRow.BreakCharacterFormat);
			}
			reader.Read();
		}
	}

	private void ReadNestedRowSdt(XmlReader reader, StructureDocumentTagRow sdtRow, Table table, ref bool isFirstRow)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("[ReadNestedRowSdt] ==> Parameter 1 was null.");
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		string text = reader.LocalName;
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		this.SkipToElement(reader);
		while (reader.LocalName != text)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "tr")
			{
				// Each tr is read into sdtRow itself, with the same border and counter resets that
				// ReadTable applies to plain rows.
				this.ApplyTableBorders(sdtRow, table);
				this.ListLevel = -1;
				this.TableDepth = 0;
				this.ReadRow(reader, sdtRow);
				if (isFirstRow)
				{
					isFirstRow = false;
				}
			}
			else if (localName == "sdt")
			{
				// A nested control becomes a child StructureDocumentTagRow built from this one,
				// and it is read recursively.
				StructureDocumentTagRow structureDocumentTagRow = new StructureDocumentTagRow(sdtRow);
				this.ReadRowSdt(reader, structureDocumentTagRow, table);
			}
			reader.Read();
		}
	}
}
