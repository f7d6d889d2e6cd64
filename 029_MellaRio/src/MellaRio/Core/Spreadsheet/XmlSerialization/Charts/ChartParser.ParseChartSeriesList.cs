/*
 * Reads chart-group markup from a forward-only XmlReader into XlsChart objects: a series list
 * whose series become line series, a doughnut group, and the data-label and data-point blocks
 * shared by them. Each method checks that the reader sits on its expected start element, steps
 * inside with Read, dispatches element children by local name, skips everything else, and ends
 * with a Read past the closing tag, so a caller must hand over the reader on the start element and
 * gets it back just after the matching end. ParseDoughnutChart first lets ParseChartGroupSeries
 * consume the leading run of series-related children, then reads the remaining group options.
 * Label content in both ParseDataLabels and ParseDataPoints is delegated to ReadDataLabels with
 * the workbook's worksheet reader.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Charts;
using System.Xml;
using System.Xml.Schema;
using MellaRio.Core.Spreadsheet;

using MellaRio.Core;


namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    /// <summary>
    /// Represents the parser which is used to parse charts.
    /// </summary>
    public partial class ChartParser
    {
        #region Types parsers

        /// <summary>
        /// Every series child is parsed through ParseSeries as ExcelChartType.Line and collected;
        /// hi-low and drop-bar children act on the most recently parsed series, so they must follow
        /// at least one series, and the axis-mapping child receives only the series collected
        /// before it.
        /// </summary>
        private void ParseChartSeriesList(XmlReader reader, XlsChart chart, RelationsCollection chartRelations, Dictionary<int, int> defColorIndexes, WorksheetXmlReader parser)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (chart == null)
                throw new ArgumentNullException(Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagDtvY6));
            // The reader must already be on the series-list start element; otherwise an
            // XmlException naming the expected element is thrown.
            if (reader.LocalName != Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBoHw))
                throw new XmlException(Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBoHw));

            reader.Read();

            // Holds the latest parsed series and stays null until the first series element is met.
            XlsChartSerie serie = null;
            List<XlsChartSerie> series = new List<XlsChartSerie>();

            string name;

            // The loop stops at this element's end tag, so each branch must consume its whole
            // child and leave the reader on the next sibling or that end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    name = reader.LocalName;

                    if (name == Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBgw466))
                    {
                        serie = ParseSeries(reader, chart, ExcelChartType.Line, chartRelations, parser);
                        series.Add(serie);
                    }
                    else if (name == Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagDuYig))
                    {
                        ParseHiLowLines(reader, serie);
                    }
                    else if (name == Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagDAUo))
                    {
                        ParseDropBars(reader, serie, chartRelations);
                    }
                    else if (name == Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagDffG))
                    {
                        ReadAxisMapping(reader, series, defColorIndexes);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else
                {
                    // Non-element nodes such as whitespace or comments are stepped over.
                    reader.Skip();
                }
            }

            // Moves past the end tag so the caller continues with the next sibling.
            reader.Read();
        }

        /// <summary>
        /// Sets the HiLow line style on the primary format of the series' chart group; the
        /// element's content is not read, and Skip moves past all of it.
        /// </summary>
        private void ParseHiLowLines(XmlReader reader, XlsChartSerie serie)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (serie == null)
                throw new ArgumentNullException(Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBbLC));

            XlsChart chart = serie.ParentChart;
            XlsChartFormat chartFormat = chart.PrimaryFormats[serie.ChartGroup];
            chartFormat.LineStyle = DropLineStyleType.HiLow;
            reader.Skip();
        }

        #region Doughnut

        /// <summary>
        /// ParseChartGroupSeries returns the last series and stops on the first child it does not
        /// handle; the options read afterwards (first slice angle, hole size, axis mapping) are
        /// written to that last series' format options.
        /// </summary>
        private void ParseDoughnutChart(XmlReader reader, XlsChart chart, RelationsCollection chartRelations, Dictionary<int, int> defColorIndexes)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if(chart == null)
                throw new ArgumentNullException(Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagDtvY6));
            if (reader.LocalName != Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagByWWq))
                throw new XmlException(Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagByWWq));

            reader.Read();

            List<XlsChartSerie> series = new List<XlsChartSerie>();
            IChartFormat chartFormat = null;

            XlsChartSerie serie = ParseChartGroupSeries(reader, chart, ExcelChartType.Doughnut, chartRelations, series);

            if (serie != null)
            {
                // chartFormat is only taken when content remains; if the reader is already on the
                // end tag, the loop below never runs, so a null value is never used.
                chartFormat = reader.NodeType != XmlNodeType.EndElement ? serie.Format.Options : null;
            }

            string name;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // When no series was parsed, every child is skipped, which keeps the null
                // chartFormat from being dereferenced.
                if (reader.NodeType == XmlNodeType.Element && serie != null)
                {
                    name = reader.LocalName;

                    if (name == Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBng25))
                    {
                        chartFormat.FirstSliceAngle = ShapeXmlReader.ReadIntValue(reader);
                    }
                    else if (name == Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBng26))
                    {
                        chartFormat.DoughnutHoleSize = ShapeXmlReader.ReadIntValue(reader);
                    }
                    else if (name == Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagDffG))
                    {
                        ReadAxisMapping(reader, series, defColorIndexes);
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

            // A pivot chart with no series still records the doughnut type so the chart type is
            // kept without any series.
            if (chart.HasPivotTable)
            {
                if (series.Count == 0)
                {
                    chart.PivotChartType = ExcelChartType.Doughnut;
                }          
            }

            // Steps past the doughnut group's end tag.
            reader.Read();
        }

        /// <summary>
        /// Consumes only the leading series-related children of a chart group and adds each parsed
        /// series to the caller's list; it returns the last series, or null when none was found,
        /// and leaves the reader on the first other element without reading it.
        /// </summary>
        private XlsChartSerie ParseChartGroupSeries(XmlReader reader, XlsChart chart, ExcelChartType chartType, RelationsCollection chartRelations, List<XlsChartSerie> series)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (chart == null)
                throw new ArgumentNullException(Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagDtvY6));

            bool isSeriesPart = true;
            XlsChartSerie serie = null;
            // The vary-colors flag applies only to series parsed after it, so a flag element that
            // follows a series does not change that series.
            bool varyColors = false;

            string name;

            while (reader.NodeType != XmlNodeType.EndElement && isSeriesPart)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    name = reader.LocalName;

                    if (name == Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBCu))
                    {
                        varyColors = ShapeXmlReader.ReadBooleanValue(reader);
                    }
                    else if (name == Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBgw466))
                    {
                        serie = ParseSeriesValues(reader, chart, chartType, chartRelations);
                        // Each series takes the vary-colors value seen so far, false when no flag
                        // element came before it.
                        serie.Format.Options.IsVaryColor = varyColors;

                        series.Add(serie);
                    }
                    else if (name == Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBpB8D))
                    {
                        // Data labels attach to the latest series; without one, the element is
                        // skipped instead of raising ArgumentNullException in ParseDataLabels.
                        if (serie != null)
                            ParseDataLabels(reader, serie);
                        else
                            reader.Skip();
                    }
                    else
                    {
                        // Ending the loop here leaves the unknown element unread so the caller can
                        // handle it.
                        isSeriesPart = false;
                    }
                }
                else
                {
                    reader.Skip();
                }
            }

            // For a pivot chart with no series, the requested chart type is stored on the chart.
            if (chart.HasPivotTable)
            {
                if (series.Count == 0)
                {
                    chart.PivotChartType = chartType;
                }
            }

            return serie;
        }
        #endregion

        #region Shared methods
        /// <summary>
        /// A data-point child is handed to ParseDataPoints; any other element child is read by
        /// ReadDataLabels into the labels of the series' default data point.
        /// </summary>
        private void ParseDataLabels(XmlReader reader, XlsChartSerie serie)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (serie == null)
                throw new ArgumentNullException(Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBbLC));
            if (reader.LocalName != Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBpB8D))
                throw new XmlException(Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBpB8D));

            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagDff8w7))
                    {
                        ParseDataPoints(reader, serie);
                    }
                    else
                    {
                        IChartDataLabels dataLabels = serie.DataPoints.DefaultDataPoint.DataLabels;
                        WorkbookDataHolder dataHolder = serie.ParentBook.DataHolder;
                        // The worksheet reader is fetched from the workbook's data holder for each
                        // label element rather than passed in.
                        WorksheetXmlReader parser = dataHolder.GetWorksheetReader();
                        ReadDataLabels(reader, dataLabels, parser, dataHolder);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }

            reader.Read();
        }

        // Parse DataPoints
        private void ParseDataPoints(XmlReader reader, XlsChartSerie serie)
        {
            // Starts unset and is assigned by the index element, so that element must come first:
            // the scene, delete and fallback branches all work on the labels it selected.
            IChartDataLabels dataLabels = null;

            if (reader == null)
                throw new ArgumentNullException(Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.ERR));

            if (serie == null)
                throw new ArgumentNullException(Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBbLC));

            if (reader.LocalName != Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagDff8w7))
                throw new XmlException(Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagDff8w7));

            reader.Read();

            string name;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    name = reader.LocalName;

                    if (name == Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBqLd))
                    {
                        int index = ShapeXmlReader.ReadIntValue(reader);
                        // The integer value of the index element picks the data point whose labels
                        // the following elements change.
                        dataLabels = serie.DataPoints[index].DataLabels;
                    }
                    else if (name == Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBUc7))
                    {
                        // The cast gives access to ManualLayout, into which the 3-D scene settings
                        // are read.
                        ShapeXmlReader.ReadScene3D(reader, (dataLabels as XlsChartDataLabels).ManualLayout, serie.ParentChart.ParentWorkbook.DataHolder);
                    }
                    else if (name == Records.BIFFRecordHelper.GetRecordCode(Records.BIFFRecordType.elementTagBPiw))
                    {
                        // The boolean element value marks the selected point's labels as deleted.
                        bool isDeleted = ShapeXmlReader.ReadBooleanValue(reader);
                        (dataLabels as XlsChartDataLabels).IsDelete = isDeleted;
                    }
                    else
                    {
                        // Any other element is read by ReadDataLabels into the labels of the
                        // selected data point.
                        WorkbookDataHolder dataHolder = serie.ParentBook.DataHolder;
                        WorksheetXmlReader parser = dataHolder.GetWorksheetReader();
                        ReadDataLabels(reader, dataLabels, parser, dataHolder);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }

            // Steps past the data-point end tag, back to ParseDataLabels' loop.
            reader.Read();
        }
        #endregion
        #endregion

    }
}
