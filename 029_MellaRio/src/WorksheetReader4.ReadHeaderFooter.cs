/*
 * Reads XML worksheet settings into a worksheet's page setup and selections. Each method expects
 * the reader to be positioned on the element it handles and copies whichever attributes or child
 * values are present. Values are parsed with XmlConvert or Enum.Parse, so malformed text throws.
 * ReadSheetView walks the sheet-view children and hands matching ones to ReadSelection, which
 * builds one SelectionRecord and adds it to the sheet.
 */
using System;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using System.Xml;

internal partial class WorksheetReader4 : XlsObject
{
	private void ReadHeaderFooter(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		string text = reader.LocalName;
		// The cast to the concrete XlsPageSetup is needed because the margin and full
		// header/footer string setters are not reached through IPageSetup here; a PageSetup of
		// another type throws InvalidCastException.
		XlsPageSetup xlsPageSetup = (XlsPageSetup)sheet.PageSetup;
		// Only the two element names tested below change anything; any other element leaves the
		// page setup untouched.
		if (text == RecordTableEnumerator.b("", 8))
		{
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8)))
			{
				xlsPageSetup.FooterMarginInch = XmlConvert.ToDouble(reader.Value);
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8)))
			{
				xlsPageSetup.FullFooterString = reader.Value;
			}
		}
		else if (text == RecordTableEnumerator.b("", 8))
		{
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8)))
			{
				xlsPageSetup.HeaderMarginInch = XmlConvert.ToDouble(reader.Value);
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8)))
			{
				xlsPageSetup.FullHeaderString = reader.Value;
			}
		}
	}

	private void ReadPageSetup2(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		IPageSetup pageSetup = sheet.PageSetup;
		// Orientation is reset before the attributes are read, so an element without the
		// orientation attribute leaves the sheet in portrait.
		pageSetup.Orientation = PageOrientationType.Portrait;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15)))
		{
			// An explicit first page number turns off automatic numbering; without that attribute
			// both properties keep their earlier values.
			pageSetup.AutoFirstPageNumber = false;
			pageSetup.FirstPageNumber = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15)))
		{
			// Parsing ignores case, and a name outside PageOrientationType throws
			// ArgumentException.
			pageSetup.Orientation = (PageOrientationType)Enum.Parse(typeof(PageOrientationType), reader.Value, true);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15)))
		{
			pageSetup.CenterHorizontally = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15)))
		{
			pageSetup.CenterVertically = XmlConvert.ToBoolean(reader.Value);
		}
	}

	private void ReadPageMargins(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		// Each margin attribute is optional; an absent one leaves that margin at its previous
		// value.
		XlsPageSetup xlsPageSetup = (XlsPageSetup)sheet.PageSetup;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9)))
		{
			xlsPageSetup.RightMargin = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9)))
		{
			xlsPageSetup.LeftMargin = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9)))
		{
			xlsPageSetup.BottomMargin = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9)))
		{
			xlsPageSetup.TopMargin = XmlConvert.ToDouble(reader.Value);
		}
	}

	private void ReadSheetView(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		// MoveToElement returns from any attribute the caller visited, so IsEmptyElement reflects
		// the element itself.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		// The loop stops on the closing tag without consuming it, so the caller still sees that
		// end element.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 5) && reader.NamespaceURI == RecordTableEnumerator.b("", 5))
			{
				this.ReadSelection(reader, sheet);
			}
			// Skip moves past each child, matched or not; after ReadSelection it steps over the
			// end tag where that method stopped.
			reader.Skip();
		}
	}

	private void ReadSelection(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		// Fields left unset by the children below keep the values the factory-made record starts
		// with.
		SelectionRecord selection = (SelectionRecord)RecordFactory2.ltt(TBIFFRecord.Selection);
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 4) && reader.NamespaceURI == RecordTableEnumerator.b("", 4))
			{
				// Read moves onto the child's text content, whose Value is parsed; the following
				// Skip moves past that text.
				reader.Read();
				selection.SetPane(XmlConvert.ToByte(reader.Value));
				reader.Skip();
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 4) && reader.NamespaceURI == RecordTableEnumerator.b("", 4))
			{
				reader.Read();
				selection.SetActiveColumn(XmlConvert.ToUInt16(reader.Value));
				reader.Skip();
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 4) && reader.NamespaceURI == RecordTableEnumerator.b("", 4))
			{
				reader.Read();
				selection.SetActiveRow(XmlConvert.ToUInt16(reader.Value));
				reader.Skip();
			}
			reader.Skip();
		}
		// The selection is stored as a single one-cell range at the active cell; columns are
		// truncated to a byte, so column 300 becomes 44.
		SelectionRecord.SelectionRange[] entries = new SelectionRecord.SelectionRange[1];
		entries[0] = new SelectionRecord.SelectionRange(selection.GetActiveRow(), selection.GetActiveRow(), (byte)selection.GetActiveColumn(), (byte)selection.GetActiveColumn());
		selection.SetRanges(entries);
		// An empty selection element returns earlier, so no record is added for it.
		sheet.Selections.Add(selection);
	}
}
