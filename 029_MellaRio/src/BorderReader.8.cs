/*
 * Loads an XML spreadsheet document into an XlsWorkbook. ReadWorkbook2 checks the document header,
 * then ReadWorkbookElements walks the root's children, hands recognised elements to the workbook,
 * part and auto-filter readers, and finishes by loading defined names and pending formulas.
 * GetOrCreateFormat and ApplyStyle build and register extended formats through the shared
 * columnIndexByName map from style id to format index, so a parent style must be registered before
 * any style that names it. ParseColor, ApplyVerticalAlign and SetCellValue turn attribute and cell
 * text into colors, font flags and typed cell values.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class BorderReader : XlsObject
{
	private void ReadElementContent(XmlReader reader, int index, RichTextString2 richText)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		}
		// MoveToElement returns from any attribute first, so IsEmptyElement describes the element
		// itself and ReadRichText only runs on elements with content.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			return;
		}
		ReadRichText(reader, index, richText);
	}

	public void ReadWorkbook2(XmlReader reader, XlsWorkbook book)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (book == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		// invalid collects every header mismatch and never resets once true, so both checks run
		// and a single XmlFormatException reports them together.
		bool invalid;
		if (reader.EOF)
		{
			invalid = true;
		}
		else
		{
			reader.Read();
			invalid = reader.NodeType != XmlNodeType.XmlDeclaration;
			invalid = invalid || reader.Name != RecordTableEnumerator.b("", 10);
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
			{
				// The value is compared after XmlConvert.DecodeName, so an escape such as _x0020_
				// compares as a space.
				invalid |= XmlConvert.DecodeName(reader.Value) != RecordTableEnumerator.b("", 10);
			}
		}
		if (reader.EOF)
		{
			invalid = true;
		}
		else
		{
			reader.Read();
			// One whitespace node between the declaration and the next node is tolerated; a second
			// would fail the checks below.
			if (reader.NodeType == XmlNodeType.Whitespace)
			{
				reader.Read();
			}
			// The second node may be either the expected element or the expected processing
			// instruction.
			if (reader.NodeType == XmlNodeType.Element)
			{
				invalid = invalid || reader.LocalName != RecordTableEnumerator.b("", 10);
			}
			else
			{
				invalid = invalid || reader.NodeType != XmlNodeType.ProcessingInstruction;
				invalid = invalid || reader.Name != RecordTableEnumerator.b("", 10);
				invalid = invalid || XmlConvert.DecodeName(reader.Value) != RecordTableEnumerator.b("", 10);
			}
		}
		if (invalid)
		{
			throw new XmlFormatException(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
		}
		ReadWorkbookElements(reader, book);
	}

	private void ReadWorkbookElements(XmlReader reader, XlsWorkbook book)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		if (book == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		// Each call replaces the workbook and formula helper, which parses with invariant number
		// formatting and comma and semicolon separators.
		workbook = book;
		aama = new FormulaUtil((IApplicationContext)workbook.AppImplementation, workbook, NumberFormatInfo.InvariantInfo, ',', ';');
		reader.MoveToContent();
		if (reader.LocalName != RecordTableEnumerator.b("", 1))
		{
			throw new XmlFormatException(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
		}
		if (reader.IsEmptyElement)
		{
			throw new XmlFormatException(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
		}
		reader.Read();
		bool hasWorkbook = false;
		// Cleared so entries from an earlier read do not carry over.
		aaly.Clear();
		int activeSheetIndex = 0;
		int displayedTab = 0;
		// Each pass ends with Skip to reach the next sibling; the loop stops at the root's end
		// element.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 1) && reader.NamespaceURI == RecordTableEnumerator.b("", 1))
			{
				reader.MoveToElement();
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					while (reader.NodeType != XmlNodeType.EndElement)
					{
						if (reader.LocalName == RecordTableEnumerator.b("", 1) && reader.NamespaceURI == RecordTableEnumerator.b("", 1))
						{
							// Read moves onto the text node holding the number; XmlConvert.ToInt32
							// throws FormatException on non-integer text.
							reader.Read();
							activeSheetIndex = XmlConvert.ToInt32(reader.Value);
							reader.Skip();
						}
						if (reader.LocalName == RecordTableEnumerator.b("", 1) && reader.NamespaceURI == RecordTableEnumerator.b("", 1))
						{
							reader.Read();
							displayedTab = XmlConvert.ToInt32(reader.Value);
							reader.Skip();
						}
						reader.Skip();
					}
				}
			}
			// These checks are not chained with else, so after a handler returns, the reader's new
			// position is tested against the later names before the trailing Skip.
			if (reader.LocalName == RecordTableEnumerator.b("", 1) && reader.NamespaceURI == RecordTableEnumerator.b("", 1))
			{
				ReadWorkbook(reader, book);
				hasWorkbook = true;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 1) && reader.NamespaceURI == RecordTableEnumerator.b("", 1))
			{
				ReadWorkbookPart(reader, book);
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 1) && reader.NamespaceURI == RecordTableEnumerator.b("", 1))
			{
				ReadAutoFilter(reader, book.Names, 0);
			}
			reader.Skip();
		}
		// A document without the workbook element is rejected even if other parts were read.
		if (!hasWorkbook)
		{
			throw new XmlFormatException(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
		}
		// Names load before pending formulas resolve; the sheet and tab indexes stay 0 when the
		// document gave none.
		LoadDefinedNames(book);
		ResolvePendingFormulas(book);
		book.ActiveSheetIndex = activeSheetIndex;
		book.DisplayedTab = displayedTab;
	}

	private ExtendedFormat2 GetOrCreateFormat(XfRecordCollection formats, string styleId, string parentName, string parentId)
	{
		if (styleId == "")
		{
			throw new XmlFormatException(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
		}
		// This id maps to the workbook's default XF index and reuses format 0 without creating a
		// new format.
		if (styleId == RecordTableEnumerator.b("", 8))
		{
			columnIndexByName.Add(RecordTableEnumerator.b("", 8), formats.GetWorkbook().DefaultXFIndex);
			return formats.GetAt(0);
		}
		ExtendedFormat2 format;
		if (parentId != null)
		{
			// parentId must already be in columnIndexByName; the clone takes the parent's index as
			// its record XF index.
			int index = columnIndexByName[parentId];
			ExtendedFormat2 parent = formats.GetAt(index);
			format = (ExtendedFormat2)parent.CloneSelf();
			format.SetRecordXfIndex(index);
		}
		else if (parentName != null)
		{
			format = (ExtendedFormat2)formats.GetAt(0).CloneSelf();
			// With only a parent name, a copy of format 0 takes the workbook's MaxXFCount as its
			// record XF index.
			format.SetRecordXfIndex(format.GetParentWorkbook().MaxXFCount);
		}
		else
		{
			formats.GetAt(0);
			format = (ExtendedFormat2)workbook.CreateExtFormat(false);
		}
		// A parent name other than the one compared here yields a cell format; no parent name
		// yields a style format.
		if (parentName != null && parentName != RecordTableEnumerator.b("", 8))
		{
			format.SetXfType(ExtendedFormatRecord.TXFType.XF_CELL);
		}
		else
		{
			format.SetXfType(ExtendedFormatRecord.TXFType.XF_STYLE);
		}
		return format;
	}

	private void ApplyStyle(XlsWorkbook book, XfRecordCollection formats, ExtendedFormat2 format, string styleId, string styleName)
	{
		if (book == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		if (formats == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		// Returns before registering, matching the id that GetOrCreateFormat already mapped to the
		// default index.
		if (styleId == RecordTableEnumerator.b("", 4))
		{
			return;
		}
		// AttachItem's returned instance is used, so the index recorded is the one the collection
		// holds.
		format = formats.AttachItem(format);
		columnIndexByName.Add(styleId, format.GetIndex());
		if (format.GetXfType() != ExtendedFormatRecord.TXFType.XF_CELL)
		{
			return;
		}
		XlsStylesCollection styles = book.InnerStyles;
		if (!styles.Contains(styleName))
		{
			StyleRecord2 styleRecord = (StyleRecord2)RecordFactory.CreateRecord(TBIFFRecord.Style);
			// A new style record points at the format's index, narrowed to ushort.
			styleRecord.SetXfIndex((ushort)format.GetIndex());
			styleRecord.SetStyleName(styleName);
			XlsStyle newStyle = ((AppHost)AppImplementation).CreateStyle(book, styleRecord);
			styles.Add(newStyle);
			return;
		}
		// For an existing style, the format copies that style's base format, then the style
		// wrapper refreshes its font.
		XlsStyle style = (XlsStyle)styles[styleName];
		ExtendedFormat2 baseFormat = formats.GetAt(style.Index);
		format.CopyStyleFrom(baseFormat);
		AddtionalFormatWrapper wrapper = (AddtionalFormatWrapper)styles[styleName];
		wrapper.UpdateFont();
	}

	private Color ParseColor(string value)
	{
		if (value == null || value.Length == 0)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		int index = value.IndexOf(RecordTableEnumerator.b("", 11));
		if (index == -1)
		{
			// Without the separator, the text is treated as a color name.
			return Color.FromName(value);
		}
		value = value.Substring(index + 1);
		// Everything after the separator is read as hex; for example, trailing digits FF0000 parse
		// to 16711680.
		int argb = int.Parse(value, NumberStyles.HexNumber);
		return PresetColors.ColorFromArgb(argb);
	}

	private IFont ApplyVerticalAlign(IFont font, string value)
	{
		if (font == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		// Each comparison sets its flag only on a match; any other value returns the font
		// unchanged.
		if (value == RecordTableEnumerator.b("", 8))
		{
			font.IsSubscript = true;
		}
		if (value == RecordTableEnumerator.b("", 8))
		{
			font.IsSuperscript = true;
		}
		return font;
	}

	private void SetCellValue(XmlSerializationCellType cellType, string value, XlsCellRecordCollection cells, int row, int column, int xfIndex, RichTextString2 richText)
	{
		// Empty text leaves the cell untouched and returns before the null check on cells.
		if (value == null || value.Length == 0)
		{
			return;
		}
		if (cells == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		switch (cellType)
		{
			case XmlSerializationCellType.Number:
				cells.SetNumberValue(row, column, XmlConvert.ToDouble(value), xfIndex);
				return;
			case XmlSerializationCellType.DateTime:
				// Unspecified mode keeps the clock time without zone conversion; the date is
				// stored as a serial number with the given format index.
				DateTime date = XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Unspecified);
				double number = UtilityMethods.DateToDouble(date);
				cells.SetNumberValue(row, column, number, xfIndex);
				return;
			case XmlSerializationCellType.Boolean:
				cells.SetBooleanValue(row, column, XmlConvert.ToBoolean(value), xfIndex);
				return;
			case XmlSerializationCellType.Error:
				cells.SetErrorValue(row, column, value, xfIndex);
				return;
			case XmlSerializationCellType.String:
			// String and unrecognised types store richText; value only serves here to skip empty
			// cells.
			default:
				cells.SetRichTextValue(row, column, xfIndex, richText);
				return;
		}
	}
}
