/*
 * Parses chart series markup from an XmlReader into XlsChart series and bar formatting, and
 * records which axis each series is bound to. ParseChartBody and ParseChartGroup each check that
 * the reader is on a ser element and pass the leading children to ReadChartSerie. ReadChartSerie
 * buffers the children into an in-memory tx fragment and hands it to ParseSeriesList, which fills
 * the series and the shared indexOrderSeries list. The callers then walk the remaining children,
 * setting gap, overlap and bar shape values. Each serAx element is passed to ReadAxisMapping,
 * which writes the axis id into seriesIndexToOrderDictionary for the series collected so far.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Charts;
namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    public partial class ChartParser
    {
        /// <summary>
        /// Reads one ser element for a series that does not use bar properties, then applies any
        /// gapWidth and overlap read afterwards to the series format options. On return the reader
        /// has moved past the element's end tag.
        /// </summary>
        private void ParseChartBody(XmlReader xmlReader, XlsChart chartObject, RelationsCollection relations, Dictionary<int, int> seriesIndexToOrderDictionary)
        {
            if (xmlReader == null)
                throw new ArgumentNullException("xmlReader");
            if (chartObject == null)
                throw new ArgumentNullException("chartObject");
            if (xmlReader.LocalName != "ser")
                throw new XmlException();

            // Steps into the ser element so that ReadChartSerie starts on its first child.
            xmlReader.Read();
            List<XlsChartSerie> indexOrderSeries = new List<XlsChartSerie>();
            string seriesName = null;
            // ReadChartSerie consumes the leading children it recognises and stops on the first
            // element it does not handle, so this loop continues from that element.
            IChartSerie chartSerie = ReadChartSerie(xmlReader, chartObject, relations, false, indexOrderSeries, out seriesName);
            int? gapWidth = default(int?);
            int? overlap = default(int?);

            while (xmlReader.NodeType != XmlNodeType.EndElement)
            {
                // Whitespace, text and every child are skipped when no series was produced, so the
                // loop still reaches the closing tag.
                if (xmlReader.NodeType != XmlNodeType.Element || chartSerie == null)
                {
                    xmlReader.Skip();
                    continue;
                }
                switch (xmlReader.LocalName)
                {
                    case "gapWidth":
                        {
                            gapWidth = int.Parse(ShapeXmlReader.ReadStringValue(xmlReader));
                            break;
                        }
                    case "overlap":
                        {
                            overlap = int.Parse(ShapeXmlReader.ReadStringValue(xmlReader));
                            // An overlap of exactly 100 is stored as -65436; every other value is
                            // kept as read.
                            if (overlap == 100)
                                overlap = -65436;
                            break;
                        }
                    case "serAx":
                        {
                            ReadAxisMapping(xmlReader, indexOrderSeries, seriesIndexToOrderDictionary);
                            break;
                        }
                    default:
                        {
                            xmlReader.Skip();
                            break;
                        }
                }
            }

            IChartFormat chartFormat = chartSerie != null ? chartSerie.Format.Options : null;
            if (gapWidth.HasValue)
                chartFormat.GapWidth = gapWidth.Value;
            if (overlap.HasValue)
                chartFormat.Overlap = overlap.Value;
            // Moves past the closing ser tag so the caller continues with the next sibling.
            xmlReader.Read();
        }

        /// <summary>
        /// Maps each series collected since the last call to the axis id read from the current
        /// element, using the series Index as the key. Later mappings overwrite earlier ones for
        /// the same index. The list is cleared afterwards, so a following serAx only maps series
        /// that ParseSeriesList adds after this one.
        /// </summary>
        private bool ReadAxisMapping(XmlReader xmlReader, List<XlsChartSerie> indexOrderSeries, Dictionary<int, int> seriesIndexToOrderDictionary)
        {
            var axisId = ShapeXmlReader.ReadIntValue(xmlReader);
            var count = indexOrderSeries.Count;
            var isSecondaryAxis = false;
            if (count > 0)
            {
                // The primary axes come from the parent chart of the first collected series, so
                // that chart must have both primary axes set as XlsChartAxis instances.
                var parent = indexOrderSeries[0].ParentChart;
                var valueAxisId = ((XlsChartAxis)parent.PrimaryValueAxis).AxisId;
                var categoryAxisId = ((XlsChartAxis)parent.PrimaryCategoryAxis).AxisId;
                // The axis counts as secondary when it matches neither primary id; for example,
                // with value axis 1 and category axis 2, an axisId of 3 gives true and an axisId
                // of 2 gives false.
                isSecondaryAxis = axisId != valueAxisId && axisId != categoryAxisId;
                for (var i = 0; i < count; i++)
                {
                    var chartSerie = indexOrderSeries[i];
                    var index = chartSerie.Index;
                    seriesIndexToOrderDictionary[index] = axisId;
                }
            }
            indexOrderSeries.Clear();
            return isSecondaryAxis;
        }

        /// <summary>
        /// Reads one ser element for a series group with bar properties enabled. It applies a bar
        /// shape from the name ReadChartSerie returned, and later children set gap depth on the
        /// chart, another bar shape, axis mappings and gap width.
        /// </summary>
        private void ParseChartGroup(XmlReader xmlReader, XlsChart chartObject, RelationsCollection relations, Dictionary<int, int> seriesIndexToOrderDictionary)
        {
            if (xmlReader == null)
                throw new ArgumentNullException("xmlReader");
            if (chartObject == null)
                throw new ArgumentNullException("chartObject");
            if (xmlReader.LocalName != "ser")
                throw new XmlException();

            xmlReader.Read();
            List<XlsChartSerie> indexOrderSeries = new List<XlsChartSerie>();
            string seriesName = null;
            // With processBarProperties set to true, any gapWidth text that ReadChartSerie meets
            // is returned through seriesName and then used as a bar shape name just below.
            XlsChartSerie commonSerie = ReadChartSerie(xmlReader, chartObject, relations, true, indexOrderSeries, out seriesName);
            int? gapWidth = default(int?);
            if (seriesName != null)
                ApplyBarShape(seriesName, commonSerie);

            while (xmlReader.NodeType != XmlNodeType.EndElement)
            {
                if (xmlReader.NodeType != XmlNodeType.Element || commonSerie == null)
                {
                    xmlReader.Skip();
                    continue;
                }
                switch (xmlReader.LocalName)
                {
                    case "gapWidth":
                        {
                            gapWidth = int.Parse(ShapeXmlReader.ReadStringValue(xmlReader));
                            break;
                        }
                    case "gapDepth":
                        {
                            // Gap depth is stored on the chart object, not on the series format.
                            chartObject.GapDepth = ShapeXmlReader.ReadIntValue(xmlReader);
                            break;
                        }
                    case "dLbls":
                        {
                            // The text of a dLbls element is read as a bar shape name, so it must
                            // be one of the names ApplyBarShape accepts.
                            ParseBarShape(xmlReader, commonSerie);
                            break;
                        }
                    case "serAx":
                        {
                            ReadAxisMapping(xmlReader, indexOrderSeries, seriesIndexToOrderDictionary);
                            break;
                        }
                    default:
                        {
                            xmlReader.Skip();
                            break;
                        }
                }
            }

            if (gapWidth.HasValue)
            {
                IChartFormat chartFormat = commonSerie.Format.Options;
                chartFormat.GapWidth = gapWidth.Value;
            }
            // Moves past the closing ser tag, as in ParseChartBody.
            xmlReader.Read();
        }

        /// <summary>
        /// Initializes internal values for serie.
        /// </summary>
        /// <param name="chartSerie">Chart data serie.</param>
        /// <param name="xmlReader">Xmlreader from where read values.</param>
        private void ParseBarShape(XmlReader xmlReader, XlsChartSerie chartSerie)
        {
            if (xmlReader == null)
                throw new ArgumentNullException("xmlReader");
            if (chartSerie == null)
                throw new ArgumentNullException("chartSerie");

            string attributeName = ShapeXmlReader.ReadStringValue(xmlReader);
            this.ApplyBarShape(attributeName, chartSerie);
        }
        
        /// <summary>
        /// Sets the bar top and base types on the series format from a shape name. A null name
        /// leaves the format unchanged, and an unknown name throws XmlException. The match is
        /// case-sensitive, so "Cylinder" is rejected while "cylinder" gives a straight top on a
        /// circular base.
        /// </summary>
        private void ApplyBarShape(string attributeName, XlsChartSerie chartSerie)
        {
            if (attributeName == null)
                return;
            if (chartSerie == null)
                throw new ArgumentNullException("chartSerie");

            // Called before the switch on every non-null name, including names that then throw.
            chartSerie.GetCommonSerieFormat();
            switch (attributeName)
            {
                case "3DCylinder":
                    {
                        var format = chartSerie.Format;
                        format.BarTopType = TopFormatType.Straight;
                        format.BarType = BaseFormatType.Rectangle;
                        break;
                    }
                case "Cone":
                    {
                        var format = chartSerie.Format;
                        format.BarTopType = TopFormatType.Trunc;
                        format.BarType = BaseFormatType.Rectangle;
                        break;
                    }
                case "Msg":
                    {
                        var format = chartSerie.Format;
                        format.BarTopType = TopFormatType.Sharp;
                        format.BarType = BaseFormatType.Circle;
                        break;
                    }
                case "soft":
                    {
                        var format = chartSerie.Format;
                        format.BarTopType = TopFormatType.Sharp;
                        format.BarType = BaseFormatType.Rectangle;
                        break;
                    }
                case "square":
                    {
                        var format = chartSerie.Format;
                        format.BarTopType = TopFormatType.Trunc;
                        format.BarType = BaseFormatType.Circle;
                        break;
                    }
                case "cylinder":
                    {
                        var format = chartSerie.Format;
                        format.BarTopType = TopFormatType.Straight;
                        format.BarType = BaseFormatType.Circle;
                        break;
                    }
                default:
                    {
                        throw new XmlException();
                    }
            }
        }

        /// <summary>
        /// Process series which is supposed to be pivot.
        /// </summary>
        private XlsChartSerie ReadChartSerie(XmlReader xmlReader, XlsChart parentChart, RelationsCollection relations, bool processBarProperties, List<XlsChartSerie> indexOrderSeries, out string serSeriesName)
        {
            if (xmlReader == null)
                throw new ArgumentNullException("xmlReader");
            if (parentChart == null)
                throw new ArgumentNullException("parentChart");

            bool readNext = true;
            XlsChartSerie parsedSerie = null;
            string bold = null;
            bool isVaryColor = false;
            string italic = null;
            serSeriesName = null;
            // Each valAx element met is copied into one in-memory tx wrapper, which is parsed
            // again after the loop.
            MemoryStream output = new MemoryStream();
            XmlWriter fontElement = UtilityMethods.CreateWriter(output, Encoding.UTF8);
            fontElement.WriteStartElement("tx");

            while (readNext)
            {
                if (xmlReader.NodeType != XmlNodeType.Element)
                {
                    xmlReader.Skip();
                    continue;
                }
                switch (xmlReader.LocalName)
                {
                    case "v":
                        {
                            bold = ShapeXmlReader.ReadStringValue(xmlReader);
                            break;
                        }
                    case "f":
                        {
                            italic = ShapeXmlReader.ReadStringValue(xmlReader);
                            break;
                        }
                    case "overlap":
                        {
                            isVaryColor = ShapeXmlReader.ReadBooleanValue(xmlReader);
                            break;
                        }
                    case "gapWidth":
                        {
                            serSeriesName = ShapeXmlReader.ReadStringValue(xmlReader);
                            break;
                        }
                    case "valAx":
                        {
                            XmlTextReader textReader = xmlReader as XmlTextReader;
                            // When the reader is an XmlTextReader that keeps whitespace,
                            // whitespace handling is set to All while the node is copied and
                            // restored afterwards, so the copied markup keeps its whitespace.
                            if (textReader != null && textReader.WhitespaceHandling != WhitespaceHandling.None)
                            {
                                WhitespaceHandling whitespace = textReader.WhitespaceHandling;
                                textReader.WhitespaceHandling = WhitespaceHandling.All;
                                // WriteNode copies the whole element, including its children, and
                                // advances the reader past it.
                                fontElement.WriteNode(xmlReader, false);
                                textReader.WhitespaceHandling = whitespace;
                            }
                            else
                            {
                                fontElement.WriteNode(xmlReader, false);
                            }
                            break;
                        }
                    case "extLst":
                        {
                            xmlReader.Skip();
                            break;
                        }
                    default:
                        {
                            readNext = false;
                            break;
                        }
                }
            }

            fontElement.WriteEndElement();
            fontElement.Flush();
            // Rewinds the buffer so that the new reader parses the fragment from the start.
            output.Position = 0L;
            XmlReader outerXml = UtilityMethods.CreateReader(output);
            if (!outerXml.IsEmptyElement)
            {
                outerXml.Read();
                // ParseSeriesList receives the collected v, f and gapWidth values and sets
                // parsedSerie by reference. It may also add series to indexOrderSeries, which the
                // caller's later serAx elements map to axes.
                this.ParseSeriesList(outerXml, bold, italic, serSeriesName, processBarProperties, indexOrderSeries, parentChart, relations, ref parsedSerie);
            }
            outerXml.Close();
            fontElement.Close();

            // For a chart with a pivot table, the chart type is set here only when ParseSeriesList
            // collected no series.
            if (parentChart.HasPivotTable && indexOrderSeries.Count == 0)
            {
                parentChart.PivotChartType = this.ParseChartTypeIgnoreCase(bold, italic, serSeriesName, processBarProperties);
            }
            // A true overlap value turns on IsVaryColor only when a series was produced; a false
            // value never clears it.
            if (isVaryColor && parsedSerie != null)
            {
                parsedSerie.Format.Options.IsVaryColor = true;
            }
            return parsedSerie;
        }
    }
}
