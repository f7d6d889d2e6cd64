using System;
using System.ComponentModel;
using System.Data;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Charts;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChart : XlsWorksheetBase, IChart
    {
        #region Public Properties

        /// <summary>
        /// Serializes the legend to list.
        /// </summary>
        /// <param name="arrRecords">The list of records to serialize to.</param>
        internal void SerializeLegend(RecordArrayList arrRecords)
        {
            if (legend != null)
            {
                legend.SerializeDataToList(arrRecords);
            }
        }

        /// <summary>
        /// Serializes floors to list.
        /// </summary>
        /// <param name="records">The list of records to serialize to.</param>
        internal void SerializeFloor(RecordArrayList records)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            if (floor != null)
                floor.SerializeDataToList(records);
        }

        /// <summary>
        /// Serializes walls to list.
        /// </summary>
        /// <param name="records">The list of records to serialize to.</param>
        internal void SerializeWalls(RecordArrayList records)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            if (walls != null)
                walls.SerializeDataToList(records);
        }

        /// <summary>
        /// Serializes the plot area to list.
        /// </summary>
        /// <param name="records">The list of records to serialize to.</param>
        internal void SerializePlotArea(RecordArrayList records)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            if (plotArea != null)
                plotArea.WriteRecords(records);
        }
        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets or sets Rotation.
        /// </summary>
        public int Rotation
        {
            get { return XlsChartFormat.Rotation; }
            set
            {
                XlsChartFormat.Rotation = value;
            }
        }

        /// <summary>
        /// Gets or sets Elevation.
        /// </summary>
        public int Elevation
        {
            get { return XlsChartFormat.Elevation; }
            set { XlsChartFormat.Elevation = value; }
        }

        /// <summary>
        /// Gets or sets Perspective.
        /// </summary>
        public int Perspective
        {
            get { return XlsChartFormat.Perspective; }
            set { XlsChartFormat.Perspective = value; }
        }

        /// <summary>
        /// Gets / sets the Chat Type For Pivot.
        /// </summary>
        public ExcelChartType PivotChartType
        {
            get
            {
                return pivotChartType;
            }
            set
            {
                if (Series.Count != 0)
                    ChartType = value;

                pivotChartType = value;
                bool hasPivotTable = HasPivotTable;

                if (!hasPivotTable)
                    chartSheetName = string.Empty;

                CreateNecessaryAxes(true);

                if (!hasPivotTable)
                    chartSheetName = null;
            }
        }

        /// <summary>
        /// Gets / sets the Pivot Table link to chart sheet.
        /// </summary>
        public PivotTable PivotTable
        {
            get
            {
                return this.pivotTable;
            }
            set
            {
                if (Array.IndexOf<ExcelChartType>(SeriesAxisChartTypes, PivotChartType) != -1)
                    throw new NotSupportedException(ResourceManager.GetString("UseIncorrectChartType"));

                chartSheetName = null;
                this.pivotTable = value;
            }
        }
        /// <summary>
        /// Gets / sets the preserved pivot source.
        /// </summary>
        internal string PreservedPivotSource
        {
            get
            {
                return this.chartSheetName;
            }
            set
            {
                this.chartSheetName = value;
            }
        }

        /// <summary>
        /// Gets the has Pivot Table.
        /// </summary>
        public bool HasPivotTable
        {
            get
            {
                return this.PivotTable != null || PreservedPivotSource != null;
            }
        }


        /// <summary>
        /// Gets or Set the Display Entire Field Buttons in pivot chart.
        /// </summary>
        public bool DisplayEntireFieldButtons
        {
            get
            {
                return displayEntireFieldButtons;
            }
            set
            {
                displayEntireFieldButtons = value;
            }
        }

        /// <summary>
        /// Gets or Set the Display Value Field Buttons in pivot chart.
        /// </summary>
        public bool DisplayValueFieldButtons
        {
            get
            {
                return this.displayValueFieldButtons;
            }
            set
            {
                this.displayValueFieldButtons = value;
            }
        }

        /// <summary>
        /// Gets or Set the Display Axis Field Buttons in pivot chart.
        /// </summary>
        public bool DisplayAxisFieldButtons
        {
            get
            {
                return this.displayAxisFieldButtons;
            }
            set
            {
                this.displayAxisFieldButtons = value;
            }
        }

        /// <summary>
        /// Gets or Set the Display Legend Field Buttons in pivot chart.
        /// </summary>
        public bool DisplayLegendFieldButtons
        {
            get
            {
                return this.displayLegendFieldButtons;
            }
            set
            {
                this.displayLegendFieldButtons = value;
            }
        }

        /// <summary>
        /// Gets or Set the Display Report Filter Field Buttons in pivot chart.
        /// </summary>
        public bool ShowReportFilterFieldButtons
        {
            get
            {
                return showLegendKeys;
            }
            set
            {
                showLegendKeys = value;
            }
        }



        /// <summary>
        /// Gets or sets how much the chart height will be taken for every 100 units of depth.
        /// HeightPercent should be between 5 and 500.
        /// </summary>
        public int HeightPercent
        {
            get { return this.XlsChartFormat.HeightPercent; }
            set { XlsChartFormat.HeightPercent = value; }
        }

        /// <summary>
        /// Gets or sets how much the should be the depth related to the length of the series (front end) axis. 
        /// In the PivotCharts, a change to DepthPercent will automatically change HeightPercent.
        /// DepthPercent should be between 1 and 2000.
        /// </summary>
        public int DepthPercent
        {
            get { return this.XlsChartFormat.DepthPercent; }
            set
            {
                XlsChartFormat.DepthPercent = value;
            }
        }

        /// <summary>
        /// Gets or sets how much the space between the series axis and value points will be taken relative to the depth of each series.
        /// GapDepth should be between 0 and 500.
        /// </summary>
        public int GapDepth
        {
            get { return XlsChartFormat.GapDepth; }
            set { XlsChartFormat.GapDepth = value; }
        }

        /// <summary>
        /// Gets or sets bool that expresses whether the chart has all 3D axes at right angles.
        /// </summary>
        public bool RightAngleAxes
        {
            get { return XlsChartFormat.RightAngleAxes; }
            set { XlsChartFormat.RightAngleAxes = value; }
        }

        /// <summary>
        /// Gets or sets a bool, that expresses whether all of the axes are automatically sized.
        /// </summary>
        public bool AutoScaling
        {
            get { return XlsChartFormat.AutoScaling; }
            set { XlsChartFormat.AutoScaling = value; }
        }

        /// <summary>
        /// Gets or sets a bool that expresses whether the 3D gridlines should be displayed as 2D walls and gridlines.
        /// </summary>
        public bool WallsAndGridlines2D
        {
            get { return this.XlsChartFormat.WallsAndGridlines2D; }
            set { XlsChartFormat.WallsAndGridlines2D = value; }
        }

        /// <summary>
        /// <para>Gets/ sets chart type.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public ExcelChartType ChartType
        {
            get
            {
                DetectChartType();
                return this.detectedChartType;
            }
            set
            {
                ApplyChartType2(value, false);
            }
        }

        /// <summary>
        /// <para>Gets/ sets range containing chart's data.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public IXLSRange DataRange
        {
            get
            {
                if (dataRange == null)
                    dataRange = GetChartDataRange();
                return dataRange;
            }
            set
            {
                if (dataRange != value)
                {
                    ExcelChartType oldType = ChartType;
                    dataRange = value;
                    BindChartDataRange(oldType);
                    XlsChartSerie oneSeries = chartSeries[0];
                    if(oneSeries.NumRefFormula != null || oneSeries.StrRefFormula != null)
                    {
                        oneSeries.NumRefFormula = null;
                        oneSeries.StrRefFormula = null;
                    }
                }
            }
        }

        /// <summary>
        /// <para>Gets/ sets whether the series data are stored by rows or by columns.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public bool SeriesDataFromRange
        {
            get
            {
                return this.includeHiddenRows;
            }
            set
            {
                int count = this.chartSeries.Count;
                if (DataRange == null && count != 0)
                    throw new ApplicationException();
                if (includeHiddenRows == value)
                    return;
                this.includeHiddenRows = value;
                if (count == 0)
                    return;
                CreateChartFrames();
            }
        }

        /// <summary>
        /// <para>Gets/ sets chart title.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public string ChartTitle
        {
            get
            {
                return ChartTitleArea.Text;
            }
            set
            {
                ChartTitleArea.Text = value;
            }
        }

        /// <summary>
        /// <para>Gets chart title font.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        protected internal IChartTextArea ChartTitleArea
        {
            get
            {
                if (m_title == null)
                    InitializeTitle();
                return m_title;
            }
        }

        /// <summary>
        /// <para>Gets chart title font.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public IFont ChartTitleFont
        {
            get { return ChartTitleArea; }
        }

        /// <summary>
        /// <para>Gets/ sets category axix's title.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public string CategoryAxisTitle
        {
            get { return PrimaryCategoryAxis.Title; }
            set { PrimaryCategoryAxis.Title = value; }
        }

        /// <summary>
        /// <para>Gets/ sets value axix's title.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public string ValueAxisTitle
        {
            get { return PrimaryValueAxis.Title; }
            set { PrimaryValueAxis.Title = value; }
        }

        /// <summary>
        /// <para>Gets/ sets secondary axix of category axis's title.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public string SecondaryCategoryAxisTitle
        {
            get { return SecondaryCategoryAxis.Title; }
            set { SecondaryCategoryAxis.Title = value; }
        }

        /// <summary>
        /// <para>Gets/ sets secondary axix of value axis's title.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public string SecondaryValueAxisTitle
        {
            get { return SecondaryValueAxis.Title; }
            set { SecondaryValueAxis.Title = value; }
        }

        /// <summary>
        /// <para>Gets/ sets series axix's title.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public string SeriesAxisTitle
        {
            get { return PrimarySerieAxis.Title; }
            set { PrimarySerieAxis.Title = value; }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// <para>Gets primary category axis.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public IChartCategoryAxis PrimaryCategoryAxis
        {
            get { return primaryAxes.GetCategoryAxis(); }
        }

        /// <summary>
        /// <para>Gets primary value axis.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public IChartValueAxis PrimaryValueAxis
        {
            get { return primaryAxes.GetValueAxis(); }
        }

        /// <summary>
        /// <para>Gets primary serie axis.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public IChartSeriesAxis PrimarySerieAxis
        {
            get
            {
               if(!IsSeriesAxisAvail && !Loading)
                   throw new NotSupportedException(ResourceManager.GetString("UseIncorrectChartType"));
               return primaryAxes.GetSeriesAxis();
            }
        }

        /// <summary>
        /// <para>Gets secondary category axis.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public IChartCategoryAxis SecondaryCategoryAxis
        {
            get
            {
                if (secondaryAxes.GetCategoryAxis() == null)
                    secondaryAxes.SetCategoryAxis(new MellaRio.Charts.ChartCategoryAxis(this.AppImplementation, this.secondaryAxes, AxisType.Category, false));
                return secondaryAxes.GetCategoryAxis();
            }
        }

        /// <summary>
        /// <para>Gets secondary value axis.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public IChartValueAxis SecondaryValueAxis
        {
            get
            {
                if (secondaryAxes.GetValueAxis() == null)
                    secondaryAxes.SetValueAxis(new MellaRio.Charts.ChartValueAxis(this.AppImplementation, this.secondaryAxes, AxisType.Value, false));
                return secondaryAxes.GetValueAxis();
            }
        }

        /// <summary>
        /// <para>Gets page setup.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public IChartPageSetup PageSetup
        {
            get { return pageSetup; }
        }

        /// <summary>
        /// <para>Gets/ sets chart object's position on X axis.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public double XPos
        {
            get
            {
                return this.plotLeft;
            }
            set { this.plotLeft = value; }
        }

        /// <summary>
        /// <para>Gets/ sets chart object's position on Y axis.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public double YPos
        {
            get
            {
                return this.plotTop;
            }
            set { this.plotTop = value; }
        }

        /// <summary>
        /// <para>Gets/ sets chart object's width.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public double Width
        {
            get
            {
                return this.plotWidth;
            }
            set { this.plotWidth = value; }
        }

        /// <summary>
        /// <para>Gets/ sets chart object's height.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public double Height
        {
            get
            {
                return this.height;
            }
            set { this.height = value; }
        }


        internal XlsChartSeries Series
        {
            get { return this.chartSeries; }
        }


        protected internal XlsChartFormatCollection PrimaryFormats
        {
            get
            {
                return primaryAxes.GetFormats();
            }
        }
        protected internal XlsChartFormatCollection SecondaryFormats
        {
            get
            {
                return secondaryAxes.GetFormats();
            }
        }
        #endregion

        #region IChart Members

        /// <summary>
        /// Gets chart area.
        /// </summary>
        public IChartFrameFormat ChartArea
        {
            get
            {
                if (frameFormat == null)
                {
                    frameFormat = new MellaRio.Charts.ChartArea(ReservedHandle, this);
                    frameFormat.Interior.ForegroundKnownColor = ExcelColors.None;
                }
                return frameFormat;
            }
        }

        /// <summary>
        /// Determines whether this chart has ChartArea.
        /// </summary>
        public bool HasChartArea
        {
            get
            {
                return frameFormat != null;
            }
            set
            {
                if (value != HasChartArea)
                    frameFormat = value ? new XlsChartFrameFormat(AppImplementation, this) : null;
            }
        }

        /// <summary>
        /// Determines whether this chart has PlotArea.
        /// </summary>
        public bool HasPlotArea
        {
            get
            {
                return plotArea != null;
            }
            set
            {
                if (value != HasPlotArea)
                    plotArea = value ? new MellaRio.Charts.ChartPlotArea((ExcelObjectFactory)ReservedHandle, this, ChartType) : null;
            }
        }

        /// <summary>
        /// Gets or sets plot area.
        /// </summary>
        public IChartFrameFormat PlotArea
        {
            get 
            { 
                return plotArea; 
            }
            set { this.plotArea = (XlsChartPlotArea)value; }
        }

        /// <summary>
        /// Gets primary parent axis.
        /// </summary>
        internal ChartAxesGroup PrimaryParentAxis
        {
            get { return primaryAxes; }
        }

        /// <summary>
        /// Gets secondary parent axis.
        /// </summary>
        internal ChartAxesGroup SecondaryParentAxis
        {
            get { return secondaryAxes; }
        }

        /// <summary>
        /// Gets walls.
        /// </summary>
        public IChartWallOrFloor Walls
        {
            get
            {
                if (!m_book.Loading && Array.IndexOf<ExcelChartType>(SupportWallsFloorTypes, ChartType) == -1)
                    throw new ApplicationException(ResourceManager.GetString("UseIncorrectChartType"));

                if (walls == null)
                {
                    walls = new MellaRio.Charts.ChartWallOrFloor(ReservedHandle, this, true);
                }
                return walls;
            }
            set { this.walls = (XlsChartWallOrFloor)value; }
        }

        /// <summary>
        /// Gets floor.
        /// </summary>
        public IChartWallOrFloor Floor
        {
            get
            {
                if (!m_book.Loading && !SupportWallsAndFloor)
                    throw new ApplicationException(ResourceManager.GetString("UseIncorrectChartType"));

                if (floor == null)
                {
                    floor = new MellaRio.Charts.ChartWallOrFloor(ReservedHandle, this, false);
                }

                return floor;
            }
            set { floor = (XlsChartWallOrFloor)value; }
        }

        /// <summary>
        /// <para>Gets data table object.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public IChartDataTable DataTable
        {
            get { return dataTable; }
        }

        /// <summary>
        /// <para>Gets value indicating whether we have datatable object.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public bool HasDataTable
        {
            get { return this.hasDataTable; }
            set
            {
                this.hasDataTable = value;
                if (value && dataTable == null)
                    dataTable = new ChartDataTable((ExcelObjectFactory)ReservedHandle, this);
            }
        }

        /// <summary>
        /// <para>Gets chart legend object.</para>
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public IChartLegend Legend
        {
            get
            {
                return this.legend;
            }
        }

        #endregion
    }
}
