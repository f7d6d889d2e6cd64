/*
 * Writes a worksheet table as XML through an XmlWriter. WriteTable emits the root element with the
 * table's index, name, display name and local address. It then writes attributes for header, style
 * and totals, followed by child content in a fixed order: auto-filter, the column list, and style
 * info, before closing the root. The auto-filter and style-info helpers cast the IListObject to
 * WorksheetTable, so they need that concrete type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;

internal class TableXmlWriter {
	/// <summary>
	/// Throws ArgumentNullException when writer or table is null, before anything is written.
	/// </summary>
	public void WriteTable(XmlWriter writer, IListObject table) {
		int num = 10;
		if (writer == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		}

		if (table == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		}

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), table.Index.ToString());
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), table.Name);
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), table.DisplayName);
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), table.Location.RangeAddressLocal);
		WorksheetTable worksheetTable = table as WorksheetTable;
		// This attribute is written with a fixed value only for a table without a header row, and
		// is omitted when there is a header row.
		if (!worksheetTable.HasHeaderRow()) {
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		}

		WorksheetXmlWriter5.WriteIntAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), worksheetTable.GetStyleIndex(), 0);
		// When the auto-filter is enabled, the totals row count goes out as an integer; otherwise
		// a boolean attribute is written with false.
		if (worksheetTable.IsAutoFilterEnabled()) {
			WorksheetXmlWriter5.WriteIntAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), table.TotalsRowCount, 0);
		} else {
			WorksheetXmlWriter5.WriteAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), false, true);
		}

		// Children have to follow the attributes, since XmlWriter cannot add attributes to an
		// element once its child content has started.
		WriteAutoFilter(writer, table);
		WriteColumns(writer, table.Columns);
		WriteTableStyleInfo(writer, table);
		writer.WriteEndElement();
	}

	private void WriteAutoFilter(XmlWriter writer, IListObject table) {
		int num = 6;
		if (writer == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		}

		if (table == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		}

		// A table whose header row is hidden gets no auto-filter element at all.
		if (!table.DisplayHeaderRow) {
			return;
		}

		WorksheetTable worksheetTable = (WorksheetTable)table;
		Stream stream = worksheetTable.cachedStream;
		if (stream != null) {
			// Previously captured XML is replayed as it is, and rewinding first lets the same
			// cached stream be written out again.
			stream.Position = 0L;
			MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(writer, stream);
			return;
		}

		int totalsRowCount = table.TotalsRowCount;
		IXLSRange range = table.Location;
		// Totals rows are cut off the filtered range: a location spanning rows 1 to 11 with one
		// totals row yields rows 1 to 10 over the same columns.
		if (totalsRowCount > 0) {
			range = range.Worksheet[range.Row, range.Column, range.LastRow - totalsRowCount, range.LastColumn];
		}

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), range.RangeAddressLocal);
		writer.WriteEndElement();
	}

	private void WriteTableStyleInfo(XmlWriter writer, IListObject table) {
		int num = 14;
		WorksheetTable worksheetTable = (WorksheetTable)table;
		TableBuiltInStyles tableBuiltInStyles = table.BuiltInTableStyle;
		// Nothing is written when the table has neither a custom style name nor a built-in style.
		if (worksheetTable.GetTableStyleName() == null && tableBuiltInStyles == TableBuiltInStyles.None) {
			return;
		}

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		// A built-in style wins over a custom name, which is used only when the built-in value is
		// None; a built-in value is written as its enum name.
		if (tableBuiltInStyles == TableBuiltInStyles.None) {
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), worksheetTable.GetTableStyleName());
		} else {
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), tableBuiltInStyles.ToString());
		}

		// Each display flag is written as "1" or "0".
		int showFirstColumn = worksheetTable.GetShowFirstColumn() ? 1 : 0;
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), showFirstColumn.ToString());
		int showLastColumn = worksheetTable.GetShowLastColumn() ? 1 : 0;
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), showLastColumn.ToString());
		int showRowStripes = worksheetTable.GetShowRowStripes() ? 1 : 0;
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), showRowStripes.ToString());
		int showColumnStripes = worksheetTable.GetShowColumnStripes() ? 1 : 0;
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), showColumnStripes.ToString());
		writer.WriteEndElement();
	}

	private void WriteColumns(XmlWriter writer, IList<IListObjectColumn> columns) {
		int num = 4;
		if (writer == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		}

		if (columns == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		}

		// Columns are written in list order, one element each, and an empty list still produces
		// the enclosing element with no children.
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		int count = columns.Count;
		for (int i = 0; i < count; i++) {
			IListObjectColumn listObjectColumn = columns[i];
			WriteColumn(writer, listObjectColumn);
		}

		writer.WriteEndElement();
	}

	private void WriteColumn(XmlWriter writer, IListObjectColumn column) {
		int num = 9;
		if (writer == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		}

		if (column == null) {
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		}

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num));
		// Id and name are written unconditionally, while the attributes after them depend on the
		// column's settings.
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), column.Id.ToString());
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), column.Name);
		WorksheetXmlWriter5.WriteStringAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), column.TotalsRowLabel, null);
		// A totals calculation of None adds no attribute; any other value is written as its enum
		// name passed through ToCamelCase.
		if (column.TotalsCalculation != ExcelTotalsCalculation.None) {
			string text2 = column.TotalsCalculation.ToString();
			text2 = WorksheetXmlWriter5.ToCamelCase(text2);
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), text2);
		}

		string text = column.CalculatedFormula;
		// A calculated formula becomes a child element holding the formula text, and only when the
		// column has one.
		if (text != null) {
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", num), text);
		}

		writer.WriteEndElement();
	}
}
