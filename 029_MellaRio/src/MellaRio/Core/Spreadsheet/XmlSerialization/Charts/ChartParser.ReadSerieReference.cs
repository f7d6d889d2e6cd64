/*
 * Reads chart series data from an XmlReader positioned on series elements. ReadSerieReference
 * walks the children of a reference element and passes each recognised one to ReadSerieText,
 * ReadFormulaText, ReadNumberFormulaText or ParseValueArray. It then parses the formula text with
 * the workbook's formula utility, resolves the first token to a range, and marks that range with
 * the kind of child the text came from. ReadSerieFormat hands the series' Format to ReadMarker for
 * marker style, size and auto state, and ReadMarker hands nested formatting to ReadMarkerFormat.
 * Each reader method ends with a Read past its end element, so the caller goes on at the next
 * sibling.
 */
using System;
using System.Xml;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
	public partial class ChartParser
	{
		/// <summary>
		/// Returns null when no formula text was found. Otherwise returns the range the first
		/// parsed token resolves to. values holds the last cached array that was read, or null.
		/// </summary>
		private IXLSRange ReadSerieReference(XmlReader reader, XlsChartSerie serie, out object[] values,
			string axisName)
		{
			string str = null;
			// Each branch sets only its own flag, so several can be true if several recognised
			// children appear. str keeps the text from whichever child came last.
			bool isNumRef = false, isStrRef = false, isMRef = false;
			IXLSRange range = null;
			if (reader == null)
				throw new ArgumentNullException(RecordTableEnumerator.GetString("", 10));
			if (serie == null)
				throw new ArgumentNullException(RecordTableEnumerator.GetString("", 10));
			// Moves into the children. The loop stops at the parent's end element.
			reader.Read();
			values = null;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				// Text, whitespace and comments are skipped, so only elements reach the name
				// checks.
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string localName;
				if ((localName = reader.LocalName) != null)
				{
					if (localName == RecordTableEnumerator.GetString(" ]Z{", 10))
					{
						isNumRef = true;
						str = this.ReadSerieText(reader, out values);
						// The text is stored on the series only when a comma split gives more than
						// one part. For example, "A,B" splits into 2 parts and is stored, while
						// "A" gives 1 and is not. str still keeps the text for range resolution in
						// both cases.
						if (str.Split(new char[] { ',' }).Length > 1)
							serie.NumRefFormula = str;
						// No Skip here, because the helper has already moved past this child.
						continue;
					}
					if (localName == RecordTableEnumerator.GetString(" ]Z{", 10))
					{
						isStrRef = true;
						str = this.ReadFormulaText(reader);
						if (str.Split(new char[] { ',' }).Length > 1)
							serie.StrRefFormula = str;
						continue;
					}
					if (localName == RecordTableEnumerator.GetString(" ]Z{", 10))
					{
						isMRef = true;
						str = this.ReadNumberFormulaText(reader);
						// Unlike the two branches above, this text is never copied to a series
						// property.
						continue;
					}
					if (localName == RecordTableEnumerator.GetString("", 10))
					{
						// Cached values read here replace any values set earlier by ReadSerieText.
						values = this.ParseValueArray(reader);
						continue;
					}
					if (localName == RecordTableEnumerator.GetString("", 10))
					{
						values = this.ParseValueArray(reader);
						continue;
					}
				}
				reader.Skip();
			}
			// Consumes the parent's end element so the caller continues with the next sibling.
			reader.Read();
			// Copies whatever NumRefFormula the series holds right now to the X or Y slot. An
			// axisName that matches neither comparison copies nothing.
			if (axisName == RecordTableEnumerator.GetString("", 10))
			{
				serie.XNumRefFormula = serie.NumRefFormula;
			}
			else if (axisName == RecordTableEnumerator.GetString("", 10))
			{
				serie.YNumRefFormula = serie.NumRefFormula;
			}
			if (str != null && str.StartsWith(RecordTableEnumerator.GetString(" ]Z{", 10))
				&& str.EndsWith(RecordTableEnumerator.GetString("", 10)))
			{
				// Drops the first and last characters. For example, a 7-character string becomes
				// the 5 characters starting at index 1.
				str = str.Substring(1, str.Length - 2);
			}
			var worksheet = serie.ParentBook.Worksheets[0];
			if (str != null)
			{
				XlsWorkbook wb = serie.ParentBook;
				FormulaUtil biffFormula = wb.DataHolder.GetWorksheetReader().GetFormulaUtility();
				// Only the first token is used. It is cast to IRangeResolver and resolved against
				// the workbook's first worksheet.
				Ptg[] arrPtgs = biffFormula.ParseFormulaString(str);
				IRangeResolver resolver = arrPtgs[0] as IRangeResolver;
				range = resolver.GetRange(wb, wb.Worksheets[0]);
				if (range != null)
				{
					// The same three flags are copied onto whichever concrete type came back. Any
					// other range type is returned unchanged.
					if (range is ExternalRange)
					{
						(range as ExternalRange).IsNumReference = isNumRef;
						(range as ExternalRange).IsStringReference = isStrRef;
						(range as ExternalRange).IsMultiReference = isMRef;
					}
					else if (range is XlsRange)
					{
						(range as XlsRange).IsNumReference = isNumRef;
						(range as XlsRange).IsStringReference = isStrRef;
						(range as XlsRange).IsMultiReference = isMRef;
					}
					else if (range is XlsName)
					{
						(range as XlsName).IsNumReference = isNumRef;
						(range as XlsName).IsStringReference = isStrRef;
						(range as XlsName).IsMultiReference = isMRef;
					}
				}
			}
			return range;
		}

		/// <summary>
		/// Throws XmlException unless the reader is on the expected element. Returns the content of
		/// the last matching text child along with its values.
		/// </summary>
		private string ReadSerieText(XmlReader reader, out object[] values)
		{
			if (reader == null)
				throw new ArgumentNullException(RecordTableEnumerator.GetString("", 18));
			if (reader.LocalName != RecordTableEnumerator.GetString(" ] ", 18))
				throw new XmlException(RecordTableEnumerator.GetString("", 18));
			reader.Read();
			string str = null;
			values = null;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string localName;
				if ((localName = reader.LocalName) != null
 && localName == RecordTableEnumerator.GetString(" ] ", 18))
				{
					// ReadElementContentAsString moves past the whole element, so the loop needs
					// no Skip here.
					str = reader.ReadElementContentAsString();
				}
				else if (localName != null
 && localName == RecordTableEnumerator.GetString("", 18))
				{
					values = this.ParseValueArray(reader);
					// An empty cached array is turned into null, so callers only test for null.
					if (values.Length == 0)
						values = null;
				}
				else
				{
					reader.Skip();
				}
			}
			reader.Read();
			return str;
		}

		/// <summary>
		/// Same walk as ReadSerieText, but it collects no cached values.
		/// </summary>
		private string ReadFormulaText(XmlReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException(RecordTableEnumerator.GetString("", 19));
			if (reader.LocalName != RecordTableEnumerator.GetString("", 19))
				throw new XmlException(RecordTableEnumerator.GetString("", 19));
			reader.Read();
			string str = null;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string localName;
				if ((localName = reader.LocalName) != null
 && localName == RecordTableEnumerator.GetString("", 19))
				{
					str = reader.ReadElementContentAsString();
				}
				else
				{
					reader.Skip();
				}
			}
			reader.Read();
			return str;
		}

		/// <summary>
		/// Same pattern again, with its own expected element names.
		/// </summary>
		private string ReadNumberFormulaText(XmlReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException(RecordTableEnumerator.GetString("", 11));
			if (reader.LocalName != RecordTableEnumerator.GetString("", 11))
				throw new XmlException(RecordTableEnumerator.GetString("", 11));
			reader.Read();
			string str = null;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string localName;
				if ((localName = reader.LocalName) != null
 && localName == RecordTableEnumerator.GetString("", 11))
				{
					str = reader.ReadElementContentAsString();
				}
				else
				{
					reader.Skip();
				}
			}
			reader.Read();
			return str;
		}

		/// <summary>
		/// Validates the arguments and the current element name, then delegates marker reading to
		/// ReadMarker on the series' data format.
		/// </summary>
		private void ReadSerieFormat(XmlReader reader, XlsChartSerie serie, WorksheetXmlReader worksheetReader,
			WorkbookDataHolder dataHolder, RelationsCollection relations)
		{
			if (reader == null)
				throw new ArgumentNullException(RecordTableEnumerator.GetString(
					"", 5));
			if (serie == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.GetString("", 5)
);
			}
			if (reader.LocalName != RecordTableEnumerator.GetString("", 5))
				throw new XmlException(RecordTableEnumerator.GetString("", 5));
			IChartSerieDataFormat dataformat = serie.Format;
			ReadMarker(reader, dataformat, worksheetReader, dataHolder, relations);
		}

		private void ReadMarker(XmlReader reader, IChartSerieDataFormat dataFormat, WorksheetXmlReader worksheetReader,
			WorkbookDataHolder dataHolder, RelationsCollection relations)
		{
			// Stays true unless a marker-format child is found. So an empty marker, or one without
			// that child, is treated as automatic.
			bool flag = true;
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				string localName;
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					if (reader.NodeType != XmlNodeType.Element)
					{
						reader.Skip();
						continue;
					}
					if ((localName = reader.LocalName) != null &&
						localName == RecordTableEnumerator.GetString("", 12))
					{
						string str = ShapeXmlReader.ReadStringValue(reader);
						XLSXChartMarkerType markerSymbol;
						try
						{
							// The parse is case-sensitive. Text that does not match, or is null,
							// throws, and the catch turns that into auto.
							markerSymbol = (XLSXChartMarkerType)Enum.Parse(
								typeof(XLSXChartMarkerType), str, false);
						}
						catch
						{
							markerSymbol = XLSXChartMarkerType.auto;
						}
						// This cast between the two enums keeps the underlying numeric value.
						dataFormat.MarkerStyle = (ChartMarkerType)markerSymbol;
						continue;
					}
					if (localName != null
 && localName == RecordTableEnumerator.GetString("", 12))
					{
						// The value is assigned as read from the child element; no range check is
						// applied here.
						dataFormat.MarkerSize = ShapeXmlReader.ReadIntValue(reader);
						continue;
					}
					if (localName != null
 && localName == RecordTableEnumerator.GetString("", 12))
					{
						flag = false;
						ReadMarkerFormat(reader, dataFormat, worksheetReader, dataHolder, relations);
						continue;
					}
					reader.Skip();
				}
			}
			((XlsChartSerieDataFormat)dataFormat).MarkerFormat.SetIsAutoMarker(flag);
			// Moves past the end element, or past the element itself when it was empty.
			reader.Read();
		}

		private void ReadMarkerFormat(XmlReader reader, IChartSerieDataFormat dataFormat, WorksheetXmlReader worksheetReader,
			WorkbookDataHolder dataHolder, RelationsCollection relations)
		{
			// The element name is saved as a second stop condition for the loop, next to the
			// end-element check.
			string localName1 = reader.LocalName;
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				XlsChartSerieDataFormat resultSerieDataFormat = (dataFormat as XlsChartSerieDataFormat);
				while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != localName1)
				{
					if (reader.NodeType != XmlNodeType.Element)
					{
						reader.Skip();
					}
					else
					{
						string localName2;
						if ((localName2 = reader.LocalName) != null
 && localName2 == RecordTableEnumerator.GetString("", 10))
						{
							// The colour is read into a fresh OColor. It is then converted against
							// the active worksheet's workbook for MarkerBackgroundColor, and also
							// copied into MarkerBackColorObject.
							OColor fromColor = new OColor(ExcelColors.None);
							ShapeXmlReader.ReadColor(reader, worksheetReader, fromColor);
							resultSerieDataFormat.MarkerBackgroundColor =
								fromColor.ToDrawingColor(worksheetReader.GetActiveWorksheet().Workbook);
							resultSerieDataFormat.MarkerBackColorObject.CopyFrom(fromColor, true);
						}
						else if (localName2 != null
 && localName2 == RecordTableEnumerator.GetString("", 10))
						{
							// A gradient turns off the auto marker and shows both interior and
							// border. The colour of stop 0 becomes the back colour object.
							GradientStops gradientStops = ShapeXmlReader.ReadGradientStops(reader, worksheetReader);
							ChartMarkerFormat2 markerFormat = resultSerieDataFormat.MarkerFormat;
							markerFormat.SetIsAutoMarker(false);
							markerFormat.SetIsNotShowInterior(false);
							markerFormat.SetIsNotShowBorder(false);
							resultSerieDataFormat.MarkerBackColorObject.CopyFrom(gradientStops[0].OColor, true);
							resultSerieDataFormat.MarkerGradient = gradientStops;
						}
						else if (localName2 != null
 && localName2 == RecordTableEnumerator.GetString("", 10))
						{
							ShapeXmlReader.ReadShapeFill(reader, resultSerieDataFormat.Fill, relations, dataHolder);
						}
						else if (localName2 != null
 && localName2 == RecordTableEnumerator.GetString("", 10))
						{
							// ParseMarkerLineFormat's result is inverted: true means the border is
							// shown, false hides it.
							resultSerieDataFormat.MarkerFormat.SetIsNotShowBorder(!this.ParseMarkerLineFormat(reader,
								resultSerieDataFormat.MarkerForeColorObject, worksheetReader,
								resultSerieDataFormat));
						}
						else if (localName2 != null
 && localName2 == RecordTableEnumerator.GetString("", 10))
						{
							// Hides the marker interior. It advances a single node instead of
							// skipping the element.
							resultSerieDataFormat.MarkerFormat.SetIsNotShowInterior(true);
							reader.Read();
						}
						else
						{
							reader.Skip();
						}
					}
				}
			}
			// Moves past the marker-format end element, or past the element itself when it was
			// empty.
			reader.Read();
		}
	}
}
