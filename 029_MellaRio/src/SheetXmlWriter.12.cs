/*
 * Serializes the formatting data held in m_styleData into one XML document. WriteDocument sets the
 * order: a root element whose attributes come from WriteDTFPofString, two optional sections
 * written by SheetXmlWriter3, one child element per format entry from WriteCellStyles, and a
 * closing flags element from WritFonts. Every attribute helper runs while its element's start tag
 * is still open, because XmlTextWriter rejects attributes once child content has started. The two
 * GetColorIndex overloads treat a -1 slot as unset and return null, so callers skip that
 * attribute.
 */
using System;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class SheetXmlWriter
{
	private WorkbookModel m_book;
	private CellFormula m_styleData;

	internal SheetXmlWriter(WorkbookModel workbook, CellFormula styleData)
	{
		m_styleData = styleData;
		m_book = workbook;
	}

	internal void WriteDocument(XmlTextWriter writer)
	{
		// Passing true makes the XML declaration carry standalone="yes".
		writer.WriteStartDocument(true);
		writer.WriteStartElement(CellsColor.b("Q5CsH8k", 10));
		writer.WriteAttributeString(CellsColor.b("QHD9yxDXjclmB6rze", 10), ValueConverter4.adrp);

		// Root attributes must be written here, before any child element, or XmlTextWriter throws
		// InvalidOperationException.
		WriteDTFPofString(writer);

		// This section is written only when aooj() is non-null and its awml() count is positive,
		// so an empty collection produces no element.
		if (m_styleData.aooj() != null && m_styleData.aooj().awml() > 0)
			SheetXmlWriter3.WriteRow(writer, m_styleData.aooj());

		if (m_styleData.aolm != null)
			SheetXmlWriter3.WriteStyleRecords(writer, m_styleData.aolm);

		WriteCellStyles(writer);

		WritFonts(writer);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flushing pushes buffered output to the underlying stream before the caller uses it.
		writer.Flush();
	}


	/// <summary>
	/// Writes one element with an optional leading attribute and then four attributes that are
	/// always present, each chosen from two constants by a boolean getter.
	/// </summary>
	private void WritFonts(XmlTextWriter writer)
	{
		String applyFontAttrValue;
		String value;

		writer.WriteStartElement(CellsColor.b("T1SC/sGMtwFy", 12));

		// String != compares by value, so the attribute is skipped both when aomz() is null and
		// when it equals that constant.
		if (m_styleData.aomz() != null && m_styleData.aomz() != CellsColor.b("l", 12))
			writer.WriteAttributeString(CellsColor.b("Y2TRTGzYVfvq", 12), m_styleData.aomz());

		if (!m_styleData.aooo())
			value = CellsColor.b("]", 12);
		else
			value = CellsColor.b("^", 12);

		writer.WriteAttributeString(CellsColor.b("[mEchHIKfEPl", 12), value);

		// This mapping is the reverse of the one above: aooo() true selects "^", while aoop() true
		// selects "]".
		if (!m_styleData.aoop())
			applyFontAttrValue = CellsColor.b("^", 12);
		else
			applyFontAttrValue = CellsColor.b("]", 12);

		writer.WriteAttributeString(CellsColor.b("kg9i2n5WEF", 12), applyFontAttrValue);

		if (!m_styleData.aooq())
			value = CellsColor.b(")]", 12);
		else
			value = CellsColor.b("(^", 12);

		writer.WriteAttributeString(CellsColor.b(")P4p3B1aNzd\\W", 12), value);

		if (!m_styleData.aonv())
			value = CellsColor.b("^", 12);
		else
			value = CellsColor.b("]", 12);

		writer.WriteAttributeString(CellsColor.b("kgnVyC3xfn/p8K", 12), value);

		writer.WriteEndElement();
	}

	/// <summary>
	/// Write cell styles
	/// </summary>
	/// <param name="writer"></param>
	private void WriteCellStyles(XmlTextWriter writer)
	{
		// The count is read once and used for both the count attribute and the loop bound; a count
		// of zero still writes the element with its count attribute.
		int count = m_styleData.aond().Count;

		writer.WriteStartElement(CellsColor.b("P:N8NoH4Ms", 19));
		writer.WriteAttributeString(CellsColor.b("P:N8NoH4Ms", 19), ValueConverter4.adtj(count));
		for (int i = 0; i < count; i++)
		{
			CellFormat13 style = m_styleData.aond().avpn(i);
			WriteXFsInformationInFormatting(writer, style);
		}
		writer.WriteEndElement();
	}

	private void WriteXFsInformationInFormatting(XmlTextWriter writer, CellFormat13 style)
	{
		writer.WriteStartElement(CellsColor.b("LuM5al", 14));
		{
			// The stored value is written one higher, so avqx() 0 becomes "1" and 4 becomes "5".
			int xfId = style.avqx() + 1;
			writer.WriteAttributeString(CellsColor.b("VI9WcCoqaQ", 14), ValueConverter4.adtj(xfId));

			if (style.avqw() != null)
				writer.WriteAttributeString(CellsColor.b("XWkUos", 14), ValueConverter4.adrx(style.avqw()));

			writer.WriteAttributeString(CellsColor.b("[.VLxs", 14), ValueConverter4.adrx(style.avqu()));

			// Color slots are written in the order 1, 0, 2, each only when GetColorIndex finds a
			// set slot.
			String color = GetColorIndex(style, 1);
			if (color != null)
				writer.WriteAttributeString(CellsColor.b("Zvpk+CimRsvbcgAqxvJ", 14), color);

			// -1 means the value is absent, so no attribute is written.
			if (style.avrh() != -1)
			{
				writer.WriteAttributeString(CellsColor.b("Zvpk+Di4%odd", 14), ValueConverter4.adtj(style.avrh()));
			}

			// Zero is treated as the default and left out.
			if (!(style.avqy() == 0))
			{
				writer.WriteAttributeString(CellsColor.b("b`d|_jnn+", 14), ValueConverter4.adru(style.avqy()));
			}

			if (!(style.avqz() == null))
			{
				writer.WriteAttributeString(CellsColor.b("GEEG2eNMrcIaKA", 14), style.avqz());
			}

			color = GetColorIndex(style, 0);
			if (color != null)
				writer.WriteAttributeString(CellsColor.b("X3IfwuIe", 14), color);

			color = GetColorIndex(style, 2);
			if (color != null)
				writer.WriteAttributeString(CellsColor.b("t%QJ/Vp", 14), color);

			// The nested elements come after every attribute call, because attributes cannot
			// follow child content.
			if (style.avpr != null)
			{
				writer.WriteStartElement(CellsColor.b("^)R0GgOu", 14));
				writer.WriteAttributeString(CellsColor.b("cache", 14), ValueConverter4.adtj(style.avpr.gjy));
				writer.WriteAttributeString(CellsColor.b("Zvpk+CiSgmrS7", 14), style.avpr.gjz);
				writer.WriteAttributeString(CellsColor.b("azhg6NVXq3fmJ", 14), style.avpr.gka);
				writer.WriteEndElement();
			}

			if (style.avre() != null)
			{
				writer.WriteStartElement(CellsColor.b("[idFbIuccCL", 14));

				// The same avrd() flag controls this attribute on both text elements below.
				if (style.avrd())
				{
					writer.WriteAttributeString(CellsColor.b("Y@Z`k`$dha", 14), CellsColor.b("XTDDSvEpToMaa", 14));
				}

				writer.WriteString(style.avre());
				writer.WriteEndElement();
			}

			if (style.avrc() != null)
			{
				writer.WriteStartElement(CellsColor.b("Y49cjtG5EbFu3", 14));

				if (style.avrd())
				{
					writer.WriteAttributeString(CellsColor.b("Y@Z`k`$dha", 14), CellsColor.b("XTDDSvEpToMaa", 14));
				}

				writer.WriteString(style.avrc());
				writer.WriteEndElement();
			}
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Get the range that the formatting applies to.
	/// </summary>
	/// <returns>range string.</returns>
	private String GetFormattingRange()
	{
		// The range is built in a default struct, and ValueConverter4.adrv formats it as one
		// string.
		CellRange5 range = default(CellRange5);
		range.afra = m_styleData.aomx();
		range.afrc = m_styleData.aomy();
		range.lastColumn = m_styleData.aona();

		// When aona() equals aomx(), lastColumn is pushed one further; for example aomx() 3 and
		// aona() 3 give lastColumn 4.
		if (m_styleData.aona() - m_styleData.aomx() == 0)
			range.lastColumn = range.lastColumn + 1;

		range.afrd = m_styleData.aonc();
		return ValueConverter4.adrv(range);
	}

	/// <summary>
	/// Serialize data and write out to the member Writer object;
	/// </summary>
	private void WriteDTFPofString(XmlTextWriter writer)
	{
		//--count field
		int cellsCount = m_styleData.aomv();
		writer.WriteAttributeString(CellsColor.b("XTDDSvEpToMaa", 10), ValueConverter4.adtj(cellsCount));

		//--value field
		String value = m_styleData.aono();
		if (value != null)
			writer.WriteAttributeString(CellsColor.b("YiK*lw`Oj", 10), value);

		value = m_styleData.aool();
		if (value != null)
			writer.WriteAttributeString(CellsColor.b("润市lj渘", 10), value);

		writer.WriteAttributeString(CellsColor.b("y8Y_tCVq+Cjk", 10), GetFormattingRange());

		if (!(m_styleData.aonq() == 0))
			writer.WriteAttributeString(CellsColor.b("源码：externalName", 10), ValueConverter4.adru(m_styleData.aonq()));

		value = m_styleData.aoom();
		if (value != null)
			writer.WriteAttributeString(CellsColor.b("YpTCQhdNoc", 10), value);

		if (m_styleData.aons())
			writer.WriteAttributeString(CellsColor.b("o<Ji?}rUO8`Bc", 10), CellsColor.b("l", 10));

		// -1 and 1 both collapse to 1, which is left out, so aoni() -1 or 1 writes nothing and 3
		// writes "3".
		int index = m_styleData.aoni() == -1 ? 1 : m_styleData.aoni();
		if (index != 1)
			writer.WriteAttributeString(CellsColor.b("[PxL/H", 10), ValueConverter4.adtj(index));

		if (m_styleData.aonu())
		{
			// The count is clamped to at least 1: aonf() 0 gives "1" and 4 gives "4". If aonu() is
			// false, a fixed constant goes in the same attribute, so that attribute is always
			// written.
			int count = m_styleData.aonf() > 1 ? m_styleData.aonf() : 1;
			writer.WriteAttributeString(CellsColor.b("{04{", 10), ValueConverter4.adtj(count));
		}
		else
			writer.WriteAttributeString(CellsColor.b("{04{", 10), CellsColor.b("-", 10));

		if (m_styleData.aooa())
			writer.WriteAttributeString(CellsColor.b("{10b>", 10), CellsColor.b("-", 10));

		// Slots 0 to 5 each map to their own attribute and are written only when set.
		value = GetColorIndex(0);
		if (value != null)
			writer.WriteAttributeString(CellsColor.b("zuF:3lhNh?", 10), value);

		value = GetColorIndex(1);
		if (value != null)
			writer.WriteAttributeString(CellsColor.b("zrB\\Xki", 10), value);

		value = GetColorIndex(2);
		if (value != null)
			writer.WriteAttributeString(CellsColor.b("{HO,Ys", 10), value);

		value = GetColorIndex(3);
		if (value != null)
			writer.WriteAttributeString(CellsColor.b(",W<J滶position", 10), value);

		value = GetColorIndex(4);
		if (value != null)
			writer.WriteAttributeString(CellsColor.b("to19", 10), value);

		value = GetColorIndex(5);
		if (value != null)
			writer.WriteAttributeString(CellsColor.b("Z9pX/", 10), value);

		// -1 marks this value as unset.
		if (m_styleData.aooh() != -1)
			writer.WriteAttributeString(CellsColor.b("oyw*BLcf涐", 10), ValueConverter4.adtj(m_styleData.aooh()));
	}

	#region .: Font :.

	/// <summary>
	/// Get color index from int number of one font.
	/// </summary>
	/// <param name="number">number</param>
	/// <returns>string.</returns>
	private String GetColorIndex(int number)
	{
		// The index is range-checked before the array is read; a null array, an index outside 0 to
		// 5, or a -1 entry all give null.
		if (m_styleData.aoms != null && number >= 0 && number <= 5 && m_styleData.aoms[number] != -1)
			return ValueConverter4.adtj(m_styleData.aoms[number]);

		return null;
	}

	/// <summary>
	/// Get color index from one entry of the format.
	/// </summary>
	/// <param name="format">format</param>
	/// <param name="arrNum">entry number</param>
	/// <returns>string.</returns>
	private String GetColorIndex(CellFormat13 format, int arrNum)
	{
		// Same rule as the overload above, but it reads the format's own avqh array and only
		// indexes 0 to 2 are accepted.
		if (format.avqh != null && arrNum >= 0 && arrNum <= 2 && format.avqh[arrNum] != -1)
			return ValueConverter4.adtj(format.avqh[arrNum]);

		return null;
	}


	#endregion .: Font :.
}
