/*
 * Reads the chart-group elements of a chart XML part (scatter, pie, 3-D pie and pie-of-pie) into
 * series on an XlsChart. Each parser checks its arguments and the current element, steps inside
 * it, and then walks the child elements until the closing end element, dispatching on the local
 * name and skipping any it does not know. A final Read moves past that end element so the caller
 * resumes at the next sibling. Series go into a local list, and later children such as axis ids
 * and data labels act on that list. Those children therefore affect only the series that appear
 * before them in the document.
 */
namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using MellaRio.Core.Spreadsheet.Charts;
    
    public partial class ChartParser
    {
        /// <summary>
        /// Builds scatter series from the current group element. A chart type or vary-colors flag
        /// read earlier in the group is applied to each series created after it.
        /// </summary>
        private void ParseScatterChart(XmlReader reader, XlsChart chartShape, RelationsCollection drawingRelations, Dictionary<int, int> cacheIdDict, WorksheetXmlReader context)
        {
            if (reader == null)
            {
                throw new System.ArgumentNullException("spPr");
            }

            if (chartShape == null)
            {
                throw new System.ArgumentNullException("spPr");
            }

            if ((reader.LocalName != "ser"))
            {
                throw new System.Xml.XmlException("spPr");
            }

            // Steps from the group's start tag onto its first child, so the loop below sees
            // children rather than the group element itself.
            reader.Read();
            // Used as the series type whenever no scatterStyle element comes before a ser element.
            ExcelChartType chartType = ExcelChartType.ScatterMarkers;
            bool varyColors = false;
            XlsChartSerie singleserie = null;
            System.Collections.Generic.List<XlsChartSerie> datapointSeries = new System.Collections.Generic.List<XlsChartSerie>();
            // Every branch must move the reader forward; a branch that did not would keep this
            // loop spinning on the same node.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Whitespace, comments and other non-element nodes are skipped so that only
                // element names reach the switch.
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                switch (reader.LocalName)
                {
                    case "scatterStyle":
                        string scatterStyle = ShapeXmlReader.ReadStringValue(reader);
                        // The parse is case-sensitive (ignoreCase is false), so the text must
                        // exactly match an XLSXScatterStyle member name; any other text makes
                        // Enum.Parse throw.
                        XLSXScatterStyle xlsxScatterStyle = ((XLSXScatterStyle)(Enum.Parse(typeof(XLSXScatterStyle), scatterStyle, false)));
                        // The conversion is a plain numeric cast, so the result depends on
                        // XLSXScatterStyle and ExcelChartType sharing underlying values.
                        chartType = ((ExcelChartType)(xlsxScatterStyle));
                        break;
                    case "varyColors":
                        // Applies only to ser elements that follow; series parsed before this
                        // element keep their current setting.
                        varyColors = ShapeXmlReader.ReadBooleanValue(reader);
                        break;
                    case "ser":
                        // singleserie always holds the most recently parsed series, and dropBars
                        // attaches to it. If dropBars comes before any ser, null is passed on.
                        singleserie = this.ParseSeries2(reader, chartShape, chartType, drawingRelations, context);
                        datapointSeries.Add(singleserie);
                        if (varyColors)
                        {
                            singleserie.Format.Options.IsVaryColor = true;
                        }

                        break;
                    case "dropBars":
                        this.ParseDropBars(reader, singleserie, drawingRelations);
                        break;
                    case "axId":
                        // Maps axes for every series collected so far, using cacheIdDict.
                        this.ReadAxisMapping(reader, datapointSeries, cacheIdDict);
                        break;
                    case "dLbls":
                        if (!reader.IsEmptyElement)
                        {
                            // The dLbls subtree is copied once into memory because XmlReader is
                            // forward-only, and each series needs its own pass over the same
                            // markup.
                            MemoryStream mstream = new MemoryStream();
                            StreamWriter sw = new StreamWriter(mstream);
                            XmlWriter xr = UtilityMethods.CreateWriter(sw);
                            // WriteNode consumes the whole dLbls element from the main reader,
                            // leaving it on the next sibling, so no separate Skip is needed here.
                            xr.WriteNode(reader, false);
                            xr.Flush();
                            mstream.Position = 0;
                            for (int i = 0; (i < datapointSeries.Count); i++)
                            {
                                // Rewinds the shared buffer before each pass. With three series,
                                // for example, the same dLbls markup is parsed three times, once
                                // into each series' default data labels.
                                mstream.Position = 0;
                                XmlReader stxt = UtilityMethods.CreateReader(mstream);
                                // Moves the fresh reader onto the first node of the copied markup
                                // before ReadDataLabels begins.
                                stxt.Read();
                                IChartDataLabels templabels = datapointSeries[i].DataPoints.DefaultDataPoint.DataLabels;
                                WorkbookDataHolder sfHolder = chartShape.InnerWorkbook.DataHolder;
                                this.ReadDataLabels(stxt, templabels, context, sfHolder);
                            }
                        }
                        else
                        {
                            // An empty dLbls carries no child settings. For each collected series,
                            // every label flag that has not been explicitly set is switched on,
                            // while flags that were already set keep their values.
                            reader.Skip();
                            for (int i = 0; (i < datapointSeries.Count); i++)
                            {
                                IChartDataLabels labels = datapointSeries[i].DataPoints.DefaultDataPoint.DataLabels;
                                XlsChartDataLabels temp_label = labels as XlsChartDataLabels;
                                if (!temp_label.IsLegendKeySet)
                                {
                                    labels.HasLegendKey = true;
                                }

                                if (!temp_label.IsBubbleSizeSet)
                                {
                                    labels.HasBubbleSize = true;
                                }

                                if (!temp_label.IsCategoryNameSet)
                                {
                                    labels.HasCategoryName = true;
                                }

                                if (!temp_label.IsPercentageSet)
                                {
                                    labels.HasPercentage = true;
                                }

                                if (!temp_label.IsSeriesNameSet)
                                {
                                    labels.HasSeriesName = true;
                                }

                                if (!temp_label.IsValueSet)
                                {
                                    labels.HasValue = true;
                                }
                            }
                        }

                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            
            // Consumes the group's end element.
            reader.Read();
        }
        
        /// <summary>
        /// Parses a pie group. ParseChartGroupSeries reads the series first, fills datapointSeries
        /// and returns a series whose format receives the remaining settings.
        /// </summary>
        private void ParsePieChart(XmlReader reader, XlsChart chartShape, RelationsCollection drawingRelations, Dictionary<int, int> cacheIdDict)
        {
            if (reader == null)
            {
                throw new System.ArgumentNullException("spPr");
            }

            if (chartShape == null)
            {
                throw new System.ArgumentNullException("spPr");
            }

            if ((reader.LocalName != "barDir"))
            {
                throw new System.Xml.XmlException("spPr");
            }

            reader.Read();
            System.Collections.Generic.List<XlsChartSerie> datapointSeries = new System.Collections.Generic.List<XlsChartSerie>();
            // Series parsing runs before the loop, so the loop handles only the elements left
            // after the series.
            XlsChartSerie chartSerie = this.ParseChartGroupSeries(reader, chartShape, ExcelChartType.Pie, drawingRelations, datapointSeries);
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                string name = reader.LocalName;
                if ((name == "firstSliceAng"))
                {
                    // firstSliceAng can only be stored on a returned series; when there is none,
                    // the element is skipped so the reader still advances.
                    if (chartSerie != null)
                    {
                        IChartFormat format = chartSerie.Format.Options;
                        format.FirstSliceAngle = ShapeXmlReader.ReadIntValue(reader);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else if ((name == "varyColors"))
                {
                    this.ReadAxisMapping(reader, datapointSeries, cacheIdDict);
                }
                else
                {
                    reader.Skip();
                }
            }
            
            // Reads past the group's end element.
            reader.Read();
        }
        
        /// <summary>
        /// Parses a 3-D pie group the same way as the flat pie, except that it has no first-slice
        /// angle.
        /// </summary>
        private void ParsePie3DChart(XmlReader reader, XlsChart chartShape, RelationsCollection drawingRelations, Dictionary<int, int> cacheIdDict)
        {
            if (reader == null)
            {
                throw new System.ArgumentNullException("spPr");
            }

            if (chartShape == null)
            {
                throw new System.ArgumentNullException("spPr");
            }

            if ((reader.LocalName != "barDir"))
            {
                throw new System.Xml.XmlException("spPr");
            }

            WorksheetXmlReader.AdvanceToContent(reader);
            System.Collections.Generic.List<XlsChartSerie> datapointSeries = new System.Collections.Generic.List<XlsChartSerie>();
            // The returned series is discarded here; only the filled datapointSeries list is used
            // afterwards.
            this.ParseChartGroupSeries(reader, chartShape, ExcelChartType.Pie3D, drawingRelations, datapointSeries);
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if ((reader.LocalName == "varyColors"))
                {
                    this.ReadAxisMapping(reader, datapointSeries, cacheIdDict);
                }
                else
                {
                    reader.Skip();
                }
            }
            
            // Reads past the group's end element.
            reader.Read();
        }
        
        /// <summary>
        /// Parses a pie-of-pie or bar-of-pie group, including split and second-pie settings that
        /// are stored on the chart format of the latest series.
        /// </summary>
        private void ParseOfPieChart(XmlReader reader, XlsChart chartShape, RelationsCollection drawingRelations, Dictionary<int, int> cacheIdDict)
        {
            if (reader == null)
            {
                throw new System.ArgumentNullException("spPr");
            }

            if (chartShape == null)
            {
                throw new System.ArgumentNullException("spPr");
            }

            if ((reader.LocalName != "barDir"))
            {
                throw new System.Xml.XmlException("spPr");
            }

            reader.Read();
            // Stays PieOfPie unless an ofPieType element selects otherwise before the series are
            // parsed.
            ExcelChartType chartType = ExcelChartType.PieOfPie;
            XlsChartSerie serie = null;
            System.Collections.Generic.List<XlsChartSerie> datapointSeries = new System.Collections.Generic.List<XlsChartSerie>();
            int? gap = null;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                IChartFormat format;
                switch (reader.LocalName)
                {
                    case "ofPieType":
                        string value = ShapeXmlReader.ReadStringValue(reader);
                        // Only the exact text "pie" gives PieOfPie; any other value, such as
                        // "bar", gives PieBar.
                        if (value == "pie")
                        {
                            chartType = ExcelChartType.PieOfPie;
                        }
                        else
                        {
                            chartType = ExcelChartType.PieBar;
                        }

                        break;
                    case "ser":
                    case "dLbls":
                    case "serLines":
                        // All three element names go to ParseChartGroupSeries, and serie is
                        // replaced by whatever it returns last.
                        serie = this.ParseChartGroupSeries(reader, chartShape, chartType, drawingRelations, datapointSeries);
                        break;
                    case "gapWidth":
                        // The gap width is held until after the loop, so it reaches the final
                        // series whether gapWidth appears before or after the ser elements.
                        gap = new int?(ShapeXmlReader.ReadIntValue(reader));
                        break;
                    case "splitType":
                        string splitValue = ShapeXmlReader.ReadStringValue(reader);
                        // Unlike scatterStyle, this parse ignores case, and it is then cast by
                        // numeric value to SplitType.
                        SplitType2007 xlsxSplitType = ((SplitType2007)(Enum.Parse(typeof(SplitType2007), splitValue, true)));
                        // The split settings go to the series produced by an earlier ser, dLbls or
                        // serLines element.
                        format = serie.Format.Options;
                        format.SplitType = ((SplitType)(xlsxSplitType));
                        break;
                    case "splitPos":
                        format = serie.Format.Options;
                        format.SplitValue = ShapeXmlReader.ReadIntValue(reader);
                        break;
                    case "secondPieSize":
                        format = serie.Format.Options;
                        format.PieSecondSize = ShapeXmlReader.ReadIntValue(reader);
                        break;
                    case "varyColors":
                        this.ReadAxisMapping(reader, datapointSeries, cacheIdDict);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            
            if ((gap != null))
            {
                serie.Format.Options.GapWidth = gap.Value;
            }

            // For a pivot chart that produced no series, the selected type is recorded on the
            // chart itself.
            if (chartShape.HasPivotTable && datapointSeries.Count == 0)
            {
                chartShape.PivotChartType = chartType;
            }

            // Consumes the group's end element, leaving the reader on the next sibling.
            reader.Read();
        }
    }
}
