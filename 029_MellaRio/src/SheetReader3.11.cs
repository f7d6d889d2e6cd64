/*
 * Reads parts of an XML workbook with an XmlTextReader that the caller has already positioned.
 * ReadRootElement checks the root element's namespace and name, stores namespace strings in the
 * reader's name table, and copies the root attributes into workbook2. ReadSheetData builds a
 * RecordList from an element, either from its child elements or from an attribute, and registers
 * it with workbook2.jvs(). It drops the list again if no child record was read, sorts it when its
 * depths are out of order, and then hands it to a matching writer of a sheet.
 */
using System.Xml;
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader3
{
	private void ReadRootElement(XmlTextReader reader)
	{
		// Whitespace handling is switched off before MoveToContent, so the reader never stops on
		// whitespace-only nodes.
		reader.WhitespaceHandling = WhitespaceHandling.None;
		reader.MoveToContent();
		string uri = reader.NamespaceURI;
		if (!CellTokenMapper.IsPresent(uri))
		{
			throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", 12) + uri);
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 12))
		{
			throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", 12));
		}
		XmlNameTable nameTable = reader.NameTable;
		// NameTable.Add returns the atomized instance of each string, so later code can compare
		// these strings to reader names by reference.
		namespaceUri = nameTable.Add(uri);
		LegacyNamespaceUri = nameTable.Add(RecordTableEnumerator.b("", 12));
		if (!reader.HasAttributes)
		{
			return;
		}
		// Every root attribute except the two skipped names is kept as a name/value pair.
		while (reader.MoveToNextAttribute())
		{
			if (reader.Name == RecordTableEnumerator.b("", 12) || reader.Name == RecordTableEnumerator.b("", 12))
			{
				continue;
			}
			workbook2.jrn.avpw.Add(new AttributeInfo(reader.Name, reader.Value));
		}
		// This returns the cursor from the last attribute to the root element, so the caller
		// resumes reading from there.
		reader.MoveToElement();
	}

	internal void ReadSheetData(XmlTextReader reader, bool nested)
	{
		// An empty element is skipped, and no RecordList is created or registered for it.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		RecordList records = new RecordList(workbook2);
		// This holds the position that amln returns once the list is registered, and RemoveAt
		// later uses it if no record was found.
		int listIndex = 0;
		ArrayList ranges = new ArrayList();
		bool found = false;
		string kind = reader.GetAttribute(RecordTableEnumerator.b("", 7), "");
		// In the nested layout, the range references come from the text of a child element instead
		// of an attribute.
		if (nested)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 7))
				{
					bool result = ReadSheetData(reader, records, true);
					if (result)
					{
						found = true;
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 7))
				{
					string text = reader.ReadString();
					if (text != null && text.Length > 0)
					{
						AddSpaceSeparatedTokens(text, ranges);
					}
					records.aydp.AddRange(ranges);
					if (kind != RecordTableEnumerator.b("", 7) && records.ayea() > 0)
					{
						listIndex = workbook2.jvs().amln(records);
						records.aydn = workbook2.jvs();
					}
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();
		}
		else
		{
			// In the attribute layout, the references are parsed and the list is registered before
			// any child record is read.
			string references = reader.GetAttribute(RecordTableEnumerator.b("", 7), "");
			if (references != null && references.Length > 0)
			{
				AddSpaceSeparatedTokens(references, ranges);
			}
			records.aydp.AddRange(ranges);
			if (kind != RecordTableEnumerator.b("", 7))
			{
				listIndex = workbook2.jvs().amln(records);
				records.aydn = workbook2.jvs();
			}
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 7))
				{
					bool result = ReadSheetData(reader, records, false);
					if (result)
					{
						found = true;
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.ReadEndElement();
		// found is true once any child call to ReadSheetData reports success.
		if (found)
		{
			if (IsColumnOrdered(records))
			{
				SortCells(records);
			}
		}
		else
		{
			workbook2.jvs().RemoveAt(listIndex);
		}
		// The list is only attached to a writer when kind matches and workbook2.jqx holds at least
		// one sheet.
		if (kind != RecordTableEnumerator.b("", 7) || workbook2.jqx == null || workbook2.jqx.Count <= 0)
		{
			return;
		}
		Worksheet3 sheet;
		// The first parsed range chooses the sheet by its StartRow and EndRow. Without ranges,
		// sheet 0 is used.
		if (ranges.Count > 0)
		{
			CellRange7 range = (CellRange7)ranges[0];
			sheet = workbook2.jqx[range.StartRow, range.EndRow];
		}
		else
		{
			sheet = workbook2.jqx[0];
		}
		if (sheet == null)
		{
			return;
		}
		EntryCollection7 writers = sheet.erz();
		if (writers == null)
		{
			return;
		}
		for (int i = 0; i < writers.Count; i++)
		{
			SheetWriter writer = writers[i];
			// Each writer whose index equals the first record's Depth gets this list, and aydr is
			// set on it.
			if (records.ayea() > 0 && writer.index == records[0].Depth())
			{
				writer.renderer = records;
				writer.renderer.aydr = true;
			}
		}
	}

	/// <summary>
	/// This returns true when some record is deeper than the lowest depth seen before it. For
	/// depths 3,2,5 the lowest value drops to 2, then 5 is greater, so the result is true. For
	/// 3,3,1 the result is false, and it is also false for fewer than two records.
	/// </summary>
	private bool IsColumnOrdered(RecordList records)
	{
		if (records.ayea() <= 1)
		{
			return false;
		}
		bool outOfOrder = false;
		int lowest = records[0].Depth();
		for (int i = 1; i < records.ayea(); i++)
		{
			FormulaRecord2 record = records[i];
			if (lowest >= record.Depth())
			{
				lowest = record.Depth();
			}
			else
			{
				outOfOrder = true;
			}
		}
		return outOfOrder;
	}

	/// <summary>
	/// The records are copied to an array, sorted with CellComparer, and then written back into
	/// aydt() in sorted order.
	/// </summary>
	private void SortCells(RecordList records)
	{
		int count = records.ayea();
		FormulaRecord2[] items = new FormulaRecord2[records.ayea()];
		for (int i = 0; i < count; i++)
		{
			items[i] = records[i];
		}
		IComparer comparer = new CellComparer();
		Array.Sort(items, comparer);
		records.aydt().Clear();
		for (int i = 0; i < count; i++)
		{
			records.aydt().Add(items[i]);
		}
	}

	/// <summary>
	/// This walks two levels of child elements. Each matching grandchild's text is passed to
	/// record.Identifier, every other node is skipped, and the closing tag is consumed at the end.
	/// </summary>
	private void ReadCellValue(XmlTextReader reader, FormulaRecord2 record)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 12))
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 12))
					{
						record.Identifier(reader.ReadElementString());
					}
					else
					{
						reader.Skip();
					}
				}
				reader.ReadEndElement();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
}
