/*
 * Builds table rows and structured-document-tag cells and rows from XML by dispatching on each
 * child element's local name. ReadTable fills a TableRow, while the structured readers recurse
 * into one another for nested tags. Each reader starts on a start element and reads up to the node
 * sharing its local name, leaving the caller to advance past it. The cellIndex field is shared:
 * ReadStructuredRow resets it to -1 before a row, and each cell read first increments it, so the
 * first cell sees 0.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentXmlReader : IDisposable
{

	private void ReadTable(XmlReader reader, TableRow row)
	{
		// The reader must sit on the expected row element; any other element aborts parsing with
		// an XmlException.
		if (reader.LocalName != ClipboardData.b("", 18))
		{
			throw new XmlException(ClipboardData.b("", 18));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		if (row == null)
		{
			// A null row is rejected only for non-empty elements, because an empty element returns
			// before the row is used.
			throw new ArgumentException(ClipboardData.b("", 18));
		}
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != ClipboardData.b("", 18))
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				int index;
				if (name != null)
				{
					// The name-to-case map is built on first use and kept in a static field, so
					// later calls reuse it.
					if (LookupTables.vxp == null)
					{
						Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
						dictionary.Add(ClipboardData.b("", 18), 0);
						dictionary.Add(ClipboardData.b("", 18), 1);
						dictionary.Add(ClipboardData.b("", 18), 2);
						dictionary.Add(ClipboardData.b("", 18), 3);
						dictionary.Add(ClipboardData.b("", 18), 4);
						dictionary.Add(ClipboardData.b("", 18), 5);
						LookupTables.vxp = dictionary;
					}
					// Child elements whose names are not in the map are skipped; the reader still
					// advances past them below.
					if (LookupTables.vxp.TryGetValue(name, out index))
					{
						switch (index)
						{
						case 0:
							ReadTableRow(reader, row);
							break;
						case 1:
							// The flag is set before reading, so it stays true even if the child
							// element is empty.
							row.HasTblPrEx = true;
							ReadTableElement(reader, row);
							break;
						case 2:
							StructureDocumentTagCell structureDocumentTagCell = new StructureDocumentTagCell(row);
							ReadStructuredCell(reader, structureDocumentTagCell, row);
							break;
						case 3:
							// The cell is appended to the row before its content is read, and
							// cellIndex is incremented first so the cell reader sees its position.
							TableCell tableCell = row.AddCell(false);
							cellIndex++;
							ReadTableCell(reader, tableCell);
							break;
						case 4:
							ReadBookmarkStart(reader, null);
							break;
						case 5:
							ReadBlockElement(reader, row);
							break;
						}
					}
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	private void ReadStructuredCell(XmlReader reader, StructureDocumentTagCell cell, TableRow row)
	{
		// Skips declarations, whitespace and other non-element nodes until the reader reaches the
		// opening tag.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The opening tag's name is kept so the loop stops at its matching end node, whatever the
		// tag is called.
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null)
				{
					if (name == ClipboardData.b("", 2))
					{
						ReadSdtProperties(reader, cell.SDTProperties);
					}
					else if (name == ClipboardData.b("", 2))
					{
						ReadCellContent(reader, cell, row);
					}
					else if (name == ClipboardData.b("", 2))
					{
						ReadCharacterFormat(reader, cell.BreakCharacterFormat);
					}
				}
			}
			reader.Read();
		}
	}

	/// <summary>
	/// Gathers the cells of a structured cell tag; nested tags recurse through ReadStructuredCell.
	/// </summary>
	private void ReadCellContent(XmlReader reader, StructureDocumentTagCell cell, TableRow row)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 16));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		string elementName = reader.LocalName;
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null)
				{
					if (name == ClipboardData.b("", 16))
					{
						// A cell read here counts toward the row's cellIndex the same way as a
						// plain cell in ReadTable.
						cellIndex++;
						ReadTableCell(reader, cell);
					}
					else if (name == ClipboardData.b("", 16))
					{
						StructureDocumentTagCell structureDocumentTagCell = new StructureDocumentTagCell(row);
						ReadStructuredCell(reader, structureDocumentTagCell, row);
					}
				}
			}
			reader.Read();
		}
	}

	private void ReadRowContent(XmlReader reader, StructureDocumentTagRow structuredRow, Table table)
	{
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		// Shared by reference with ReadStructuredRow, which clears it once the first row has been
		// read.
		bool isFirstRow = true;
		while (reader.LocalName != elementName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null)
				{
					if (name == ClipboardData.b("", 16))
					{
						ReadSdtProperties(reader, structuredRow.SDTProperties);
					}
					else if (name == ClipboardData.b("", 16))
					{
						ReadStructuredRow(reader, structuredRow, table, ref isFirstRow);
					}
					else if (name == ClipboardData.b("", 16))
					{
						ReadCharacterFormat(reader, structuredRow.BreakCharacterFormat);
					}
				}
			}
			reader.Read();
		}
	}

	private void ReadStructuredRow(XmlReader reader, StructureDocumentTagRow structuredRow, Table table, ref bool isFirstRow)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(ClipboardData.b("", 19));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		string elementName = reader.LocalName;
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null)
				{
					if (name == ClipboardData.b("", 19))
					{
						// Borders are applied and cellIndex is reset before ReadTable, so the
						// row's cells are numbered from 0.
						ApplyRowBorders(structuredRow, table);
						cellIndex = -1;
						ReadTable(reader, structuredRow);
						if (isFirstRow)
						{
							isFirstRow = false;
						}
					}
					else if (name == ClipboardData.b("", 19))
					{
						// A nested row tag gets its own object on the same table and is read
						// through ReadRowContent, which can call back into this method.
						StructureDocumentTagRow structureDocumentTagRow = new StructureDocumentTagRow(table);
						ReadRowContent(reader, structureDocumentTagRow, table);
					}
				}
			}
			reader.Read();
		}
	}
}
