/*
 * Reads XML elements in a namespace ending in "2009/9/main" into a workbook's cells, merged ranges
 * and extended formats. ReadCellData starts a rich-text string in the font of the cell's XF,
 * parses the cell type from the Type attribute and passes any element content to ReadRichTextRun.
 * ReadMergedCells turns Width and Height spans into a merged area filled with blank records.
 * ReadWorksheet2 walks child elements and hands cellXfs to ReadCellFormats, which finds or creates
 * an ExtendedFormat2 from its attributes, sends each child element to a property reader and
 * registers the result as a style.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetReader4 : XlsObject
{
	/// <summary>
	/// Returns the run text, or null when the element is empty; Enum.Parse throws ArgumentException
	/// when the Type value names no member, even ignoring case.
	/// </summary>
	private string ReadCellData(XmlReader reader, XlsCellRecordCollection records, int xfIndex, out XmlSerializationCellType cellType, out RichTextString2 richText)
	{
		int key = 17;
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		string result = null;
		_ = workbook.InnerFonts;
		// The rich text starts in the font of the XF at xfIndex, so runs without their own font
		// keep the cell's font.
		int fontIndex = workbook.InnerExtFormats[xfIndex].GetFormatIndex();
		richText = new RichTextString2(fontIndex);
		// A missing Type attribute is a format error.
		if (!reader.MoveToAttribute("Type", "2009/9/main"))
		{
			throw new XmlFormatException(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		string text = reader.Value;
		cellType = (XmlSerializationCellType)Enum.Parse(typeof(XmlSerializationCellType), text, ignoreCase: true);
		// Returns from the attribute to the element so that IsEmptyElement describes the element.
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			result = ReadRichTextRun(reader, xfIndex, richText);
		}
		return result;
	}

	/// <summary>
	/// Width and Height count extra columns and rows past the anchor; for example, row 2, column 3,
	/// Width 1, Height 0 merges columns 3 to 4 of row 2. Returns the width, zero when neither
	/// attribute is present.
	/// </summary>
	private int ReadMergedCells(XmlReader reader, XlsWorksheet sheet, int row, int column, int xfIndex)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		int width = 0;
		int height = 0;
		if (reader.MoveToAttribute("Width", "2009/9/main"))
		{
			width = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute("Height", "2009/9/main"))
		{
			height = XmlConvert.ToInt32(reader.Value);
		}
		if (width == 0 && height == 0)
		{
			return width;
		}
		XlsCellRecordCollection records = sheet.CellRecords;
		sheet.MergeCells.ApplyAreaOperation(row, row + height, column, column + width, MergeOperationType.Leave);
		for (int currentRow = row; currentRow <= row + height; currentRow++)
		{
			for (int currentColumn = column; currentColumn <= column + width; currentColumn++)
			{
				// Cell records are addressed 1-based, hence the +1.
				records.SetBlank(currentRow + 1, currentColumn + 1, xfIndex);
			}
		}
		// Drops the blank just written at the anchor, leaving only the covered cells blank.
		records.Remove(row + 1, column + 1);
		return width;
	}

	private void ReadWorksheet2(XmlReader reader, XlsWorkbook book)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (book == null)
		{
			throw new ArgumentNullException("wb");
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Moves to the first child; the loop stops at the parent's end tag, and Skip advances past
		// each child.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == "cellXfs" && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2009/9/main")
			{
				ReadCellFormats(reader, book);
			}
			reader.Skip();
		}
	}

	private void ReadCellFormats(XmlReader reader, XlsWorkbook book)
	{
		int key = 8;
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (book == null)
		{
			throw new ArgumentNullException("wb");
		}
		XfRecordCollection formats = book.InnerExtFormats;
		string name = null;
		string parent = null;
		string value = null;
		if (reader.MoveToAttribute("name", "2009/9/main"))
		{
			name = reader.Value;
		}
		if (reader.MoveToAttribute("value", "2009/9/main"))
		{
			value = reader.Value;
		}
		if (reader.MoveToAttribute("builtinId", "2009/9/main"))
		{
			parent = reader.Value;
		}
		// Attributes that are absent stay null.
		ExtendedFormat2 format = GetOrCreateFormat(formats, name, parent, value);
		if (name == RecordTableEnumerator.b("", key))
		{
			format.SetXfType(XfRecord.TXFType.XF_STYLE);
		}
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			RegisterStyle(book, formats, format, name, parent);
			return;
		}
		reader.Read();
		// A builtinId turns on all six include flags before the child elements are read.
		if (parent != null)
		{
			format.SetIncludeAlignment(true);
			format.SetIncludeFont(true);
			format.SetIncludePatterns(true);
			format.SetIncludeNumberFormat(true);
			format.SetIncludeProtection(true);
			format.SetIncludeBorder(true);
		}
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2009/9/main")
			{
				ReadAlignment(reader, format);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2009/9/main")
			{
				ReadFont(reader, format);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2009/9/main")
			{
				ReadFill(reader, format);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2009/9/main")
			{
				ReadStyleName(reader, format);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2009/9/main")
			{
				ReadBoolAttributes(reader, format);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2009/9/main")
			{
				ReadBorderElements(reader, format);
			}
			reader.Skip();
		}
		// Formats with the special name are not registered and end as cell XFs, not style XFs.
		if (name != RecordTableEnumerator.b("", key))
		{
			RegisterStyle(book, formats, format, name, parent);
			return;
		}
		format.SetXfType(XfRecord.TXFType.XF_CELL);
	}
}
