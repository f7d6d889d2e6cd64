/*
 * Writes a shape's line settings, its text-wrap settings and a paragraph-style border set as XML
 * through the shared xmlWriter field. WriteLineProperties reads the shape's option table and emits
 * one element whose attributes appear only for keys the table holds, and it uses the converter
 * methods to turn enum values into text. WriteTextWrapping emits a wrap element unless the shape
 * sits in front of or behind text. WriteBorderSet calls WriteBorder once for each side whose
 * border type is nonzero. Every element and attribute name comes from BookmarkStart.b.
 */
using System;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using BorderStyle = WelriTec.Documents.BorderStyle;
using LineCap = WelriTec.Core.DataStreamParser.Escher.LineCap;
using LineDashing = WelriTec.LineDashing;
using LineEnd = WelriTec.Core.DataStreamParser.Escher.LineEnd;
using LineEndLength = WelriTec.Core.DataStreamParser.Escher.LineEndLength;
using LineEndWidth = WelriTec.Core.DataStreamParser.Escher.LineEndWidth;
using LineJoin = WelriTec.Core.DataStreamParser.Escher.LineJoin;
using TextBoxLineStyle = WelriTec.Documents.TextBoxLineStyle;
using TextWrappingStyle = WelriTec.Documents.TextWrappingStyle;
using TextWrappingType = WelriTec.Documents.TextWrappingType;

internal partial class BordersSaver : IDisposable
{
	/// <summary>
	/// Each key is tested with ContainsKey before GetValue, so a missing property adds no attribute
	/// instead of a default one. The element is always opened and closed, so a shape with no line
	/// options still yields an empty element.
	/// </summary>
	private void WriteLineProperties(ShapeProperties2 lineFormat)
	{
		// Scratch holder that is overwritten by each key read below, so it carries nothing from
		// one block to the next.
		uint value;
		var options = lineFormat.GetShapeRecord().GetOptions();
		var flags = options.GetLineFlags();
		xmlWriter.WriteStartElement(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
		// The boolean attributes are written only when the flag block reports that it holds line
		// booleans at all.
		if (flags.HasLineBooleans())
		{
			// The "on" attribute needs both the used bit and the value bit. If either is missing,
			// the alternative attribute is written instead, so exactly one of the two always
			// appears.
			if (flags.IsLineUsed() && flags.IsLineOn())
			{
				xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
			}
			else
			{
				xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
			}
			if (flags.IsInsetPen())
			{
				xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
			}
			// As with the line switch, the fill attribute needs both its used bit and its value
			// bit, but here nothing is written when the test fails.
			if (flags.IsFillShapeUsed() && flags.IsFillShape())
			{
				xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
			}
		}
		if (options.GetProperties().ContainsKey(448))
		{
			// The stored value is turned into a Color and written as a fixed prefix followed by
			// its hex text.
			System.Drawing.Color color = ColorConverter.ToColor(options.GetValue(448));
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), string.Concat(BookmarkStart.b("", 18), ColorToHexString(color)));
		}
		if (options.GetProperties().ContainsKey(449))
		{
			value = options.GetValue(449);
			// The raw number is written in decimal with a fixed suffix appended.
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), string.Concat(value.ToString(), BookmarkStart.b("", 18)));
		}
		if (options.GetProperties().ContainsKey(462))
		{
			value = options.GetValue(462);
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), LineDashingToString((LineDashing)value));
		}
		if (options.GetProperties().ContainsKey(470))
		{
			value = options.GetValue(470);
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), ConvertLineJoin((LineJoin)value));
			// Key 460 is written only when the join value is exactly 1 and the key is present. A
			// join value of 0, for example, skips it even if 460 exists.
			if (value == 1u && options.GetProperties().ContainsKey(460))
			{
				value = options.GetValue(460);
				xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), string.Concat(value.ToString(), BookmarkStart.b("", 18)));
			}
		}
		if (options.GetProperties().ContainsKey(461))
		{
			value = options.GetValue(461);
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), TextBoxLineStyleToString((TextBoxLineStyle)value));
		}
		if (options.GetProperties().ContainsKey(471))
		{
			value = options.GetValue(471);
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), ConvertLineCap((LineCap)value));
		}
		if (options.GetProperties().ContainsKey(459))
		{
			value = options.GetValue(459);
			// For example, 25400 gives 2 and 19050 gives 1.5. The invariant culture keeps the
			// decimal point as "." whatever the thread culture is.
			double points = Math.Round(value / 12700d, 2);
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), string.Concat(points.ToString(CultureInfo.InvariantCulture), BookmarkStart.b("", 18)));
		}
		// Keys 464, 466 and 467 and keys 465, 468 and 469 form two parallel groups that share the
		// same three converters, each written under its own attribute name.
		if (options.GetProperties().ContainsKey(464))
		{
			value = options.GetValue(464);
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), ConvertLineEnd((LineEnd)value));
		}
		if (options.GetProperties().ContainsKey(466))
		{
			value = options.GetValue(466);
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), ConvertLineEndWidth((LineEndWidth)value));
		}
		if (options.GetProperties().ContainsKey(467))
		{
			value = options.GetValue(467);
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), ConvertLineEndLength((LineEndLength)value));
		}
		if (options.GetProperties().ContainsKey(465))
		{
			value = options.GetValue(465);
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), ConvertLineEnd((LineEnd)value));
		}
		if (options.GetProperties().ContainsKey(468))
		{
			value = options.GetValue(468);
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), ConvertLineEndWidth((LineEndWidth)value));
		}
		if (options.GetProperties().ContainsKey(469))
		{
			value = options.GetValue(469);
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), ConvertLineEndLength((LineEndLength)value));
		}
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Any style not listed, including a plain single line, falls through to the default text.
	/// </summary>
	private string TextBoxLineStyleToString(TextBoxLineStyle lineStyle)
	{
		switch (lineStyle)
		{
		case TextBoxLineStyle.Double:
			return BookmarkStart.b("", 19);
		case TextBoxLineStyle.ThickThin:
			return BookmarkStart.b("", 19);
		case TextBoxLineStyle.ThinThick:
			return BookmarkStart.b("", 19);
		case TextBoxLineStyle.Triple:
			return BookmarkStart.b("", 19);
		default:
			return BookmarkStart.b("", 19);
		}
	}

	/// <summary>
	/// Each GEL variant shares its text with its plain counterpart, except LongDashGEL and
	/// DashDotGEL, which have their own cases. Unlisted values, such as solid, take the default.
	/// </summary>
	private string LineDashingToString(LineDashing dashing)
	{
		switch (dashing)
		{
		case LineDashing.Dash:
		case LineDashing.DashGEL:
			return BookmarkStart.b("", 5);
		case LineDashing.Dot:
		case LineDashing.DotGEL:
			return BookmarkStart.b("", 5);
		case LineDashing.DashDot:
		case LineDashing.LongDashDotGEL:
			return BookmarkStart.b("", 5);
		case LineDashing.DashDotDot:
		case LineDashing.LongDashDotDotGEL:
			return BookmarkStart.b("", 5);
		case LineDashing.LongDashGEL:
			return BookmarkStart.b("", 5);
		case LineDashing.DashDotGEL:
			return BookmarkStart.b("", 5);
		default:
			return BookmarkStart.b("", 5);
		}
	}

	private void WriteTextWrapping(TextWrappingStyle wrappingStyle, TextWrappingType wrappingType)
	{
		// These two styles return before anything is written, so no wrap element appears for them.
		if (wrappingStyle == TextWrappingStyle.InFrontOfText || wrappingStyle == TextWrappingStyle.Behind)
		{
			return;
		}
		xmlWriter.WriteStartElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", 12), TextWrappingStyleToString(wrappingStyle));
		// TextWrappingType.Both writes no side attribute. Every other value is converted and
		// added.
		if (wrappingType != TextWrappingType.Both)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 12), TextWrappingTypeToString(wrappingType));
		}
		xmlWriter.WriteEndElement();
	}

	private string TextWrappingStyleToString(TextWrappingStyle wrappingStyle)
	{
		switch (wrappingStyle)
		{
		case TextWrappingStyle.TopAndBottom:
			return BookmarkStart.b("", 15);
		case TextWrappingStyle.Square:
			return BookmarkStart.b("", 15);
		case TextWrappingStyle.Tight:
			return BookmarkStart.b("", 15);
		case TextWrappingStyle.Through:
			return BookmarkStart.b("", 15);
		default:
			return BookmarkStart.b("", 15);
		}
	}

	private string TextWrappingTypeToString(TextWrappingType wrappingType)
	{
		switch (wrappingType)
		{
		case TextWrappingType.Left:
			return BookmarkStart.b("", 19);
		case TextWrappingType.Right:
			return BookmarkStart.b("", 19);
		case TextWrappingType.Largest:
			return BookmarkStart.b("", 19);
		default:
			return BookmarkStart.b("", 19);
		}
	}

	/// <summary>
	/// Takes the same cases as TextWrappingTypeToString but returns from its own set of strings.
	/// </summary>
	private string WrapSideToString(TextWrappingType wrappingType)
	{
		switch (wrappingType)
		{
		case TextWrappingType.Left:
			return BookmarkStart.b("", 7);
		case TextWrappingType.Right:
			return BookmarkStart.b("", 7);
		case TextWrappingType.Largest:
			return BookmarkStart.b("", 7);
		default:
			return BookmarkStart.b("", 7);
		}
	}

	/// <summary>
	/// Sides are written in the fixed order top, left, bottom, right. A side whose border type is 0
	/// is skipped entirely.
	/// </summary>
	private void WriteBorderSet(BorderSet borders)
	{
		if (borders.GetTopBorder().GetBorderType() != 0)
		{
			WriteBorder(borders.GetTopBorder(), BookmarkStart.b("", 8));
		}
		if (borders.GetLeftBorder().GetBorderType() != 0)
		{
			WriteBorder(borders.GetLeftBorder(), BookmarkStart.b("", 8));
		}
		if (borders.GetBottomBorder().GetBorderType() != 0)
		{
			WriteBorder(borders.GetBottomBorder(), BookmarkStart.b("", 8));
		}
		if (borders.GetRightBorder().GetBorderType() != 0)
		{
			WriteBorder(borders.GetRightBorder(), BookmarkStart.b("", 8));
		}
	}

	private void WriteBorder(BorderDefinition border, string elementName)
	{
		xmlWriter.WriteStartElement(elementName, BookmarkStart.b("", 7));
		// The border type is cast through int to BorderStyle, and false is passed as
		// GetBorderStyleName's second argument.
		xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), GetBorderStyleName((BorderStyle)(int)border.GetBorderType(), false));
		byte width = border.GetWidth();
		// The width byte is written as plain decimal text, for example 12 becomes "12".
		xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), width.ToString());
		if (border.HasShadow())
		{
			// This line is only reached when HasShadow is true, so bool.ToString always writes
			// "True" here. A border without a shadow gets no shadow attribute at all.
			bool shadow = border.HasShadow();
			xmlWriter.WriteAttributeString(BookmarkStart.b("", 7), shadow.ToString());
		}
		xmlWriter.WriteEndElement();
	}
}
