/*
 * Reads worksheet XML from an XmlReader into an XlsWorkbook. ReadWorksheet validates its inputs
 * and adds a worksheet named from a required attribute. It then walks the element's children and
 * hands matching ones to the sheet-format, auto-filter-name, sheet-view and page-break readers.
 * ReadSheetFormat sets default row height and column width, then walks its own children, passing a
 * running row index and column index from one ReadRow or ReadColumn call to the next. Both loops
 * expect the reader to start on an element and end on that element's end tag.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
using System.Xml;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Styles;

internal partial class WorksheetReader4 : XlsObject
{
	private const string XmlVersionDeclaration = "version=\"1.0\"";
	private const string XmlDeclarationName = "xml";

	private const string ProgIdValue = "progid=\"Excel.Sheet\"";
	private const string MsoApplicationTarget = "mso-application";
	private const string OfficeNamespace = "urn:schemas-microsoft-com:office:office";
	private const string ExcelNamespace = "urn:schemas-microsoft-com:office:excel";
	private const string SpreadsheetNamespace = "urn:schemas-microsoft-com:office:spreadsheet";
	private const string HtmlNamespace = "http://www.w3.org/TR/REC-html40";

	#region Constants

	private const string SubscriptValue = "Subscript";
	private const string SuperscriptValue = "Superscript";
	private const string BoldTag = "B";
	private const string ItalicTag = "I";
	private const string UnderlineTag = "U";
	private const string StrikeTag = "S";
	private const string SpanTag = "Span";
	private const string SubTag = "Sub";
	private const string SupTag = "Sup";
	private const string FontTag = "Font";

	private const int DefaultFontSize = 10;
	private const string NoneValue = "None";
	private const string DefaultFontName = "Arial";
	private const string VersionAttribute = "version";
	private const string VersionValue = "1.0";

	#endregion

	private XlsWorkbook workbook;
	private Dictionary<string, int> NameIndexMap = new Dictionary<string, int>();
	private List<string> PendingNames = new List<string>();
	private Dictionary<long, DeferredCell> RecordsById = new Dictionary<long, DeferredCell>();
	private FormulaUtil formulaUtil;

	private static Dictionary<string, HorizontalAlignType> HorizontalAlignMap;
	private static Dictionary<string, VerticalAlignType> VerticalAlignMap;
	private static Dictionary<string, string> TagNameMap;

	static WorksheetReader4()
	{
		HorizontalAlignMap = new Dictionary<string, HorizontalAlignType>(9);
		HorizontalAlignMap.Add("", HorizontalAlignType.General);
		HorizontalAlignMap.Add("", HorizontalAlignType.Left);
		HorizontalAlignMap.Add("", HorizontalAlignType.Center);
		HorizontalAlignMap.Add("", HorizontalAlignType.Right);
		HorizontalAlignMap.Add("", HorizontalAlignType.Fill);
		HorizontalAlignMap.Add("", HorizontalAlignType.Justify);
		HorizontalAlignMap.Add("", HorizontalAlignType.CenterAcrossSelection);
		HorizontalAlignMap.Add("", HorizontalAlignType.Distributed);
		HorizontalAlignMap.Add("", HorizontalAlignType.General);

		VerticalAlignMap = new Dictionary<string, VerticalAlignType>(7);
		VerticalAlignMap.Add("", VerticalAlignType.Bottom);
		VerticalAlignMap.Add("", VerticalAlignType.Top);
		VerticalAlignMap.Add("", VerticalAlignType.Bottom);
		VerticalAlignMap.Add("", VerticalAlignType.Center);
		VerticalAlignMap.Add("", VerticalAlignType.Justify);
		VerticalAlignMap.Add("", VerticalAlignType.Distributed);
		VerticalAlignMap.Add("", VerticalAlignType.Bottom);

		TagNameMap = new Dictionary<string, string>(10);
		TagNameMap.Add("", "");
		TagNameMap.Add("", "");
		TagNameMap.Add("", "");
		TagNameMap.Add("", "");
		TagNameMap.Add("", "");
		TagNameMap.Add("", "");
		TagNameMap.Add("", "");
		TagNameMap.Add("", "");
		TagNameMap.Add("", "");
		TagNameMap.Add("", "");
	}

	public WorksheetReader4(AppHost application, object parent) : base(application, parent)
	{ }

	#region Methods

	/// <summary>
	/// Throws ArgumentNullException for a null reader or book, and XmlFormatException when the
	/// naming attribute is absent or empty. The worksheet is created only after those checks pass,
	/// so a failed check adds no sheet.
	/// </summary>
	private void ReadWorksheet(XmlReader reader, XlsWorkbook book)
	{
		XlsWorksheet worksheet = null;
		if (reader == null)
			throw new ArgumentNullException("");
		if (book == null)
			throw new ArgumentNullException("");
		if (!reader.MoveToAttribute("", "") || reader.Value == null || reader.Value.Length <= 0)
			throw new XmlFormatException("", "");
		worksheet = book.InnerWorksheets.Add(reader.Value);
		// The optional flag goes through XmlConvert.ToBoolean, which accepts only "true", "false",
		// "1" or "0" and throws FormatException for anything else.
		if (reader.MoveToAttribute("", ""))
			worksheet.IsRightToLeft = XmlConvert.ToBoolean(reader.Value);
		// Moves back from the attribute to the element so IsEmptyElement describes the element. A
		// self-closing element has no children and no end tag, so reading on would consume the
		// parent's content.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
			return;
		// Read steps to the first child. Skip at the end of each pass moves past the current node
		// and its subtree whether or not a handler matched, so text, whitespace and unknown
		// elements are passed over. The loop ends at this element's end tag.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == "" && reader.NamespaceURI == "")
				this.ReadSheetFormat(reader, worksheet);
			if (reader.LocalName == "" && reader.NamespaceURI == "")
				this.ReadAutoFilterName(reader, worksheet.Names, worksheet.Index + 1);
			if (reader.LocalName == "" && reader.NamespaceURI == "")
				this.ParseSheetView(reader, worksheet);
			if (reader.LocalName == "" && reader.NamespaceURI == "")
				this.ReadPageBreaks(reader, worksheet);
			reader.Skip();
		}
	}

	private void ReadSheetFormat(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
			throw new ArgumentNullException("");
		if (sheet == null)
			throw new ArgumentNullException("");
		if (reader.MoveToAttribute("", ""))
		{
			sheet.DefaultRowHeight = XmlConvert.ToDouble(reader.Value);
			sheet.CustomHeight = true;
		}
		if (reader.MoveToAttribute("", ""))
		{
			double width = XmlConvert.ToDouble(reader.Value);
			// The width is converted from points to pixels, and the int cast truncates before
			// PixelsToColumnWidth, so 12.8 pixels becomes 12.
			width = ReservedHandle.ConvertUnits((float)width, MeasureUnits.Point, MeasureUnits.Pixel);
			sheet.DefaultColumnWidth = sheet.PixelsToColumnWidth((int)width);
		}
		reader.MoveToElement();
		if (reader.IsEmptyElement)
			return;
		reader.Read();
		// Both positions start at 0. Each ReadRow or ReadColumn call receives the value returned
		// by the previous call, so positions carry across sibling elements.
		int rowIndex = 0;
		int columnIndex = 0;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == "" && reader.NamespaceURI == "")
				rowIndex = this.ReadRow(reader, sheet, rowIndex);
			if (reader.LocalName == "" && reader.NamespaceURI == "")
				columnIndex = this.ReadColumn(reader, sheet, columnIndex);
			reader.Skip();
		}
	}

	#endregion
}
