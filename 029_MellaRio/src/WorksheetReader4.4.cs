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
			double.TryParse(reader.Value, out rotation);
			if (rotation >= 0.0)
			{
				format.__nef2d127de37b942baad06145((int)rotation);
			}
			else
			{
				format.__nef2d127de37b942baad06145((int)(90.0 - rotation));
			}
		}
		if (reader.MoveToAttribute("shrinkToFit", ""))
		{
			format.__nef2d127de37b942baad06145(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute("indent", ""))
		{
			format.jed(System.Xml.XmlConvert.ToInt32(reader.Value));
		}
		if (reader.MoveToAttribute("readingOrder", ""))
		{
			format.__n5feceb66ffc86f38d952786c((ReadingOrderType)Enum.Parse(typeof(ReadingOrderType), reader.Value, true));
		}
		if (reader.MoveToAttribute("relativeIndent", ""))
		{
			format.__n7902699be42c8a8e46fbbb45(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute("wrapText", "") && System.Xml.XmlConvert.ToBoolean(reader.Value))
		{
			format.__nef2d127de37b942baad06145(255);
		}
		if (reader.MoveToAttribute("horizontal", ""))
		{
			format.__n5feceb66ffc86f38d952786c(HorizontalAlignMap[reader.Value]);
		}
		if (reader.MoveToAttribute("vertical", ""))
		{
			format.__n5feceb66ffc86f38d952786c(VerticalAlignMap[reader.Value]);
		}
		reader.MoveToElement();
		if (format.GetTxfType() == 0)
		{
			format.__n2c624232cdd221771294dfbb(false);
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
		font = new XlsFont(ReservedHandle, format.__n8527a891e224136950ff32ca().InnerFonts);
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
			font = ApplyVerticalAlign(font, reader.Value);
		}
		if (format.GetFormatIndex() != 0)
		{
			font = format.__n8527a891e224136950ff32ca().InnerFonts.Add(font);
			format.SetFormatIndex(((IInternalFont)font).Index);
		}
		else
		{
			xlsFont = (XlsFont)font;
			xlsFont.CopyTo((XlsFont)format.__n8527a891e224136950ff32ca().InnerFonts[0]);
			format.SetFormatIndex(((IInternalFont)format.__n8527a891e224136950ff32ca().InnerFonts[0]).Index);
		}
		reader.MoveToElement();
		if (format.GetTxfType() == 0)
		{
			format.__n19581e27de7ced00ff1ce50b(false);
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
			format.jeb(ParseColor(reader.Value));
		}
		if (reader.MoveToAttribute("bgColor", ""))
		{
			format.jdx(ParseColor(reader.Value));
		}
		if (reader.MoveToAttribute("patternType", ""))
		{
			format.__n5feceb66ffc86f38d952786c((ExcelPatternType)Array.IndexOf(BorderStyleNames.awnw, reader.Value));
		}
		reader.MoveToElement();
		if (format.GetTxfType() == 0)
		{
			format.__n3fdba35f04dc8c462986c992(false);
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
		format.jed(RecordTableEnumerator.b("", 13));
		if (reader.AttributeCount == 0)
		{
			return;
		}
		if (reader.MoveToAttribute("diagonalDown", ""))
		{
			styleName = reader.Value;
			if (TagNameMap.ContainsKey(styleName))
			{
				styleName = TagNameMap[styleName];
			}
			format.jed(styleName);
		}
		if (format.GetTxfType() == 0)
		{
			format.jeb(false);
		}
		reader.MoveToElement();
	}
}
