/*
 * Writes the workbook's border and cell-format records as spreadsheet XML: border elements with
 * their edges, a list of non-shared formats, a list of shared formats and the list of named
 * styles. WriteCellXfs writes the non-shared formats and returns a map from each format's extended
 * index to its position in the output. That map must exist before WriteSharedCellXfs and
 * WriteCellStyleXfs run, because both take it as duplicateIndexes. Inside WriteXf it turns a
 * shared format's parent record index into an output position. The fillIndexes and borderIndexes
 * arrays are looked up by each format's extended index.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter5
{
	private void WriteBorder(XmlWriter writer, XlsBordersCollection borders)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (borders == null)
		{
			throw new ArgumentNullException("borders");
		}
		writer.WriteStartElement("border");
		// The diagonal flags come from the two diagonal entries, with false passed as the default
		// value.
		WriteAttribute(writer, "diagonalUp", borders[BordersLineType.DiagonalUp].ShowDiagonalLine, false);
		WriteAttribute(writer, "diagonalDown", borders[BordersLineType.DiagonalDown].ShowDiagonalLine, false);
		// Edges go out in the order left, right, top, bottom, diagonal, which is the element order
		// the border schema expects. Only the DiagonalUp entry is written as the diagonal edge.
		WriteBorderEdge(writer, (XlsBorder)borders[BordersLineType.EdgeLeft]);
		WriteBorderEdge(writer, (XlsBorder)borders[BordersLineType.EdgeRight]);
		WriteBorderEdge(writer, (XlsBorder)borders[BordersLineType.EdgeTop]);
		WriteBorderEdge(writer, (XlsBorder)borders[BordersLineType.EdgeBottom]);
		WriteBorderEdge(writer, (XlsBorder)borders[BordersLineType.DiagonalUp]);
		writer.WriteEndElement();
	}

	private void WriteBorderEdge(XmlWriter writer, XlsBorder border)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (border == null)
		{
			throw new ArgumentNullException("border");
		}
		// The name is null when the index maps to none, and then no element is written.
		string text = GetBorderElementName(border.BorderIndex);
		if (text != null)
		{
			writer.WriteStartElement(text);
			// An edge with no line style still gets an empty element, but without a style or
			// colour.
			if (border.LineStyle != LineStyleType.None)
			{
				writer.WriteAttributeString("style", GetLineStyleName(border));
				WriteColor(writer, "color", border.OColor);
			}
			writer.WriteEndElement();
		}
	}

	private static string GetBorderElementName(BordersLineType lineType)
	{
		string result = null;
		// The element name comes from casting one enum to the other, so the two enums must share
		// numeric values.
		XLSXBorderIndex xLSXBorderIndex = (XLSXBorderIndex)lineType;
		if (xLSXBorderIndex != XLSXBorderIndex.none)
		{
			result = xLSXBorderIndex.ToString();
		}
		return result;
	}

	private string GetLineStyleName(XlsBorder border)
	{
		// The enum name is cast by value the same way, then passed through ToCamelCase to get the
		// attribute text.
		string text = ((XLSXBorderLineStyle)border.LineStyle).ToString();
		return ToCamelCase(text);
	}

	private Dictionary<int, int> WriteCellXfs(XmlWriter writer, int[] fillIndexes, int[] borderIndexes)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (fillIndexes == null)
		{
			throw new ArgumentNullException("mergeCountList");
		}
		if (borderIndexes == null)
		{
			throw new ArgumentNullException("linkCountList");
		}
		XfRecordCollection formats = workbook.InnerExtFormats;
		int styleCount = workbook.Styles.Count;
		writer.WriteStartElement(CellStyleXfs);
		writer.WriteAttributeString("count", styleCount.ToString());
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		// xfIndex counts only the formats that are written, so it is the position in the output
		// list, while i walks the whole collection.
		int xfIndex = 0;
		int i = 0;
		int count = formats.Count;
		while (i < count)
		{
			ExtendedFormat2 format = formats.GetAt(i);
			if (!format.IsExtendedFormatShared())
			{
				WriteXf(writer, fillIndexes, borderIndexes, format, null, true);
				// An extended index above 4096 is stored under its low 12 bits when that key is
				// still free. For example, 4097 & 4095 gives 1, so key 1 maps to the current
				// xfIndex. Otherwise the raw index is used.
				if (format.GetExtendedIndex() > 4096 && !dictionary.ContainsKey(format.GetExtendedIndex() & 4095))
				{
					dictionary.Add(format.GetExtendedIndex() & 4095, xfIndex);
				}
				else
				{
					dictionary.Add(format.GetExtendedIndex(), xfIndex);
				}
				xfIndex++;
			}
			i++;
		}
		writer.WriteEndElement();
		return dictionary;
	}

	private Dictionary<int, int> WriteSharedCellXfs(XmlWriter writer, int[] fillIndexes, int[] borderIndexes, Dictionary<int, int> duplicateIndexes)
	{
		XfRecordCollection formats = workbook.InnerExtFormats;
		int count = formats.Count;
		writer.WriteStartElement("cellXfs");
		int xfIndex = 0;
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		int i = 0;
		while (i < count)
		{
			ExtendedFormat2 format = formats.GetAt(i);
			// A shared format whose extended index was already written is skipped, so each index
			// appears once. The returned map gives extended index to position in cellXfs.
			if (format.IsExtendedFormatShared() && !dictionary.ContainsKey(format.GetExtendedIndex()))
			{
				dictionary.Add(format.GetExtendedIndex(), xfIndex);
				WriteXf(writer, fillIndexes, borderIndexes, format, duplicateIndexes, false);
				xfIndex++;
			}
			i++;
		}
		writer.WriteEndElement();
		return dictionary;
	}

	private void WriteXf(XmlWriter writer, int[] fillIndexes, int[] borderIndexes, ExtendedFormat2 format, Dictionary<int, int> duplicateIndexes, bool applyDefault)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (fillIndexes == null)
		{
			throw new ArgumentNullException("mergeCountList");
		}
		if (borderIndexes == null)
		{
			throw new ArgumentNullException("linkCountList");
		}
		if (format == null)
		{
			throw new ArgumentNullException("xf");
		}
		int index = format.GetExtendedIndex();
		writer.WriteStartElement("xf");
		writer.WriteAttributeString("fontId", format.GetFormatIndex().ToString());
		writer.WriteAttributeString("numFmtId", format.GetNumberFormatIndex().ToString());
		// Both arrays need more entries than the largest extended index, or the lookup goes out of
		// range.
		writer.WriteAttributeString("fillId", fillIndexes[index].ToString());
		writer.WriteAttributeString("borderId", borderIndexes[index].ToString());
		if (format.IsExtendedFormatShared())
		{
			int value;
			// A shared format points to its parent through xfId. The parent's record index is
			// remapped to its output position through duplicateIndexes and used as is when it has
			// no entry. WriteCellXfs passes null here, which only works because it writes
			// non-shared formats only.
			if (!duplicateIndexes.TryGetValue(format.GetRecordXfIndex(), out value))
			{
				value = format.GetRecordXfIndex();
			}
			writer.WriteAttributeString("xfId", value.ToString());
		}
		// applyDefault is true for the style list and false for the cell list, so the same flag
		// value can be written in one list and left out in the other.
		WriteAttribute(writer, "applyNumberFormat", format.GetIncludeNumberFormat(), applyDefault);
		WriteAttribute(writer, "applyFont", format.GetIncludeFont(), applyDefault);
		WriteAttribute(writer, "applyFill", format.GetIncludePatterns(), applyDefault);
		WriteAttribute(writer, "applyBorder", format.GetIncludeBorder(), applyDefault);
		WriteAttribute(writer, "applyAlignment", format.GetIncludeAlignment(), applyDefault);
		WriteAttribute(writer, "applyProtection", format.GetIncludeProtection(), applyDefault);
		WriteAttribute(writer, "quotePrefix", format.IsQuotePrefix(), false);
		WriteAlignment(writer, format);
		WriteProtection(writer, format);
		writer.WriteEndElement();
	}

	private void WriteAlignment(XmlWriter writer, ExtendedFormat2 format)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(nameof(writer));
		}
		if (format == null)
		{
			throw new ArgumentNullException(nameof(format));
		}
		// When every alignment value is at its default, no alignment element is written at all.
		if (IsDefaultAlignment(format))
		{
			return;
		}
		writer.WriteStartElement("alignment");
		if (format.GetHorizontalAlignment() != 0)
		{
			// Horizontal and vertical values are written as the names of the 2007 alignment enums,
			// cast by numeric value.
			string value = ((HAlign2007)format.GetHorizontalAlignment()).ToString();
			writer.WriteAttributeString("horizontal", value);
		}
		if (format.GetVerticalAlignment() != VerticalAlignType.Bottom)
		{
			string value2 = ((VAlign2007)format.GetVerticalAlignment()).ToString();
			writer.WriteAttributeString("vertical", value2);
		}
		WriteIntAttribute(writer, "readingOrder", format.GetReadingOrder(), 0);
		WriteAttribute(writer, "wrapText", format.IsWrapText(), false);
		WriteIntAttribute(writer, "textRotation", format.GetRotation(), 0);
		WriteAttribute(writer, "justifyLastLine", format.IsJustifyLast(), false);
		WriteAttribute(writer, "shrinkToFit", format.IsShrinkToFit(), false);
		WriteIntAttribute(writer, "indent", format.GetIndent(), 0);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Checks the same values that WriteAlignment writes. Horizontal 0 and vertical Bottom count as
	/// defaults, and every other flag or number must be unset or zero.
	/// </summary>
	private bool IsDefaultAlignment(ExtendedFormat2 format)
	{
		if (format.GetHorizontalAlignment() != 0)
		{
			return false;
		}
		if (format.GetRotation() != 0)
		{
			return false;
		}
		if (format.IsJustifyLast())
		{
			return false;
		}
		if (format.GetIndent() != 0)
		{
			return false;
		}
		if (format.IsShrinkToFit())
		{
			return false;
		}
		if (format.GetReadingOrder() != 0)
		{
			return false;
		}
		if (format.IsWrapText())
		{
			return false;
		}
		return format.GetVerticalAlignment() == VerticalAlignType.Bottom;
	}

	private void WriteProtection(XmlWriter writer, ExtendedFormat2 format)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (format == null)
		{
			throw new ArgumentNullException("xf");
		}
		if (!format.GetIncludeProtection())
		{
			return;
		}
		// The element is skipped only when a format is unlocked and hidden. For example,
		// locked=false and hidden=true writes nothing.
		if (format.IsLocked() || !format.IsHidden())
		{
			writer.WriteStartElement("protection");
			WriteAttribute(writer, "locked", format.IsLocked(), false);
			WriteAttribute(writer, "hidden", format.IsHidden(), true);
			writer.WriteEndElement();
		}
	}

	private void WriteCellStyleXfs(XmlWriter writer, Dictionary<int, int> duplicateIndexes)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(nameof(writer));
		}
		if (duplicateIndexes == null)
		{
			throw new ArgumentNullException(nameof(duplicateIndexes));
		}
		XlsStylesCollection innerStyles = workbook.InnerStyles;
		int count = innerStyles.Count;
		writer.WriteStartElement(CellStylesElement);
		writer.WriteAttributeString("count", count.ToString());
		int i = 0;
		// Each style in the collection is written in order through WriteStyle, which gets the same
		// index map.
		while (i < count)
		{
			XlsStyle style = (XlsStyle)innerStyles[i];
			WriteStyle(writer, style, duplicateIndexes);
			i++;
		}
		writer.WriteEndElement();
	}
}
