/*
 * Writes SpreadsheetML worksheet and package-relationship parts through an XmlWriter.
 * WriteRelations emits a Relationships root in the package relationships namespace with one entry
 * per collection pair, delegated to WriteNamedFlag. WriteWorksheet first stores the sheet in
 * CurrentWorksheet, which the helpers it calls can read, then writes the worksheet root and calls
 * its section writers in sequence. The SpreadsheetML schema requires worksheet children in a fixed
 * order, so reordering these calls can produce a part that readers reject.
 */
using System;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlWriter5
{
	public void WriteRelations(XmlWriter writer, RelationsCollection relations)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		// A null or empty collection returns before anything is written, so the writer receives no
		// document at all.
		if (relations == null || relations.Count == 0)
			return;

		// Passing true declares the document standalone="yes".
		writer.WriteStartDocument(true);
		writer.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");

		foreach (KeyValuePair<string, NamedFlag> pair in relations)
		{
			this.WriteNamedFlag(writer, pair.Key, pair.Value);
		}

		writer.WriteEndElement();
	}

	public void WriteWorksheet(XmlWriter writer, XlsWorksheet worksheet, Stream stream, Stream vmlStream, Dictionary<int, int> relations)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (worksheet == null)
			throw new ArgumentNullException("worksheet");
		if (stream == null)
			throw new ArgumentNullException("stream");

		CurrentWorksheet = worksheet;

		writer.WriteStartDocument(true);
		writer.WriteStartElement("worksheet", Relations.SpreadsheetDocument);
		// The r, mc and x14ac prefixes are declared on the root so every descendant can use them;
		// mc:Ignorable then lets readers that do not understand x14ac skip its attributes.
		writer.WriteAttributeString("xmlns", "r", null, Relations.SpreadsheetRelationsDocument);
		writer.WriteAttributeString("xmlns", "mc", null, MellaRio.Core.Relations.MarkupCompatibility);
		writer.WriteAttributeString("xmlns", "x14ac", null, Relations.Spreadsheetml_142006Main);
		writer.WriteAttributeString("mc", "Ignorable", null, "x14ac");

		this.WriteSheetProperties(writer, worksheet);
		this.WriteDimension(writer, worksheet);
		this.WriteSheetView2(writer, worksheet);

		writer.WriteStartElement("sheetFormatPr");
		if (worksheet.DefaultColumnWidth != 8.43)
		{
			// The width is scaled to 1/256 units and truncated to int before conversion, then
			// scaled back; for example 10.5 becomes 2688, and the converted value is divided by
			// 256.
			double columnWidth = worksheet.ConvertColumnWidth((int)(worksheet.DefaultColumnWidth * 256d)) / 256d;
			writer.WriteAttributeString("defaultColWidth", columnWidth.ToString(NumberFormatInfo.InvariantInfo));
		}
		if (CurrentWorksheet.IsZeroHeight)
			writer.WriteAttributeString("zeroHeight", XmlConvert.ToString(true));
		if (worksheet.CustomHeight)
			writer.WriteAttributeString("customHeight", "1");
		// defaultRowHeight is required by the schema, so it is written unconditionally, while the
		// optional attributes around it appear only when they differ from their schema defaults
		// (outline levels 0, base width 8).
		writer.WriteAttributeString("defaultRowHeight", XmlConvert.ToString(worksheet.DefaultRowHeight));
		if (worksheet.OutlineLevelColumn > 0)
			writer.WriteAttributeString("outlineLevelCol", XmlConvert.ToString(worksheet.OutlineLevelColumn));
		if (worksheet.OutlineLevelRow > 0)
			writer.WriteAttributeString("outlineLevelRow", XmlConvert.ToString(worksheet.OutlineLevelRow));
		if (worksheet.BaseColumnWidth != 8)
			writer.WriteAttributeString("baseColWidth", XmlConvert.ToString(worksheet.BaseColumnWidth));
		if (worksheet.IsThickTop)
			writer.WriteAttributeString("thickTop", XmlConvert.ToString(true));
		if (worksheet.IsThickBottom)
			writer.WriteAttributeString("thickBottom", XmlConvert.ToString(true));
		writer.WriteEndElement();

		// The same relations dictionary is passed to both the column and the cell-table writers.
		this.SerializeColumnWidths(writer, worksheet, relations);
		this.WriteTreeTable(writer, worksheet.CellRecords, relations, Cell, null, true);
		this.WriteSheetProtection(writer, worksheet);
		this.WriteAllowEditRanges(writer, worksheet);
		this.WriteAutoFilters(writer, worksheet.AutoFilters);
		this.SerializeRectangleArray(writer, worksheet.MergeCells);

		// A non-null, non-empty vmlStream takes precedence; otherwise the stream for this sheet
		// index is fetched and handed to WriteConditionalFormatting.
		Stream conditionalFormats = (vmlStream != null && vmlStream.Length != 0L)
			? vmlStream
			: this.GetCustomPropertiesStream(worksheet.Index);
		this.WriteConditionalFormatting(writer, conditionalFormats);
		this.WriteDataValidations(writer, worksheet.DVTable);
		this.WriteHyperLinks(writer, worksheet);
		// One EmptyRelationSource instance is shared by the print setup and header/footer drawing
		// writers.
		IPageSetupTarget pageSetupTarget = new EmptyRelationSource();
		WritePrintSetup(writer, worksheet.PageSetup, pageSetupTarget);
		this.SerializePageBreaks(writer, worksheet);
		this.WriteCustomProperties(writer, worksheet);
		this.WriteErrorIndicators(writer, worksheet);
		this.WriteShapes(writer, worksheet);
		this.WriteLegacyDrawing(writer, worksheet);
		WriteHeaderFooterDrawing(writer, worksheet, pageSetupTarget, null);
		this.WriteBackground(writer, worksheet);
		this.WriteOleObjectsElement(writer, worksheet);
		this.WriteDrawingAnchors(writer, worksheet);
		worksheet.DataHolder.WriteListObjects(writer, worksheet);
		this.WriteExtensionList(writer, worksheet);

		// Only the worksheet root is closed here.
		writer.WriteEndElement();
	}

	protected virtual void WriteWorksheetBase(XmlWriter writer, XlsWorksheet worksheet)
	{
	}
}
