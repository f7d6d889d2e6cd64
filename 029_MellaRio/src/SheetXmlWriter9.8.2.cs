/*
 * Part of SheetXmlWriter9 that writes two fixed XML parts and maps token, style and border kinds
 * to strings for sheet output. WriteXmlPart and WriteTextDocument each get an XmlTextWriter from
 * PackageWriter2.CreateXmlWriter. The target passed to that call joins a constant prefix, the
 * instance's basePath and a constant suffix, with outputOptions passed along. Each method then
 * writes a fixed element tree and flushes. The string helpers choose between
 * RecordTableEnumerator.b calls by enum value. The four size converters scale an integer by
 * columnWidthUnit or rowHeightUnit over 4000.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter9
{
		/// <summary>
		/// The two cell-range kinds share one result and the two named-range kinds share another,
		/// so relative and absolute variants are not told apart here. Any other ShapeRoot value
		/// takes the default call.
		/// </summary>
		private string ResolveFormatCode()
		{
			switch (ShapeRoot)
			{
			case TokenKind3.CellRange:
			case TokenKind3.CellRangeRelative:
				return RecordTableEnumerator.b("ğÜîià·ôêÆ¦¼¤Àê½°", 0xC);
			case TokenKind3.NamedRange:
			case TokenKind3.NamedRangeRelative:
				return RecordTableEnumerator.b("ğğîçà½ôìÆ¨¼¬Àè½´", 12);
			default:
				return RecordTableEnumerator.b("", 12);
			}
		}

		/// <summary>
		/// This method and the two after it read no fields or arguments, and each makes one call
		/// with constant arguments.
		/// </summary>
		private string ReadNameString()
		{
			return RecordTableEnumerator.b("ğìîæà²ôíÆ±¹±Àë§", 3);
		}

		private string ReadTitleString()
		{
			return RecordTableEnumerator.b("ğôîðà½ôðÆ°¼¤À¹¸", 9);
		}

		private string ReadCaptionString()
		{
			return RecordTableEnumerator.b("ğâîðàÂôéÆ©¸¹À÷ª", 2);
		}

		private void WriteXmlPart()
		{
			// basePath is read from instance state, so it must be set before this runs or the
			// target is built from whatever it holds.
			XmlTextWriter xmlTextWriter = PackageWriter2.CreateXmlWriter(RecordTableEnumerator.b("ğåîìà²³ÀÏ±¦½°°¯¯´¹ÀÇÈÏÌÍÓÀÃ¹¿¬¼ÈÃÍÏÀï", 9) + basePath + RecordTableEnumerator.b("", 9), outputOptions);
			xmlTextWriter.WriteStartDocument();
			// The root element gets seventeen attributes. Every call passes the same prefix and
			// local-name arguments and a null namespace, and only the value differs.
			xmlTextWriter.WriteStartElement(RecordTableEnumerator.b("ğ÷î¿àº¾ÀéÆ¼³´«¯°¯Àë³¯««¦¶", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("£¤³®¯¤´«§ø¿ò¼ù¸¿", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("¡¢±°§¢¶¯¥ú½ö¾ú¸»¿", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("¡¶°¯¬¶§¥«¢®¦¦´åðã", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("°¦«¤¨´«¦µáröáú¼ã", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("¦§ª²¬¬±´¦£ÈèëÂóìé", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("ª«°¶°­³²¨«ÇçîÚðÁóÁ", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("ª®´¸®¯£©ÂñùëûÇð", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("£²°µ¨¬¬©¡¢ÀÏûËÈÖú", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("£«¶·«¨¶­ÌâéðñÂù¼", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("£¨¯®¦¦¬£¨é¸÷çè²ð", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("¯¦­·¨§©¤øâüúÔíÃý", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("®µ²¯¢®¤¨ÆÔðø÷¸å", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("­¬£­¦°°²ÀìöäóÇöê", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("ª¶®«££°¤ÅÜãÑñ¼×", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("¸ª«²µ°¸¤¤øíîáðÇ·", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("¤­¤¬¢ª®ÈôþôÞ÷", 9));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğÈ", 9), RecordTableEnumerator.b("", 9), null, RecordTableEnumerator.b("¶¤¹¦¬ª¦§ôùåçúùå", 9));
			// One empty child is written. The two WriteEndElement calls close the child and then
			// the root, so they must stay paired with the start calls in reverse order.
			xmlTextWriter.WriteStartElement(RecordTableEnumerator.b("ğõîìà³ôñ", 9));
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndDocument();
			// Flush pushes buffered output to the target; the writer is not closed in this method.
			xmlTextWriter.Flush();
		}

		private void WriteTextDocument()
		{
			// Same pattern as WriteXmlPart, with key 8 in every call.
			XmlTextWriter xmlTextWriter = PackageWriter2.CreateXmlWriter(RecordTableEnumerator.b("ğîîàèÀÎ±®´¹¸¯Àà¹°¸¯¤¡¿¢±£¥Àú½®»¬Ë", 8) + basePath + RecordTableEnumerator.b("", 8), outputOptions);
			xmlTextWriter.WriteStartDocument();
			xmlTextWriter.WriteStartElement(RecordTableEnumerator.b("ğóîúà¿ôÆ°´¹¸", 8));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğ¾", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("¼°¶¥ª¸¬¸é¶îÚüÜæ", 8));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğ¾", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("¶¼°¨¼±¬¢é¶îÚüÜæìÒÖÏø", 8));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğ¾", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("¶¼°¨¼±¬¢æÂôíÛíüøÂÄ", 8));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğ¾", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("©¥¬±¦§¡«é¶îÚüÜæöèñçìÂð¢", 8));
			xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b("ğ¾", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("¨®¢±±¤¹é¶îÚüÜæÒõðùíÀ÷", 8));
			// Two nested elements built from the same name argument hold a single text node. The
			// three WriteEndElement calls then close the inner element, the outer one and the
			// root, in that order.
			xmlTextWriter.WriteStartElement(RecordTableEnumerator.b("ğÀ", 8));
			xmlTextWriter.WriteStartElement(RecordTableEnumerator.b("ğÀ", 8));
			xmlTextWriter.WriteString(RecordTableEnumerator.b("¢3>Ê", 8));
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndDocument();
			xmlTextWriter.Flush();
		}

		private string FormatValue(TokenKind3 kind)
		{
			// Forwards to FormulaReferenceHelper.KindToText and uses no instance state.
			return FormulaReferenceHelper.KindToText(kind);
		}

		private string GetCellText(StyleSource2 style, bool force)
		{
			// When style.aojk() is false and force is false, style.aoiy() is never called and the
			// fallback at the end is returned. When either is true, the seven numeric and
			// date-like kinds share one string, Text gets its own, and every other kind takes the
			// default.
			if (style.aojk() || force)
			{
				CellStyleKind cellStyleKind = style.aoiy();
				switch (cellStyleKind)
				{
				case CellStyleKind.General:
				case CellStyleKind.Number:
				case CellStyleKind.Currency:
				case CellStyleKind.Date:
				case CellStyleKind.Percentage:
				case CellStyleKind.Fraction:
				case CellStyleKind.Scientific:
					return RecordTableEnumerator.b("ğøªô", 14);
				case CellStyleKind.Text:
					return RecordTableEnumerator.b("ğøªôÚðô¶ûÇöºøôõ»ø", 14);
				default:
					return RecordTableEnumerator.b("ğøªô´ùÆóÁüÚ÷»ùÆöºøôõ»ø¹ðÁôÆð¶óÚ", 14);
				}
			}
			return RecordTableEnumerator.b("ğøªôä»ùÈðÚôÖÖÍê", 14);
		}

		private string GetAlignmentText(BorderStyleKind kind)
		{
			// None, Thin and Medium each map to a distinct call, and Thick and Double each make
			// their own call. A value outside the listed kinds returns "" without calling
			// RecordTableEnumerator.b.
			switch (kind)
			{
			case BorderStyleKind.None:
				return RecordTableEnumerator.b("ğøÚææîøÆôß·éÚïãÇòÏò", 0);
			case BorderStyleKind.Thin:
				return RecordTableEnumerator.b("ğøÚúìÇòèóùàÖÚúìÚúÇÚäÍÚîÌê¹êæÎ", 0);
			case BorderStyleKind.Medium:
				return RecordTableEnumerator.b("ğøÚ½ìÇàìûā¿ó£ÆÄ»îÌêÔóÄäææîÚأÈøÌ¨", 0);
			case BorderStyleKind.Thick:
				return RecordTableEnumerator.b("", 0);
			case BorderStyleKind.Double:
				return RecordTableEnumerator.b("", 0);
			default:
				return "";
			}
		}

		private double ToColumnWidth(int value)
		{
			// The cast to double comes before the division, so no integer truncation occurs. For
			// example, columnWidthUnit 2.5 and value 8000 give 2.5 * 8000 / 4000 = 5.0, and value
			// 0 gives 0.
			return columnWidthUnit * (double)value / 4000.0;
		}

		private double ToRowHeight(int value)
		{
			// With rowHeightUnit 1.5 and value 2000, the result is 1.5 * 2000 / 4000 = 0.75, and a
			// negative value gives a negative height.
			return rowHeightUnit * (double)value / 4000.0;
		}

		private double ToColumnWidthPoints(int value)
		{
			// Uses the same formula as ToColumnWidth, scaling by columnWidthUnit over 4000.
			return columnWidthUnit * (double)value / 4000.0;
		}

		private double ToRowHeightPoints(int value)
		{
			// Uses the same formula as ToRowHeight, scaling by rowHeightUnit over 4000.
			return rowHeightUnit * (double)value / 4000.0;
		}
}
