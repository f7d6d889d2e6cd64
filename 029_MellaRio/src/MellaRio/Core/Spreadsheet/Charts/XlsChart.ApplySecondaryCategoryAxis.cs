/*
 * Builds and resets the chart's structure when its type or data changes: series, format groups,
 * axes tick labels, legend, walls, floor, plot area, 3D options and the title. ApplyChartType is
 * the main path; it clears the current default formats, then either routes stock types to
 * AddChartFormats or adds one new primary format and calls CreateChartElements. GetChartDataRange
 * works the other way, deriving one sheet rectangle from the first series, its name and the
 * category labels. The cached dataRange field links CreateChartFrames, which rebinds from it, and
 * OnRangeChanged, which clears it.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Drawing;

using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

#endregion

namespace MellaRio.Core.Spreadsheet.Charts
{
    #region XlsChart

    public partial class XlsChart : XlsWorksheetBase, IChart, IChartHost, IChartCloneable, ICloneParent
    {
        #region Methods

        #region Private Methods

        /// <summary>
        /// Makes the secondary category axis cross at its maximum and sets the zero option on
        /// chartOptions.
        /// </summary>
        private void ApplySecondaryCategoryAxis()
        {
            SecondaryCategoryAxis.IsMaxCross = true;
            XlsChartCategoryAxis axis = (XlsChartCategoryAxis)SecondaryCategoryAxis;
            chartOptions.SetIsOptionZero(true);
        }

        /// <summary>
        /// Resets chart data point.
        /// </summary>
        private void ApplyDefaultDataPointFormat(XlsChartSerie serie)
        {
            // A null series is rejected before any of its data point collections are touched.
            if (serie == null)
            {
                throw new ArgumentNullException("serie");
            }

            // Only the series' default data point is changed, so points with their own formats
            // keep them.
            XlsChartDataPoint defaultDataPoint = (XlsChartDataPoint)serie.DataPoints.DefaultDataPoint;
            XlsChartSerieDataFormat dataFormat = defaultDataPoint.DataFormat;

            // The series line is hidden (pattern None) and its weight is set to Hairline.
            IChartBorder border = dataFormat.LineProperties;
            border.Pattern = ChartLinePatternType.None;
            border.Weight = ChartLineWeightType.Hairline;

            dataFormat.PieFormat.SetFormatIndex(0);

            // Markers are set to the DowJones type with size 60.
            ChartMarkerFormat2 formatProperties = dataFormat.MarkerFormat;
            formatProperties.SetMarkerType(ChartMarkerType.DowJones);
            formatProperties.SetMarkerSize(60);
        }

        private void CreateChartFrames()
        {
            // Nothing is bound when no data range is cached, for example after OnRangeChanged has
            // cleared it.
            if (dataRange != null)
            {
                BindChartDataRange(ChartType);
            }
        }

        /// <summary>
        /// Replaces chartSeries with a new collection under the same parent, copying each old
        /// series' Values; a series with a Bubbles range gets an extra series holding that range
        /// right after it. Example: two old series, both with bubbles, give four new series in the
        /// order values, bubbles, values, bubbles.
        /// </summary>
        private void RebuildSeries()
        {
            // The old collection is kept in a local because chartSeries is replaced on the next
            // line, before the loop reads from it.
            XlsChartSeries oldSeries = chartSeries;
            chartSeries = new MellaRio.Charts.ChartSeries((ExcelObjectFactory)ReservedHandle, chartSeries.Parent);
            int count = oldSeries.Count;
            for (int i = 0; i < count; i++)
            {
                XlsChartSerie newSerie = chartSeries.Add();
                XlsChartSerie oldSerie = oldSeries[i];
                newSerie.Values = oldSerie.Values;
                IXLSRange bubbles = oldSerie.Bubbles;
                if (bubbles != null)
                {
                    XlsChartSerie bubbleSerie = new MellaRio.Charts.ChartSerie((ExcelObjectFactory)ReservedHandle, chartSeries);
                    bubbleSerie.Values = bubbles;
                    chartSeries.Add(bubbleSerie);
                }
            }
        }

        /// <summary>
        /// CombinationChart is rejected here with an ArgumentException before any state is changed.
        /// </summary>
        private void ApplyChartType(ExcelChartType chartType, bool isDefault)
        {
            int para1 = 4;
            if (chartType == ExcelChartType.CombinationChart)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", para1));
            }

            // The data table is turned off and the current default formats are cleared before the
            // new type is applied, so formats from the previous type are not kept.
            HasDataTable = false;
            chartSeries.bli();
            if (ChartStartType == RecordTableEnumerator.b("", para1))
            {
                RebuildSeries();
            }

            primaryAxes.GetDefaultFormats().Clear();
            chartSeries.blh();

            // Types listed in CustomFormatChartTypes are built by AddChartFormats and return
            // early, so CreateChartElements is not run for them.
            if (Array.IndexOf<ExcelChartType>(CustomFormatChartTypes, chartType) != -1)
            {
                AddChartFormats(chartType);
                return;
            }

            // Every other type gets one new primary format, added with false as the second
            // argument, and configured by ccv with the type and the isDefault flag.
            XlsChartFormat format = new MellaRio.Charts.ChartFormat((ExcelObjectFactory)ReservedHandle, PrimaryFormats);
            PrimaryFormats.Add(format, false);
            format.ccv(chartType, isDefault);
            CreateChartElements(chartType);
        }

        /// <summary>
        /// Puts category and series axis labels at the low position and hides value axis labels;
        /// used for surface contour charts.
        /// </summary>
        private void SetLowTickLabels()
        {
            ((XlsChartAxis)PrimaryCategoryAxis).UpdateTickRecord(TickLabelPositionType.TickLabelPositionLow);
            ((XlsChartAxis)PrimaryValueAxis).UpdateTickRecord(TickLabelPositionType.TickLabelPositionNone);
            ((XlsChartAxis)PrimarySerieAxis).UpdateTickRecord(TickLabelPositionType.TickLabelPositionLow);
        }

        /// <summary>
        /// Puts category and value axis labels next to their axes; used for radar charts.
        /// </summary>
        private void SetNextToAxisTickLabels()
        {
            ((XlsChartAxis)PrimaryCategoryAxis).UpdateTickRecord(TickLabelPositionType.TickLabelPositionNextToAxis);
            ((XlsChartAxis)PrimaryValueAxis).UpdateTickRecord(TickLabelPositionType.TickLabelPositionNextToAxis);
        }

        /// <summary>
        /// Rebuilds legend, gridlines, walls, floor and plot area as new objects, dropping any
        /// earlier ones, then sets tick label positions by chart type.
        /// </summary>
        private void CreateChartElements(ExcelChartType chartType)
        {
            // While the workbook is loading, nothing is created, so elements read from the file
            // are left as they are.
            if (m_book.Loading)
            {
                return;
            }

            hasLegend = true;
            legend = new MellaRio.Charts.ChartLegend((ExcelObjectFactory)ReservedHandle, this);
            primaryAxes.ClearGridLines();
            SetToDefaultGridlines(chartType);
            walls = new MellaRio.Charts.ChartWallOrFloor((ExcelObjectFactory)ReservedHandle, this, true);
            floor = new MellaRio.Charts.ChartWallOrFloor((ExcelObjectFactory)ReservedHandle, this, false);
            plotArea = new MellaRio.Charts.ChartPlotArea((ExcelObjectFactory)ReservedHandle, this, chartType);

            // This check uses the current ChartType property, not the chartType argument.
            if (Array.IndexOf<ExcelChartType>(Chart3DTypes, ChartType) != -1)
            {
                XlsChartAxis axis = (XlsChartAxis)PrimaryCategoryAxis;
                axis.UpdateTickRecord(TickLabelPositionType.TickLabelPositionLow);
            }

            // Types in DEF_SUPPORT_SERIES_AXIS get a series axis, created only if none exists; all
            // other types have the series axis removed.
            if (Array.IndexOf<ExcelChartType>(DEF_SUPPORT_SERIES_AXIS, chartType) != -1)
            {
                XlsChartAxis serieAxis = primaryAxes.GetSeriesAxis();
                if (serieAxis == null)
                {
                    XlsChartSeriesAxis newSerieAxis = new MellaRio.Charts.ChartSeriesAxis((ExcelObjectFactory)ReservedHandle, primaryAxes, AxisType.Serie);
                    primaryAxes.SetSeriesAxis(newSerieAxis);
                    serieAxis = newSerieAxis;
                }
                serieAxis.UpdateTickRecord(TickLabelPositionType.TickLabelPositionLow);
            }
            else
            {
                primaryAxes.SetSeriesAxis(null);
            }

            // Contour types return here, so the final value axis step is skipped; the NoColor
            // variant also clears the wall and floor patterns.
            if (chartType == ExcelChartType.SurfaceContour || chartType == ExcelChartType.SurfaceContourNoColor)
            {
                SetLowTickLabels();
                if (chartType == ExcelChartType.SurfaceContourNoColor)
                {
                    walls.Interior.Pattern = ExcelPatternType.None;
                    floor.Interior.Pattern = ExcelPatternType.None;
                }
                return;
            }

            // Radar types also return early with next-to-axis labels.
            if (chartType == ExcelChartType.Radar || chartType == ExcelChartType.RadarFilled || chartType == ExcelChartType.RadarMarkers)
            {
                SetNextToAxisTickLabels();
                return;
            }

            // All remaining types get low-position value axis labels.
            XlsChartAxis valueAxis = (XlsChartAxis)PrimaryValueAxis;
            valueAxis.UpdateTickRecord(TickLabelPositionType.TickLabelPositionLow);
        }

        /// <summary>
        /// Checks the series count each stock layout needs before adding formats: 3 for
        /// high-low-close, 4 for open-high-low-close and for volume-high-low-close, 5 for
        /// volume-open-high-low-close; a wrong count or any other type throws ArgumentException.
        /// </summary>
        private void AddChartFormats(ExcelChartType firstType)
        {
            int para1 = 17;
            int num = chartSeries.Count;
            XlsChartFormat format;
            switch (firstType)
            {
                case ExcelChartType.StockHighLowClose:
                    if (num != 3)
                        throw new ArgumentException(RecordTableEnumerator.b("미䈪ժ諸燺蹼犾", para1));
                    format = new MellaRio.Charts.ChartFormat((ExcelObjectFactory)ReservedHandle, PrimaryFormats);
                    PrimaryFormats.Add(format);
                    format.cda();
                    break;
                case ExcelChartType.StockOpenHighLowClose:
                    if (num != 4)
                        throw new ArgumentException(RecordTableEnumerator.b("미䈪ժ諸燺蹼犾", para1));
                    format = new MellaRio.Charts.ChartFormat((ExcelObjectFactory)ReservedHandle, PrimaryFormats);
                    PrimaryFormats.Add(format);
                    format.cdb();
                    break;
                // Volume variants add a second format to SecondaryFormats with DrawingZOrder 1,
                // drawn on the secondary axes.
                case ExcelChartType.StockVolumeHighLowClose:
                    if (num != 4)
                        throw new ArgumentException(RecordTableEnumerator.b("미䈪ժ諸燺蹼犾", para1));
                    format = new MellaRio.Charts.ChartFormat((ExcelObjectFactory)ReservedHandle, PrimaryFormats);
                    PrimaryFormats.Add(format);
                    format.cdc();
                    format = new MellaRio.Charts.ChartFormat((ExcelObjectFactory)ReservedHandle, SecondaryFormats);
                    format.DrawingZOrder = 1;
                    SecondaryFormats.Add(format);
                    format.cdd();
                    break;
                case ExcelChartType.StockVolumeOpenHighLowClose:
                    if (num != 5)
                        throw new ArgumentException(RecordTableEnumerator.b("미䈪ժ諸燺蹼犾", para1));
                    // This variant also marks the chart as manually formatted, initializes the
                    // secondary axes and makes the secondary category axis cross at its maximum.
                    IsManuallyFormatted = true;
                    secondaryAxes.InitializeAxes(true);
                    format = new MellaRio.Charts.ChartFormat((ExcelObjectFactory)ReservedHandle, PrimaryFormats);
                    PrimaryFormats.Add(format);
                    format.cdc();
                    format = new MellaRio.Charts.ChartFormat((ExcelObjectFactory)ReservedHandle, SecondaryFormats);
                    format.DrawingZOrder = 1;
                    SecondaryFormats.Add(format);
                    format.cde();
                    SecondaryCategoryAxis.IsMaxCross = true;
                    break;
                default:
                    throw new ArgumentException(RecordTableEnumerator.b("미䈪ժ諸燺蹼犾", para1));
            }
        }

        /// <summary>
        /// Creates a new Chart3D record each call and sets RightAngleAxes from IsPerspective and
        /// AutoScale from IsClustered.
        /// </summary>
        private Chart3DRecord Create3DOptions()
        {
            Chart3DRecord chart3D = (Chart3DRecord)RecordFactory.CreateRecord(TBIFFRecord.Chart3D);
            chart3D.RightAngleAxes = IsPerspective;
            chart3D.AutoScale = IsClustered;
            ExcelChartType chartType = ChartType;
            // 3D pies get no rotation, no cluster layout and no floor.
            if (chartType == ExcelChartType.Pie3D || chartType == ExcelChartType.Pie3DExploded)
            {
                chart3D.Rotation = 0;
                chart3D.ClusterLayout = false;
                chart3D.HasFloor = false;
            }
            else if (chartType == ExcelChartType.SurfaceContour || chartType == ExcelChartType.SurfaceContourNoColor)
            {
                // Contour types are viewed from directly above: elevation 90, with rotation and
                // perspective at 0.
                chart3D.Rotation = 0;
                chart3D.Elevation = 90;
                chart3D.Perspective = 0;
            }
            return chart3D;
        }

        private void OnRangeChanged(object sender, XlsEventArgs Arguments)
        {
            // Dropping the cached range stops CreateChartFrames from binding to a range that has
            // changed.
            dataRange = null;
        }

        private void CreateChartFrame()
        {
            // The chart area has no foreground color; the floor format is created with the flags
            // true, false, true.
            frameFormat = new MellaRio.Charts.ChartArea((ExcelObjectFactory)ReservedHandle, this);
            frameFormat.Interior.ForegroundKnownColor = ExcelColors.None;
            floorFormat = new XlsChartFrameFormat(ReservedHandle, this, true, false, true);
        }

        /// <summary>
        /// Returns the first series' record string if all series share it, otherwise null; an empty
        /// collection also gives null. Example: "A", "A", "B" gives null at the third series; "A",
        /// "A" gives "A".
        /// </summary>
        private string GetCommonSeriesName()
        {
            if (chartSeries.Count == 0)
            {
                return null;
            }

            string serieName = (chartSeries[0] as XlsChartSerie).GetRecordStringType();
            int numberSeries = chartSeries.Count;
            for (int i = 1; i < numberSeries; i++)
            {
                XlsChartSerie serie = chartSeries[i] as XlsChartSerie;
                if (serie.GetRecordStringType() != serieName)
                {
                    serieName = null;
                    break;
                }
            }
            return serieName;
        }

        /// <summary>
        /// Builds one rectangle on the first series' sheet from its value and bubble ranges, then
        /// widens it to cover the series name and category labels. It returns null if there are no
        /// series, the first series has no values, the labels are on another sheet, or any step
        /// cannot combine the ranges.
        /// </summary>
        private IXLSRange GetChartDataRange()
        {
            if (chartSeries.Count == 0)
            {
                return null;
            }

            XlsChartSerie serie = Series[0];
            IXLSRange valRange = serie.Values;
            IXLSRange titleRange = serie.GetSerieNameRange();
            IXLSRange bubbleRange = serie.Bubbles;
            if (valRange == null)
            {
                return null;
            }

            IWorksheet sheet = valRange.Worksheet;
            string firstChartSheet = sheet.Name;

            IXLSRange seriesRange = ComputeSeriesRange(valRange, bubbleRange, sheet, firstChartSheet);
            IXLSRange catRange = PrimaryCategoryAxis.CategoryLabels;
            if (catRange != null && firstChartSheet != catRange.Worksheet.Name)
            {
                return null;
            }
            if (seriesRange == null)
            {
                return null;
            }

            IXLSRange nameRange;
            if (!TryGetSeriesRange(titleRange, bubbleRange, sheet, firstChartSheet, out nameRange))
            {
                return null;
            }

            // The bounds start from the combined series range; each expansion may fail, and
            // failure returns null instead of a partial range.
            Rectangle rect = CellKeyHelper.GetRangeBounds(seriesRange);
            if (nameRange != null && !TryExpandBounds(nameRange, ref rect, !includeHiddenRows))
            {
                return null;
            }
            if (catRange != null && !TryExpandBounds(catRange, ref rect, includeHiddenRows))
            {
                return null;
            }

            return sheet[rect.Top, rect.Left, rect.Bottom, rect.Right];
        }

        /// <summary>
        /// A null range counts as a single line; otherwise true when the row span is no larger than
        /// the column span. Example: A1:D2 has row span 1 and column span 3, so true; A1:A5 has row
        /// span 4 and column span 0, so false.
        /// </summary>
        private bool IsSingleLineRange(IXLSRange range)
        {
            if (range == null)
            {
                return true;
            }

            return range.LastRow - range.Row <= range.LastColumn - range.Column;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Remove chart format.
        /// </summary>
        /// <param name="formatToRemove">Format to remove.</param>
        public void RemoveFormat(IChartFormat formatToRemove)
        {
            // A null format throws ArgumentNullException; a format that is not an XlsChartFormat
            // fails at the cast below.
            int para1 = 4;
            if (formatToRemove == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("仸伺丮䂺䄼景䎾䈤繦估丨", para1));
            }

            primaryAxes.GetDefaultFormats().Remove((XlsChartFormat)formatToRemove);
        }

        /// <summary>
        /// Sets the chart title from the first series' name only when a title area exists, no title
        /// is set, the text record's Flag4 is set, and the first series has a name that is not the
        /// default.
        /// </summary>
        public void UpdateChartTitle()
        {
            int para1 = 12;
            if (m_title == null)
            {
                return;
            }

            XlsChartTextArea titleArea = ChartTitleArea as XlsChartTextArea;
            if (ChartTitle != null || !titleArea.TextRecord.Flag4)
            {
                return;
            }

            int numberSeries = Series.Count;
            if (numberSeries <= 0)
            {
                return;
            }

            XlsChartSerie serie = Series[0];
            if (serie.IsDefaultName)
            {
                return;
            }

            // With one series the common name is not computed and the title is always set; with
            // several, the title is set only when the shared name matches one of the two compared
            // values.
            string serieStringName = numberSeries != 1 ? GetCommonSeriesName() : null;
            if (numberSeries == 1
                || serieStringName == RecordTableEnumerator.b("躳践賷费誻豽", para1)
                || serieStringName == "")
            {
                ChartTitle = serie.ParseSerieNotDefaultText;
            }
        }
        #endregion

        #endregion
    }
    #endregion
}
