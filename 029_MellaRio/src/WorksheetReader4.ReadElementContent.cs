/*
 * Reads a spreadsheet workbook from an XML reader and holds the helpers that build cell formats,
 * styles, colours and font alignment. ReadWorkbook checks the document prolog and then hands the
 * reader to ReadWorkbookBody. ReadWorkbookBody walks the children of the workbook root and reads
 * the view settings, sheets and defined names. Once every child is read, it resolves the collected
 * names and deferred cells and applies the active sheet and tab. GetOrCreateFormat and
 * RegisterStyle share NameIndexMap: a format built from an idKey needs that key to be registered
 * first.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Globalization;
using System.Xml;
using MellaRio.Core;
using System.Drawing;

internal partial class WorksheetReader4 : XlsObject
{
	#region <BaseClasses>

	/// <summary>
	/// Reads the content of the current element into the rich text.
	/// </summary>
	/// <param name="reader">Input data to read from.</param>
	/// <param name="nameID">The index to read at.</param>
	/// <param name="text">The rich text to fill.</param>
	private void ReadElementContent(System.Xml.XmlReader reader, int nameID, RichTextString2 text)
	{
		if (reader == null)
			throw new ArgumentNullException("Parameter 'reader' must be not empty.");
		// Moves back from any attribute to the owning element, so that IsEmptyElement reports on
		// the element itself.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
			return;

		this.ReadRichTextRun(reader, nameID, text);
	}

	/// <summary>
	/// Parses the XML file.
	/// </summary>
	/// <param name="textReader">The text reader.</param>
	/// <param name="workSheet">The work sheet.</param>
	public void ReadWorkbook(System.Xml.XmlReader textReader, XlsWorkbook workSheet)
	{
		if (textReader == null)
			throw new ArgumentNullException("Parameter 'reader' must be not empty.");
		if (workSheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));

		// This flag gathers every prolog mismatch, and any single mismatch rejects the document at
		// the end of the checks.
		bool flag = false;

		if (textReader.EOF)
		{
			flag = true;
		}
		else
		{
			// Reads the first node, which must be an XML declaration whose name matches the
			// expected value.
			textReader.Read();
			if (textReader.NodeType == System.Xml.XmlNodeType.XmlDeclaration)
				flag = textReader.Name != RecordTableEnumerator.b("", 19);
			else
				flag = true;

			// When the expected attribute is present, its decoded value must also match, or the
			// document is marked invalid.
			if (textReader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
				flag |= XmlConvert.DecodeName(textReader.Value) != RecordTableEnumerator.b("", 19);
		}

		if (textReader.EOF)
		{
			flag = true;
		}
		else
		{
			// Reads the second node and skips one optional whitespace node before it, so that
			// indentation after the declaration is accepted.
			textReader.Read();
			if (textReader.NodeType == System.Xml.XmlNodeType.Whitespace)
				textReader.Read();

			if (textReader.NodeType == System.Xml.XmlNodeType.Element)
			{
				flag = flag || textReader.LocalName != RecordTableEnumerator.b("", 19);
			}
			else if (flag || textReader.NodeType != System.Xml.XmlNodeType.ProcessingInstruction)
			{
				flag = true;
			}
			else
			{
				// This branch runs only for a processing instruction after a valid declaration;
				// the instruction's name and decoded value must then both match.
				flag = textReader.Name != RecordTableEnumerator.b("", 19)
					|| XmlConvert.DecodeName(textReader.Value) != RecordTableEnumerator.b("", 19);
			}
		}

		if (flag)
			throw new XmlFormatException("The document is corrupted.", "The document is corrupted.");

		this.ReadWorkbookBody(textReader, workSheet);
	}

	private void ReadWorkbookBody(System.Xml.XmlReader textReader, XlsWorkbook workSheet)
	{
		if (textReader == null)
			throw new ArgumentNullException("Parameter 'reader' must be not empty.");
		if (workSheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

		// The workbook and formulaUtil are stored on the instance before any child reader runs,
		// because those readers use this shared state.
		this.workbook = workSheet;
		// Formulas are parsed with invariant number formatting, a comma as the list separator and
		// a semicolon as the array row separator.
		this.formulaUtil = new FormulaUtil((AppHost)workSheet.AppImplementation, workSheet, NumberFormatInfo.InvariantInfo, ',', ';');

		textReader.MoveToContent();
		if (textReader.LocalName != "workbook")
			throw new XmlFormatException("The document is corrupted.", "The document is corrupted.");
		if (textReader.IsEmptyElement)
			throw new XmlFormatException("The document is corrupted.", "The document is corrupted.");

		textReader.Read();
		bool flag = false;
		// Names left pending from an earlier read are discarded, so that only names gathered from
		// this document are resolved afterwards.
		this.PendingNames.Clear();
		// Both values stay 0 when the document has no view element.
		int activeSheetIndex = 0;
		int displayedTab = 0;

		while (textReader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (textReader.LocalName == RecordTableEnumerator.b("", 11)
				&& textReader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
			{
				textReader.MoveToElement();
				if (!textReader.IsEmptyElement)
				{
					textReader.Read();
					while (textReader.NodeType != System.Xml.XmlNodeType.EndElement)
					{
						if (textReader.LocalName == "workbookView"
							&& textReader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
						{
							textReader.Read();
							// After Read the reader sits on the element's first child, and that
							// child's Value is parsed as an integer.
							activeSheetIndex = XmlConvert.ToInt32(textReader.Value);
							textReader.Skip();
						}

						if (textReader.LocalName == RecordTableEnumerator.b("", 11)
							&& textReader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
						{
							textReader.Read();
							displayedTab = XmlConvert.ToInt32(textReader.Value);
							textReader.Skip();
						}

						// Each pass moves past the current node, so the loop stops at the parent's
						// end tag.
						textReader.Skip();
					}
				}
			}

			if (textReader.LocalName == "sheets"
				&& textReader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
			{
				this.ReadWorksheet(textReader, workSheet);
				// At least one sheets element is required, and the check after the loop relies on
				// this flag.
				flag = true;
			}

			if (textReader.LocalName == RecordTableEnumerator.b("", 11)
				&& textReader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
			{
				this.ReadWorksheet2(textReader, workSheet);
			}

			if (textReader.LocalName == "definedNames"
				&& textReader.NamespaceURI == "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
			{
				this.ReadAutoFilterName(textReader, workSheet.Names, 0);
			}

			// Moves past the handled child to the next sibling, so the loop ends at the closing
			// workbook tag.
			textReader.Skip();
		}

		if (!flag)
			throw new XmlFormatException("The document is corrupted.", "The document is corrupted.");

		// Defined names and deferred cells are resolved only after all sheets are read, because
		// they may refer to sheets that appear later in the document.
		this.LoadDefinedNames(workSheet);
		this.ApplyDeferredCells(workSheet);
		workSheet.ActiveSheetIndex = activeSheetIndex;
		workSheet.DisplayedTab = displayedTab;
	}

	private ExtendedFormat2 GetOrCreateFormat(XfRecordCollection style, string name, string builtInName, string idKey)
	{
		ExtendedFormat2 record;
		if (name == "")
			throw new XmlFormatException("The document is corrupted.", "The document is corrupted.");

		// The matching name maps to the workbook's DefaultXFIndex and reuses the first format
		// unchanged, with no copy made.
		if (name == RecordTableEnumerator.b("", 15))
		{
			this.NameIndexMap.Add(RecordTableEnumerator.b("", 15), style.GetWorkbook().DefaultXFIndex);
			return style[0];
		}

		if (idKey != null)
		{
			// The idKey must already be in NameIndexMap, for example from an earlier RegisterStyle
			// call; the clone keeps that index.
			int index = this.NameIndexMap[idKey];

			ExtendedFormat2 xf1 = style[index];
			record = (ExtendedFormat2)xf1.CloneSelf();
			record.SetRecordXfIndex(index);
		}
		else
		{
			if (builtInName == null)
				record = (ExtendedFormat2)this.workbook.CreateExtFormat(false);
			else
			{
				record = (ExtendedFormat2)style[0].CloneSelf();
				// A built-in style clones the first format and takes the workbook's MaxXFCount as
				// its index instead of 0.
				record.SetRecordXfIndex(record.GetWorkbook().MaxXFCount);
			}
		}

		// A format is a style XF only when builtInName is non-null and differs from the special
		// value; every other case gives a cell XF.
		record.SetXfType(builtInName != null && builtInName != RecordTableEnumerator.b("", 15)
			? XfRecord.TXFType.XF_STYLE
			: XfRecord.TXFType.XF_CELL);
		return record;
	}

	private void RegisterStyle(XlsWorkbook workbook, XfRecordCollection _records, ExtendedFormat2 format, string desName, string idKey)
	{
		if (workbook == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		if (format == null)
			throw new ArgumentNullException("Parameter 'reader' must be not empty.");
		if (_records == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

		// A format named "workbook" is neither attached nor mapped.
		if (desName == "workbook")
			return;

		// AttachItem may return a different instance, and its index is the one recorded under
		// desName.
		format = _records.AttachItem(format);
		this.NameIndexMap.Add(desName, format.GetIndex());

		if (format.GetXfType() != XfRecord.TXFType.XF_STYLE)
			return;

		XlsStylesCollection styleOld = workbook.InnerStyles;
		XlsStyle style;
		AddtionalFormatWrapper style1;
		// An existing style with this idKey takes its properties from the new format and refreshes
		// its font, so no second style record is added.
		if (styleOld.Contains(idKey))
		{
			style = (XlsStyle)styleOld[idKey];
			ExtendedFormat2 oldFormat = _records[style.Index];
			format.CopyStyleFrom(oldFormat);
			style1 = (AddtionalFormatWrapper)styleOld[idKey];
			style1.UpdateFont();
			return;
		}

		// With no existing style, a new Style record points at the attached format's index and
		// carries idKey as its name.
		StyleRecord2 styleRecord = (StyleRecord2)RecordFactory2.ltt(TBIFFRecord.Style);
		styleRecord.SetXfIndex((ushort)format.GetIndex());
		styleRecord.SetStyleName(idKey);
		XlsStyle XLSStyleRecord = ((AppHost)AppImplementation).CreateStyle(workbook, styleRecord);
		styleOld.Add(XLSStyleRecord);
	}

	private Color ParseColor(string sValue)
	{
		int indexOf;
		int value;
		Color color;

		if (sValue == null)
			throw new ArgumentNullException("Value");
		if (sValue.Length == 0)
			throw new ArgumentNullException("Value");

		// Any text before a "#" is dropped, so "#FF0000" becomes "FF0000" and parses as the hex
		// value 16711680.
		indexOf = sValue.IndexOf("#");
		if (indexOf != -1)
		{
			sValue = sValue.Substring(indexOf + 1);
			value = int.Parse(sValue, NumberStyles.HexNumber);
			color = PresetColors.ColorFromArgb(value);
			return color;
		}

		// A value with no "#" is treated as a known colour name such as "Red".
		return Color.FromName(sValue);
	}

	private IFont ApplyVerticalAlign(IFont font, string fontStyle)
	{
		if (font == null)
			throw new ArgumentNullException("Value");

		// Only "sub" and "super" change the font; any other value returns it untouched.
		if (fontStyle == "sub")
			font.IsSubscript = true;
		else if (fontStyle == "super")
		{
			font.IsSuperscript = true;
		}

		return font;
	}
	#endregion
}
