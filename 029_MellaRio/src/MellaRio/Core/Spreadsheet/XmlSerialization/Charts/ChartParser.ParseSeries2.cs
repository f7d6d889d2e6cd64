/*
 * Each method reads one chart series element from an XmlReader into a new XlsChartSerie that it
 * adds to the given chart, and returns it. All four follow the same steps: check arguments, add
 * the series, call ReadSerieChildren, then walk the sibling elements until an end element, sending
 * each known name to a helper and skipping the rest. They differ in which element names they
 * accept and in how category and value data are read. When they return, the reader has moved past
 * the closing end element.
 */
using System;
using System.Linq;
using System.Xml;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    public partial class ChartParser
    {
		/// <summary>
		/// Reads cat and val through ReadSerieReference with an extra string argument, and also
		/// handles shape properties and smoothing.
		/// </summary>
		private XlsChartSerie ParseSeries2(XmlReader reader, XlsChart chart, ExcelChartType chartType, RelationsCollection relations, WorksheetXmlReader worksheetReader)
		{
			// Both null checks run before anything is added, so bad arguments leave the chart
			// unchanged.
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			if (chart == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("כ护\u2e29벫팭聯छ昣婵\u0bff輩灣⣵\u0dddᄱ婹ॣ⡭䢯Ισ䨳\uf5f7\ue071扻忽봿窽ᖱ儳∵᧷ᒹ", 11));
			}
			// The series joins the chart before any content is read, so if a later read throws,
			// the partly filled series stays in chart.Series.
			XlsChartSerie result = chart.Series.Add(chartType);
			// The loop below starts from wherever ReadSerieChildren leaves the reader.
			ReadSerieChildren(reader, result, relations);
			object[] allowedRefs;
			// Every branch must move the reader forward; a handler that left the reader on the
			// same element would make this loop run forever.
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				// Whitespace, text and comment nodes between child elements are skipped.
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				switch (reader.LocalName)
				{
					case "spPr":
						// The cast throws InvalidCastException if the series format is some other
						// type.
						XlsChartSerieDataFormat csdf = (XlsChartSerieDataFormat)result.Format;
						WorkbookDataHolder formatName = result.ParentBook.DataHolder;
						ChartSerieFormatAdapter adapter = new ChartSerieFormatAdapter(csdf);
						ShapeXmlReader.ReadRelatedContent(reader, adapter, formatName, relations);
						break;
					case "marker":
						ReadSerieFormat(reader, result, worksheetReader, result.ParentBook.DataHolder, relations);
						break;
					case "dLbls":
						ParseDataLabels(reader, result);
						break;
					case "trendline":
						ReadTrendLines(reader, result, relations);
						break;
					case "errBars":
						ReadErrorBars(reader, result, relations);
						break;
					case "cat":
						// The literal array replaces EnteredDirectlyCategoryLabels only when one
						// was returned, so an earlier value is kept otherwise.
						result.CategoryLabels = ReadSerieReference(reader, result, out allowedRefs, RecordTableEnumerator.b("蜿쩁\ue603装Ⲉ鼋ށ婍惏蘑篓ن嬕摗쒙燛條", 11));
						if (allowedRefs != null)
						{
							result.EnteredDirectlyCategoryLabels = allowedRefs;
						}
						break;
					case "val":
						result.Values = ReadSerieReference(reader, result, out allowedRefs, RecordTableEnumerator.b("脷맽馿웁", 11));
						if (allowedRefs != null)
						{
							result.EnteredDirectlyValues = allowedRefs;
						}
						break;
					case "smooth":
						// Both true and false are written, unlike bubble3D below.
						bool val = ShapeXmlReader.ReadBooleanValue(reader);
						XlsChartSerieDataFormat sf = (XlsChartSerieDataFormat)result.Format;
						sf.IsSmoothedLine = val;
						break;
					case "dPt":
						ReadDataPoint(reader, result, relations);
						break;
					default:
						reader.Skip();
						break;
				}
			}
			// Moves past the closing tag so the caller goes on at the next sibling.
			reader.Read();
			return result;
		}

		/// <summary>
		/// Handles xVal and yVal in place of cat and val, and reads both through ReadFormulaRange.
		/// </summary>
		private XlsChartSerie ParseSeriesValues(XmlReader reader, XlsChart chart, ExcelChartType chartType, RelationsCollection relations, WorksheetXmlReader worksheetReader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			if (chart == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("溲漳漷油憻氽横樿氁案氅朇昉猋愍紏縑爓椕⌗⺙君∝速", 13));
			}
			XlsChartSerie result = chart.Series.Add(chartType);
			ReadSerieChildren(reader, result, relations);
			object[] allowedRefs;
			string name;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				switch (name = reader.LocalName)
				{
					case "marker":
						ReadSerieFormat(reader, result, worksheetReader, result.ParentBook.DataHolder, relations);
						break;
					case "dLbls":
						ParseDataLabels(reader, result);
						break;
					case "xVal":
						result.CategoryLabels = ReadFormulaRange(reader, result, out allowedRefs);
						if (allowedRefs != null)
						{
							result.EnteredDirectlyCategoryLabels = allowedRefs;
						}
						break;
					case "yVal":
						result.Values = ReadFormulaRange(reader, result, out allowedRefs);
						// Directly entered values are stored only when ReadFormulaRange returned
						// no range.
						if (allowedRefs != null && result.Values == null)
						{
							result.EnteredDirectlyValues = allowedRefs;
						}
						break;
					case "dPt":
						ReadDataPoint(reader, result, relations);
						break;
					default:
						reader.Skip();
						break;
				}
			}
			reader.Read();
			return result;
		}

		/// <summary>
		/// Always creates a Bubble series, whatever the chart's own type.
		/// </summary>
		private XlsChartSerie ParseBubbleSeries(XmlReader reader, XlsChart chart, RelationsCollection relations)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			if (chart == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("壩戱壳咵Ჵ萶Ⱉ垹䈻䴽㖿㜁㞃抅文먉Ⰻᚍ⮏⃑╓瞕椗镙剛", 15));
			}
			// The reader must already sit on a ser element; any other name throws before a series
			// is added.
			if (reader.LocalName != "ser")
			{
				throw new XmlException("Unexpected element.");
			}
			XlsChartSerie result = chart.Series.Add(ExcelChartType.Bubble);
			ReadSerieChildren(reader, result, relations);
			object[] allowedRefs;
			string name;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				switch (name = reader.LocalName)
				{
					case "dLbls":
						ParseDataLabels(reader, result);
						break;
					case "trendline":
						ReadTrendLines(reader, result, relations);
						break;
					case "errBars":
						ReadErrorBars(reader, result, relations);
						break;
					case "cat":
						result.CategoryLabels = ReadFormulaRange(reader, result, out allowedRefs);
						if (allowedRefs != null)
						{
							result.EnteredDirectlyCategoryLabels = allowedRefs;
						}
						break;
					case "val":
						result.Values = ReadFormulaRange(reader, result, out allowedRefs);
						if (allowedRefs != null)
						{
							result.EnteredDirectlyValues = allowedRefs;
						}
						break;
					case "bubbleSize":
						// The bubbleSize data goes into Bubbles.
						result.Bubbles = ReadFormulaRange(reader, result, out allowedRefs);
						if (allowedRefs != null)
						{
							result.EnteredDirectlyCategoryLabels = allowedRefs;
						}
						break;
					case "bubble3D":
						bool val = ShapeXmlReader.ReadBooleanValue(reader);
						// Only true is applied; a false value leaves Is3DBubbles as it was.
						if (val)
						{
							result.Format.Is3DBubbles = true;
						}
						break;
					case "dPt":
						ReadDataPoint(reader, result, relations);
						break;
					default:
						reader.Skip();
						break;
				}
			}
			reader.Read();
			return result;
		}

		/// <summary>
		/// Picks the series type from the chart: for a combination chart it uses chartType,
		/// otherwise the chart's own type.
		/// </summary>
		private XlsChartSerie ParseSeriesWithAxis(XmlReader reader, XlsChart chart, ExcelChartType chartType, RelationsCollection relations, bool usePriAxis)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			if (chart == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("斄᜸噾뛓愤㉇㜉\uf52b种\u2e4f汑慓猕佭歯惱彳㍵㥷㉹", 1));
			}
			// Example: for a Column chart with chartType Line, Add gets Column, and then SerieType
			// is set to Line because the two differ. For a CombinationChart the type is Line, so
			// SerieType is not set.
			ExcelChartType type = chart.ChartType;
			if (type == ExcelChartType.CombinationChart)
			{
				type = chartType;
			}
			XlsChartSerie result = chart.Series.Add(type);
			// Only false is written, so when usePriAxis is true the series keeps whatever axis
			// setting Add gave it.
			if (!usePriAxis)
			{
				result.UsePrimaryAxis = usePriAxis;
			}
			if (type != chartType)
			{
				result.SerieType = chartType;
			}
			ReadSerieChildren(reader, result, relations);
			object[] allowedRefs;
			string name;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				switch (name = reader.LocalName)
				{
					// The accepted names differ from the other methods: dataLabel is read as data
					// labels and serywerrorbar as trend lines.
					case "dataLabel":
						ParseDataLabels(reader, result);
						break;
					case "serywerrorbar":
						ReadTrendLines(reader, result, relations);
						break;
					case "errBars":
						ReadErrorBars(reader, result, relations);
						break;
					case "cat":
						result.CategoryLabels = ReadFormulaRange(reader, result, out allowedRefs);
						if (allowedRefs != null)
						{
							result.EnteredDirectlyCategoryLabels = allowedRefs;
						}
						break;
					case "val":
						result.Values = ReadFormulaRange(reader, result, out allowedRefs);
						// As in yVal above, directly entered values are kept only when no range
						// was read.
						if (allowedRefs != null && result.Values == null)
						{
							result.EnteredDirectlyValues = allowedRefs;
						}
						break;
					case "dPt":
						ReadDataPoint(reader, result, relations);
						break;
					default:
						reader.Skip();
						break;
				}
			}
			reader.Read();
			return result;
		}
    }
}
