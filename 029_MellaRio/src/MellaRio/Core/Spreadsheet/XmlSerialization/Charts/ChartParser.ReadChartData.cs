using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    public partial class ChartParser
    {
        #region Methods

        private ChartTypeInfo ReadChartData(XmlReader reader)
        {
            int index;
            int chartCount = 0;
            ChartTypeInfo chartTypeInfo = new ChartTypeInfo();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string localName = reader.LocalName;
                if (localName == null)
                {
                    reader.Skip();
                    continue;
                }

                if (LookupTables.LookupTable098 == null)
                {
                    Dictionary<string, int> dicChartTypes = new Dictionary<string, int>(7)
                                {
                                    { "areaChart", 0 },
                                    { "barChart", 1 },
                                    { "bubbleChart", 2 },
                                    { "lineChart", 3 },
                                    { "pieChart", 4 },
                                    { "scatterChart", 5 },
                                    { "surfaceChart", 6 }
                                };

                    LookupTables.LookupTable098 = dicChartTypes;
                }

                if (!LookupTables.LookupTable098.TryGetValue(localName, out index))
                {
                    reader.Skip();
                    continue;
                }

                switch (index)
                {
                    case 1:
                        chartCount++;
                        chartTypeInfo.SetSeriesIndexes(ReadIntList(reader));
                        chartTypeInfo.SetChartType(ExcelChartType.ScatterMarkers);
                        break;
                    case 0:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                        chartCount++;
                        reader.Skip();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            if (chartCount < 2)
            {
                chartTypeInfo = new ChartTypeInfo();
            }
            return chartTypeInfo;
        }

        private void ReadChart(XmlReader reader, XlsChart chart, RelationsCollection relations,
            WorksheetXmlReader worksheetReader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (chart == null)
                throw new ArgumentNullException("chart");
            if (reader.LocalName != string.Empty)
                throw new XmlException(string.Empty);

            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            stream.Position = 0;

            reader = UtilityMethods.CreateReader(stream, false);
            reader.Read();

            ChartTypeInfo chartTypeInfo = ReadChartData(reader);

            stream.Position = 0;

            reader = UtilityMethods.CreateReader(stream, false);
            reader.Read();

            ReadAxes(reader, chart, relations, worksheetReader, chartTypeInfo);

            stream.Position = 0;

            reader = UtilityMethods.CreateReader(stream, false);
            reader.Read();

            ReadPlotArea(reader, chart, relations, worksheetReader);
        }

        private void ReadPlotArea(XmlReader reader, XlsChart chart, RelationsCollection relations,
            WorksheetXmlReader worksheetReader)
        {
            int index;
            WorkbookDataHolder dataHolder = chart.DataHolder.GetContext();
            Dictionary<int, int> dicSeriesIndexes = new Dictionary<int, int>();

            bool roundBorder = chart.PlotArea != null ? chart.PlotArea.IsBorderCornersRound : false;
            chart.HasPlotArea = false;
            bool hasFrame = false;

            while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string localName = reader.LocalName;
                if (localName == null)
                {
                    reader.Skip();
                    continue;
                }

                if (LookupTables.LookupTable099 == null)
                {
                    Dictionary<string, int> ar = new Dictionary<string, int>(20);
                    ar.Add(string.Empty, 0);
                    ar.Add(string.Empty, 1);
                    ar.Add(string.Empty, 2);
                    ar.Add(string.Empty, 3);
                    ar.Add(string.Empty, 4);
                    ar.Add(string.Empty, 5);
                    ar.Add(string.Empty, 6);
                    ar.Add(string.Empty, 7);
                    ar.Add(string.Empty, 8);
                    ar.Add(string.Empty, 9);
                    ar.Add(string.Empty, 10);
                    ar.Add(string.Empty, 11);
                    ar.Add(string.Empty, 12);
                    ar.Add(string.Empty, 13);
                    ar.Add(string.Empty, 14);
                    ar.Add(string.Empty, 15);
                    ar.Add(string.Empty, 16);
                    ar.Add(string.Empty, 17);
                    ar.Add(string.Empty, 18);
                    ar.Add(string.Empty, 19);
                    LookupTables.LookupTable099 = ar;
                }

                if (!LookupTables.LookupTable099.TryGetValue(localName, out index))
                {
                    reader.Skip();
                    continue;
                }

                switch (index)
                {
                    case 0:
                        if (!chart.HasPlotArea)
                        {
                            chart.HasPlotArea = true;
                        }
                        ShapeXmlReader.ReadScene3D(reader, ((XlsChartPlotArea)chart.PlotArea).ManualLayout,
                            chart.ParentWorkbook.DataHolder);
                        break;
                    case 1:
                        ParseChartDataTable(reader, chart);
                        break;
                    case 2:
                        {
                            hasFrame = true;
                            if (!chart.HasPlotArea)
                            {
                                chart.HasPlotArea = true;
                            }
                            IChartFrameFormat plotArea = chart.PlotArea;
                            chart.PlotArea.IsBorderCornersRound = roundBorder;
                            ChartFormatSnapshot plotBorder = new ChartFormatSnapshot(
                                plotArea.Border as XlsChartBorder, plotArea.Interior as XlsChartInterior,
                                plotArea.Fill as FillFormat4, plotArea.Shadow, plotArea.Format3D);
                            ShapeXmlReader.ReadRelatedContent(reader, plotBorder, dataHolder, relations);
                            break;
                        }
                    case 3:
                        ParseChartBody(reader, chart, relations, dicSeriesIndexes);
                        break;
                    case 4:
                        ParseChartGroup(reader, chart, relations, dicSeriesIndexes);
                        break;
                    case 5:
                        ParseChartBody2(reader, chart, relations, dicSeriesIndexes);
                        break;
                    case 6:
                        ParseChartElement(reader, chart, relations, dicSeriesIndexes);
                        break;
                    case 7:
                        ParseSeriesFormat(reader, chart, relations, dicSeriesIndexes, worksheetReader);
                        break;
                    case 8:
                        ParseChartElement(reader, chart, relations, dicSeriesIndexes, worksheetReader);
                        break;
                    case 9:
                    case 10:
                        ParseBubbleChart(reader, chart, relations, dicSeriesIndexes);
                        break;
                    case 11:
                    case 12:
                        ParseChartGroup2(reader, chart, relations, dicSeriesIndexes);
                        break;
                    case 13:
                        ParseRadarChart(reader, chart, relations, dicSeriesIndexes, worksheetReader);
                        break;
                    case 14:
                        ParseScatterChart(reader, chart, relations, dicSeriesIndexes, worksheetReader);
                        break;
                    case 15:
                        ParsePieChart(reader, chart, relations, dicSeriesIndexes);
                        break;
                    case 16:
                        ParsePie3DChart(reader, chart, relations, dicSeriesIndexes);
                        break;
                    case 17:
                        ParseDoughnutChart(reader, chart, relations, dicSeriesIndexes);
                        break;
                    case 18:
                        ParseOfPieChart(reader, chart, relations, dicSeriesIndexes);
                        break;
                    case 19:
                        ParseChartSeriesList(reader, chart, relations, dicSeriesIndexes, worksheetReader);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            if (!hasFrame && chart.PlotArea.Fill != null
                && chart.PlotArea.Fill.ForeColor == System.Drawing.Color.FromArgb(255, 255, 255, 255))
            {
                chart.PlotArea.Fill.ForeColor = PresetColors.Transparent;
            }

            XlsChartSeries series = chart.Series;
            // .xlsx load path: the series step over the read series-index -> axis-id map is held in no file and nothing pins it
#if MELLARIO_UNSETTLED_SERIES_AXIS_MAP
            series.ShrinkDataTable(dicSeriesIndexes);
#endif
        }

        private void ReadAxes(XmlReader reader, XlsChart chart, RelationsCollection relations,
            WorksheetXmlReader worksheetReader)
        {
            ReadAxes(reader, chart, relations, worksheetReader, new ChartTypeInfo());
        }

        private void ReadAxes(XmlReader reader, XlsChart chart, RelationsCollection relations,
            WorksheetXmlReader worksheetReader, ChartTypeInfo chartTypeInfo)
        {
            int index;
            ChartAxisReader axisReader = new ChartAxisReader(m_book);
            chart.DataHolder.GetContext();

            int numberSeries = 0, numberYSeries = 0;
            ExcelChartType chartType = chart.ChartType;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string localName = reader.LocalName;
                if (localName == null)
                {
                    reader.Skip();
                    continue;
                }

                if (LookupTables.LookupTable100 == null)
                {
                    Dictionary<string, int> axisTypes = new Dictionary<string, int>(6);
                    axisTypes.Add(string.Empty, 0);
                    axisTypes.Add(string.Empty, 1);
                    axisTypes.Add(string.Empty, 2);
                    axisTypes.Add(string.Empty, 3);
                    axisTypes.Add(string.Empty, 4);
                    axisTypes.Add(string.Empty, 5);
                    LookupTables.LookupTable100 = axisTypes;
                }

                if (!LookupTables.LookupTable100.TryGetValue(localName, out index))
                {
                    reader.Skip();
                    continue;
                }

                switch (index)
                {
                    case 0:
                        {
                            XlsChartValueAxis valueAxis;
                            if (numberYSeries <= 2)
                            {
                                bool isPrimary = numberSeries <= 1;
                                chart.CreateNecessaryAxes(isPrimary);
                                valueAxis = (XlsChartValueAxis)(isPrimary ? chart.PrimaryValueAxis : chart.SecondaryValueAxis);
                            }
                            else
                            {
                                valueAxis = (XlsChartValueAxis)chart.SecondaryCategoryAxis;
                            }
                            axisReader.ReadValueAxisBody(reader, valueAxis, relations, chartType, worksheetReader, chartTypeInfo);
                            numberSeries++;
                            numberYSeries++;
                            break;
                        }
                    case 1:
                        {
                            chart.CreateNecessaryAxes(true);
                            XlsChartSeriesAxis seriesAxis = (XlsChartSeriesAxis)chart.PrimarySerieAxis;
                            if (seriesAxis == null)
                            {
                                seriesAxis = chart.CreateSeriesAxis();
                            }
                            axisReader.ReadSeriesAxis(reader, seriesAxis, relations, chartType, worksheetReader);
                            break;
                        }
                    case 2:
                        {
                            bool isPrimary = numberSeries <= 1;
                            chart.CreateNecessaryAxes(isPrimary);
                            XlsChartCategoryAxis categoryAxis = (XlsChartCategoryAxis)(isPrimary
                                ? chart.PrimaryCategoryAxis : chart.SecondaryCategoryAxis);
                            axisReader.ReadCategoryAxisBody(reader, categoryAxis, relations, chartType, worksheetReader);
                            numberSeries++;
                            break;
                        }
                    case 3:
                        {
                            bool isPrimary = numberSeries <= 1;
                            chart.CreateNecessaryAxes(isPrimary);
                            XlsChartCategoryAxis categoryAxis = (XlsChartCategoryAxis)(isPrimary
                                ? chart.PrimaryCategoryAxis : chart.SecondaryCategoryAxis);
                            axisReader.ReadCategoryAxis(reader, categoryAxis, relations, chartType, worksheetReader);
                            numberSeries++;
                            break;
                        }
                    case 4:
                        chartType = ExcelChartType.Bubble;
                        reader.Skip();
                        break;
                    case 5:
                        chartType = ExcelChartType.ScatterMarkers;
                        reader.Skip();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
        }
        #endregion
    }
}
