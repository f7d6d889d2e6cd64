/*
 * Applies the attributes of the XML element under an XmlReader to an ExtendedFormat2, covering
 * alignment, font, fill and a format string. Each reader checks its arguments, returns early when
 * the element has no attributes, applies each attribute it finds, and then moves the reader back
 * to the element so the caller can keep reading. When the format's GetXfType() is 0, each method
 * clears the matching include flag. ReadFont builds a new XlsFont and either adds it to the
 * workbook's font collection or copies it onto font 0.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parsing.Excel.Style;
using MellaRio.Core.Parsing.Excel.Style.XLS;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing;
using MellaRio.Core.Parsing.Excel.Style.XLSX;
using System.Xml;
using MellaRio.Core.Parsing.Excel.CompoundFile;

internal partial class WorksheetReader4 : XlsObject
{
	private void ReadAlignment(XmlReader reader, ExtendedFormat2 format)
	{
		double rotation = default(double);
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (reader.AttributeCount == 0)
		{
			return;
		}
		if (reader.MoveToAttribute("textRotation", ""))
		{
			rotation = 0.0;
			// If parsing fails, TryParse sets rotation to 0, so SetRotation(0) is applied.
			double.TryParse(reader.Value, out rotation);
			// Negative values are moved above 90. For example, -45 becomes 90 - (-45) = 135.
			// Fractions are truncated by the int cast.
			if (rotation >= 0.0)
			{
				format.SetRotation((int)rotation);
			}
			else
			{
				format.SetRotation((int)(90.0 - rotation));
			}
		}
		if (reader.MoveToAttribute("shrinkToFit", ""))
		{
			// XmlConvert.ToBoolean accepts "true", "false", "1" and "0", and throws
			// FormatException for anything else.
			format.SetShrinkToFit(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute("indent", ""))
		{
			format.SetIndent(System.Xml.XmlConvert.ToInt32(reader.Value));
		}
		if (reader.MoveToAttribute("readingOrder", ""))
		{
			// The parse is case-insensitive, and an unknown name throws ArgumentException.
			format.SetReadingOrder((ReadingOrderType)Enum.Parse(typeof(ReadingOrderType), reader.Value, true));
		}
		if (reader.MoveToAttribute("relativeIndent", ""))
		{
			// The boolean from relativeIndent is what reaches SetWrapText.
			format.SetWrapText(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		// This check runs after textRotation, so a true wrapText replaces any rotation set above
		// with 255.
		if (reader.MoveToAttribute("wrapText", "") && System.Xml.XmlConvert.ToBoolean(reader.Value))
		{
			format.SetRotation(255);
		}
		if (reader.MoveToAttribute("horizontal", ""))
		{
			// The raw attribute text is the lookup key in the map.
			format.SetHorizontalAlignment(HorizontalAlignMap[reader.Value]);
		}
		if (reader.MoveToAttribute("vertical", ""))
		{
			format.SetVerticalAlignment(VerticalAlignMap[reader.Value]);
		}
		reader.MoveToElement();
		if (format.GetXfType() == 0)
		{
			format.SetIncludeAlignment(false);
		}
	}

	private void ReadFont(XmlReader reader, ExtendedFormat2 format)
	{
		IFont font = default(IFont);
		XlsFont xlsFont;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (reader.AttributeCount == 0)
		{
			return;
		}
		// The font is created against the workbook's font collection. Attributes that are absent
		// keep the XlsFont defaults, except the name.
		font = new XlsFont(ReservedHandle, format.GetWorkbook().InnerFonts);
		if (reader.MoveToAttribute("b", ""))
		{
			font.IsBold = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("color", ""))
		{
			font.Color = ParseColor(reader.Value);
		}
		if (reader.MoveToAttribute("name", ""))
		{
			font.FontName = reader.Value;
		}
		else
		{
			font.FontName = "Arial";
		}
		if (reader.MoveToAttribute("i", ""))
		{
			font.IsItalic = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("macOutline", ""))
		{
			((XlsFont)font).MacOSOutlineFont = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("macShadow", ""))
		{
			((XlsFont)font).MacOSShadow = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("sz", ""))
		{
			// The size is truncated, so "10.5" gives 10.
			font.Size = (int)System.Xml.XmlConvert.ToDouble(reader.Value);
		}
		if (reader.MoveToAttribute("strike", ""))
		{
			font.IsStrikethrough = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("u", ""))
		{
			font.Underline = (FontUnderlineType)Enum.Parse(typeof(FontUnderlineType), reader.Value, true);
		}
		if (reader.MoveToAttribute("vertAlign", ""))
		{
			// ApplyVerticalAlign may return a different instance, so the result replaces font.
			font = ApplyVerticalAlign(font, reader.Value);
		}
		// With a nonzero index, the font is added to the collection and the returned font's Index
		// is stored. With index 0, the parsed values are copied onto font 0 of the collection and
		// that font's Index is stored.
		if (format.GetFormatIndex() != 0)
		{
			font = format.GetWorkbook().InnerFonts.Add(font);
			format.SetFormatIndex(((IInternalFont)font).Index);
		}
		else
		{
			xlsFont = (XlsFont)font;
			xlsFont.CopyTo((XlsFont)format.GetWorkbook().InnerFonts[0]);
			format.SetFormatIndex(((IInternalFont)format.GetWorkbook().InnerFonts[0]).Index);
		}
		reader.MoveToElement();
		if (format.GetXfType() == 0)
		{
			format.SetIncludeFont(false);
		}
	}

	private void ReadFill(XmlReader reader, ExtendedFormat2 format)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		if (reader.AttributeCount == 0)
		{
			return;
		}
		if (reader.MoveToAttribute("fgColor", ""))
		{
			format.SetFillColor(ParseColor(reader.Value));
		}
		if (reader.MoveToAttribute("bgColor", ""))
		{
			format.SetPatternColor(ParseColor(reader.Value));
		}
		if (reader.MoveToAttribute("patternType", ""))
		{
			// Array.IndexOf returns -1 for a name not in the table, so the cast then yields the
			// value -1.
			format.SetFillPattern((ExcelPatternType)Array.IndexOf(BorderStyleNames.awnw, reader.Value));
		}
		reader.MoveToElement();
		if (format.GetXfType() == 0)
		{
			format.SetIncludePatterns(false);
		}
	}

	private void ReadStyleName(XmlReader reader, ExtendedFormat2 format)
	{
		string styleName = default(string);
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		// This is set before the attribute check, so an element with no attributes still ends up
		// with this string.
		format.SetFormatString(RecordTableEnumerator.b("", 13));
		if (reader.AttributeCount == 0)
		{
			return;
		}
		if (reader.MoveToAttribute("diagonalDown", ""))
		{
			styleName = reader.Value;
			// Known values are translated through TagNameMap, and unknown ones are stored as read.
			if (TagNameMap.ContainsKey(styleName))
			{
				styleName = TagNameMap[styleName];
			}
			format.SetFormatString(styleName);
		}
		// Unlike the other readers, the include flag is cleared before the reader returns to the
		// element.
		if (format.GetXfType() == 0)
		{
			format.SetIncludeNumberFormat(false);
		}
		reader.MoveToElement();
	}
}
