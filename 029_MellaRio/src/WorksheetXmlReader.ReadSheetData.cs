using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	private void ReadSheetData(XmlReader reader, XlsWorksheetBase worksheet, string path, List<string> names, Dictionary<string, object> values)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		if(worksheet == null)
			throw new ArgumentNullException("worksheet");
		if(names == null)
			throw new ArgumentNullException("names");

		reader.Read();
		alternateContentEnabled = true;
		while(reader.NodeType != XmlNodeType.EndElement)
		{
			if(reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if(reader.LocalName == RecordTableEnumerator.b("", 1))
				ReadSheetFormat(reader, worksheet, path, names, values);
			else
				reader.Skip();
		}
		reader.Read();
	}

	private void ReadHeaderFooter(XmlReader reader, XlsWorksheet worksheet)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		if(worksheet == null)
			throw new ArgumentNullException("worksheet");

		reader.Read();
		while(reader.NodeType != XmlNodeType.EndElement)
		{
			if(reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if(reader.LocalName == RecordTableEnumerator.b("", 10))
				ReadSheetViews(reader, worksheet);
			else
				reader.Skip();
		}
		reader.Read();
	}

	private void ReadSheetFormat(XmlReader reader, XlsWorksheetBase worksheet, string path, List<string> names, Dictionary<string, object> values)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		if(worksheet == null)
			throw new ArgumentNullException("worksheet");
		if(names == null)
			throw new ArgumentNullException("names");

		reader.Read();
		while(reader.NodeType != XmlNodeType.EndElement)
		{
			if(reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if(localName == RecordTableEnumerator.b("", 13) ||
				localName == RecordTableEnumerator.b("", 13) ||
				localName == RecordTableEnumerator.b("", 13))
				ReadDrawingShapes(reader, worksheet, path, names, values);
			else
				reader.Skip();
		}
		reader.Read();
	}

	private void ReadSheetViews(XmlReader reader, XlsWorksheet worksheet)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		if(worksheet == null)
			throw new ArgumentNullException("worksheet");

		reader.Read();
		while(reader.NodeType != XmlNodeType.EndElement)
		{
			if(reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if(reader.LocalName == RecordTableEnumerator.b("", 18))
				ReadDataHolder(reader, worksheet);
			else
				reader.Skip();
		}
		reader.Read();
	}

	private void WriteSheetXml(XmlReader reader, XlsWorksheet worksheet, ref MemoryStream stream, string path, Dictionary<string, object> values)
	{
		stream = new MemoryStream();
		XmlWriter writer = UtilityMethods.CreateWriter(stream, Encoding.UTF8);
		writer.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));

		while(reader.EOF == false && reader.NodeType != XmlNodeType.EndElement)
		{
			if(reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if(localName == null)
				reader.Skip();
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadColumns(reader, worksheet);
			else if(localName == RecordTableEnumerator.b("", 16))
				reader.Skip();
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadInnerShapes(reader, worksheet);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadOleObjects(reader, worksheet);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadHeaderFooterShapes(reader, worksheet, null);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadWorksheetReference(reader, worksheet, values);
			else if(localName == RecordTableEnumerator.b("", 16))
				writer.WriteNode(reader, false);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadBackgroundImage(reader, worksheet, path);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadDataValidations(reader, worksheet);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadWorksheetSection(reader, worksheet);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadWorksheetPageSetup(reader, worksheet);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadPrintOptions(reader, worksheet.PageSetup);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadPageMargins(reader, worksheet.PageSetup, new EmptyRelationSource());
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadPageSetup(reader, (XlsPageSetup)worksheet.PageSetup);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadHeaderFooter(reader, (XlsPageSetup)worksheet.PageSetup);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadHorizontalPageBreaks(reader, worksheet);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadVerticalPageBreaks(reader, worksheet);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadCustomProperties(reader, worksheet);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadIgnoredErrors(reader, worksheet);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadSheetProtection(reader, worksheet, RecordTableEnumerator.b("", 16));
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadAllowEditRanges(reader, worksheet);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadHeaderFooter(reader, worksheet);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadDataHolder(reader, worksheet);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadWorksheetElement(reader, worksheet, path);
			else if(localName == RecordTableEnumerator.b("", 16))
				ReadExtensionList(reader, worksheet);
			else
				reader.Skip();
		}

		writer.WriteEndElement();
		writer.Flush();
		stream.Position = 0L;
		// UtilityMethods.baju(Stream) is held nowhere (DispatchingShapeParser's use is under MELLARIO_UNSETTLED_FORM_CONTROL_SHAPETYPE); its result is unused; .xlsx load path
#if MELLARIO_UNSETTLED_UTILITY_BAJU_STREAM
		UtilityMethods.baju(stream);
#endif

		WorksheetPartWriter dataHolder = worksheet.DataHolder;
		WorkbookDataHolder context = dataHolder.GetContext();
		List<CellStyle6> styles = context.aixr();
		dataHolder.ReadConditionalFormats(styles, worksheet);
	}

	private void ReadColumnBreaks(XmlReader reader, XlsWorksheet worksheet)
	{
		if(reader == null)
			throw new ArgumentNullException("reader");
		if(worksheet == null)
			throw new ArgumentNullException("worksheet");
		if(reader.LocalName != RecordTableEnumerator.b("", 18))
			throw new XmlException();

		if(reader.IsEmptyElement == true)
		{
			reader.Read();
			return;
		}
		reader.Read();
		while(reader.NodeType != XmlNodeType.EndElement)
		{
			if(reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if(reader.LocalName == RecordTableEnumerator.b("", 18))
				ReadSparklines(worksheet, reader);
			else
				reader.Skip();
		}
		reader.Read();
	}
}
