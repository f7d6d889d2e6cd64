/*
 * Writes the exporter's workbook as XML through a caller-supplied XmlTextWriter. The output is one
 * outer element holding an element for each worksheet, then a style element for each pending font.
 * WriteSheet is the entry point: it stores the writer in a field that every other method writes
 * through, then drives the worksheet path (page setup, header margins, footer margins) and the
 * style path (style, format). Element names, attribute names and fixed values all come from
 * RecordTableEnumerator.b lookups, grouped by the number passed. Measurements are rounded to four
 * decimals and formatted invariantly before a suffix constant is appended.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter7
{
	/// <summary>
	/// Set only by WriteSheet; the private helpers write through it and are reached only from
	/// there.
	/// </summary>
	private XmlTextWriter writer;

	/// <summary>
	/// Source of the workbook and of the Pending list; it is fixed at construction and reused on
	/// every call.
	/// </summary>
	private SheetExporter exporter;

	public SheetXmlWriter7(SheetExporter exporter)
	{
		this.exporter = exporter;
	}

	internal void WriteSheet(XmlTextWriter writer)
	{
		// Stored before any helper runs, because every helper writes through this field rather
		// than taking the writer as an argument.
		this.writer = writer;
		writer.WriteStartElement(RecordTableEnumerator.b("", 12));
		// Sheets are taken by index from 0 upward, so their elements appear in collection order.
		for (int i = 0; i < exporter.Workbook.adbc().Count; i++)
		{
			Worksheet2 sheet = exporter.Workbook.adbc().rgm(i);
			WriteWorksheet(sheet);
		}
		if (exporter.Pending.Count > 0)
		{
			for (int j = 0; j < exporter.Pending.Count; j++)
			{
				// The explicit cast means a Pending entry that is not a FontInfo2 throws
				// InvalidCastException partway through the output.
				FontInfo2 font = (FontInfo2)exporter.Pending[j];
				// Style indices are 1-based positions in Pending, so three pending fonts are
				// written as 1, 2 and 3.
				WriteStyle(j + 1, font);
			}
		}
		// Closed only after the styles, so the style elements are siblings of the worksheet
		// elements inside the outer element.
		writer.WriteEndElement();
	}

	private void WriteWorksheet(Worksheet2 sheet)
	{
		PageSetup2 pageSetup = sheet.ActiveCell();
		writer.WriteStartElement(RecordTableEnumerator.b("", 13));
		// The value is a constant prefix followed by RowCount() + 1; a RowCount of 4 gives the
		// prefix followed by 5.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), (string)null, RecordTableEnumerator.b("", 13) + (sheet.RowCount() + 1));
		// The page setup, header margin and footer margin elements are written as children in this
		// order, all from the same PageSetup2.
		WritePageSetup(pageSetup);
		WriteHeaderMargins(pageSetup);
		WriteFooterMargins(pageSetup);
		writer.WriteEndElement();
	}

	private void WritePageSetup(PageSetup2 pageSetup)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 14));
		// Any nonzero orientation takes the first branch; only zero takes the second.
		if (pageSetup.Orientation() != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, RecordTableEnumerator.b("", 14));
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, RecordTableEnumerator.b("", 14));
		}
		double width;
		double height;
		// The dimensions come back through out parameters, and each is rounded to four places
		// before formatting, so 8.26771 is written as 8.2677.
		SpreadsheetUtilities.GetPaperDimensions(pageSetup, out width, out height);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, SpreadsheetHelpers.FormatDoubleInvariant(Math.Round(width, 4)) + RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, SpreadsheetHelpers.FormatDoubleInvariant(Math.Round(height, 4)) + RecordTableEnumerator.b("", 14));
		// Exactly one scaling form is written: the fit-to-pages width and height as plain
		// integers, or the zoom value with a suffix when IsPercentScale is true.
		if (!pageSetup.IsPercentScale)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, SpreadsheetHelpers.FormatInt(pageSetup.FitToPagesWide));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, SpreadsheetHelpers.FormatInt(pageSetup.FitToPagesTall));
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, SpreadsheetHelpers.FormatInt(pageSetup.Zoom()) + RecordTableEnumerator.b("", 14));
		}
		// Any order value other than these two writes no attribute.
		if (pageSetup.Order == PrintOrder.OverThenDown)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, RecordTableEnumerator.b("", 14));
		}
		else if (pageSetup.Order == PrintOrder.DownThenOver)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, RecordTableEnumerator.b("", 14));
		}
		// Left, right, header and footer margins are written here; the top and bottom margins are
		// only used by WriteMargins.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, SpreadsheetHelpers.FormatDoubleInvariant(Math.Round(pageSetup.LeftMargin(), 4)) + RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, SpreadsheetHelpers.FormatDoubleInvariant(Math.Round(pageSetup.RightMargin(), 4)) + RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, SpreadsheetHelpers.FormatDoubleInvariant(Math.Round(pageSetup.HeaderMargin(), 4)) + RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, SpreadsheetHelpers.FormatDoubleInvariant(Math.Round(pageSetup.FooterMargin(), 4)) + RecordTableEnumerator.b("", 14));
		// An explicit first page number is written only when automatic numbering is off; otherwise
		// a fixed value is written.
		if (!pageSetup.AutoFirstPageNumber)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, SpreadsheetHelpers.FormatInt(pageSetup.FirstPageNumber()));
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, RecordTableEnumerator.b("", 14));
		}
		// The three centering combinations each write one fixed value, and a page centered neither
		// way writes no attribute.
		if (pageSetup.CenterHorizontally())
		{
			if (!pageSetup.CenterVertically())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, RecordTableEnumerator.b("", 14));
			}
			else
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, RecordTableEnumerator.b("", 14));
			}
		}
		else if (pageSetup.CenterVertically())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, RecordTableEnumerator.b("", 14));
		}
		// Flags are appended after a fixed starting value in a set order (headings, gridlines,
		// draft, comments), and the attribute is written even when no flag is set.
		StringBuilder stringBuilder = new StringBuilder(RecordTableEnumerator.b("", 14));
		if (pageSetup.PrintHeadings)
		{
			stringBuilder.Append(RecordTableEnumerator.b("", 14));
		}
		if (pageSetup.PrintGridlines)
		{
			stringBuilder.Append(RecordTableEnumerator.b("", 14));
		}
		if (pageSetup.Draft())
		{
			stringBuilder.Append(RecordTableEnumerator.b("", 14));
		}
		// Any PrintComments value except Alignment5.Center adds the comments flag.
		if (pageSetup.PrintComments != Alignment5.Center)
		{
			stringBuilder.Append(RecordTableEnumerator.b("", 14));
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), (string)null, stringBuilder.ToString());
		writer.WriteEndElement();
	}

	private void WriteHeaderMargins(PageSetup2 pageSetup)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 13));
		// The header and footer elements share one body, chosen by isHeader.
		WriteMargins(pageSetup, isHeader: true);
		writer.WriteEndElement();
	}

	private void WriteFooterMargins(PageSetup2 pageSetup)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 15));
		WriteMargins(pageSetup, isHeader: false);
		writer.WriteEndElement();
	}

	private void WriteMargins(PageSetup2 pageSetup, bool isHeader)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 2));
		if (isHeader)
		{
			// The value is the gap between the page margin and the header margin, so a top margin
			// of 1.0 and a header margin of 0.3 give 0.7; nothing clamps it, so a header margin
			// larger than the top margin gives a negative value.
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), (string)null, SpreadsheetHelpers.FormatDoubleInvariant(Math.Round(pageSetup.TopMargin() - pageSetup.HeaderMargin(), 4)) + RecordTableEnumerator.b("", 2));
			// These three attributes are fixed values that do not depend on pageSetup.
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), (string)null, RecordTableEnumerator.b("", 2));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), (string)null, RecordTableEnumerator.b("", 2));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), (string)null, RecordTableEnumerator.b("", 2));
		}
		else
		{
			// Same as the header case, but the gap is measured from the bottom margin to the
			// footer margin.
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), (string)null, SpreadsheetHelpers.FormatDoubleInvariant(Math.Round(pageSetup.BottomMargin() - pageSetup.FooterMargin(), 4)) + RecordTableEnumerator.b("", 2));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), (string)null, RecordTableEnumerator.b("", 2));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), (string)null, RecordTableEnumerator.b("", 2));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), (string)null, RecordTableEnumerator.b("", 2));
		}
		writer.WriteEndElement();
	}

	private void WriteStyle(int index, FontInfo2 font)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 5));
		// The identifier is a constant prefix joined to the 1-based index passed from WriteSheet.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), (string)null, RecordTableEnumerator.b("", 5) + index);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), (string)null, RecordTableEnumerator.b("", 5));
		// The font is wrapped in a CellFormatSnapshot2 so that WriteFormat reads every property
		// through one object.
		WriteFormat(new CellFormatSnapshot2(font));
		writer.WriteEndElement();
	}

	private void WriteFormat(CellFormatSnapshot2 format)
	{
		// Read once up front; the underline branches further down compare against this value.
		MellaRio.FontUnderlineType border = format.Border();
		writer.WriteStartElement(RecordTableEnumerator.b("", 12));
		// The same font name goes into two attributes, and both are skipped when
		// SpreadsheetHelpers.IsEmpty reports it empty.
		if (!SpreadsheetHelpers.IsEmpty(format.FontName()))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, format.FontName());
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, format.FontName());
		}
		// Each true flag adds a fixed group of attributes: three when locked, three when wrapped.
		if (format.IsLocked())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, RecordTableEnumerator.b("", 12));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, RecordTableEnumerator.b("", 12));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, RecordTableEnumerator.b("", 12));
		}
		if (format.IsWrapped())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, RecordTableEnumerator.b("", 12));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, RecordTableEnumerator.b("", 12));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, RecordTableEnumerator.b("", 12));
		}
		if (format.IsItalic())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, RecordTableEnumerator.b("", 12));
		}
		// A size of exactly zero writes no size attribute. This uses FormatDouble rather than the
		// invariant formatter used for page measurements.
		if (format.FontSize() != 0d)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, SpreadsheetHelpers.FormatDouble(format.FontSize()) + RecordTableEnumerator.b("", 12));
		}
		Color fillColor = format.FillColor();
		// Color.Empty skips the fill; any other color is converted by ColorToRgbHex.
		if (!fillColor.IsEmpty)
		{
			string colorText = SpreadsheetHelpers.ColorToRgbHex(format.FillColor());
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, colorText);
		}
		// The accounting variants share the attribute pair of their plain counterparts, and any
		// other underline value writes neither pair.
		if (border == MellaRio.FontUnderlineType.Double || border == MellaRio.FontUnderlineType.DoubleAccounting)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, RecordTableEnumerator.b("", 12));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, RecordTableEnumerator.b("", 12));
		}
		else if (border == MellaRio.FontUnderlineType.Single || border == MellaRio.FontUnderlineType.SingleAccounting)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, RecordTableEnumerator.b("", 12));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, RecordTableEnumerator.b("", 12));
		}
		if (format.IsBold())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, RecordTableEnumerator.b("", 12));
		}
		if (format.IsUnderlined())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), (string)null, RecordTableEnumerator.b("", 12));
		}
		// Attribute order inside the format element follows the order of the checks above, so
		// reordering them changes the output.
		writer.WriteEndElement();
	}
}
