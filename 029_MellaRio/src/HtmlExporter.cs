/*
 * Converts spreadsheet objects into HTML markup, written with an XmlTextWriter. WriteWorksheet
 * writes one page to the caller's stream. WriteWorkbook writes a frame page to the stream, then
 * writes a sheet index file and one page per worksheet into a folder. Each of these steps swaps a
 * new writer into the shared xmlWriter field, and every helper writes through that field. Cell
 * helpers turn borders, picture positions, overflowing text and rich-text runs into CSS text and
 * child elements. A private Measurer measures text widths so long cell text can spill into empty
 * neighbouring columns or be cut with its full value kept as a title.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Spire.License;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

internal partial class HtmlExporter : IDisposable
{
	private const string PointUnit = "pt";

	private const string PixelUnit = "px";

	private const string EmUnit = "em";

	/// <summary>
	/// The license type that, when resolved in WriteLicenseNotice, suppresses the notice element.
	/// </summary>
	private const LicenseType FullLicenseType = (LicenseType)2;

	/// <summary>
	/// The current output writer. WriteWorkbook, WriteWorksheet, WriteSheetIndex and
	/// WriteSheetFiles each replace it, and Writer, CloseElement and the text helpers all write
	/// through it.
	/// </summary>
	private XmlTextWriter xmlWriter;

	/// <summary>
	/// Per-document style cache. It is recreated at the start of each page so styles from one sheet
	/// do not carry into the next.
	/// </summary>
	private Dictionary<string, LinkedList<string>> styleCache;

	private int[,] cellGrid;

	/// <summary>
	/// Per-document layout list, recreated alongside styleCache for each page.
	/// </summary>
	private List<spr4663.au> layoutItems;

	private string workingPath;

	/// <summary>
	/// Records which entry point is running. WriteImages reads it to decide whether image sources
	/// need the folder name prefixed.
	/// </summary>
	private ConversionMode mode;

	private Measurer measurer;

	private InternalLicense internalLicense;

	/// <summary>
	/// Lock object for the lazy, shared fill of mimeTypes. It is created in the static constructor.
	/// </summary>
	private static object syncRoot;

	/// <summary>
	/// Shared ImageFormat-to-MIME table, built on first use by GetMimeType.
	/// </summary>
	private static Dictionary<ImageFormat, string> mimeTypes;

	internal InternalLicense License
	{
		get { return this.internalLicense; }
		set { this.internalLicense = value; }
	}

	private StringBuilder styleBuilder = new StringBuilder();

	private XmlTextWriter Writer
	{
		get { return this.xmlWriter; }
	}

	public HtmlExporter()
	{
		this.measurer = new Measurer();
	}

	/// <summary>
	/// Writes three things in order: the frame page into stream, then the index file, then one page
	/// file per worksheet, both into folder. Each step installs its own writer, so after this
	/// returns xmlWriter refers to the last sheet file's writer.
	/// </summary>
	public void WriteWorkbook(Stream stream, XlsWorkbook workbook, string folder, HTMLOptions options)
	{
		this.mode = ConversionMode.Workbook;
		this.xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
		this.xmlWriter.Formatting = Formatting.Indented;
		this.styleCache = new Dictionary<string, LinkedList<string>>();
		this.layoutItems = new List<spr4663.au>();
		this.WriteDocumentStart();
		this.WriteFrameDocument(workbook, folder, options);
		this.WriteSheetIndex(workbook, folder);
		this.WriteSheetFiles(workbook, folder, options);
	}

	/// <summary>
	/// Produces a single self-contained page in stream. The head holds the style element. The
	/// license notice sits between the closed head and the body, and the final CloseElement closes
	/// the html element.
	/// </summary>
	public void WriteWorksheet(Stream stream, XlsWorksheet worksheet, string folder, HTMLOptions options)
	{
		this.mode = ConversionMode.Worksheet;
		this.xmlWriter = new XmlTextWriter(stream, Encoding.UTF8);
		this.xmlWriter.Formatting = Formatting.Indented;
		this.styleCache = new Dictionary<string, LinkedList<string>>();
		this.layoutItems = new List<spr4663.au>();
		this.WriteDocumentStart();
		this.WriteStyleElement(worksheet, options, this.xmlWriter);
		this.Writer.WriteEndElement();
		this.WriteLicenseNotice(this.Writer);
		this.Writer.WriteStartElement(ElementNames.BodyElement);
		this.WriteSheetBody(worksheet, folder, options, this.xmlWriter);
		this.Writer.WriteEndElement();
		this.CloseElement();
	}

	/// <summary>
	/// An assigned internalLicense that passes ValidateAssemblyList counts as full. Otherwise the
	/// type comes from LicenseManager.IsValid for Workbook. Only a non-full result writes the
	/// notice element with its raw text.
	/// </summary>
	private void WriteLicenseNotice(XmlTextWriter writer)
	{
		LicenseType licenseType;
		if (this.internalLicense != null && LicenseHelper.ValidateAssemblyList(this.internalLicense))
		{
			licenseType = FullLicenseType;
		}
		else
		{
			System.ComponentModel.License licenseResult = null;
			System.ComponentModel.LicenseManager.IsValid(typeof(Workbook), this, out licenseResult);
			licenseType = LicenseHelper.GetLicenseType(licenseResult);
		}
		if (licenseType == FullLicenseType)
		{
			return;
		}
		writer.WriteStartElement(CellsColor.b("", 7));
		writer.WriteAttributeString(ElementNames.StyleName, CellsColor.b("", 7));
		this.WriteRawText(CellsColor.b("", 7));
		writer.WriteEndElement();
	}

	/// <summary>
	/// The folder's own directory name, not its full path, prefixes the child references, so links
	/// are relative to where the frame page is opened. It reads Worksheets[0], so the workbook
	/// needs at least one worksheet.
	/// </summary>
	private void WriteFrameDocument(XlsWorkbook workbook, string folder, HTMLOptions options)
	{
		string name = new DirectoryInfo(folder).Name;
		this.Writer.WriteStartElement(ElementNames.FrameRootElement);
		this.Writer.WriteAttributeString(AttributeNames.XmlnsAttribute, CellsColor.b("", 0));
		this.Writer.WriteAttributeString(AttributeNames.XmlnsVmlAttribute, CellsColor.b("", 0));
		this.Writer.WriteStartElement(ElementNames.StylesheetElement);
		string text = string.Format(CellsColor.b("", 0), workbook.Worksheets[0].Name);
		this.Writer.WriteAttributeString(AttributeNames.SourceAttribute, Path.Combine(name, text));
		this.Writer.WriteAttributeString(AttributeNames.RelAttribute, CellsColor.b("", 0));
		this.Writer.WriteAttributeString(AttributeNames.ColumnsAttribute, CellsColor.b("", 0));
		this.Writer.WriteEndElement();
		this.Writer.WriteStartElement(ElementNames.StylesheetElement);
		this.Writer.WriteAttributeString(AttributeNames.SourceAttribute, Path.Combine(name, CellsColor.b("", 0)));
		this.Writer.WriteAttributeString(AttributeNames.RelAttribute, CellsColor.b("", 0));
		this.Writer.WriteAttributeString(AttributeNames.ColumnsAttribute, CellsColor.b("", 0));
		this.Writer.WriteEndElement();
		this.Writer.WriteStartElement(ElementNames.FrameElement);
		this.Writer.WriteStartElement(ElementNames.BodyElement);
		this.WriteRawText(CellsColor.b("", 0));
		// The four closes end the body, frame, frame-root and head elements in that order. The
		// html element opened by WriteDocumentStart is not closed here.
		this.CloseElement();
		this.CloseElement();
		this.CloseElement();
		this.CloseElement();
	}

	/// <summary>
	/// Builds the index page in a file inside folder with its own FileStream and writer. It then
	/// closes that writer, leaving xmlWriter pointing at a closed writer until WriteSheetFiles
	/// replaces it.
	/// </summary>
	private void WriteSheetIndex(XlsWorkbook workbook, string folder)
	{
		int count = workbook.Worksheets.Count;
		string path = Path.Combine(folder, CellsColor.b("", 15));
		FileStream output = new FileStream(path, FileMode.Create);
		this.xmlWriter = new XmlTextWriter(output, Encoding.UTF8);
		this.xmlWriter.Formatting = Formatting.Indented;
		this.Writer.WriteStartElement(ElementNames.HtmlElement);
		this.Writer.WriteStartElement(ElementNames.StyleName);
		this.Writer.WriteAttributeString(AttributeNames.TypeAttribute, CellsColor.b("", 15));
		// The CSS rules are assembled piece by piece through WriteRawText, so no escaping is
		// applied. Each key is followed by KeyValueSeparatorText and ended by PairCloseText, and
		// SemicolonText ends each rule block.
		this.WriteRawText(ElementNames.ListElement);
		this.WriteRawText(SeparatorNames.BlockOpenText);
		this.WriteRawText(AttributeNames.CssStartMarker);
		this.WriteRawText(SeparatorNames.KeyValueSeparatorText);
		this.WriteRawText(CellsColor.b("", 15));
		this.WriteRawText(SeparatorNames.PairCloseText);
		this.WriteRawText(AttributeNames.CssListStyleKey);
		this.WriteRawText(SeparatorNames.KeyValueSeparatorText);
		this.WriteRawText(CellsColor.b("", 15));
		this.WriteRawText(SeparatorNames.PairCloseText);
		this.WriteRawText(AttributeNames.CssTextDecorationKey);
		this.WriteRawText(SeparatorNames.KeyValueSeparatorText);
		this.WriteRawText(CellsColor.b("", 15));
		this.WriteRawText(SeparatorNames.PairCloseText);
		this.WriteRawText(AttributeNames.CssFontWeightKey);
		this.WriteRawText(SeparatorNames.KeyValueSeparatorText);
		this.WriteRawText(CellsColor.b("", 15));
		this.WriteRawText(SeparatorNames.PairCloseText);
		this.WriteRawText(SeparatorNames.SemicolonText);
		this.WriteRawText(ElementNames.AnchorElement);
		this.WriteRawText(SeparatorNames.BlockOpenText);
		this.WriteRawText(AttributeNames.CssMarginKey + SeparatorNames.KeyValueSeparatorText + AttributeNames.CssSpacingKey + SeparatorNames.PairCloseText);
		this.WriteRawText(AttributeNames.CssBackgroundKey + SeparatorNames.KeyValueSeparatorText + CellsColor.b("", 15) + SeparatorNames.PairCloseText);
		this.WriteRawText(AttributeNames.CssFontNameKey + SeparatorNames.KeyValueSeparatorText + CellsColor.b("", 15) + SeparatorNames.PairCloseText);
		this.WriteRawText(AttributeNames.CssBorderKey + SeparatorNames.KeyValueSeparatorText + AttributeNames.BorderAttribute + SeparatorNames.PairCloseText);
		this.WriteRawText(AttributeNames.ColorAttribute + SeparatorNames.KeyValueSeparatorText + CellsColor.b("", 15) + SeparatorNames.PairCloseText);
		this.WriteRawText(SeparatorNames.SemicolonText);
		this.WriteRawText(AttributeNames.CssEndMarker);
		this.WriteRawText(SeparatorNames.BlockOpenText);
		this.WriteRawText(AttributeNames.CssMarginKey + SeparatorNames.KeyValueSeparatorText + AttributeNames.CssSpacingKey + SeparatorNames.PairCloseText);
		this.WriteRawText(SeparatorNames.SemicolonText);
		this.WriteRawText(CellsColor.b("", 15));
		this.WriteRawText(SeparatorNames.BlockOpenText);
		this.WriteRawText(AttributeNames.CssFontStyleKey);
		this.WriteRawText(SeparatorNames.KeyValueSeparatorText);
		this.WriteRawText(AttributeNames.CssFontStyleValue);
		this.WriteRawText(SeparatorNames.PairCloseText);
		this.WriteRawText(AttributeNames.CssFontFamilyToken);
		this.WriteRawText(SeparatorNames.KeyValueSeparatorText);
		this.WriteRawText(CellsColor.b("", 15));
		this.WriteRawText(SeparatorNames.PairCloseText);
		this.WriteRawText(AttributeNames.ContentFrameName);
		this.WriteRawText(SeparatorNames.KeyValueSeparatorText);
		this.WriteRawText(CellsColor.b("", 15));
		this.WriteRawText(SeparatorNames.PairCloseText);
		this.WriteRawText(SeparatorNames.SemicolonText);
		// Closes only the style element, so the body that follows is a sibling of it directly
		// under html.
		this.CloseElement();
		this.Writer.WriteStartElement(ElementNames.BodyElement);
		this.Writer.WriteAttributeString(AttributeNames.MarginHeightAttribute, CellsColor.b("", 15));
		this.Writer.WriteAttributeString(AttributeNames.MarginWidthAttribute, CellsColor.b("", 15));
		this.Writer.WriteAttributeString(AttributeNames.SheetDepthAttribute, CellsColor.b("", 15));
		this.Writer.WriteAttributeString(AttributeNames.ColSpanAttribute, CellsColor.b("", 15));
		this.Writer.WriteStartElement(ElementNames.ListElement);
		this.Writer.WriteAttributeString(AttributeNames.ListStyleAttribute, CellsColor.b("", 15));
		this.Writer.WriteStartElement(ElementNames.ListBodyElement);
		this.Writer.WriteAttributeString(AttributeNames.IdAttribute, CellsColor.b("", 15));
		// One list entry per worksheet, in workbook order. The href is the formatted per-sheet
		// page name, the same pattern WriteFrameDocument uses for the first sheet. The link
		// targets ContentFrameName, and the visible text is the sheet name escaped through
		// WriteText.
		for (int i = 0; i < count; i++)
		{
			this.Writer.WriteStartElement(ElementNames.SheetLinkElement);
			string text = string.Format(CellsColor.b("", 15), workbook.Worksheets[i].Name);
			this.Writer.WriteStartElement(ElementNames.AnchorElement);
			this.Writer.WriteAttributeString(AttributeNames.SheetLinkHrefAttribute, text);
			this.Writer.WriteAttributeString(AttributeNames.SheetLinkTargetAttribute, AttributeNames.ContentFrameName);
			this.WriteText(workbook.Worksheets[i].Name);
			this.Writer.WriteEndElement();
			this.Writer.WriteEndElement();
		}
		// Closes the list body, list, body and html elements, leaving the index page balanced
		// before the writer is closed.
		this.CloseElement();
		this.CloseElement();
		this.CloseElement();
		this.CloseElement();
		this.Writer.Close();
	}

	/// <summary>
	/// The stylesheet text from BuildStyleSheet goes out through WriteString, which XML-escapes it,
	/// unlike the raw CSS written in WriteSheetIndex. Output goes to this.Writer regardless of the
	/// writer argument.
	/// </summary>
	private void WriteStyleElement(XlsWorksheet worksheet, HTMLOptions options, XmlWriter writer)
	{
		this.Writer.WriteStartElement(ElementNames.StyleName);
		this.Writer.WriteAttributeString(AttributeNames.TypeAttribute, CellsColor.b("", 7));
		string value = this.BuildStyleSheet(worksheet, options);
		this.Writer.WriteString(value);
		this.CloseElement();
	}

	/// <summary>
	/// Leaves html and head open. Callers must close head themselves or accept body being nested
	/// inside it.
	/// </summary>
	private void WriteDocumentStart()
	{
		this.Writer.WriteStartElement(ElementNames.HtmlElement);
		this.Writer.WriteStartElement(ElementNames.HeadElement);
	}

	/// <summary>
	/// Flushing after each end tag pushes the finished element to the underlying stream right away.
	/// </summary>
	private void CloseElement()
	{
		this.Writer.WriteEndElement();
		this.Writer.Flush();
	}

	/// <summary>
	/// Keeps the RGB channels and forces alpha to 255.
	/// </summary>
	private Color ToOpaqueColor(Color color)
	{
		return Color.FromArgb(255, (int)color.R, (int)color.G, (int)color.B);
	}

	/// <summary>
	/// Only R, G and B are printed, so a colour's transparency never reaches the CSS.
	/// </summary>
	private string GetBorderColorText(Color color)
	{
		return AttributeNames.CssDeclarationStart + SeparatorNames.BorderPrefixText + color.R.ToString() + SeparatorNames.CommaText + color.G.ToString() + SeparatorNames.CommaText + color.B.ToString() + SeparatorNames.BorderSuffixText;
	}

	/// <summary>
	/// For every edge whose line-style name differs from the reference string, this appends a style
	/// key and an integer width. It also subtracts that width from the caller's height for top and
	/// bottom edges, or from width for left and right edges. For example, top width 2 and bottom
	/// width 1 turn a height of 20 into 17. All four edge colours are appended whether or not the
	/// edge was drawn.
	/// </summary>
	private string AppendBorderStyles(IXLSRange cell, string style, ref int height, ref int width)
	{
		string text = CellsColor.b("", 19);
		string text2 = cell.Borders[BordersLineType.EdgeTop].LineStyle.ToString();
		string text3 = cell.Borders[BordersLineType.EdgeBottom].LineStyle.ToString();
		string text4 = cell.Borders[BordersLineType.EdgeLeft].LineStyle.ToString();
		string text5 = cell.Borders[BordersLineType.EdgeRight].LineStyle.ToString();
		string topColor = this.GetBorderColorText(cell.Style.Borders[BordersLineType.EdgeTop].Color);
		string bottomColor = this.GetBorderColorText(cell.Style.Borders[BordersLineType.EdgeBottom].Color);
		string leftColor = this.GetBorderColorText(cell.Style.Borders[BordersLineType.EdgeLeft].Color);
		string rightColor = this.GetBorderColorText(cell.Style.Borders[BordersLineType.EdgeRight].Color);
		int num;
		if (text2 != text)
		{
			// The cast truncates, so a line style mapped to 0.5 contributes a width of 0 and
			// reduces nothing.
			num = (int)this.GetBorderWidth(text2);
			height -= num;
			style = style + AttributeNames.CellBorderTopKey + SeparatorNames.KeyValueSeparatorText + this.GetBorderStyle(text2) + SeparatorNames.PairCloseText + AttributeNames.BorderTopWidthKey + SeparatorNames.KeyValueSeparatorText + num + SeparatorNames.PairCloseText;
		}
		if (text3 != text)
		{
			num = (int)this.GetBorderWidth(text3);
			height -= num;
			style = style + AttributeNames.CellBorderBottomKey + SeparatorNames.KeyValueSeparatorText + this.GetBorderStyle(text3) + SeparatorNames.PairCloseText + AttributeNames.BorderBottomWidthKey + SeparatorNames.KeyValueSeparatorText + num + SeparatorNames.PairCloseText;
		}
		if (text4 != text)
		{
			num = (int)this.GetBorderWidth(text4);
			width -= num;
			style = style + AttributeNames.CellBorderLeftKey + SeparatorNames.KeyValueSeparatorText + this.GetBorderStyle(text4) + SeparatorNames.PairCloseText + AttributeNames.BorderLeftWidthKey + SeparatorNames.KeyValueSeparatorText + num + SeparatorNames.PairCloseText;
		}
		if (text5 != text)
		{
			num = (int)this.GetBorderWidth(text5);
			width -= num;
			style = style + AttributeNames.CellBorderRightKey + SeparatorNames.KeyValueSeparatorText + this.GetBorderStyle(text5) + SeparatorNames.PairCloseText + AttributeNames.BorderRightWidthKey + SeparatorNames.KeyValueSeparatorText + num + SeparatorNames.PairCloseText;
		}
		style = style + AttributeNames.StyleBlockStart + SeparatorNames.KeyValueSeparatorText + topColor + SeparatorNames.PairCloseText + AttributeNames.StyleBlockEnd + SeparatorNames.KeyValueSeparatorText + bottomColor + SeparatorNames.PairCloseText + AttributeNames.CellMarginKey + SeparatorNames.KeyValueSeparatorText + leftColor + SeparatorNames.PairCloseText + AttributeNames.CellPaddingKey + SeparatorNames.KeyValueSeparatorText + rightColor + SeparatorNames.PairCloseText;
		return style;
	}

	/// <summary>
	/// Maps a line-style name to a width. Null, or a name missing from the table, gives 0. Index 0
	/// gives 0.5, indices 1 and 12 give 3, indices 2 to 7 give 1, and indices 8 to 11 give 2.
	/// </summary>
	private float GetBorderWidth(string lineStyle)
	{
		float result = 0f;
		if (lineStyle == null)
		{
			return result;
		}
		// The lookup table is built once on first call and kept in a shared static field. This
		// initialisation is not locked.
		if (ColorIndexTable.azqw == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
			dictionary.Add(CellsColor.b("", 16), 0);
			dictionary.Add(CellsColor.b("", 16), 1);
			dictionary.Add(CellsColor.b("", 16), 2);
			dictionary.Add(CellsColor.b("", 16), 3);
			dictionary.Add(CellsColor.b("", 16), 4);
			dictionary.Add(CellsColor.b("", 16), 5);
			dictionary.Add(CellsColor.b("", 16), 6);
			dictionary.Add(CellsColor.b("", 16), 7);
			dictionary.Add(CellsColor.b("", 16), 8);
			dictionary.Add(CellsColor.b("", 16), 9);
			dictionary.Add(CellsColor.b("", 16), 10);
			dictionary.Add(CellsColor.b("", 16), 11);
			dictionary.Add(CellsColor.b("", 16), 12);
			ColorIndexTable.azqw = dictionary;
		}
		int value;
		if (!ColorIndexTable.azqw.TryGetValue(lineStyle, out value))
		{
			return result;
		}
		switch (value)
		{
			case 0:
				result = 0.5f;
				break;
			case 1:
				result = 3f;
				break;
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
				result = 1f;
				break;
			case 8:
			case 9:
			case 10:
			case 11:
				result = 2f;
				break;
			case 12:
				result = 3f;
				break;
		}
		return result;
	}

	/// <summary>
	/// Maps a line-style name to a CSS border style. Null or an unknown name yields
	/// CssDefaultValue, as do indices 0 to 3. Index 4 yields CellPaddingAttribute, 5 and 6 yield
	/// DashedBorderValue, and 7 to 12 yield SolidBorderValue.
	/// </summary>
	private string GetBorderStyle(string lineStyle)
	{
		string result = AttributeNames.CssDefaultValue;
		if (lineStyle == null)
		{
			return result;
		}
		if (ColorIndexTable.azqx == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
			dictionary.Add(CellsColor.b("", 4), 0);
			dictionary.Add(CellsColor.b("", 4), 1);
			dictionary.Add(CellsColor.b("", 4), 2);
			dictionary.Add(CellsColor.b("", 4), 3);
			dictionary.Add(CellsColor.b("", 4), 4);
			dictionary.Add(CellsColor.b("", 4), 5);
			dictionary.Add(CellsColor.b("", 4), 6);
			dictionary.Add(CellsColor.b("", 4), 7);
			dictionary.Add(CellsColor.b("", 4), 8);
			dictionary.Add(CellsColor.b("", 4), 9);
			dictionary.Add(CellsColor.b("", 4), 10);
			dictionary.Add(CellsColor.b("", 4), 11);
			dictionary.Add(CellsColor.b("", 4), 12);
			ColorIndexTable.azqx = dictionary;
		}
		int value;
		if (!ColorIndexTable.azqx.TryGetValue(lineStyle, out value))
		{
			return result;
		}
		switch (value)
		{
			case 0:
			case 1:
			case 2:
			case 3:
				result = AttributeNames.CssDefaultValue;
				break;
			case 4:
				result = AttributeNames.CellPaddingAttribute;
				break;
			case 5:
			case 6:
				result = AttributeNames.DashedBorderValue;
				break;
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
				result = AttributeNames.SolidBorderValue;
				break;
		}
		return result;
	}

	/// <summary>
	/// Same edge test as AppendBorderStyles, but it returns the results as key/value pairs and
	/// leaves dimensions untouched. Widths here are float.ToString() in the current culture, so 0.5
	/// stays fractional rather than truncating to 0.
	/// </summary>
	private Dictionary<string, string> GetBorderStyles(IXLSRange cell)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		string text = CellsColor.b("", 4);
		string text2 = cell.Borders[BordersLineType.EdgeTop].LineStyle.ToString();
		string text3 = cell.Borders[BordersLineType.EdgeBottom].LineStyle.ToString();
		string text4 = cell.Borders[BordersLineType.EdgeLeft].LineStyle.ToString();
		string text5 = cell.Borders[BordersLineType.EdgeRight].LineStyle.ToString();
		if (text2 != text)
		{
			dictionary.Add(AttributeNames.CellBorderTopKey, this.GetBorderStyle(text2));
			dictionary.Add(AttributeNames.BorderTopWidthKey, this.GetBorderWidth(text2).ToString());
		}
		if (text3 != text)
		{
			dictionary.Add(AttributeNames.CellBorderBottomKey, this.GetBorderStyle(text3));
			dictionary.Add(AttributeNames.BorderBottomWidthKey, this.GetBorderWidth(text3).ToString());
		}
		if (text4 != text)
		{
			dictionary.Add(AttributeNames.CellBorderLeftKey, this.GetBorderStyle(text4));
			dictionary.Add(AttributeNames.BorderLeftWidthKey, this.GetBorderWidth(text4).ToString());
		}
		if (text5 != text)
		{
			dictionary.Add(AttributeNames.CellBorderRightKey, this.GetBorderStyle(text5));
			dictionary.Add(AttributeNames.BorderRightWidthKey, this.GetBorderWidth(text5).ToString());
		}
		return dictionary;
	}

	/// <summary>
	/// Emits one absolutely placed CSS rule per picture. The rule name ends in the picture's index,
	/// the same index WriteImages appends to each image id. The top value is one less than the
	/// shape's Top, so a picture at Top 40 is placed at 39.
	/// </summary>
	private void AppendPictureStyles(XlsWorksheet worksheet, StringBuilder builder)
	{
		IPictures pictures = worksheet.Pictures;
		for (int num = 0; num < pictures.Count; num++)
		{
			IPictureShape pictureShape = pictures[num];
			int left = pictureShape.Left;
			int top = pictureShape.Top - 1;
			int height = pictureShape.Height;
			int width = pictureShape.Width;
			string text = CellsColor.b("", 6) + num;
			string text2 = text + SeparatorNames.BlockOpenText;
			text2 = text2 + AttributeNames.CssLeftToken + SeparatorNames.KeyValueSeparatorText + left + CellsColor.b("", 6) + SeparatorNames.PairCloseText;
			text2 = text2 + AttributeNames.CssTopToken + SeparatorNames.KeyValueSeparatorText + top + CellsColor.b("", 6) + SeparatorNames.PairCloseText;
			text2 = text2 + AttributeNames.CssHeightToken + SeparatorNames.KeyValueSeparatorText + height.ToString(CultureInfo.InvariantCulture) + CellsColor.b("", 6) + SeparatorNames.PairCloseText;
			text2 = text2 + AttributeNames.CssWidthToken + SeparatorNames.KeyValueSeparatorText + width + CellsColor.b("", 6) + SeparatorNames.PairCloseText;
			text2 = text2 + AttributeNames.CssFontStyleKey + SeparatorNames.KeyValueSeparatorText + AttributeNames.CssFontStyleValue + SeparatorNames.SemicolonText;
			builder.Append(text2);
			builder.AppendLine();
		}
	}

	/// <summary>
	/// A TextMode of zero selects NumberText; any other value selects Value.
	/// </summary>
	private static bool UsesNumberText(HTMLOptions options)
	{
		return (int)options.TextMode == 0;
	}

	private static string GetCellText(IXLSRange cell, HTMLOptions options)
	{
		return UsesNumberText(options) ? cell.NumberText : cell.Value;
	}

	/// <summary>
	/// Wrapped cells are written whole as rich text. Otherwise the available width is the sum of
	/// the cell's column and its merged columns. Widths are 0-based while column is 1-based: column
	/// 2 with mergedColumns 1 sums columnWidths[1] and columnWidths[2].
	/// </summary>
	private void WriteCellText(string text, IXLSRange cell, int mergedColumns, List<int> columnWidths, int column, XlsWorksheet worksheet, HTMLOptions options)
	{
		if (cell.IsWrapText)
		{
			this.WriteRichText(cell, this.Writer, worksheet, text, text.Length);
			return;
		}
		int width = 0;
		for (int i = column; i <= column + mergedColumns; i++)
		{
			width += columnWidths[i - 1];
		}
		System.Drawing.Font font = cell.Style.Font.GenerateNativeFont();
		SizeF size = this.measurer.MeasureText(GetCellText(cell, options), font);
		// Measured width goes through a string round-trip, and Convert.ToInt32 then rounds to
		// nearest, with halves going to the even integer.
		int textWidth = Convert.ToInt32(double.Parse(size.Width.ToString()));
		if (textWidth > width)
		{
			// Text too wide for any column except the sheet's last allocated one is cut. In the
			// last column, the element is widened instead to the text width plus 5.
			if (column != worksheet.AllocatedRange.LastColumn)
			{
				double available = width;
				string fullText = GetCellText(cell, options);
				string fitted = "";
				int cut = 0;
				// Drops one trailing character per pass until the prefix fits. For example,
				// "Hello" measuring 60 in 50 fails, then "Hell" measuring 48 fits, so cut is 1. If
				// nothing fits, fitted stays empty and cut equals the length.
				while (cut < fullText.Length)
				{
					string candidate = fullText.Substring(0, fullText.Length - cut);
					double candidateWidth = double.Parse(this.measurer.MeasureText(candidate, font).Width.ToString());
					if (candidateWidth <= available)
					{
						fitted = candidate;
						break;
					}
					cut++;
				}
				// The dropped tail goes into a separate caption element. The fitted part is
				// written inside an anchor whose title carries the full text, so nothing is lost
				// from the page.
				string overflow = fullText.Substring(fullText.Length - cut, cut);
				this.Writer.WriteStartElement(ElementNames.AnchorElement);
				this.Writer.WriteAttributeString(ElementNames.TitleAttribute, fullText);
				this.WriteRichText(cell, this.Writer, worksheet, text, fitted.Length);
				this.Writer.WriteEndElement();
				this.Writer.WriteStartElement(ElementNames.CaptionElement);
				this.Writer.WriteAttributeString(ElementNames.StyleName, CellsColor.b("", 7));
				this.WriteText(overflow);
				this.Writer.WriteEndElement();
				return;
			}
			width = textWidth + 5;
		}
		// The width is appended directly to the style string read from CellsColor.b.
		this.Writer.WriteStartElement(ElementNames.PreElement);
		this.Writer.WriteAttributeString(ElementNames.StyleName, CellsColor.b("", 7) + width);
		this.WriteText(text);
		this.Writer.WriteEndElement();
	}

	/// <summary>
	/// Counts how many empty columns to the right the text spills into, adding widths while the
	/// text is at least as wide as the running total. For example, widths [50,40,30], column 1 and
	/// text width 100 absorb B (90) and C (120), giving count 2 and a span attribute of 3.
	/// </summary>
	private int CountOverflowColumns(IXLSRange cell, XmlTextWriter writer, List<int> columnWidths, int column, string row, XlsWorksheet worksheet, HTMLOptions options)
	{
		if (cell.IsWrapText)
		{
			return 0;
		}
		System.Drawing.Font font = cell.Style.Font.GenerateNativeFont();
		int count = 0;
		string text = GetCellText(cell, options);
		if (text != "")
		{
			SizeF size = this.measurer.MeasureText(GetCellText(cell, options), font);
			int textWidth = Convert.ToInt32(double.Parse(size.Width.ToString()));
			int index = column - 1;
			int nextColumn = column + 1;
			int width = columnWidths[index];
			// The loop stops at the first neighbour whose text is non-empty, or when the column
			// list ends.
			for (int i = index + 1; i < columnWidths.Count && textWidth >= width; i++)
			{
				string columnName = this.GetColumnName(nextColumn);
				nextColumn++;
				// The neighbour is looked up by the row text followed by the column letters from
				// GetColumnName.
				cell = worksheet.AllocatedRange[row + columnName];
				if (GetCellText(cell, options) != "")
				{
					break;
				}
				width += columnWidths[i];
				count++;
			}
		}
		// The span attribute lands on whatever element the caller has open, so this must run
		// before that element gets any content.
		if (count > 0)
		{
			writer.WriteAttributeString(AttributeNames.SpannedColumnsAttribute, (count + 1).ToString());
		}
		return count;
	}

	/// <summary>
	/// Writes the first length characters, splitting them into font runs. Each run's key is a start
	/// position and its value is a font index. A segment is written with the font of the run that
	/// began before it, and text before the first run is plain.
	/// </summary>
	private void WriteRichText(IXLSRange cell, XmlTextWriter writer, XlsWorksheet worksheet, string text, int length)
	{
		RichTextString richText = (RichTextString)cell.RichText;
		if (!cell.HasRichText || richText == null || richText.TextObject.PeekRuns() == null || richText.TextObject.PeekRuns().Count <= 0)
		{
			this.WriteText(text.Substring(0, length));
			return;
		}
		SortedList<int, int> runs = richText.TextObject.PeekRuns();
		string richValue = richText.Text;
		int position = text.IndexOf(richValue);
		// The runs only line up when the rich string starts the text and covers at least length
		// characters. Otherwise the text is written plain.
		if (position > 0 || (position == 0 && richValue.Length < length))
		{
			this.WriteText(text.Substring(0, length));
			return;
		}
		int fontIndex = -1;
		int runLength = 0;
		int start = 0;
		foreach (KeyValuePair<int, int> run in runs)
		{
			// Once a run starts past length, the rest up to length is written plain and the method
			// ends.
			if (run.Key > length)
			{
				this.WriteText(richValue.Substring(start, length - start));
				return;
			}
			runLength = run.Key - start;
			if (fontIndex == -1)
			{
				this.WriteText(richValue.Substring(start, runLength));
			}
			else
			{
				this.WriteFontRun(writer, worksheet, fontIndex, richValue.Substring(start, runLength));
			}
			fontIndex = run.Value;
			start += runLength;
		}
		// For example, runs {0:3, 4:5}, text "abcdefg" and length 7 write "" plain, "abcd" in font
		// 3, then "efg" in font 5 here. When length is shorter than the text, the remainder goes
		// out plain instead.
		if (text.Length > length && length - start > 0)
		{
			this.WriteText(richValue.Substring(start, length - start));
			return;
		}
		runLength = text.Length - start;
		if (fontIndex == -1)
		{
			this.WriteText(richValue.Substring(start, runLength));
			return;
		}
		this.WriteFontRun(writer, worksheet, fontIndex, richValue.Substring(start, runLength));
	}

	/// <summary>
	/// Only the vertical alignment of the font is reproduced. Superscript and subscript text get a
	/// wrapping element, and any other font's text is written bare.
	/// </summary>
	private void WriteFontRun(XmlTextWriter writer, XlsWorksheet worksheet, int fontIndex, string value)
	{
		IFont font = (worksheet.Workbook as XlsWorkbook).InnerFonts[fontIndex];
		if (font.VerticalAlignment == FontVertialAlignmentType.Superscript)
		{
			writer.WriteStartElement(ElementNames.SuperscriptElement);
		}
		else if (font.VerticalAlignment == FontVertialAlignmentType.Subscript)
		{
			writer.WriteStartElement(ElementNames.SubscriptElement);
		}
		this.WriteText(value);
		if (font.VerticalAlignment == FontVertialAlignmentType.Superscript)
		{
			writer.WriteEndElement();
		}
		else if (font.VerticalAlignment == FontVertialAlignmentType.Subscript)
		{
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Goes out unescaped via WriteRaw after two replacements. Any text that may contain markup
	/// characters must go through WriteText instead.
	/// </summary>
	private void WriteRawText(string text)
	{
		text = text.Replace(CellsColor.b("", 11), CellsColor.b("", 11));
		text = text.Replace(CellsColor.b("", 11), CellsColor.b("", 11));
		this.Writer.WriteRaw(text);
	}

	private void WriteText(string text)
	{
		// The ampersand is replaced first so the entities produced by the later replacements are
		// not escaped a second time.
		this.WriteRawText(text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
	}

	/// <summary>
	/// Each picture becomes an img element whose id is the prefixed index without its first
	/// character. The picture is either embedded as base64 with its MIME type, or saved as a file
	/// in folder and referenced by a relative name.
	/// </summary>
	private void WriteImages(XlsWorksheetBase worksheet, XmlTextWriter writer, string folder, HTMLOptions options)
	{
		IPictures pictures = worksheet.Pictures;
		for (int num = 0; num < pictures.Count; num++)
		{
			IPictureShape pictureShape = pictures[num];
			Image picture = pictureShape.Picture;
			ImageFormat rawFormat = picture.RawFormat;
			string imageId = CellsColor.b("", 5) + num;
			writer.WriteStartElement(ElementNames.ImageElement);
			writer.WriteAttributeString(AttributeNames.IdAttribute, imageId.Substring(1));
			if (options.ImageEmbedded)
			{
				string data = this.ToBase64(picture, rawFormat);
				this.xmlWriter.WriteAttributeString(CellsColor.b("", 5), string.Format(CellsColor.b("", 5), this.GetMimeType(picture), data));
			}
			else
			{
				string folderName = new DirectoryInfo(folder).Name;
				string extension = this.GetExtension(rawFormat);
				string sheetName = worksheet.Name;
				string fileName = string.Format(CellsColor.b("", 5) + extension, sheetName + num);
				string filePath = Path.Combine(folder, fileName);
				string source = string.Format(CellsColor.b("", 5) + extension, sheetName + num);
				// Sheet pages from WriteSheetFiles sit inside folder, so the bare file name
				// resolves. The single page from WriteWorksheet needs the folder name in front.
				if (this.mode == ConversionMode.Worksheet)
				{
					source = Path.Combine(folderName, string.Format(CellsColor.b("", 5) + extension, sheetName + num));
				}
				writer.WriteAttributeString(AttributeNames.SourceAttribute, source);
				picture.Save(filePath);
			}
			// A null or empty alternative text is replaced by a fixed fallback string.
			string alternativeText = string.IsNullOrEmpty(pictureShape.AlternativeText) ? CellsColor.b("", 5) : pictureShape.AlternativeText;
			writer.WriteAttributeString(AttributeNames.NoWrapAttribute, alternativeText);
			writer.WriteEndElement();
		}
		// Clears ImagePath on the caller's options object as a side effect.
		options.ImagePath = null;
	}

	/// <summary>
	/// Re-encodes the image in its own raw format into memory, then returns the bytes as base64.
	/// </summary>
	private string ToBase64(Image image, ImageFormat format)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			image.Save(memoryStream, format);
			byte[] inArray = memoryStream.ToArray();
			string baseString = Convert.ToBase64String(inArray);
			return baseString;
		}
	}

	/// <summary>
	/// Double-checked locking builds the shared table once. ImageFormat compares by its format
	/// Guid, so a RawFormat instance finds the matching static key. Formats outside the table get a
	/// fallback string.
	/// </summary>
	private string GetMimeType(Image image)
	{
		if (mimeTypes == null)
		{
			lock (syncRoot)
			{
				if (mimeTypes == null)
				{
					mimeTypes = new Dictionary<ImageFormat, string>();
					mimeTypes[ImageFormat.Bmp] = CellsColor.b("", 10);
					mimeTypes[ImageFormat.Emf] = CellsColor.b("", 10);
					mimeTypes[ImageFormat.Exif] = CellsColor.b("", 10);
					mimeTypes[ImageFormat.Gif] = CellsColor.b("", 10);
					mimeTypes[ImageFormat.Icon] = CellsColor.b("", 10);
					mimeTypes[ImageFormat.Jpeg] = CellsColor.b("", 10);
					mimeTypes[ImageFormat.MemoryBmp] = CellsColor.b("", 10);
					mimeTypes[ImageFormat.Png] = CellsColor.b("", 10);
					mimeTypes[ImageFormat.Tiff] = CellsColor.b("", 10);
					mimeTypes[ImageFormat.Wmf] = CellsColor.b("", 10);
				}
			}
		}
		if (!mimeTypes.ContainsKey(image.RawFormat))
		{
			return CellsColor.b("", 10);
		}
		return mimeTypes[image.RawFormat];
	}

	/// <summary>
	/// Throws ArgumentNullException on null. Bmp, Emf, Gif, Png and Jpeg are checked in turn, and
	/// any other format falls through to a final default.
	/// </summary>
	private string GetExtension(ImageFormat format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 6));
		}
		if (format.Equals(ImageFormat.Bmp))
		{
			return CellsColor.b("", 6);
		}
		if (format.Equals(ImageFormat.Emf))
		{
			return CellsColor.b("", 6);
		}
		if (format.Equals(ImageFormat.Gif))
		{
			return CellsColor.b("", 6);
		}
		if (format.Equals(ImageFormat.Png))
		{
			return CellsColor.b("", 6);
		}
		if (format.Equals(ImageFormat.Jpeg))
		{
			return CellsColor.b("", 6);
		}
		return CellsColor.b("", 6);
	}

	/// <summary>
	/// Converts a 1-based column number to letters in bijective base 26. For 28: 27 % 26 gives 'B',
	/// then 27 / 26 - 1 = 0 gives 'A', so the result is "AB". For 26 the result is "Z", and for 27
	/// it is "AA".
	/// </summary>
	private string GetColumnName(int column)
	{
		column--;
		string text = string.Empty;
		do
		{
			int num = column % 26;
			column = column / 26 - 1;
			text = (char)(65 + num) + text;
		}
		while (column >= 0);
		return text;
	}

	/// <summary>
	/// Writes one page per worksheet into folder. An existing file is deleted first because
	/// FileMode.CreateNew would otherwise throw. Style cache and layout list are reset for every
	/// sheet.
	/// </summary>
	private void WriteSheetFiles(XlsWorkbook workbook, string folder, HTMLOptions options)
	{
		int count = workbook.Worksheets.Count;
		for (int i = 0; i < count; i++)
		{
			string text = string.Format(CellsColor.b("", 10), workbook.Worksheets[i].Name);
			text = Path.Combine(folder, text);
			if (File.Exists(text))
			{
				File.Delete(text);
			}
			using (FileStream fileStream = new FileStream(text, FileMode.CreateNew))
			{
				XlsWorksheet worksheet = (XlsWorksheet)workbook.Worksheets[i];
				this.xmlWriter = new XmlTextWriter(fileStream, Encoding.UTF8);
				this.xmlWriter.Formatting = Formatting.Indented;
				this.styleCache = new Dictionary<string, LinkedList<string>>();
				this.layoutItems = new List<spr4663.au>();
				this.WriteDocumentStart();
				this.WriteStyleElement(worksheet, options, this.xmlWriter);
				// The body starts while head is still open from WriteDocumentStart. The final
				// CloseElement ends the element left open after the body.
				this.Writer.WriteStartElement(ElementNames.BodyElement);
				this.WriteSheetBody(worksheet, folder, options, this.xmlWriter);
				this.Writer.WriteEndElement();
				this.CloseElement();
				fileStream.Close();
			}
		}
	}

	/// <summary>
	/// Closes only the writer currently held in xmlWriter. Both fields are set by the Write
	/// methods, so one of them must have run before this.
	/// </summary>
	public void Dispose()
	{
		this.styleCache.Clear();
		this.xmlWriter.Close();
	}

	static HtmlExporter()
	{
		syncRoot = new object();
		mimeTypes = null;
	}

	/// <summary>
	/// Text measurer backed by a Graphics object drawn from a 1x1 bitmap. The bitmap only provides
	/// a device context for measuring.
	/// </summary>
	private class Measurer
	{
		private Graphics graphics;

		internal Graphics Graphics
		{
			get { return this.graphics; }
		}

		public Measurer()
		{
			this.InitializeGraphics();
		}

		public void InitializeGraphics()
		{
			Bitmap bitmap = new Bitmap(1, 1);
			this.graphics = System.Drawing.Graphics.FromImage(bitmap);
		}

		/// <summary>
		/// The unbounded layout size prevents wrapping. GenericTypographic leaves out the extra
		/// padding that the default format adds, so widths match the glyphs more closely.
		/// </summary>
		public SizeF MeasureText(string text, System.Drawing.Font font)
		{
			return this.Graphics.MeasureString(text, font, new SizeF(float.MaxValue, float.MaxValue), StringFormat.GenericTypographic);
		}
	}

	/// <summary>
	/// Element and attribute names used when writing markup. Most values come from CellsColor.b
	/// calls rather than literals.
	/// </summary>
	private class ElementNames
	{
		public static string HtmlElement = "html";
		public static string HeadElement = "head";
		public static string TitleAttribute = CellsColor.b("", 2);
		public static string StyleName = CellsColor.b("", 2);
		public static string BodyElement = CellsColor.b("", 2);
		public static string AnchorElement = CellsColor.b("", 2);
		public static string ListElement = CellsColor.b("", 2);
		public static string SheetLinkElement = CellsColor.b("", 2);
		public static string ListBodyElement = CellsColor.b("", 2);
		public static string ImageElement = "img";
		public static string CaptionElement = CellsColor.b("", 2);
		public static string ListItemElement = CellsColor.b("", 2);
		public static string LinkElement = CellsColor.b("", 2);
		public static string FrameRootElement = CellsColor.b("", 2);
		public static string StylesheetElement = CellsColor.b("", 2);
		public static string FrameElement = CellsColor.b("", 2);
		public static string SubscriptElement = "sub";
		public static string SuperscriptElement = "sup";
		public static string PreElement = CellsColor.b("", 2);
	}

	/// <summary>
	/// CSS keys, values and attribute names that the writers concatenate with SeparatorNames pieces
	/// to build style strings.
	/// </summary>
	private class AttributeNames
	{
		public static string AlignAttribute = CellsColor.b("", 10);
		public static string BorderAttribute = CellsColor.b("", 10);
		public static string CellPaddingAttribute = CellsColor.b("", 10);
		public static string CellSpacingAttribute = CellsColor.b("", 10);
		public static string ColorAttribute = CellsColor.b("", 10);
		public static string ColSpanAttribute = CellsColor.b("", 10);
		public static string IdAttribute = "id";
		public static string ListStyleAttribute = CellsColor.b("", 10);
		public static string HrefAttribute = CellsColor.b("", 10);
		public static string CssFontNameKey = CellsColor.b("", 10);
		public static string CssBorderStyleToken = CellsColor.b("", 10);
		public static string CssFontFamilyToken = CellsColor.b("", 10);
		public static string CssFontSizeToken = CellsColor.b("", 10);
		public static string CssFontWeightToken = CellsColor.b("", 10);
		public static string CssLeftToken = CellsColor.b("", 10);
		public static string CssTopToken = CellsColor.b("", 10);
		public static string CssFontStyleKey = CellsColor.b("", 10);
		public static string CssFontStyleValue = CellsColor.b("", 10);
		public static string SourceAttribute = CellsColor.b("", 10);
		public static string NoWrapAttribute = CellsColor.b("", 10);
		public static string CellBorderTopKey = CellsColor.b("", 10);
		public static string CellBorderBottomKey = CellsColor.b("", 10);
		public static string CellBorderLeftKey = CellsColor.b("", 10);
		public static string CellBorderRightKey = CellsColor.b("", 10);
		public static string StyleBlockStart = CellsColor.b("", 10);
		public static string StyleBlockEnd = CellsColor.b("", 10);
		public static string CellMarginKey = CellsColor.b("", 10);
		public static string CellPaddingKey = CellsColor.b("", 10);
		public static string CssDeclarationStart = CellsColor.b("", 10);
		public static string CssDefaultValue = CellsColor.b("", 10);
		public static string SpannedColumnsAttribute = CellsColor.b("", 10);
		public static string CssBorderKey = CellsColor.b("", 10);
		public static string BorderTopWidthKey = CellsColor.b("", 10);
		public static string BorderBottomWidthKey = CellsColor.b("", 10);
		public static string BorderLeftWidthKey = CellsColor.b("", 10);
		public static string BorderRightWidthKey = CellsColor.b("", 10);
		public static string DashedBorderValue = CellsColor.b("", 10);
		public static string SolidBorderValue = CellsColor.b("", 10);
		public static string CssBackgroundKey = CellsColor.b("", 10);
		public static string CssMarginKey = CellsColor.b("", 10);
		public static string ContentFrameName = CellsColor.b("", 10);
		public static string CssWhiteSpaceKey = CellsColor.b("", 10);
		public static string TypeAttribute = CellsColor.b("", 10);
		public static string CssHeightToken = CellsColor.b("", 10);
		public static string CssWidthToken = CellsColor.b("", 10);
		public static string XmlnsAttribute = CellsColor.b("", 10);
		public static string XmlnsVmlAttribute = CellsColor.b("", 10);
		public static string RelAttribute = CellsColor.b("", 10);
		public static string ColumnsAttribute = CellsColor.b("", 10);
		public static string CssSpacingKey = CellsColor.b("", 10);
		public static string MarginHeightAttribute = CellsColor.b("", 10);
		public static string MarginWidthAttribute = CellsColor.b("", 10);
		public static string SheetDepthAttribute = CellsColor.b("", 10);
		public static string SheetLinkTargetAttribute = CellsColor.b("", 10);
		public static string SheetLinkHrefAttribute = CellsColor.b("", 10);
		public static string CssEndMarker = CellsColor.b("", 10);
		public static string CssStartMarker = CellsColor.b("", 10);
		public static string CssTextDecorationKey = CellsColor.b("", 10);
		public static string CssListStyleKey = CellsColor.b("", 10);
		public static string CssFontWeightKey = CellsColor.b("", 10);
		public static string CssFontSizeKey = CellsColor.b("", 10);
	}

	/// <summary>
	/// Punctuation pieces placed between CSS keys and values, between declarations and rule blocks,
	/// and around RGB border colours.
	/// </summary>
	private class SeparatorNames
	{
		public static string BlockOpenText = CellsColor.b("", 10);
		public static string SemicolonText = CellsColor.b("", 10);
		public static string CommaText = CellsColor.b("", 10);
		public static string KeyValueSeparatorText = CellsColor.b("", 10);
		public static string PairCloseText = CellsColor.b("", 10);
		public static string BorderPrefixText = CellsColor.b("", 10);
		public static string BorderSuffixText = CellsColor.b("", 10);
	}

	/// <summary>
	/// Workbook output writes sheet pages inside the folder, while Worksheet output writes one page
	/// to the caller's stream. WriteImages builds image paths differently for each.
	/// </summary>
	private enum ConversionMode
	{
		Workbook = 0,
		Worksheet = 1
	}
}
