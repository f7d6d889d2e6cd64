/*
 * Reads the bubble, surface (2D and 3D) and radar chart-group elements of a chart XML part with a
 * forward-only XmlReader and turns their series into XlsChartSerie objects for an XlsChart. The
 * three group parsers check their arguments and the opening tag, step inside, dispatch on each
 * child's local name, and finally move past the group's closing tag. Parsed series are gathered in
 * a local list that is handed to ReadAxisMapping when a bandFmts element appears, so that call
 * sees only the series read before it. Group-level settings such as varyColors are applied to
 * series objects, and a pivot chart with no series keeps the group's chart type instead.
 */
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using System;
using System.Collections.Generic;
using System.Xml;

namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    public partial class ChartParser
    {
        /// <summary>
        /// Parses the bubble chart.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="chart">The chart.</param>
        /// <param name="relations">The relations.</param>
        /// <param name="sheetsToIds">The sheets to ids.</param>
        private void ParseBubbleChart(XmlReader reader, XlsChart chart,
            RelationsCollection relations, Dictionary<int, int> sheetsToIds)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (chart == null)
                throw new ArgumentNullException("chart");

            // The reader must sit on the bubbleChart element itself; the following Read steps to
            // its first child node.
            if (reader.LocalName != "bubbleChart")
                throw new XmlException("Unexpected xml tag.");

            reader.Read();

            // Holds the most recently parsed series; bubbleScale, showNegBubbles and
            // sizeRepresents write into its options, so each of them needs at least one ser
            // element before it.
            XlsChartSerie serie = null;
            bool showNeg = false, isVaryRollOver = false;
            List<XlsChartSerie> seriesCol = new List<XlsChartSerie>();

            // The loop runs until the bubbleChart end tag; whitespace, comments and other
            // non-element nodes are skipped.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string nodeName = reader.LocalName;
                switch (nodeName)
                {
                    case "ser":
                        serie = ParseBubbleSeries(reader, chart, relations);
                        seriesCol.Add(serie);
                        break;
                    case "varyColors":
                        // Only remembered here and applied after the loop, because varyColors can
                        // appear before any series exists.
                        isVaryRollOver = ShapeXmlReader.ReadBooleanValue(reader);
                        break;
                    case "bubbleScale":
                        int bubbleScale = ShapeXmlReader.ReadIntValue(reader);
                        IChartFormat chartFormat = serie.Format.Options;
                        chartFormat.BubbleScale = bubbleScale;
                        break;
                    case "showNegBubbles":
                        showNeg = ShapeXmlReader.ReadBooleanValue(reader);
                        IChartFormat chartFormatNegBubble = serie.Format.Options;
                        chartFormatNegBubble.ShowNegativeBubbles = showNeg;
                        break;
                    case "sizeRepresents":
                        string val = ShapeXmlReader.ReadStringValue(reader);
                        IChartFormat chartFormatSize = serie.Format.Options;
                        // Any value other than "area" maps to Width, so "area" gives Area while
                        // "w" or an unknown string gives Width.
                        chartFormatSize.SizeRepresents = val == "area" ? BubbleSizeType.Area : BubbleSizeType.Width;
                        break;
                    case "bandFmts":
                        // Only the series parsed so far are in seriesCol, so any ser element after
                        // bandFmts is not mapped.
                        ReadAxisMapping(reader, seriesCol, sheetsToIds);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // Only the last parsed series is flagged; with three ser elements, only the third gets
            // IsVaryColor.
            if (isVaryRollOver && serie != null)
                serie.Format.Options.IsVaryColor = true;

            // Moves off the end tag so the caller continues at the next sibling of bubbleChart.
            reader.Read();
        }

        /// <summary>
        /// Parses the surface chart group.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="chart">The chart.</param>
        /// <param name="relations">The relations.</param>
        /// <param name="sheetsToIds">The sheets to ids.</param>
        private void ParseChartGroup2(XmlReader reader, XlsChart chart,
            RelationsCollection relations, Dictionary<int, int> sheetsToIds)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (chart == null)
                throw new ArgumentNullException("chart");

            // surfaceChart yields a 2D group and surface3DChart a 3D one; the flag selects the
            // chart type of every series.
            bool is3D;
            if (reader.LocalName == "surfaceChart")
                is3D = false;
            else if (reader.LocalName == "surface3DChart")
                is3D = true;
            else
                throw new XmlException("Unexpected xml tag.");

            reader.Read();
            List<XlsChartSerie> seriesCol = new List<XlsChartSerie>();
            // ParseSeries consumes the leading run of wireframe, ser and bandFmts children and
            // leaves the reader on the first other element, or on the end tag.
            ParseSeries(reader, chart, is3D, relations, seriesCol);

            // Among the remaining children only bandFmts is processed. A bandFmts inside the
            // leading run has already been stored as a preserved stream by ParseSeries, not mapped
            // here.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == "bandFmts")
                    ReadAxisMapping(reader, seriesCol, sheetsToIds);
                else
                    reader.Skip();
            }

            // Skip on the end element moves past it, like Read does in the other parsers.
            reader.Skip();
        }

        /// <summary>
        /// Parses the series of a surface chart group.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="chart">The chart.</param>
        /// <param name="is3D">Whether the chart group is three-dimensional.</param>
        /// <param name="relations">The relations.</param>
        /// <param name="seriesCol">The collection that receives the series.</param>
        private void ParseSeries(XmlReader reader, XlsChart chart, bool is3D,
            RelationsCollection relations, List<XlsChartSerie> seriesCol)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (chart == null)
                throw new ArgumentNullException("chart");

            // Becomes false on the first unrecognized element, which stops the loop without
            // consuming that element so the caller can handle it.
            bool continueReading = true;
            bool isWireframe = false;

            while (reader.NodeType != XmlNodeType.EndElement && continueReading)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                switch (reader.LocalName)
                {
                    case "wireframe":
                        isWireframe = ShapeXmlReader.ReadBooleanValue(reader);
                        break;
                    case "ser":
                        // The type uses the wireframe value seen so far, so a wireframe element
                        // only affects series that come after it.
                        ExcelChartType chartType = ResolveChartType(isWireframe, is3D);
                        XlsChartSerie serie = ParseSeriesData(reader, chart, chartType, relations);
                        seriesCol.Add(serie);
                        break;
                    case "bandFmts":
                        ParsePreservedBandFormats(reader, chart);
                        break;
                    default:
                        continueReading = false;
                        break;
                }
            }

            // A pivot chart with no series keeps the group's surface type on the chart itself.
            if (chart.HasPivotTable && seriesCol.Count == 0)
                chart.PivotChartType = ResolveChartType(isWireframe, is3D);
        }

        /// <summary>
        /// Keeps the band formats of the chart as a stream.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="chart">The chart.</param>
        private void ParsePreservedBandFormats(XmlReader reader, XlsChart chart)
        {
            // The whole bandFmts subtree is kept as a stream rather than interpreted, and the
            // reader moves past it.
            chart.PreservedBandFormats = ShapeParser.ReadNodeAsStream(reader);
        }

        /// <summary>
        /// Gets the surface chart type.
        /// </summary>
        /// <param name="isWireframe">Whether the surface is drawn as wireframe.</param>
        /// <param name="is3D">Whether the chart is three-dimensional.</param>
        /// <returns>The chart type.</returns>
        private ExcelChartType ResolveChartType(bool isWireframe, bool is3D)
        {
            // The two flags give four types; for example, a wireframe 3D surface is
            // Surface3DNoColor, and a plain 2D surface is SurfaceContour.
            if (isWireframe)
                return is3D ? ExcelChartType.Surface3DNoColor : ExcelChartType.SurfaceContourNoColor;

            return is3D ? ExcelChartType.Surface3D : ExcelChartType.SurfaceContour;
        }

        /// <summary>
        /// Parses the radar chart.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="chart">The chart.</param>
        /// <param name="relations">The relations.</param>
        /// <param name="sheetsToIds">The sheets to ids.</param>
        /// <param name="worksheetReader">The worksheet reader.</param>
        private void ParseRadarChart(XmlReader reader, XlsChart chart,
            RelationsCollection relations, Dictionary<int, int> sheetsToIds, WorksheetXmlReader worksheetReader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (chart == null)
                throw new ArgumentNullException("chart");

            if (reader.LocalName != "radarChart")
                throw new XmlException("Unexpected xml tag.");

            reader.Read();

            // Stays Radar when no radarStyle element is present; otherwise it is replaced before
            // the following series are parsed.
            ExcelChartType chartType = ExcelChartType.Radar;
            bool isVaryColors = false;
            List<XlsChartSerie> seriesCol = new List<XlsChartSerie>();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                switch (reader.LocalName)
                {
                    case "radarStyle":
                        string style = ShapeXmlReader.ReadStringValue(reader);
                        // The style name is parsed case-insensitively, and an unknown name makes
                        // Enum.Parse throw. The cast then reuses the enum's numeric value as the
                        // chart type.
                        XLSXRadarStyle radarStyle = (XLSXRadarStyle)Enum.Parse(typeof(XLSXRadarStyle), style, true);
                        chartType = (ExcelChartType)radarStyle;
                        break;
                    case "varyColors":
                        isVaryColors = ShapeXmlReader.ReadBooleanValue(reader);
                        break;
                    case "ser":
                        // Series read before radarStyle keep the type that was current at that
                        // moment.
                        XlsChartSerie serie = ParseSeriesValues(reader, chart, chartType, relations, worksheetReader);
                        seriesCol.Add(serie);
                        // Unlike the bubble parser, every series read after varyColors is flagged,
                        // while earlier series are not.
                        if (isVaryColors)
                            serie.Format.Options.IsVaryColor = true;
                        break;
                    case "bandFmts":
                        ReadAxisMapping(reader, seriesCol, sheetsToIds);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // As in the surface parser, a pivot chart without series keeps the resolved radar
            // type.
            if (chart.HasPivotTable && seriesCol.Count == 0)
                chart.PivotChartType = chartType;

            // Steps past the radarChart end tag.
            reader.Read();
        }
    }
}
