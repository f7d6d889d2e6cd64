/*
 * Reads a worksheet's print and view settings from XML into its page setup and selection list.
 * Each Read method works on the XmlReader's current element. Every attribute is first located with
 * MoveToAttribute and then converted with XmlConvert, so an attribute that is absent leaves the
 * existing value as it was. ReadPageSetupElement walks the child elements and passes matching ones
 * to ReadSelection, which builds a SelectionRecord and appends it to worksheet.Selections.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;

internal partial class BorderReader : XlsObject
{
	private void ReadHeaderFooter(XmlReader reader, XlsWorksheet worksheet)
	{
		int key = 8;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		string localName = reader.LocalName;
		XlsPageSetup pageSetup = (XlsPageSetup)worksheet.PageSetup;
		if (localName == RecordTableEnumerator.b("", key))
		{
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)))
			{
				pageSetup.FooterMarginInch = XmlConvert.ToDouble(reader.Value);
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)))
			{
				pageSetup.FullFooterString = reader.Value;
			}
		}
		else if (localName == RecordTableEnumerator.b("", key))
		{
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)))
			{
				pageSetup.HeaderMarginInch = XmlConvert.ToDouble(reader.Value);
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)))
			{
				pageSetup.FullHeaderString = reader.Value;
			}
		}
	}

	private void ReadPrintOptions(XmlReader reader, XlsWorksheet worksheet)
	{
		int key = 8;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		IPageSetup pageSetup = worksheet.PageSetup;
		// Orientation is reset to Portrait before the attributes are read, so a missing
		// orientation attribute gives Portrait instead of keeping an earlier value.
		pageSetup.Orientation = PageOrientationType.Portrait;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)))
		{
			// An explicit first page number turns off automatic numbering. A non-integer value
			// makes ToInt32 throw before FirstPageNumber is set.
			pageSetup.AutoFirstPageNumber = false;
			pageSetup.FirstPageNumber = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)))
		{
			// The name is matched ignoring case, so "landscape" and "Landscape" both parse. An
			// unknown name makes Enum.Parse throw ArgumentException.
			pageSetup.Orientation = (PageOrientationType)Enum.Parse(typeof(PageOrientationType), reader.Value, true);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)))
		{
			// XmlConvert.ToBoolean accepts "true", "false", "1" and "0", and throws on anything
			// else.
			pageSetup.CenterHorizontally = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)))
		{
			pageSetup.CenterVertically = XmlConvert.ToBoolean(reader.Value);
		}
	}

	/// <summary>
	/// Each of the four margins is read independently, so a partial set of attributes updates only
	/// those margins.
	/// </summary>
	private void ReadPageMargins(XmlReader reader, XlsWorksheet worksheet)
	{
		int key = 12;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		XlsPageSetup pageSetup = (XlsPageSetup)worksheet.PageSetup;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)))
		{
			pageSetup.RightMargin = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)))
		{
			pageSetup.LeftMargin = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)))
		{
			pageSetup.BottomMargin = XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)))
		{
			pageSetup.TopMargin = XmlConvert.ToDouble(reader.Value);
		}
	}

	private void ReadPageSetupElement(XmlReader reader, XlsWorksheet worksheet)
	{
		int key = 0;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		// MoveToElement returns from any attribute position, so IsEmptyElement refers to the
		// element itself. A self-closing element has no children to walk.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Read steps to the first child, and the loop runs until the parent's end tag. Skip then
		// moves past each child, or past the end tag where ReadSelection stopped.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NamespaceURI == RecordTableEnumerator.b("", key))
			{
				ReadSelection(reader, worksheet);
			}
			reader.Skip();
		}
	}

	private void ReadSelection(XmlReader reader, XlsWorksheet worksheet)
	{
		int key = 17;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		// The record starts empty and is filled from the child elements below.
		SelectionRecord selection = (SelectionRecord)RecordFactory.CreateRecord(TBIFFRecord.Selection);
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NamespaceURI == RecordTableEnumerator.b("", key))
			{
				// Read moves onto the element's text node, whose value is parsed. ToByte allows 0
				// to 255 and ToUInt16 allows 0 to 65535; values outside those ranges throw
				// OverflowException.
				reader.Read();
				selection.SetPane(XmlConvert.ToByte(reader.Value));
				reader.Skip();
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NamespaceURI == RecordTableEnumerator.b("", key))
			{
				reader.Read();
				selection.SetActiveColumn(XmlConvert.ToUInt16(reader.Value));
				reader.Skip();
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NamespaceURI == RecordTableEnumerator.b("", key))
			{
				reader.Read();
				selection.SetActiveRow(XmlConvert.ToUInt16(reader.Value));
				reader.Skip();
			}
			reader.Skip();
		}
		// The single range covers only the active cell. The (byte) cast keeps the low eight bits,
		// so column 300 becomes 44.
		SelectionRecord.SelectionRange[] ranges = new SelectionRecord.SelectionRange[1];
		ranges[0] = new SelectionRecord.SelectionRange(selection.GetActiveRow(), selection.GetActiveRow(), (byte)selection.GetActiveColumn(), (byte)selection.GetActiveColumn());
		selection.SetRanges(ranges);
		// The record is appended, so each call adds another selection.
		worksheet.Selections.Add(selection);
	}
}
