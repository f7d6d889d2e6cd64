/*
 * Reads a page-break element of an XML worksheet and adds the breaks it describes to the sheet's
 * vertical and horizontal page-break collections. The first pass copies the element's subtree into
 * a tree of key/value pairs: element nodes carry their name and a child list, and text nodes carry
 * trimmed text with a null list. The second pass walks that tree three levels down, choosing
 * groups and items by name. For each item it collects up to three integers, adds one to each, and
 * adds a new break with that range to the matching collection.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class BorderReader : XlsObject
{
	private void ReadPageBreaks(XmlReader reader, XlsWorksheet sheet)
	{
		// max stays zero and is the second argument of every RecordTableEnumerator.b call whose
		// result is compared below.
		int max = 0;
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", max));
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", max));
		// MoveToElement returns from an attribute to its element, so IsEmptyElement tests the
		// element itself; a self-closing element holds no breaks.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
			return;

		// ReadSubtree confines the loop to this element and its descendants, so reading ends at
		// its end tag.
		reader = reader.ReadSubtree();
		// The stack tracks open elements; root is never popped and collects the top-level
		// children.
		Stack<KeyValuePair<string, List<object>>> stack = new Stack<KeyValuePair<string, List<object>>>();
		KeyValuePair<string, List<object>> root = new KeyValuePair<string, List<object>>(string.Empty, new List<object>());
		stack.Push(root);
		while (reader.Read())
		{
			// Elements outside the matched namespace are neither pushed nor popped, so their
			// children attach to the nearest matched ancestor.
			if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == RecordTableEnumerator.b("", max))
			{
				KeyValuePair<string, List<object>> node = new KeyValuePair<string, List<object>>(reader.Name, new List<object>());
				stack.Peek().Value.Add(node);
				stack.Push(node);
			}
			else if (reader.NodeType == XmlNodeType.Text)
			{
				KeyValuePair<string, List<object>> node = new KeyValuePair<string, List<object>>(reader.Value.Trim(), null);
				stack.Peek().Value.Add(node);
			}
			else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == RecordTableEnumerator.b("", max))
			{
				stack.Pop();
			}
		}

		// Levels are read as root, then sections, then groups, then break items, then property
		// elements whose text leaves hold the numbers.
		foreach (KeyValuePair<string, List<object>> section in root.Value)
		{
			foreach (KeyValuePair<string, List<object>> group in section.Value)
			{
				if (group.Key == RecordTableEnumerator.b("", max) && sheet.VPageBreaks is XlsVPageBreaksCollection)
				{
					foreach (KeyValuePair<string, List<object>> item in group.Value)
					{
						// Items with any other name are skipped.
						if (item.Key != RecordTableEnumerator.b("", max))
							continue;
						int? column = null;
						int? startRow = null;
						int? endRow = null;
						foreach (KeyValuePair<string, List<object>> property in item.Value)
						{
							string name = property.Key;
							if (name == null)
								continue;
							if (name == RecordTableEnumerator.b("", max))
							{
								// If a property holds several text leaves, the last one wins;
								// int.Parse throws FormatException on text that is not an integer.
								foreach (KeyValuePair<string, List<object>> value in property.Value)
									column = int.Parse(value.Key);
							}
							else if (name == RecordTableEnumerator.b("", max))
							{
								foreach (KeyValuePair<string, List<object>> value in property.Value)
									startRow = int.Parse(value.Key);
							}
							else if (name == RecordTableEnumerator.b("", max))
							{
								foreach (KeyValuePair<string, List<object>> value in property.Value)
									endRow = int.Parse(value.Key);
							}
						}
						// A break with no column, or a column of zero or below, is dropped.
						// Example: column 3 with no start or end gives column 4 and rows 1 to
						// 65536.
						if (!column.HasValue || column.Value <= 0)
							continue;
						int columnIndex = column.Value + 1;
						int firstRow = startRow.HasValue ? startRow.Value + 1 : 1;
						int lastRow = endRow.HasValue ? endRow.Value + 1 : 65536;
						XlsVPageBreaksCollection verticalBreaks = sheet.VPageBreaks as XlsVPageBreaksCollection;
						// The break is built with the collection's ReservedHandle and the
						// collection itself, and its range is set before it is added.
						XlsVPageBreak verticalBreak = new XlsVPageBreak((IApplicationContext)(ExcelObjectFactory)(object)verticalBreaks.ReservedHandle, verticalBreaks);
						verticalBreak.SetRange(columnIndex, firstRow, lastRow);
						verticalBreaks.Add(verticalBreak);
					}
				}
				else if (group.Key == RecordTableEnumerator.b("", max) && sheet.HPageBreaks is XlsHPageBreaksCollection)
				{
					foreach (KeyValuePair<string, List<object>> item in group.Value)
					{
						if (item.Key != RecordTableEnumerator.b("", max))
							continue;
						int? row = null;
						int? startColumn = null;
						int? endColumn = null;
						foreach (KeyValuePair<string, List<object>> property in item.Value)
						{
							string name = property.Key;
							if (name == null)
								continue;
							if (name == RecordTableEnumerator.b("", max))
							{
								foreach (KeyValuePair<string, List<object>> value in property.Value)
									row = int.Parse(value.Key);
							}
							else if (name == RecordTableEnumerator.b("", max))
							{
								foreach (KeyValuePair<string, List<object>> value in property.Value)
									startColumn = int.Parse(value.Key);
							}
							else if (name == RecordTableEnumerator.b("", max))
							{
								foreach (KeyValuePair<string, List<object>> value in property.Value)
									endColumn = int.Parse(value.Key);
							}
						}
						// Example: row 5 with a start column of 2 and no end gives row 6 and
						// columns 3 to 256.
						if (!row.HasValue || row.Value <= 0)
							continue;
						int rowIndex = row.Value + 1;
						int firstColumn = startColumn.HasValue ? startColumn.Value + 1 : 1;
						int lastColumn = endColumn.HasValue ? endColumn.Value + 1 : 256;
						XlsHPageBreaksCollection horizontalBreaks = sheet.HPageBreaks as XlsHPageBreaksCollection;
						HPageBreak horizontalBreak = new HPageBreak((ExcelObjectFactory)(object)horizontalBreaks.ReservedHandle, horizontalBreaks);
						horizontalBreak.SetRange(rowIndex, firstColumn, lastColumn);
						horizontalBreaks.Add(horizontalBreak);
					}
				}
			}
		}
		reader.Close();
	}
}
