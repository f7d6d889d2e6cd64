/*
 * Writes chart formatting into XML through the XmlWriter it is given: text areas, fills, borders
 * and colors. The higher-level methods choose a branch and hand off to lower ones. A fill is
 * routed by its fill type to a solid, picture, gradient, texture or pattern writer, and the color
 * writers end in WriteTintedColorElement, which turns an alpha fraction into an integer before
 * calling WriteColorAndSizes. The static ElementAttributes table is shared state: its rows supply
 * attribute values for WriteCellElement and WriteRecordElement. Each method here that opens an
 * element closes it before returning.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartTextAreaWriter
{
	/// <summary>
	/// Rows are picked by the index argument, and only the first three entries of a row are read.
	/// The table and the requested row must be filled in before either element writer is called,
	/// and each row needs at least three entries.
	/// </summary>
	internal static string[][] ElementAttributes;

	/// <summary>
	/// Writes one empty element with up to three attributes taken from row index. An attribute is
	/// left out when its entry equals the comparison string, so that value marks the attribute as
	/// absent.
	/// </summary>
	internal static void WriteCellElement(XmlWriter writer, int index)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
		if (!ElementAttributes[index][0].Equals(RecordTableEnumerator.b("", 10)))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 10), ElementAttributes[index][0].ToString());
		}
		if (!ElementAttributes[index][1].Equals(RecordTableEnumerator.b("", 10)))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 10), ElementAttributes[index][1].ToString());
		}
		if (!ElementAttributes[index][2].Equals(RecordTableEnumerator.b("", 10)))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 10), ElementAttributes[index][2].ToString());
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Follows the same pattern as WriteCellElement against the same table row; only the element,
	/// attribute and comparison strings differ.
	/// </summary>
	internal static void WriteRecordElement(XmlWriter writer, int index)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		if (!ElementAttributes[index][0].Equals(RecordTableEnumerator.b("", 9)))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ElementAttributes[index][0].ToString());
		}
		if (!ElementAttributes[index][1].Equals(RecordTableEnumerator.b("", 9)))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ElementAttributes[index][1].ToString());
		}
		if (!ElementAttributes[index][2].Equals(RecordTableEnumerator.b("", 9)))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ElementAttributes[index][2].ToString());
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// A null fill writes nothing, but a null writer throws. The holder supplies the workbook used
	/// to resolve colors, and relations is passed only to the picture and texture writers.
	/// </summary>
	internal static void WriteFillElement(XmlWriter writer, FillFormat4 fill, WorkbookDataHolder holder, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if (fill == null)
		{
			return;
		}
		ShapeFillType fillType = fill.FillType;
		switch (fillType)
		{
		case ShapeFillType.SolidColor:
			// Transparency becomes opacity before it is passed on: a fill with Transparency 0.25
			// is written with 0.75.
			WriteOpacityColorElement(writer, fill.GetForeColorObject(), false, holder.GetWorkbook(), 1.0 - fill.Transparency);
			break;
		case ShapeFillType.Picture:
			WriteBlipFill(writer, fill.Picture, holder, relations, fill);
			break;
		case ShapeFillType.Gradient:
			WriteGradientFill(writer, fill, holder.GetWorkbook());
			break;
		case ShapeFillType.Texture:
			WriteFillPicture(writer, fill, holder, relations);
			break;
		case ShapeFillType.Pattern:
			WriteGradientPatternElement(writer, fill.GetForeColorObject(), false, fill.GetBackColorObject(), false, fill.Pattern, holder.GetWorkbook());
			break;
		// Any fill type not listed above throws NotImplementedException, so a new ShapeFillType
		// needs its own case here.
		default:
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// textArea must be an XlsChartTextArea, because HasText and ParagraphType are read through the
	/// cast result. The children are written in this order: data labels, layout, overlay, fill and
	/// border, then the text body.
	/// </summary>
	public static void WriteTextAreaElement(XmlWriter writer, IChartTextArea textArea, XlsWorkbook workbook, RelationsCollection relations, double scale)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		XlsChartTextArea chartTextArea = textArea as XlsChartTextArea;
		WorkbookDataHolder holder = workbook.DataHolder;
		writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
		// The label part is written only when the area has text; layout, overlay and frame are
		// written either way.
		if (chartTextArea.HasText)
		{
			WriteDataLabels(writer, textArea, workbook, scale);
		}
		WriteChartLayout(writer, textArea);
		WriteOverlayStream(writer, textArea);
		WriteFillBorderForSheet(writer, textArea.FrameFormat, holder, relations, false, false);
		// The text body is written only for the Default paragraph type.
		if (chartTextArea.ParagraphType == ChartParagraphType.Default)
		{
			WriteTextArea(writer, textArea, workbook, scale);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Same as WriteAttributeElement with a fixed namespace string.
	/// </summary>
	public static void WriteNamedElement(XmlWriter writer, string tagName, string value)
	{
		WriteAttributeElement(writer, tagName, RecordTableEnumerator.b("", 1), value);
	}

	/// <summary>
	/// Produces one element that carries a single attribute holding value. A null value throws
	/// instead of writing an empty attribute.
	/// </summary>
	public static void WriteAttributeElement(XmlWriter writer, string tagName, string ns, string value)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		if (tagName == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		if (value == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		writer.WriteStartElement(tagName, ns);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 0), value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Both branches write the same attribute name; only the text chosen for true or false differs.
	/// </summary>
	public static void WriteBooleanElement(XmlWriter writer, string tagName, bool value)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		if (tagName == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		writer.WriteStartElement(tagName, RecordTableEnumerator.b("", 1));
		string text;
		if (value)
		{
			text = RecordTableEnumerator.b("", 1);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 1), text);
		}
		else
		{
			text = RecordTableEnumerator.b("", 1);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 1), text);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Passes the border cast to XlsChartBorder to WriteChartBorder, always with both flags false.
	/// </summary>
	public static void WriteBorderElement(XmlWriter writer, IChartBorder border, IWorkbook book)
	{
		WriteChartBorder(writer, border as XlsChartBorder, false, book, false);
	}

	/// <summary>
	/// A non-empty pattern selects a pattern fill, and a null or empty pattern selects a solid
	/// fill. Either way a trailing attribute element holding attributeValue is written afterwards,
	/// so attributeValue must not be null.
	/// </summary>
	public static void WriteColorElement(XmlWriter writer, Color color, bool isEmpty, string attributeValue, string pattern, IWorkbook book, double transparency)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		}
		if (pattern != null && pattern.Length != 0)
		{
			// The pattern's back color is always white. isEmpty is passed as the skip flag for
			// both colors.
			OColor backColor = new OColor(PresetColors.White);
			WriteColorChoiceElement(writer, (OColor)color, isEmpty, backColor, isEmpty, pattern, book, transparency);
		}
		else
		{
			WriteOpacityColorElement(writer, (OColor)color, isEmpty, book, transparency);
		}
		WriteAttributeElement(writer, RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), attributeValue);
	}

	/// <summary>
	/// A null or empty pattern throws ArgumentOutOfRangeException, which is why WriteColorElement
	/// checks the length first. The fore and back colors each get their own child element, a skip
	/// flag drops that child, and the same transparency is applied to both.
	/// </summary>
	public static void WriteColorChoiceElement(XmlWriter writer, OColor foreColor, bool skipForeColor, OColor backColor, bool skipBackColor, string pattern, IWorkbook book, double transparency)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		if (pattern == null)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 17));
		}
		if (pattern.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 17));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 17), pattern);
		if (!skipForeColor)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
			WriteTintedColorElement(writer, foreColor.ToDrawingColor(book), transparency);
			writer.WriteEndElement();
		}
		if (!skipBackColor)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
			WriteTintedColorElement(writer, backColor.ToDrawingColor(book), transparency);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	public static void WriteGradientPatternElement(XmlWriter writer, OColor foreColor, bool skipForeColor, OColor backColor, bool skipBackColor, GradientPatternType pattern, IWorkbook book)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
		// The enum is converted by its numeric value. ToString writes the member name, or the
		// number if no member of GradientPattern2007 has that value.
		GradientPattern2007 xLSXGradientPattern = (GradientPattern2007)pattern;
		writer.WriteAttributeString(RecordTableEnumerator.b("", 11), xLSXGradientPattern.ToString());
		if (!skipForeColor)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
			// Written through WriteSystemColorElement, so pattern colors carry the -1.0 sentinel
			// alpha rather than a transparency.
			WriteSystemColorElement(writer, foreColor.ToDrawingColor(book));
			writer.WriteEndElement();
		}
		if (!skipBackColor)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
			WriteSystemColorElement(writer, backColor.ToDrawingColor(book));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	public static void WriteOpacityColorElement(XmlWriter writer, OColor color, bool isEmpty, IWorkbook book, double transparency)
	{
		// Calls WriteColorValueElement with option fixed to false.
		WriteColorValueElement(writer, color, isEmpty, book, transparency, false);
	}

	public static void WriteColorValueElement(XmlWriter writer, OColor color, bool isEmpty, IWorkbook book, double transparency, bool option)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		// Nothing is written for the preset transparent color or for a known color whose value is
		// 65. For these colors no element is written at all, not even an empty one.
		if (color == (OColor)PresetColors.Transparent)
		{
			return;
		}
		if (color.ColorType == MellaRio.ColorType.Known && color.Value == 65)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		// When isEmpty is true, the element is written with no color inside it.
		if (!isEmpty)
		{
			WriteTintedColorElement(writer, color.ToDrawingColor(book), transparency);
		}
		writer.WriteEndElement();
	}

	public static void WriteSystemColorElement(XmlWriter writer, Color color)
	{
		// -1.0 is a sentinel that passes through the scaling below as -100000.
		WriteTintedColorElement(writer, color, -1.0);
	}

	public static void WritePaletteColorElement(XmlWriter writer, ExcelColors color, IWorkbook book)
	{
		WriteTintedColorElement(writer, book.GetPaletteColor(color), -1.0);
	}

	public static void WriteTintedColorElement(XmlWriter writer, Color color, double alpha)
	{
		// Scales the fraction by 100000 and rounds with Convert.ToInt32: 0.75 gives 75000, and the
		// sentinel -1.0 gives -100000. Both trailing size arguments are passed as -1.
		int num = Convert.ToInt32(alpha * 100000.0);
		WriteColorAndSizes(writer, color, num, -1, -1);
	}
}
