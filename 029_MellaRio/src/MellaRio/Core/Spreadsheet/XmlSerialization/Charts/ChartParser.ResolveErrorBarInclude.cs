/*
 * Reads chart sub-elements from spreadsheet XML with a forward-only XmlReader: error-bar data
 * ranges, trend lines and their labels, walls or floors, and integer lists. Each reader method
 * expects to sit on its start element. It steps inside with Read, handles known children and Skips
 * the rest, then consumes the closing tag so the caller lands after it; ReadIntList leaves the end
 * tag for its caller. ReadErrorBarsRange records on the ErrorBars whether string data came under a
 * numeric or another reference, and ResolveErrorBarInclude reads those flags. ReadTrendLine
 * dispatches children through a name-to-number table kept in shared LookupTables state.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;
namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
	public partial class ChartParser
	{
		/// <summary>
		/// Only custom error bars are touched; for them the Include direction is derived from which
		/// of the two ranges are set.
		/// </summary>
		private void ResolveErrorBarInclude(IChartErrorBars errorBar)
		{
			if (errorBar.Type == ErrorBarType.Custom)
			{
				ErrorBars bars = errorBar as ErrorBars;
				// When both the series-linked and formatted flags are set, the bar is left
				// unchanged, Include included.
				if (bars.IsSeriesLinked() && bars.IsFormatted())
					return;
				// A custom bar with neither range is reported as NotSupportedException.
				if (errorBar.MinusRange == null && errorBar.PlusRange == null)
					throw new NotSupportedException();
				else
				{
					bars.GetPendingValues();
					// With a minus range present Include becomes Both; with only a plus range it
					// becomes Minus.
					if (errorBar.MinusRange != null)
					{
						errorBar.Include = ErrorBarIncludeType.Both;
					}
					else
					{
						errorBar.Include = ErrorBarIncludeType.Minus;
					}
				}
			}
		}

		/// <summary>
		/// Reads a numeric or string reference element for an error bar and returns the range its
		/// formula names, or null when no formula was found; cached values come back through
		/// values_Str.
		/// </summary>
		private IXLSRange ReadErrorBarsRange(XmlReader reader, IWorkbook book, out object[] values_Str, IChartErrorBars holder)
		{
			// True only when the starting element is the numeric reference; this decides which
			// ErrorBars flag a nested string reference sets.
			bool hasInheritValue = false;
			string fmla = null;
			if (reader != null)
				hasInheritValue = reader.LocalName == ParserUtil.Path.NumRef;
			else
				throw new ArgumentNullException(ParserUtil.Path.Namespace);
			// Steps from the reference element onto its first child.
			reader.Read();
			fmla = null;
			values_Str = null;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ParserUtil.Path.Numeral_Cache)
				{
					// ReadSerieText yields the formula text and fills values_Str with the cached
					// points.
					fmla = ReadSerieText(reader, out values_Str);
				}
				else if (reader.LocalName == ParserUtil.Path.StrRef)
				{
					// holder is expected to be an ErrorBars, since the flag setters are called on
					// the cast result.
					ErrorBars bars = holder as ErrorBars;
					if (hasInheritValue)
					{
						bars.SetSeriesLinked(true);
					}
					else
					{
						bars.SetFormatted(true);
					}
					// A later string reference replaces any values taken from an earlier cache.
					values_Str = ParseValueArray(reader);
				}
			}
			// Consumes the reference's end tag.
			reader.Read();
			if (fmla == null)
				return null;
			XlsWorkbook xlsBook = book as XlsWorkbook;
			FormulaUtil formulaUtil = xlsBook.DataHolder.GetWorksheetReader().GetFormulaUtility();
			// Only the first parsed token is used, and it must resolve to a range; the first
			// worksheet of the book is passed as context.
			Ptg[] tokens = formulaUtil.ParseFormulaString(fmla);
			IRangeResolver ptg = tokens[0] as IRangeResolver;
			return ptg.GetRange(book, book.Worksheets[0]);
		}

		#region ChartSection
		/// <summary>
		/// Reads consecutive trend-line siblings and stops at the first element with another name.
		/// </summary>
		private void ReadTrendLines(XmlReader reader, XlsChartSerie serie, RelationsCollection relations)
		{
			if (reader == null)
				throw new ArgumentNullException(ParserUtil.Path.Namespace);
			if (serie == null)
				throw new ArgumentNullException(ParserUtil.Path.Namespace);
			while (reader.LocalName == ParserUtil.Path.TrendLine)
			{
				ReadTrendLine(reader, serie, relations);
				// Between trend lines, non-element nodes are passed over so the while test sees
				// the next element or the parent's end tag.
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
				}
			}
		}

		private void ReadTrendLine(XmlReader reader, XlsChartSerie serie, RelationsCollection relations)
		{
			int num1 ;
			TrendLineWriter trendLine = null;
			WorkbookDataHolder dataholder;

			if (reader == null)
				throw new ArgumentNullException(ParserUtil.Path.Namespace);
			if (serie == null)
				throw new ArgumentNullException(ParserUtil.Path.Namespace);
			if (reader.LocalName != ParserUtil.Path.TrendLine)
				throw new XmlException();

			reader.Read();
			// The new trend line is added to the series before any child is read, so it exists
			// even when the element has no children.
			trendLine = serie.TrendLines.Add() as TrendLineWriter;
			dataholder = serie.ParentBook.DataHolder;

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					string localName = reader.LocalName;
					if (localName == null)
					{
						reader.Skip();
						continue;
					}
					// The name-to-case table is static shared state, built on first use and reused
					// afterwards. For example, an element named ParserUtil.Path.Numerous_Parameter
					// maps to 5 and is read as Forward.
					if (LookupTables.LookupTable097 == null)
					{
						Dictionary<string, int> dct = new Dictionary<string, int>(11)
						{
							{ParserUtil.Path.Name, 0 } ,
							{ParserUtil.Path.Spots, 1 } ,
							{ParserUtil.Path.Trendline_Class, 2 } ,
							{ParserUtil.Path.StartsAtAxis, 3 } ,
							{ParserUtil.Path.ReflectsAxas, 4 } ,
							{ParserUtil.Path.Numerous_Parameter, 5 } ,
							{ParserUtil.Path.MapCache, 6 } ,
							{ParserUtil.Path.Postincrement, 7 } ,
							{ParserUtil.Path.BackgroundTimeframe, 8 } ,
							{ParserUtil.Path.StandardDeviationError, 9 } ,
							{ParserUtil.Path.InterceptName, 10 } ,
						}
						;
						LookupTables.LookupTable097 = dct;
					}
					if (LookupTables.LookupTable097.TryGetValue(localName, out num1))
					{
						switch (num1)
						{
							case 0:
								{
									trendLine.Name = reader.ReadElementContentAsString();
									break;
								}
							case 1:
								{
									// Shape properties go into the trend line's border, shadow and
									// 3-D format; the two null slots leave interior and fill out.
									ChartFormatSnapshot format = new ChartFormatSnapshot(trendLine.Border as XlsChartBorder, null, null, trendLine.GetShadow() as ChartShadow, trendLine.GetFormat3D() as Format3D);
									ShapeXmlReader.ReadRelatedContent(reader, format, dataholder, relations);
									break;
								}
							case 2:
								{
									string strType = ShapeXmlReader.ReadStringValue(reader);
									// Enum.Parse here is case-sensitive and throws for a name not
									// in XLSXTrendlineType; the result is cast to TrendLineType by
									// its underlying number.
									XLSXTrendlineType myType = (XLSXTrendlineType)Enum.Parse(typeof(XLSXTrendlineType), strType, false);
									trendLine.Type = (TrendLineType)myType;
									break;
								}
							case 3:
								{
									trendLine.Order = ShapeXmlReader.ReadIntValue(reader);
									break;
								}
							case 4:
								{
									trendLine.Order = ShapeXmlReader.ReadIntValue(reader);
									break;
								}
							case 5:
								{
									trendLine.Forward = ShapeXmlReader.ReadDoubleValue(reader);
									break;
								}
							case 6:
								{
									trendLine.Backward = ShapeXmlReader.ReadDoubleValue(reader);
									break;
								}
							case 7:
								{
									trendLine.Intercept = ShapeXmlReader.ReadDoubleValue(reader);
									break;
								}
							case 8:
								{
									trendLine.DisplayRSquared = ShapeXmlReader.ReadBooleanValue(reader);
									break;
								}
							case 9:
								{
									trendLine.DisplayEquation = ShapeXmlReader.ReadBooleanValue(reader);
									break;
								}
							case 10:
								{
									// The label element has its own reader, which applies only a
									// number format.
									ReadTrendLineName(reader, trendLine);
									break;
								}
							default:
								{
									reader.Skip();
									break;
								}
						}
					}
					else
					{
						// Names absent from the table are skipped with their whole subtree.
						reader.Skip();
					}
				}
				else
				{
					reader.Skip();
				}
			}
			// Consumes the trend line's end tag.
			reader.Read();
		}

		private void ReadTrendLineName(XmlReader reader, IChartTrendLine trendLine)
		{
			if (reader == null)
				throw new ArgumentNullException(ParserUtil.Path.Namespace);
			if (trendLine == null)
				throw new ArgumentNullException(ParserUtil.Path.Namespace);
			if (reader.LocalName != ParserUtil.Path.TrendLineLabel)
				throw new XmlException();
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					string localName = reader.LocalName;
					// Only the number-format child is applied; other children are skipped.
					if (localName != null && localName == ParserUtil.Path.NumberFormat)
					{
						string value = ShapeXmlReader.ReadAttributeValueOrNull(reader);
						// An empty attribute value leaves the label's format unchanged.
						if (value != "")
						{
							(trendLine as TrendLineWriter).GetLabel().SetNumberFormat(value);
						}
					}
					else
					{
						reader.Skip();
					}
				}
				else
				{
					reader.Skip();
				}
			}
			reader.Read();
		}

		private void ReadWallOrFloor(XmlReader reader, IChartWallOrFloor wallOrFloor, WorkbookDataHolder holder, RelationsCollection relations)
		{
			if (reader == null)
				throw new ArgumentNullException(ParserUtil.Path.Namespace);
			if (wallOrFloor == null)
				throw new ArgumentNullException(ParserUtil.Path.Namespace);
			(wallOrFloor as XlsChartWallOrFloor).HasShapeProperties = false;
			// An empty element has no children or end tag, so only the final Read runs and moves
			// past it.
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (reader.LocalName == ParserUtil.Path.Thick)
						{
							// int.Parse throws FormatException when the thickness text is not an
							// integer.
							string thickness = ShapeXmlReader.ReadStringValue(reader);
							(wallOrFloor as XlsChartWallOrFloor).Thickness = int.Parse(thickness);
						}
						else if (reader.LocalName == ParserUtil.Path.P_SpPr)
						{
							(wallOrFloor as XlsChartWallOrFloor).HasShapeProperties = true; //This shape has shapeproperties

							// Shape properties are read into the line, interior, fill, shadow and
							// 3-D format of the wall or floor together.
							ChartFormatSnapshot format = new ChartFormatSnapshot(wallOrFloor.LineProperties, wallOrFloor.Interior as XlsChartInterior, wallOrFloor.Fill as FillFormat4, wallOrFloor.Shadow, wallOrFloor.Format3D);
							ShapeXmlReader.ReadRelatedContent(reader, format, holder, relations);
						}
						else
						{
							reader.Skip();
						}
					}
					else
					{
						reader.Skip();
					}
				}
			}
			reader.Read();
		}

		/// <summary>
		/// Collects an int from each child named Extension_List and skips other elements; the
		/// reader is left on the end tag for the caller to consume.
		/// </summary>
		private List<int> ReadIntList(XmlReader reader)
		{
			List<int> intList = new List<int>() ;
			// Moves from the list element onto its first child.
			reader.Read();

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.LocalName != ParserUtil.Path.Extension_List)
					{
						reader.Skip();
					}
					else
					{
						intList.Add(ShapeXmlReader.ReadIntValue(reader));
					}
				}
			}
			return intList;
		}

		#endregion
	}
}
