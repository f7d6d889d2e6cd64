/*
 * Reads one table definition from XML into a worksheet's table collection. ReadTables is the entry
 * point: it reads the table element's attributes, creates the table on the sheet and registers a
 * matching workbook name. It then walks the child elements and hands each known child to
 * ReadCachedElement, ReadColumns or ReadStyleInfo. ReadColumns counts its column elements and
 * passes each position to ReadColumn, which fills in the existing column at that index. Each
 * reader method leaves the XmlReader on the node after the element it consumed, so the caller's
 * loop can go on to the next sibling.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders;
using System.IO;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using Spire;
using System.Collections.Generic;
using MellaRio;
internal class TableReader
{
	/// <summary>
	/// The reader must be positioned on the table element, or an XmlException is thrown. On return
	/// it sits past that element's end tag, or past the element itself if it is self-closing.
	/// </summary>
	public void ReadTables(XmlReader reader, IWorksheet sheet)
	{
		string tableName;
		IXLSRange refersTo;
		IListObject tableObject;
		XlsWorkbook workbook;
		WorksheetTable table;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 16))
		{
			throw new XmlException();
		}
		tableName = null;
		refersTo = null;
		// If this attribute is absent, tableName stays null and the table is created with a null
		// name.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
		{
			tableName = reader.Value;
		}
		// get reference to range
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
		{
			// The attribute value is used as a range address through the sheet's indexer.
			refersTo = sheet[reader.Value];
		}
		// create new table
		tableObject = sheet.ListObjects.Create(tableName, refersTo);
		workbook = sheet.Workbook as XlsWorkbook;
		// A workbook name is added only when both the name and the range were read. It points at
		// the table's range, and its record is flagged as hidden and printed.
		if (!string.IsNullOrEmpty(tableName) && refersTo != null)
		{
			INamedRange nameInAdd = workbook.Names.Add(tableName);
			nameInAdd.RefersToRange = refersTo;
			var xlsName = nameInAdd as XlsName;
			xlsName.Record.Printed = true;
			xlsName.Record.Hidden = true;
		}
		// XmlConvert.ToInt32 throws a FormatException on non-numeric text and an OverflowException
		// on out-of-range text, so a bad value aborts the whole read.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
		{
			(tableObject as WorksheetTable).SetIndex(XmlConvert.ToInt32(reader.Value));
			int maxTableIndex = workbook.MaxTableIndex;
			workbook.MaxTableIndex = Math.Max(maxTableIndex, workbook.MaxTableIndex);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
		{
			tableObject.DisplayName = reader.Value;
		}
		// optional attributes
		table = tableObject as WorksheetTable;
		// XmlConvert.ToBoolean accepts only "true", "false", "1" and "0", after trimming
		// whitespace.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
		{
			table.SetTotalsRowShown(XmlConvert.ToBoolean(reader.Value));
		}
		// When the attribute is missing, the totals row count is set to 0 explicitly.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
		{
			table.SetTotalsRowCount(XmlConvert.ToInt32(reader.Value));
		}
		else
		{
			table.SetTotalsRowCount(0);
		}
		// Any nonzero integer turns the auto-filter on, so both "1" and "5" enable it. Without the
		// attribute, a table that has a header row gets the filter on by default.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
		{
			table.SetAutoFilterEnabled(XmlConvert.ToInt32(reader.Value) != 0);
			table.SetTotalsRowCount(0);
		}
		else if (table.GetHeaderRowCount() != 0)
		{
			table.SetAutoFilterEnabled(true);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
		{
			table.SetStyleIndex(XmlConvert.ToInt32(reader.Value));
		}
		// MoveToAttribute leaves the reader on an attribute, and IsEmptyElement is only meaningful
		// on the element node.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		// walk the elements, loading parameters along the way, until finished
		while (true)
		{
			// check "end loop" first because we may already be at the end element
			// and want to break out of the loop
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				reader.Read(); // on to the next element or pure text
				break;
			}
			// ignore pure text
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			// Each handler consumes its whole child element, so the loop continues without another
			// Read. Unrecognised elements are skipped whole.
			if (localName == RecordTableEnumerator.b("", 16))
			{
				ReadCachedElement(reader, tableObject);
				continue;
			}
			if (localName == RecordTableEnumerator.b("", 16))
			{
				ReadColumns(reader, tableObject.Columns);
				continue;
			}
			if (localName == RecordTableEnumerator.b("", 16))
			{
				ReadStyleInfo(reader, tableObject);
				continue;
			}
			reader.Skip();
		}
	}
	/// <summary>
	/// The element is stored unparsed as a stream on the table. ReadTables continues its loop
	/// straight after this call, so ReadNodeAsStream is what moves the reader past the element.
	/// </summary>
	private void ReadCachedElement(XmlReader reader, IListObject listObject)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (listObject == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 14))
		{
			throw new XmlException();
		}
		WorksheetTable table = (WorksheetTable)listObject;
		table.cachedStream = ShapeParser.ReadNodeAsStream(reader);
	}
	private void ReadStyleInfo(XmlReader reader, IListObject tableObject)
	{
		WorksheetTable table;
		bool isDefined;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (tableObject == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 7))
		{
			throw new XmlException();
		}
		table = (WorksheetTable)tableObject;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
		{
			// Enum.IsDefined with a string is case-sensitive and matches member names only. A name
			// that is not a built-in style leaves BuiltInTableStyle unchanged, but it is still
			// kept through SetStyleName.
			isDefined = Enum.IsDefined(typeof(TableBuiltInStyles), reader.Value);
			if (isDefined)
			{
				tableObject.BuiltInTableStyle = (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), reader.Value, false);
			}
			table.SetStyleName(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
		{
			table.SetShowFirstColumn(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
		{
			table.SetShowLastColumn(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
		{
			table.SetShowRowStripes(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
		{
			table.SetShowColumnStripes(XmlConvert.ToBoolean(reader.Value));
		}
		// The style element's content is never read. Skip moves past the whole element, including
		// any children.
		reader.MoveToElement();
		reader.Skip();
	}
	private void ReadColumns(XmlReader reader, IList<IListObjectColumn> columns)
	{
		int index;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (columns == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 5))
		{
			throw new XmlException();
		}
		// index counts only matching child elements, so the third column element fills columns[2].
		// ReadColumn does not add entries to the list.
		index = 0;
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		while (true)
		{
			// check "end loop" first because we may already be at the end element
			// and want to break out of the loop
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				reader.Read(); // on to the next element or pure text
				break;
			}
			// ignore pure text
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 5))
			{
				ReadColumn(reader, columns, index);
				index++;
				continue;
			}
			reader.Skip();
		}
	}
	/// <summary>
	/// The column object is taken from the list only inside the id-attribute branch. The attributes
	/// after it write to that same object.
	/// </summary>
	private void ReadColumn(XmlReader reader, IList<IListObjectColumn> columns, int index)
	{
		IListObjectColumn column;
		int id;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 2))
		{
			throw new XmlException();
		}
		column = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			id = XmlConvert.ToInt32(reader.Value);
			column = columns[index];
			(column as ListObjectColumn).SetId(id);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			// The stored name is the value returned by TableNameDecoder.Decode, not the raw
			// attribute text.
			column.Name = TableNameDecoder.Decode(reader.Value);
		}
		// optional attributes
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			column.TotalsRowLabel = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
		{
			// Enum.Parse here ignores case, so "Sum" and "sum" give the same value. A name that is
			// not defined throws an ArgumentException.
			column.TotalsCalculation = (ExcelTotalsCalculation)Enum.Parse(typeof(ExcelTotalsCalculation), reader.Value, true);
		}
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		while (true)
		{
			// check "end loop" first because we may already be at the end element
			// and want to break out of the loop
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				reader.Read(); // on to the next element or pure text
				break;
			}
			// ignore pure text
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 2))
			{
				// ReadElementContentAsString returns the element's text and moves the reader past
				// its end tag, so the loop continues without a Read.
				column.CalculatedFormula = reader.ReadElementContentAsString();
				continue;
			}
			reader.Skip();
		}
	}
}
