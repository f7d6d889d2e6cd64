/*
 * Loads rows, columns and cells from an XML serialization into an XLS worksheet. ReadRow reads a
 * row element's attributes, applies them to a run of row records, then hands each matching child
 * element to ReadCell and carries the returned column forward. ReadColumns builds one column-info
 * record per column in a run. Each method returns the last index it covered, so an element without
 * an explicit index goes to the previous index plus one. Indices read from the XML are treated as
 * one-based, and the record positions they produce are zero-based.
 */
using System;
using System.Linq;

using MellaRio.Office.Math;
using MellaRio.Office.DrawingML;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Base;
using System.Xml;
using System.Xml.Serialization;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsObjsStream;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Parser.Biff_Records.Rev61;
using MellaRio.Base.Model;
using MellaRio.Core.Parser.Biff_Records.HeaderStream;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser;
using MellaRio.Interface.Spreadsheet.Collections;
using MellaRio.Interface.Drawing;
using MellaRio.Office;
using MellaRio.Office.IO;
using MellaRio.Office.DrawingML.VML;
using MellaRio.Interface.DrawingML.VML;
using MellaRio.Office.VML;
using MellaRio.Office.DrawingML.X12Charts.Drawing;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class BorderReader : XlsObject
{
	#region Methods

	/// <summary>
	/// Returns rowIndex + count, the last row the element covers. For example, with no index
	/// attribute and a previous index of 4, the row becomes 5, and a count of 2 covers rows 5 to 7
	/// and returns 7.
	/// </summary>
	private int ReadRow(XmlReader reader, XlsWorksheet worksheet, int rowIndex)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		if (worksheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

		bool autoFit = false, hidden = false;
		int count = 0, xfIndex, column = 0, i, last;
		double height = worksheet.DefaultRowHeight;
		xfIndex = worksheet.ParentWorkbook.DefaultXFIndex;

		// An explicit index attribute replaces the passed index; without one the row follows the
		// previous one.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16)))
			rowIndex = XmlConvert.ToInt32(reader.Value);
		else
			rowIndex++;

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16)))
			height = XmlConvert.ToDouble(reader.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16)))
			hidden = XmlConvert.ToBoolean(reader.Value);

		// The style value is a name, which is turned into a format index through
		// columnIndexByName.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16)))
			xfIndex = this.columnIndexByName[reader.Value];

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16)))
			autoFit = XmlConvert.ToBoolean(reader.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16)))
			count = XmlConvert.ToInt32(reader.Value);

		// The loop bound is inclusive, so count means extra rows after the first and a count of 0
		// still writes one row.
		for (i = rowIndex, last = rowIndex + count; i <= last; i++)
		{
			RecordTableWriter row = WorksheetHelper.FindCell((IInternalWorksheet)worksheet, i - 1, true);
			// Height is clamped to 409.5 points and stored in twentieths of a point, so the
			// largest stored value is 8190, which fits in a ushort.
			height = Math.Min(height, 409.5);
			row.RowHeight = (ushort)(height * 20);
			row.HasBadFontHeight = true;
			row.SetFormatIndex((ushort)xfIndex);
			row.HasZeroHeight = hidden;

			// A negative FirstRow means no row has been recorded yet, so the first row seen sets
			// it.
			if (worksheet.FirstRow < 0 || worksheet.FirstRow > i)
				worksheet.FirstRow = i;
			if (worksheet.LastRow < i)
				worksheet.LastRow = i;
		}

		reader.MoveToElement();
		if (reader.IsEmptyElement)
			return rowIndex + count;

		reader.Read();
		// Each cell gets the column returned by the previous ReadCell, so cells without an index
		// follow on after any merged span.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 16) && reader.NamespaceURI == RecordTableEnumerator.b("", 16))
				column = ReadCell(reader, worksheet, rowIndex, column);
			reader.Skip();
		}

		// Auto-fit runs only when no explicit height changed the default, and only for the first
		// row of the run.
		if (autoFit && height == worksheet.DefaultRowHeight)
			worksheet.AutoFitRow(rowIndex);

		return rowIndex + count;
	}

	/// <summary>
	/// Returns columnIndex + count, the last column covered; widths are kept in 1/256ths of a
	/// character width.
	/// </summary>
	private int ReadColumns(XmlReader reader, XlsWorksheet worksheet, int columnIndex)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		if (worksheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));

		double width = worksheet.DefaultColumnWidth * 256;
		bool hidden = false, autoFit = false;
		int count = 0, xfIndex = worksheet.ParentWorkbook.DefaultXFIndex, i, last;

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
			columnIndex = XmlConvert.ToInt32(reader.Value);
		else
			columnIndex++;

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
		{
			width = XmlConvert.ToDouble(reader.Value);
			// The width attribute is read as points, narrowed to float, converted to pixels, then
			// to a character width and scaled by 256.
			width = ReservedHandle.ConvertUnits((double)(float)width, MellaRio.MeasureUnits.Point, MellaRio.MeasureUnits.Pixel);
			width = worksheet.PixelsToColumnWidth((int)width) * 256;
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
			autoFit = XmlConvert.ToBoolean(reader.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
			hidden = XmlConvert.ToBoolean(reader.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
			xfIndex = this.columnIndexByName[reader.Value];

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12)))
			count = XmlConvert.ToInt32(reader.Value);

		// The record is keyed by the one-based index i, while its first and last column fields
		// hold the zero-based i - 1.
		for (i = columnIndex, last = columnIndex + count; i <= last; i++)
		{
			var col = (ColumnInfoRecord)RecordFactory.CreateRecord(TBIFFRecord.ColumnInfo);
			col.SetFirstColumn((ushort)(i - 1));
			col.SetLastColumn((ushort)(i - 1));
			col.SetHidden(hidden);
			col.SetFormatIndex((ushort)xfIndex);
			col.SetWidth((ushort)width);

			worksheet.ColumnInformation[i] = col;
		}

		// Auto-fit applies only when the width was left at the default, and only to the first
		// column of the run.
		if (autoFit && width == worksheet.DefaultColumnWidth * 256)
			worksheet.AutoFitColumn(columnIndex);

		// Returns the reader from the attributes to the element so the caller can skip past it.
		reader.MoveToElement();
		return columnIndex + count;
	}

	/// <summary>
	/// Returns column + mergeCount, so the next cell without an index starts after the span that
	/// ReadMergeCells reports.
	/// </summary>
	private int ReadCell(XmlReader reader, XlsWorksheet sheet, int row, int column)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

		int xfIndex, rowXfIndex, mergeCount;
		XlsCellRecordCollection celllist;
		ColumnInfoRecord columnInfo;
		string formula;
		string serializedValue;
		XmlSerializationCellType tempType;
		RichTextString2 richText;

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2)))
			column = XmlConvert.ToInt32(reader.Value);
		else
			column++;

		xfIndex = sheet.ParentWorkbook.DefaultXFIndex;
		celllist = sheet.CellRecords;

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2)))
		{
			xfIndex = GetStyleIndex(sheet, reader.Value);
		}
		else
		{
			// With no style attribute, the row's default format wins if it differs from the
			// workbook default; otherwise the column's format is used if the column has a record.
			columnInfo = sheet.ColumnInformation[column];
			rowXfIndex = (sheet.GetDefaultRowStyle(row) as AddtionalFormatWrapper).ExtendedFormatIndex;
			if (rowXfIndex != xfIndex)
				xfIndex = (sheet.GetDefaultRowStyle(row) as AddtionalFormatWrapper).ExtendedFormatIndex;
			else if (columnInfo != null)
				xfIndex = columnInfo.__n6b51d431df5d7f141cbececc();
		}

		// ReadMergeCells receives zero-based positions, unlike the one-based row and column used
		// here.
		mergeCount = ReadMergeCells(reader, sheet, row - 1, column - 1, xfIndex);

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2)))
			formula = reader.Value;
		else
			formula = null;

		ReadCellProperties(reader, sheet, row, column);
		reader.MoveToElement();
		// Number is the type assumed when no data element sets one.
		tempType = XmlSerializationCellType.Number;
		richText = null;
		serializedValue = null;

		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 2) && reader.NamespaceURI == RecordTableEnumerator.b("", 2))
					serializedValue = ReadCellElement(reader, celllist, xfIndex, out tempType, out richText);

				if (reader.LocalName == RecordTableEnumerator.b("", 2) && reader.NamespaceURI == RecordTableEnumerator.b("", 2))
				{
					var comment = (XlsComment)sheet.InnerComments.AddComment(row, column);
					ReadComment(reader, comment, xfIndex);
				}

				reader.Skip();
			}
		}

		// A formula takes priority and is queued with any cached value and type; otherwise the
		// value is stored, and failing both a blank cell keeps the format.
		if (formula != null)
			QueuePendingFormula(sheet, row, column, formula, xfIndex, serializedValue, tempType);
		else if (serializedValue != null)
			SetCellValue(tempType, serializedValue, celllist, row, column, xfIndex, richText);
		else
			celllist.SetBlank(row, column, xfIndex);

		return column + mergeCount;
	}

	#endregion
}
