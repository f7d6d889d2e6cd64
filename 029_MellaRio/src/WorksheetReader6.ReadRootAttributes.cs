/*
 * Reads a worksheet's XML with an XmlTextReader into the shared Context. ReadRootAttributes runs
 * on the root element: it checks the root's namespace, node type and local name, throws
 * CriteriaException with StatusCode.InvalidFormat on any mismatch, and copies the remaining root
 * attributes into Context.Pictures.Attributes. ReadSheet builds a RecordTable from one sheet
 * element. It takes ranges either from a child element's text or from an attribute, appends the
 * table to Context.Subtotals2() and removes it again when no record tree matched. It can also
 * reorder the records and attach the table to matching SheetBuilder entries in Context.Colors.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
internal partial class WorksheetReader6
{
	private void ReadRootAttributes(System.Xml.XmlTextReader reader)
	{
		// Whitespace handling is set before MoveToContent so that MoveToContent can skip the
		// prolog and whitespace and stop on the root element.
		reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
		reader.MoveToContent();
		string uri = reader.NamespaceURI;
		if (!CellTokenMapper.IsPresent(uri))
		{
			// The rejected namespace URI is appended to the message so the error shows what was
			// found.
			throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 5) + uri);
		}
		if (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 5));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 5))
		{
			throw new CriteriaException(StatusCode.InvalidFormat, RecordTableEnumerator.b("", 5));
		}
		System.Xml.XmlNameTable nameTable = reader.NameTable;
		// NameTable.Add returns the table's atomized instance of each string, and these instances
		// are what the fields keep.
		namespaceUri = nameTable.Add(uri);
		ElementName = nameTable.Add(RecordTableEnumerator.b("", 5));
		if (!reader.HasAttributes)
		{
			return;
		}
		while (reader.MoveToNextAttribute())
		{
			if (reader.Name == RecordTableEnumerator.b("", 5) || reader.Name == RecordTableEnumerator.b("", 5))
			{
				continue;
			}
			Context.Pictures.Attributes.Add(new NamePair(reader.Name, reader.Value));
		}
		// MoveToNextAttribute leaves the reader on an attribute, so this puts it back on the root
		// element for the caller.
		reader.MoveToElement();
	}

	internal void ReadSheet(System.Xml.XmlTextReader reader, bool asElements)
	{
		// An empty sheet element is consumed whole, and no table is created or appended.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		RecordTable table = new RecordTable(Context);
		int index = 0;
		System.Collections.ArrayList ranges = new System.Collections.ArrayList();
		bool found = false;
		// Attributes can only be read while the reader is still on the start tag, so this is read
		// before Read() moves inside.
		string kind = reader.GetAttribute(RecordTableEnumerator.b("", 8), "");
		if (asElements)
		{
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != System.Xml.XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.b("", 8))
				{
					bool matched = ReadRecordTree(reader, table, true);
					// found stays true once any record tree matches, and later non-matching trees
					// do not reset it.
					if (!found && matched)
					{
						found = true;
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 8))
				{
					string text = reader.ReadString();
					if (text != null && text.Length > 0)
					{
						ParseValueList(text, ranges);
					}
					if (kind == RecordTableEnumerator.b("", 8))
					{
						table.Ranges.AddRange(ranges);
					}
					else
					{
						table.Ranges.AddRange(ranges);
						// In the element form the table is appended only when it already holds
						// records, while the attribute form below always appends it.
						if (table.RecordCount() > 0)
						{
							index = Context.Subtotals2().AppendRow(table);
							table.Book = Context.Subtotals2();
						}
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
			string list = reader.GetAttribute(RecordTableEnumerator.b("", 8), "");
			if (list != null && list.Length > 0)
			{
				ParseValueList(list, ranges);
			}
			if (kind == RecordTableEnumerator.b("", 8))
			{
				table.Ranges.AddRange(ranges);
			}
			else
			{
				table.Ranges.AddRange(ranges);
				index = Context.Subtotals2().AppendRow(table);
				table.Book = Context.Subtotals2();
			}
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != System.Xml.XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.b("", 8))
				{
					bool matched = ReadRecordTree(reader, table, false);
					if (!found && matched)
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
		// When no record tree matched, the row appended at index is removed from
		// Context.Subtotals2().
		if (found)
		{
			if (HasUniformKeys(table))
			{
				SortItemsByKey(table);
			}
		}
		else
		{
			Context.Subtotals2().RemoveAt(index);
		}
		if (kind != RecordTableEnumerator.b("", 8))
		{
			return;
		}
		if (Context.Colors == null || Context.Colors.Count <= 0)
		{
			return;
		}
		CellRangeScanner scanner = null;
		if (ranges.Count > 0)
		{
			RangeBounds bounds = (RangeBounds)ranges[0];
			// The scanner is located by the first range's top-left corner, and with no ranges the
			// first scanner is used.
			scanner = Context.Colors.FindScanner(bounds.FirstX, bounds.FirstY);
		}
		else
		{
			scanner = Context.Colors.GetItem(0);
		}
		if (scanner == null)
		{
			return;
		}
		EntryCollection8 entries = scanner.GetReader;
		if (entries == null)
		{
			return;
		}
		for (int i = 0; i < entries.Count; i++)
		{
			SheetBuilder builder = entries[i];
			// Only builders whose Sequence equals the first record's Position receive this table
			// and have it flagged as filtered.
			if (table.RecordCount() > 0 && builder.Sequence == table.GetRecord(0).Position)
			{
				builder.Serializer = table;
				builder.Serializer.IsFiltered = true;
			}
		}
	}

	/// <summary>
	/// Returns true when some record's Position is greater than the smallest Position before it.
	/// For positions 5, 3, 7: lowest drops to 3, then 3 &lt; 7 sets the result. For 9, 4, 2 it
	/// stays false, and tables with zero or one record also return false.
	/// </summary>
	private bool HasUniformKeys(RecordTable table)
	{
		if (table.RecordCount() <= 1)
		{
			return false;
		}
		bool result = false;
		int lowest = table.GetRecord(0).Position;
		for (int i = 1; i < table.RecordCount(); i++)
		{
			FormulaCell3 cell = table.GetRecord(i);
			if (lowest < cell.Position)
			{
				result = true;
			}
			else
			{
				lowest = cell.Position;
			}
		}
		return result;
	}

	/// <summary>
	/// Copies the records out, sorts the copy with ValueComparer and rebuilds Records in that
	/// order, with count taken before Records is cleared.
	/// </summary>
	private void SortItemsByKey(RecordTable table)
	{
		int count = table.RecordCount();
		FormulaCell3[] items = new FormulaCell3[table.RecordCount()];
		for (int i = 0; i < count; i++)
		{
			items[i] = table.GetRecord(i);
		}
		System.Collections.IComparer comparer = new ValueComparer();
		Array.Sort(items, comparer);
		table.Records.Clear();
		for (int i = 0; i < count; i++)
		{
			table.Records.Add(items[i]);
		}
	}

	/// <summary>
	/// Walks the cell's children and reads the text of a matching nested element into UniqueKey,
	/// skipping every other element.
	/// </summary>
	private void ReadCell(System.Xml.XmlTextReader reader, FormulaCell3 cell)
	{
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 8))
			{
				reader.Read();
				while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 8))
					{
						// If several matching elements occur, the last one read sets UniqueKey.
						cell.UniqueKey = reader.ReadElementString();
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
