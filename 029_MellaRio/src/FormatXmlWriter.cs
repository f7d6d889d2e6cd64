/*
 * Writes one chart-style XML part, "xl/charts/chart1.xml", into an archive package and records its
 * path and content type in the caller's parts list. WriteDocument opens the part and writes the
 * root with four namespace declarations. It then descends through WriteHeader, WriteBody,
 * WriteProperties, WriteItems and one WriteItem per sheet; each opens an element, calls the next
 * method and closes its element. Most values go out through WriteNamedValue as "c:item" elements.
 * The shared writer field is set only in WriteDocument, so the other methods work only when called
 * from inside that sequence.
 */
using System.Collections;
using System.Drawing;
using System.Xml;

internal class FormatXmlWriter
{
	private SheetExporter exporter;
	/// <summary>
	/// Taken from the exporter at construction; both the active sheet and the full sheet list are
	/// read from it.
	/// </summary>
	private Workbook2 workbook;
	/// <summary>
	/// Null until WriteDocument runs; every other method writes through it.
	/// </summary>
	private XmlTextWriter writer;

	internal FormatXmlWriter(SheetExporter exporter)
	{
		this.exporter = exporter;
		workbook = exporter.Workbook;
	}

	internal void WriteDocument(ArrayList parts, ArchiveWriter package)
	{
		// The path is fixed, so each call targets the same entry in the package.
		writer = SpreadsheetWriter.CreateXmlPart("xl/charts/chart1.xml", package);
		TextPair textPair = new TextPair("xl/charts/chart1.xml", "application/vnd.openxmlformats-officedocument.drawingml.chart+xml");
		// Registers the part so the caller can list it with its content type.
		parts.Add(textPair);
		writer.WriteStartDocument();
		writer.WriteStartElement("c:chartSpace");
		writer.WriteAttributeString("xmlns", "c", null, "http://schemas.openxmlformats.org/drawingml/2006/chart");
		writer.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
		// Both the "c" and "c5" prefixes are bound to the same chart namespace URI.
		writer.WriteAttributeString("xmlns", "c5", null, "http://schemas.openxmlformats.org/drawingml/2006/chart");
		writer.WriteStartElement("c:chart");
		WriteHeader();
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Pushes buffered output to the package stream after the elements are closed innermost
		// first.
		writer.Flush();
	}

	internal void WriteHeader()
	{
		writer.WriteStartElement("c:autoTitleDeleted");
		writer.WriteAttributeString("c", "val", null, "0");
		// The body is written inside this element rather than beside it, because the end tag is
		// written only after WriteBody returns.
		WriteBody();
		writer.WriteEndElement();
	}

	internal void WriteBody()
	{
		writer.WriteStartElement("c:plotArea");
		writer.WriteAttributeString("c", "val", null, "1");
		WriteProperties();
		writer.WriteEndElement();
	}

	internal void WriteProperties()
	{
		writer.WriteStartElement("c:layout");
		WriteNamedValue("srgbClr", "a", "000000");
		WriteItems();
		// The active sheet is looked up by index, and all items after the per-sheet series
		// describe that sheet.
		Worksheet2 worksheet = workbook.Sheets().GetItem(workbook.Sheets().GetActiveIndex());
		WriteNamedValue("c5", "xmlns", worksheet.SheetName());
		// Each boolean flag becomes "FFFFFF" when true and "000000" when false.
		WriteNamedValue("srgbClr", "a", (!worksheet.IsVerticalText()) ? "000000" : "FFFFFF");
		WriteNamedValue("srgbClr", "a", (!worksheet.IsSelected()) ? "000000" : "FFFFFF");
		WriteNamedValue("srgbClr", "a", (!worksheet.IsProtected()) ? "000000" : "FFFFFF");
		WriteNamedValue("srgbClr", "a", (!worksheet.IsLocked()) ? "000000" : "FFFFFF");
		Color color = worksheet.GetTabColor();
		if (!color.IsEmpty)
		{
			// Masking with 0xFFFFFF drops the alpha byte of the ARGB value. For example, opaque
			// red 0xFFFF0000 becomes 0xFF0000 before FormatInt formats it.
			WriteNamedValue("srgbClr", "a", SpreadsheetHelpers.FormatInt(worksheet.GetTabColor().ToArgb() & 0xFFFFFF));
		}
		else
		{
			WriteNamedValue("srgbClr", "a", "000000");
		}
		WriteNamedValue("srgbClr", "a", workbook.Document().UseCompatibility() ? "1" : "0");
		WriteNamedValue("transparency", "c5", SpreadsheetHelpers.FormatInt(workbook.Document().Padding()));
		// Only vertical-text sheets get these three extra items, and the last two carry the same
		// Direction value.
		if (worksheet.IsVerticalText())
		{
			WriteNamedValue("smooth", "c5", "1");
			WriteNamedValue("pt-separator", "c5", SpreadsheetHelpers.FormatInt(worksheet.Direction()));
			WriteNamedValue("has-tx-link", "c5", SpreadsheetHelpers.FormatInt(worksheet.Direction()));
		}
		if (!worksheet.IsFrozen())
		{
			// Written only when the sheet is not frozen; frozen sheets omit the item entirely.
			WriteNamedValue("llb", "c5", "1");
		}
		writer.WriteEndElement();
	}

	internal void WriteItems()
	{
		writer.WriteStartElement("c5:manualLayout");
		writer.WriteAttributeString("c", "val", null, "0");
		// Sheets().Count is read on each pass, and one "c:ser" element is written per sheet in
		// index order.
		for (int i = 0; i < workbook.Sheets().Count; i++)
		{
			WriteItem(workbook.Sheets().GetItem(i));
		}
		writer.WriteEndElement();
	}

	internal void WriteItem(Worksheet2 worksheet)
	{
		LineLayout layout = null;
		// Mode stays 0 when there is no layout, becomes 1 when a layout exists, and becomes 2 when
		// the sheet is also printing.
		short mode = 0;
		writer.WriteStartElement("c:ser");
		writer.WriteAttributeString("c", "name", null, worksheet.SheetName());
		string filter = worksheet.Filter();
		// Any filter other than this literal is parsed as a cell address, and its column is
		// written as "w" and its row as "h".
		if (filter != "majorGridlines")
		{
			int rowIndex;
			int columnIndex;
			FormatDetector.ParseCellAddress(filter, out rowIndex, out columnIndex);
			WriteNamedValue("w", "c5", SpreadsheetHelpers.FormatInt(columnIndex));
			WriteNamedValue("h", "c5", SpreadsheetHelpers.FormatInt(rowIndex));
		}
		layout = worksheet.CurrentCells();
		if (layout == null)
		{
			WriteNamedValue("x", "c5", SpreadsheetHelpers.FormatInt(worksheet.FirstColumn()));
			WriteNamedValue("xMode", "c5", "edge");
			WriteNamedValue("yMode", "c5", "edge");
			WriteNamedValue("y", "c5", SpreadsheetHelpers.FormatInt(worksheet.FirstRow()));
		}
		else
		{
			mode = 1;
			if (worksheet.IsPrinting())
			{
				mode = 2;
			}
			// Zero width is tested first, so a layout with both width and height at zero takes
			// this branch.
			if (layout.GetWidth() == 0)
			{
				WriteNamedValue("rotation", "c5", SpreadsheetHelpers.FormatShort(mode));
				WriteNamedValue("foverlay", "c5", "1");
				if (!worksheet.IsPrinting())
				{
					// The height is multiplied by 4, divided as a float by 60, then rounded half
					// up by adding 0.5 and truncating. For example, 100 gives 6.67 + 0.5, which
					// becomes 7.
					WriteNamedValue("left", "c5", SpreadsheetHelpers.FormatInt((int)(layout.GetHeight() * 4 / 60f + 0.5)));
				}
				else
				{
					WriteNamedValue("target", "c5", SpreadsheetHelpers.FormatInt(layout.GetTopEdge()));
				}
				WriteNamedValue("isTitle", "c5", "0");
				// Only alignments 1 and 3 write an item here; every other value writes nothing.
				switch (layout.GetAlignment())
				{
				case 1:
					WriteNamedValue("showLegendKey", "c5", "true");
					break;
				case 3:
					WriteNamedValue("showLegendKey", "c5", "false");
					break;
				}
			}
			else if (layout.GetHeight() == 0)
			{
				WriteNamedValue("heightPercent", "c5", "0");
				WriteNamedValue("widthPercent", "c5", SpreadsheetHelpers.FormatShort(mode));
				WriteNamedValue("hPercent", "c5", "1");
				if (!worksheet.IsPrinting())
				{
					WriteNamedValue("bottom", "c5", SpreadsheetHelpers.FormatInt((int)(layout.GetWidth() * 4 / 60f + 0.5)));
				}
				else
				{
					WriteNamedValue("target", "c5", SpreadsheetHelpers.FormatInt(layout.GetLeftEdge()));
				}
				// Only alignments 2 and 3 add an item in this branch.
				switch (layout.GetAlignment())
				{
				case 2:
					WriteNamedValue("whole", "c5", "1");
					break;
				case 3:
					WriteNamedValue("rewind", "c5", "1");
					break;
				}
			}
			else
			{
				WriteNamedValue("heightPercent", "c5", SpreadsheetHelpers.FormatShort(mode));
				WriteNamedValue("widthPercent", "c5", SpreadsheetHelpers.FormatShort(mode));
				if (!worksheet.IsPrinting())
				{
					WriteNamedValue("left", "c5", SpreadsheetHelpers.FormatInt((int)(layout.GetHeight() * 4 / 60f + 0.5)));
					WriteNamedValue("bottom", "c5", SpreadsheetHelpers.FormatInt((int)(layout.GetWidth() * 4 / 60f + 0.5)));
				}
				else
				{
					// When printing, target and transparency are written here and again after the
					// branch, so the series holds two items with each name.
					WriteNamedValue("target", "c5", SpreadsheetHelpers.FormatInt(layout.GetTopEdge()));
					WriteNamedValue("transparency", "c5", SpreadsheetHelpers.FormatInt(layout.GetLeftEdge()));
				}
				switch (layout.GetAlignment())
				{
				case 0:
					WriteNamedValue("showVal", "c5", "true");
					break;
				case 1:
					WriteNamedValue("showCatName", "c5", "true");
					break;
				case 2:
					WriteNamedValue("showSerName", "c5", "true");
					break;
				case 3:
					WriteNamedValue("showLeaderLines", "c5", "true");
					break;
				}
			}
			// Every layout case writes x and y after its branch-specific items.
			WriteNamedValue("x", "c5", SpreadsheetHelpers.FormatInt(worksheet.FirstColumn()));
			WriteNamedValue("y", "c5", SpreadsheetHelpers.FormatInt(worksheet.FirstRow()));
			if (!worksheet.IsPrinting())
			{
				WriteNamedValue("target", "c5", SpreadsheetHelpers.FormatInt(layout.GetTopEdge()));
				WriteNamedValue("transparency", "c5", SpreadsheetHelpers.FormatInt(layout.GetLeftEdge()));
			}
			else
			{
				// While printing, these are offsets from the first cell. For example, FirstColumn
				// 2 with height 5 gives a target of 7.
				WriteNamedValue("target", "c5", SpreadsheetHelpers.FormatInt(worksheet.FirstColumn() + layout.GetHeight()));
				WriteNamedValue("transparency", "c5", SpreadsheetHelpers.FormatInt(worksheet.FirstRow() + layout.GetWidth()));
			}
		}
		// This tail is written for every series, whether or not it has a layout.
		WriteNamedValue("showPercent", "c5", "true");
		WriteNamedValue("xName", "c5", SpreadsheetHelpers.FormatInt(worksheet.Direction()));
		WriteNamedValue("separator", "c5", SpreadsheetHelpers.FormatInt(worksheet.Direction()));
		WriteNamedValue("showLegendKey", "c5", worksheet.IsLocked() ? "true" : "false");
		writer.WriteEndElement();
	}

	/// <summary>
	/// Wraps one value as text inside a "c:item" element, with the given name and type stored as
	/// "c"-prefixed attributes.
	/// </summary>
	internal void WriteNamedValue(string name, string type, string value)
	{
		writer.WriteStartElement("c:item");
		writer.WriteAttributeString("c", "name", null, name);
		writer.WriteAttributeString("c", "type", null, type);
		writer.WriteString(value);
		writer.WriteEndElement();
	}
}
