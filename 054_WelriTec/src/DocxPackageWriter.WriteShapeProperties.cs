using Spire;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Reporting;
using System;
using System.Drawing;

internal partial class DocxPackageWriter : IDisposable
{
#if WELRITEC_DOCXPACKAGEWRITER_36_3_WRITESHAPEPROPERTIES
	private void WriteShapeProperties(ShapeOptions options)
	{
		uint value;
		Color color;
		double width;
		writer.vcr(ColumnCollection.b("", 9), namespaceMap[ColumnCollection.b("", 9)]);
		if (options.sll().nfd().hes().faa())
		{
			if (options.sll().nfd().hes().faf() && options.sll().nfd().hes().fad())
			{
				writer.vco(ColumnCollection.b("", 9), ColumnCollection.b("", 9));
			}
			else
			{
				writer.vco(ColumnCollection.b("", 9), ColumnCollection.b("", 9));
			}
			if (options.sll().nfd().hes().fab())
			{
				writer.vco(ColumnCollection.b("", 9), ColumnCollection.b("", 9));
			}
			if (options.sll().nfd().hes().fao() && options.sll().nfd().hes().faj())
			{
				writer.vco(ColumnCollection.b("", 9), ColumnCollection.b("", 9));
			}
		}
		if (options.sll().nfd().hew().ContainsKey(448))
		{
			color = ColorConverter.ewm(options.sll().nfd().hex(448));
			writer.vco(ColumnCollection.b("", 9), ColumnCollection.b("", 9) + ColorToHex(color));
		}
		if (options.sll().nfd().hew().ContainsKey(449))
		{
			value = options.sll().nfd().hex(449);
			writer.vco(ColumnCollection.b("", 9), value.ToString() + ColumnCollection.b("", 9));
		}
		if (options.sll().nfd().hew().ContainsKey(462))
		{
			value = options.sll().nfd().hex(462);
			writer.vco(ColumnCollection.b("", 9), FormatLineDashing((LineDashing)value));
		}
		if (options.sll().nfd().hew().ContainsKey(470))
		{
			value = options.sll().nfd().hex(470);
			writer.vco(ColumnCollection.b("", 9), ConvertLineJoin((LineJoin)value));
			if (value == 1 && options.sll().nfd().hew().ContainsKey(460))
			{
				value = options.sll().nfd().hex(460);
				writer.vco(ColumnCollection.b("", 9), value.ToString() + ColumnCollection.b("", 9));
			}
		}
		if (options.sll().nfd().hew().ContainsKey(461))
		{
			value = options.sll().nfd().hex(461);
			writer.vco(ColumnCollection.b("", 9), FormatTextBoxLineStyle((TextBoxLineStyle)value));
		}
		if (options.sll().nfd().hew().ContainsKey(471))
		{
			value = options.sll().nfd().hex(471);
			writer.vco(ColumnCollection.b("", 9), ConvertLineCap((LineCap)value));
		}
		if (options.sll().nfd().hew().ContainsKey(459))
		{
			value = options.sll().nfd().hex(459);
			width = Math.Round((double)value / 12700.0, 2);
			writer.vco(ColumnCollection.b("", 9), width.ToString() + ColumnCollection.b("", 9));
		}
		if (options.sll().nfd().hew().ContainsKey(464))
		{
			value = options.sll().nfd().hex(464);
			writer.vco(ColumnCollection.b("", 9), ConvertLineEnd((LineEnd)value));
		}
		if (options.sll().nfd().hew().ContainsKey(466))
		{
			value = options.sll().nfd().hex(466);
			writer.vco(ColumnCollection.b("", 9), ConvertLineEndWidth((LineEndWidth)value));
		}
		if (options.sll().nfd().hew().ContainsKey(467))
		{
			value = options.sll().nfd().hex(467);
			writer.vco(ColumnCollection.b("", 9), ConvertLineEndLength((LineEndLength)value));
		}
		if (options.sll().nfd().hew().ContainsKey(465))
		{
			value = options.sll().nfd().hex(465);
			writer.vco(ColumnCollection.b("", 9), ConvertLineEnd((LineEnd)value));
		}
		if (options.sll().nfd().hew().ContainsKey(468))
		{
			value = options.sll().nfd().hex(468);
			writer.vco(ColumnCollection.b("", 9), ConvertLineEndWidth((LineEndWidth)value));
		}
		if (options.sll().nfd().hew().ContainsKey(469))
		{
			value = options.sll().nfd().hex(469);
			writer.vco(ColumnCollection.b("", 9), ConvertLineEndLength((LineEndLength)value));
		}
		writer.vcq();
	}
#endif

	private string FormatTextBoxLineStyle(TextBoxLineStyle style)
	{
		switch (style)
		{
		case TextBoxLineStyle.Double:
			return ColumnCollection.b("", 6);
		case TextBoxLineStyle.ThickThin:
			return ColumnCollection.b("", 6);
		case TextBoxLineStyle.ThinThick:
			return ColumnCollection.b("", 6);
		case TextBoxLineStyle.Triple:
			return ColumnCollection.b("", 6);
		default:
			return ColumnCollection.b("", 6);
		}
	}

	private string FormatShapeLineStyle(ShapeLineStyle style)
	{
		switch (style)
		{
		case ShapeLineStyle.Double:
			return ColumnCollection.b("", 16);
		case ShapeLineStyle.ThickThin:
			return ColumnCollection.b("", 16);
		case ShapeLineStyle.ThinThick:
			return ColumnCollection.b("", 16);
		case ShapeLineStyle.Triple:
			return ColumnCollection.b("", 16);
		default:
			return ColumnCollection.b("", 16);
		}
	}

	private string FormatTextBoxLineStyleCode(TextBoxLineStyle style)
	{
		switch (style)
		{
		default:
			return ColumnCollection.b("", 0);
		case TextBoxLineStyle.Double:
			return ColumnCollection.b("", 0);
		case TextBoxLineStyle.ThickThin:
			return ColumnCollection.b("", 0);
		case TextBoxLineStyle.ThinThick:
			return ColumnCollection.b("", 0);
		case TextBoxLineStyle.Triple:
			return ColumnCollection.b("", 0);
		}
	}

	private string FormatStrokeEndCap(StrokeEndCap cap)
	{
		switch (cap)
		{
		case StrokeEndCap.Flat:
			return ColumnCollection.b("", 16);
		case StrokeEndCap.Round:
			return ColumnCollection.b("", 16);
		case StrokeEndCap.Square:
			return ColumnCollection.b("", 16);
		default:
			return ColumnCollection.b("", 16);
		}
	}

	private string FormatLineDashing(LineDashing dashing)
	{
		switch (dashing)
		{
		case LineDashing.Dash:
			return ColumnCollection.b("", 18);
		case LineDashing.Dot:
			return ColumnCollection.b("", 18);
		case LineDashing.DashDot:
			return ColumnCollection.b("", 18);
		case LineDashing.DashDotDot:
			return ColumnCollection.b("", 18);
		case LineDashing.DotGEL:
			return ColumnCollection.b("", 18);
		case LineDashing.DashGEL:
			return ColumnCollection.b("", 18);
		case LineDashing.LongDashGEL:
			return ColumnCollection.b("", 18);
		case LineDashing.DashDotGEL:
			return ColumnCollection.b("", 18);
		case LineDashing.LongDashDotGEL:
			return ColumnCollection.b("", 18);
		default:
			return ColumnCollection.b("", 18);
		case LineDashing.LongDashDotDotGEL:
			return ColumnCollection.b("", 18);
		}
	}

	private void WriteTextWrapping(TextWrappingStyle style, TextWrappingType type)
	{
		if (style == TextWrappingStyle.InFrontOfText || style == TextWrappingStyle.Behind)
		{
			return;
		}
		writer.vcr(ColumnCollection.b("", 19), namespaceMap[ColumnCollection.b("", 19)]);
		writer.vco(ColumnCollection.b("", 19), FormatTextWrappingStyle(style));
		if (type != TextWrappingType.Both)
		{
			writer.vco(ColumnCollection.b("", 19), FormatTextWrappingSide(type));
		}
		writer.vcq();
	}

	private string FormatTextWrappingStyle(TextWrappingStyle style)
	{
		switch (style)
		{
		case TextWrappingStyle.Inline:
			return ColumnCollection.b("", 8);
		case TextWrappingStyle.TopAndBottom:
			return ColumnCollection.b("", 8);
		case TextWrappingStyle.Square:
			return ColumnCollection.b("", 8);
		case TextWrappingStyle.Tight:
			return ColumnCollection.b("", 8);
		case TextWrappingStyle.Through:
			return ColumnCollection.b("", 8);
		case TextWrappingStyle.InFrontOfText:
			return ColumnCollection.b("", 8);
		default:
			return ColumnCollection.b("", 8);
		}
	}

	private string FormatTextWrappingSide(TextWrappingType type)
	{
		switch (type)
		{
		case TextWrappingType.Left:
			return ColumnCollection.b("", 18);
		case TextWrappingType.Right:
			return ColumnCollection.b("", 18);
		case TextWrappingType.Largest:
			return ColumnCollection.b("", 18);
		default:
			return ColumnCollection.b("", 18);
		}
	}

	private string FormatTextWrappingSideWithBoth(TextWrappingType type)
	{
		switch (type)
		{
		case TextWrappingType.Left:
			return ColumnCollection.b("", 18);
		case TextWrappingType.Right:
			return ColumnCollection.b("", 18);
		case TextWrappingType.Both:
			return ColumnCollection.b("", 18);
		case TextWrappingType.Largest:
			return ColumnCollection.b("", 18);
		default:
			return ColumnCollection.b("", 18);
		}
	}

	private void WriteBorders(Borders borders)
	{
		if (borders.Top.BorderType != BorderStyle.None)
		{
			WriteBorder(borders.Top, ColumnCollection.b("", 3));
		}
		if (borders.Bottom.BorderType != BorderStyle.None)
		{
			WriteBorder(borders.Bottom, ColumnCollection.b("", 3));
		}
		if (borders.Right.BorderType != BorderStyle.None)
		{
			WriteBorder(borders.Right, ColumnCollection.b("", 3));
		}
		if (borders.Left.BorderType != BorderStyle.None)
		{
			WriteBorder(borders.Left, ColumnCollection.b("", 3));
		}
	}

	private void WriteBorder(Border border, string elementName)
	{
		writer.vcr(elementName, namespaceMap[ColumnCollection.b("", 0)]);
		writer.vco(ColumnCollection.b("", 0), FormatBorderStyle(border.BorderType, false));
		float lineWidth = border.LineWidth;
		writer.vco(ColumnCollection.b("", 0), lineWidth.ToString());
		if (border.Shadow)
		{
			writer.vco(ColumnCollection.b("", 0), border.Shadow.ToString());
		}
		writer.vcq();
	}
}
