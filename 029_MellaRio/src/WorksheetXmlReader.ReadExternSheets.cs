using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
	private void ReadExternSheets(XmlReader reader, XlsExternWorkbook book)
	{
		if (reader == null)
		{
			throw new ArgumentException("reader");
		}
		if (book == null)
		{
			throw new ArgumentNullException("book");
		}
		if (reader.LocalName != "sheetId")
		{
			throw new XmlException();
		}
		if (!reader.MoveToAttribute("sheetId"))
		{
			throw new XmlException();
		}
		int sheetId = XmlConvert.ToInt32(reader.Value);
		if (!book.Worksheets.ContainsKey(sheetId))
		{
			return;
		}
		XlsExternWorksheet worksheet = book.Worksheets[sheetId];
		reader.MoveToElement();
		worksheet.AdditionalAttributes = ReadAttributeMap(reader, worksheet, null, "externSheetData");
	}

	private XlsExternWorkbook ResolveExternWorkbook(RelationsCollection relations, string relationId, List<string> sheetNames)
	{
		NamedFlag relation = relations[relationId];
		string path = relation.GetKey();
		if (path.StartsWith("file:///"))
		{
			path = path.Substring("file:///".Length);
		}
		path = Uri.UnescapeDataString(path);
		string fileName = Path.GetFileName(path);
		string fileDir = path.Substring(0, path.Length - fileName.Length);
		int index = aprt.ExternWorkbooks.Add(fileDir, fileName, sheetNames, null);
		return aprt.ExternWorkbooks[index];
	}

	private List<string> ReadAttributeValues(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.LocalName != "externSheetNames")
		{
			throw new XmlException("Invalid Element name");
		}
		List<string> list = new List<string>();
		if (!reader.IsEmptyElement)
		{
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "externSheetNames")
				{
					if (!reader.MoveToAttribute("val"))
					{
						throw new XmlException();
					}
					string value = reader.Value;
					list.Add(value);
				}
				reader.Read();
			}
		}
		reader.Read();
		return list;
	}

	private int ParseIntOrMax(string value)
	{
		int result = 0;
		if (value.Length > 10)
		{
			result = int.MaxValue;
			return result;
		}
		if (value.Length < 10)
		{
			int.TryParse(value, out result);
			return result;
		}
		int length = value.Length;
		string maxText = int.MaxValue.ToString();
		for (int i = 0; i < length; i++)
		{
			int digit = int.Parse(value[i].ToString());
			int maxDigit = int.Parse(maxText[i].ToString());
			if (digit > maxDigit)
			{
				return int.MaxValue;
			}
			if (digit < maxDigit)
			{
				return int.Parse(value);
			}
		}
		return result;
	}

	private short ParseShortOrMax(string value)
	{
		short result = 0;
		if (value.Length > 10)
		{
			result = short.MaxValue;
			return result;
		}
		if (value.Length < 10)
		{
			short.TryParse(value, out result);
			return result;
		}
		int length = value.Length;
		string maxText = int.MaxValue.ToString();
		for (int i = 0; i < length; i++)
		{
			int digit = int.Parse(value[i].ToString());
			int maxDigit = int.Parse(maxText[i].ToString());
			if (digit > maxDigit)
			{
				return short.MaxValue;
			}
			if (digit < maxDigit)
			{
				return short.Parse(value);
			}
		}
		return result;
	}

	private void ReadHorizontalPageBreaks(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		reader.Read();
		XlsHPageBreaksCollection pageBreaks = (XlsHPageBreaksCollection)sheet.HPageBreaks;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == "hpagebreak")
			{
				int row = reader.MoveToAttribute("id") ? ParseIntOrMax(reader.Value) : 0;
				int startColumn = reader.MoveToAttribute("min") ? XmlConvert.ToUInt16(reader.Value) : 0;
				int endColumn = reader.MoveToAttribute("max") ? ParseIntOrMax(reader.Value) : 0;
				if (endColumn >= sheet.Workbook.MaxColumnCount)
				{
					endColumn = sheet.Workbook.MaxColumnCount - 1;
				}
				HorizontalPageBreaksRecord.PageBreak location = new HorizontalPageBreaksRecord.PageBreak((ushort)row, (ushort)startColumn, (ushort)endColumn);
				HPageBreak pageBreak = new HPageBreak(sheet.AppImplementation as ExcelObjectFactory, sheet, location);
				if (reader.MoveToAttribute("man"))
				{
					pageBreak.Type = PageBreakType.Manual;
				}
				pageBreaks.Add(pageBreak);
			}
			reader.Skip();
		}
		reader.Skip();
	}

	private void ReadVerticalPageBreaks(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		reader.Read();
		XlsVPageBreaksCollection pageBreaks = (XlsVPageBreaksCollection)sheet.VPageBreaks;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == "vpagebreaks")
			{
				int column = reader.MoveToAttribute("id") ? XmlConvert.ToInt32(reader.Value) : 0;
				int startRow = reader.MoveToAttribute("min") ? XmlConvert.ToInt32(reader.Value) : 0;
				int endRow = reader.MoveToAttribute("max") ? XmlConvert.ToInt32(reader.Value) : 0;
				VerticalPageBreaksRecord.PageBreakEntry location = new VerticalPageBreaksRecord.PageBreakEntry((ushort)column, (ushort)startRow, (ushort)endRow);
				VPageBreak pageBreak = new VPageBreak(sheet.AppImplementation as ExcelObjectFactory, sheet, location);
				if (reader.MoveToAttribute("man"))
				{
					pageBreak.Type = PageBreakType.Manual;
				}
				pageBreaks.Add(pageBreak);
			}
			reader.Skip();
		}
		reader.Skip();
	}

	private void ReadSheetProperties(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.LocalName != "arrayDates")
		{
			throw new XmlException("node");
		}
		bool isEmpty = reader.IsEmptyElement;
		reader.Read();
		if (isEmpty)
		{
			return;
		}
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "font")
			{
				ReadAttributeIntoDataHolder(reader);
			}
			else
			{
				reader.Read();
			}
		}
		reader.Read();
	}

	private void ReadAttributeIntoDataHolder(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.LocalName != "font")
		{
			throw new XmlException("node");
		}
		if (!reader.MoveToAttribute("val", "val"))
		{
			throw new XmlException();
		}
		string val = reader.Value;
		// the package reader's aixd(string) is held in no file; read only for "font" under an "arrayDates" element in the workbook part's "sheetPr" case, which no workbook part carries
#if MELLARIO_UNSETTLED_ARRAYDATES
		aprt.DataHolder.aixd(val);
#endif
	}

	private void SetCellValue(WorksheetXmlWriter5.CellType cellType, string value, XlsCellRecordCollection cells, int row, int column, int xfIndex)
	{
		if (value == null || value.Length == 0)
		{
			return;
		}
		if (cells == null)
		{
			throw new ArgumentNullException("cells");
		}
		double result;
		if (cellType == WorksheetXmlWriter5.CellType.Number && !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
		{
			cells.SetStringValue(row, column, xfIndex, value);
			return;
		}
		switch (cellType)
		{
		case WorksheetXmlWriter5.CellType.Boolean:
			cells.SetBooleanValue(row, column, XmlConvert.ToBoolean(value), xfIndex);
			break;
		case WorksheetXmlWriter5.CellType.Error:
			cells.SetErrorValue(row, column, value, xfIndex);
			break;
		case WorksheetXmlWriter5.CellType.inlineStr:
		case WorksheetXmlWriter5.CellType.SharedString:
			cells.SetSingleStringValue(row, column, xfIndex, XmlConvert.ToInt32(value));
			break;
		case WorksheetXmlWriter5.CellType.Number:
			cells.SetNumberValue(row, column, XmlConvert.ToDouble(value), xfIndex);
			break;
		case WorksheetXmlWriter5.CellType.FormulaString:
			cells.SetStringValue(row, column, xfIndex, value);
			break;
		}
	}
}
