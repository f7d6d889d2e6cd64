/*
 * Part of the XlsChart class: it classifies chart types, exposes the chart's title, font and raw
 * stream state, creates missing axes, and splits the bound data range into series.
 * InitializeCollections creates the series collection, page setup, both axis groups and two
 * default text record groups. The fill methods depend on what it creates. Every fill method reads
 * the shared dataRange, adds series through Series or chartSeries, and subscribes each new series'
 * ValueRangeChanged event to OnRangeChanged. BindChartDataRange splits the range into series
 * names, categories and values, checks them against the chart type, and then hands them to
 * BindSeriesValues.
 */
using System;
using System.Collections.Generic;
using System.IO;

using MellaRio.Charts;

using MellaRio.Core;
using MellaRio.Core.Interface;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;


namespace MellaRio.Core.Spreadsheet.Charts
{
    // Represent Xls chart object.
    public partial class XlsChart : XlsWorksheetBase,
                            IChart,
                            INamedRange2,
                            IDisposeHandle,
 ICloneParent
    {
        #region Static methods

        public static bool GetIsChartPie(ExcelChartType chartType)
        {
            // The test uses the enum member's name text, so any member whose name starts with
            // "Pie" counts as a pie type, and renaming enum members changes the result.
            return chartType.ToString().StartsWith("Pie");
        }

        #endregion

        #region Internal methods

        internal static bool IsCircularChartType(ExcelChartType type)
        {
            // Array.IndexOf returns -1 when the type is absent, so this is a linear membership
            // test against the static CircularChartTypes array; the two methods below do the same
            // against their own arrays.
            return (Array.IndexOf(CircularChartTypes, type) >= 0);
        }

        internal static bool IsCategoryChartType(ExcelChartType type)
        {
            return (Array.IndexOf(CategoryChartTypes, type) >= 0);
        }

        internal static bool IsScatterChartType(ExcelChartType type)
        {
            return (Array.IndexOf(MarkerChartTypes, type) >= 0);
        }
        #endregion

        #region Internal properties

        internal bool HasTitle
        {
            get
            {                
                // True when a title object exists and any one condition holds: its Text is
                // non-null, its FontIndex is 0, or either of the two text record flags is clear. A
                // title with null Text, a non-zero font index and both flags set is reported as
                // having no title.
                return (m_title != null
                    && (m_title.Text != null
                    || m_title.FontIndex == 0
                    || !m_title.TextRecord.Flag0
                    || !m_title.TextRecord.Flag7));
            }
        }

        internal Stream AlternateContent
        {
            get { return alternateContentStream; }
            set { alternateContentStream = value; }
        }

        /// <summary>
        /// Gets a value indicating whether chart has chart title.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has chart title; otherwise, <c>false</c>.
        /// </value>
        public bool HasChartTitle
        {
            get
            {
                // A null Text still returns true here, because null differs from String.Empty,
                // whereas HasTitle treats a null Text differently.
                if (m_title != null)
                    return m_title.Text != String.Empty;

                return false;
            }
        }

        internal Stream DefaultTextProperty
        {
            get { return defaultTextPropertyStream; }
            set { defaultTextPropertyStream = value; }
        }

        /// <summary>
        /// Gets the default font of the chart. Read-only.
        /// </summary>
        /// <returns>The first font of the parent workbook.</returns>
        public FontWrapper Font
        {
            get
            {
                // The wrapper is built once from font 0 of the parent workbook's InnerFonts; later
                // reads return the same FontWrapper instance.
                if (cachedFont == null)
                {
                    XlsFont font = (XlsFont)ParentWorkbook.InnerFonts[0];
                    cachedFont = new FontWrapper(font);
                }
                return cachedFont;
            }
        }

        internal bool? HasAutoTitle
        {
            get { return autoTitleFlag; }
            set { autoTitleFlag = value; }
        }

        internal Stream DropLinesStream
        {
            get { return bufferStream; }
            set { bufferStream = value; }
        }

        #endregion

        #region Virtual methods

        /// <summary>
        /// Create axes need.
        /// </summary>
        /// <param name="bPrimary">Primary group if true.</param>
        public void CreateNecessaryAxes(bool bPrimary)
        {
            // For the primary group, each axis is created only when the chart type allows it and
            // that axis is missing, so existing axes are kept.
            if (bPrimary)
            {
                if (IsCategoryAxisAvail && primaryAxes.GetCategoryAxis() == null)
                {
                    primaryAxes.SetCategoryAxis(new MellaRio.Charts.ChartCategoryAxis(AppImplementation, primaryAxes, AxisType.Category));
                }

                if (IsValueAxisAvail && primaryAxes.GetValueAxis() == null)
                {
                    primaryAxes.SetValueAxis(new MellaRio.Charts.ChartValueAxis(AppImplementation, primaryAxes, AxisType.Value));
                }

                if (IsSeriesAxisAvail && primaryAxes.GetSeriesAxis() == null)
                {
                    primaryAxes.SetSeriesAxis(new MellaRio.Charts.ChartSeriesAxis(AppImplementation, primaryAxes, AxisType.Serie));
                }
            }
            else if (secondaryAxes.GetCategoryAxis() == null)
            {
                secondaryAxes.SetCategoryAxis(new MellaRio.Charts.ChartCategoryAxis(AppImplementation, secondaryAxes, AxisType.Category, false));
                secondaryAxes.SetValueAxis(new MellaRio.Charts.ChartValueAxis(AppImplementation, secondaryAxes, AxisType.Value, false));
            }
        }
        #endregion

        #region Init methods

        protected override void InitializeCollections()
        {
            // The base collections are set up first. The series, page setup and both axis groups
            // must exist before the fill methods run, because those methods add series to
            // chartSeries and read the axes.
            base.InitializeCollections();
            formatRecords = new List<ChartFbiRecord>();
            chartSeries = new MellaRio.Charts.ChartSeries((ExcelObjectFactory)ReservedHandle, this);
            pageSetup = new MellaRio.Charts.ChartPageSetup(ReservedHandle, this);
            primaryAxes = new ChartAxesGroup(ReservedHandle, this);
            secondaryAxes = new ChartAxesGroup(ReservedHandle, this, false);
            primaryAxes.EnsureDefaultFormats();
            secondaryAxes.InitializeAxes(false);
            // Adds the default text record groups under keys 2 and 3 of biffRecordGroups.
            CreateChartTextRecords();
        }

        private void ValidateSeriesDataTables()
        {
            // A combination chart mixes series types, so each series is checked by its own type;
            // any other chart is checked once by the chart type. The first unsupported name
            // throws.
            if (ChartType == ExcelChartType.CombinationChart)
            {
                for (int i = 0; i < Series.Count; i++)
                {
                    XlsChartSerie serie = Series[i] as XlsChartSerie;
                    string strSerieType = XlsChartFormat.GetSerieName(serie.SerieType);
                    CheckDataTablePossibility(strSerieType, true);
                }
            }
            else
            {
                string strType = XlsChartFormat.GetSerieName(ChartType);
                CheckDataTablePossibility(strType, true);
            }
        }

        public static bool CheckDataTablePossibility(string startType, bool bThrowException)
        {
            // Support is an exact, case-sensitive match of the name from
            // XlsChartFormat.GetSerieName against ErrorBarTypeNames. When bThrowException is
            // false, an unsupported type returns false instead of throwing.
            bool bRes = Array.IndexOf(ErrorBarTypeNames, startType) != -1;

            if (!bRes)
            {

                if (bThrowException)
                {
                    throw new NotSupportedException("Selected chart type doesn't support Table Data.");
                }
            }

            return bRes;
        }

        private void CreateChartTextRecords()
        {
            // Builds one record sequence in this order: Text, Begin, Pos, Fontx, AI, End. The
            // Begin/End pair brackets the position, font and link records.
            List<BiffRecordRaw> records1 = new List<BiffRecordRaw>();
            ChartTextRecord recordText = (ChartTextRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartText);
            recordText.Flag4 = true;
            recordText.Flag5 = true;
            recordText.HorizontalAlignment = ChartHorzAlignmentType.Center;
            recordText.VerticalAlignment = ChartVertAlignmentType.Center;
            records1.Add(recordText);
            records1.Add(RecordFactory.CreateRecord(TBIFFRecord.Begin));
            ChartPosRecord pos = (ChartPosRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartPos);
            pos.PosType = 2;
            pos.Options = 2;
            records1.Add(pos);
            ChartFontxRecord fontRecord = (ChartFontxRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartFontx);
            records1.Add(fontRecord);
            ChartAIRecord linkRecord = (ChartAIRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAI);
            // The link record is marked as entered directly, so the text is not taken from a cell
            // reference.
            linkRecord.ReferenceTypeValue = ChartAIRecord.ReferenceType.EnteredDirectly;
            records1.Add(linkRecord);
            records1.Add(RecordFactory.CreateRecord(TBIFFRecord.End));
            biffRecordGroups.Add(2, records1);

            // The second group repeats the same sequence. It uses Clone() results of the first
            // group's records and new Begin/End records, so the two lists do not hold the same
            // record references.
            List<BiffRecordRaw> records = new List<BiffRecordRaw>();
            records.Add((BiffRecordRaw)recordText.Clone());
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.Begin));
            records.Add((BiffRecordRaw)pos.Clone());
            fontRecord = (ChartFontxRecord)fontRecord.Clone();
            records.Add(fontRecord);
            records.Add((BiffRecordRaw)linkRecord.Clone());
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.End));

            biffRecordGroups.Add(3, records);
        }

        #endregion

        #region fill data methods

        /// <summary>
        /// Bind the chart data range to the chart series.
        /// </summary>
        /// <param name="chartType">Excel chart type value.</param>
        private void BindChartDataRange(ExcelChartType chartType)
        {
            // With no data range there is nothing to bind, so existing series are removed and the
            // method returns without touching the axes.
            if (dataRange == null)
            {
                chartSeries.Clear();
                return;
            }

            IXLSRange values;
            // ResolveDataRange is applied twice. The first call splits series names off the data
            // using includeHiddenRows, and the second splits categories off what remains using the
            // opposite flag. Names and categories therefore come from different directions, and
            // values ends up holding only the data cells.
            IXLSRange serieNames = ResolveDataRange(dataRange, includeHiddenRows, out values);
            IXLSRange category = ResolveDataRange(values, !includeHiddenRows, out values);

            // Validation runs before the category axis is changed, so an invalid range throws and
            // leaves the axis labels unchanged.
            if (!IsValidForChartType(values, chartType))
            {
                throw new ApplicationException("Data range is not valid for the chart type.");
            }

            PrimaryCategoryAxis.CategoryLabels = category;
            int count = 0;

            // The count stays 0 unless both names and categories were found. Otherwise it is the
            // category extent along one direction: rows when includeHiddenRows is true (categories
            // in rows 2 to 5 give 4), columns otherwise.
            if (serieNames != null && category != null)
            {
                count = includeHiddenRows
                    ? category.LastRow - category.Row + 1
                    : category.LastColumn - category.Column + 1;
            }

            BindSeriesValues(values, serieNames, XlsChartFormat.GetSerieName(chartType), count);
        }


        /// <summary>
        /// Add one serie for each row of the data range. 
        /// </summary>
        private void AddRowSeries()
        {
            // Each row becomes one series spanning every column of the range; for example, rows 3
            // to 5 produce three series.
            int startRow = dataRange.Row;
            int lastRow = dataRange.LastRow;
            for(int i = startRow; i <= lastRow; i++)
            {
                IChartSerie serie = Series.Add();
                serie.Values = dataRange[i, dataRange.Column, i, dataRange.LastColumn];

                ((XlsChartSerie)serie).ValueRangeChanged += new XlsEventHandler(this.OnRangeChanged);
            }
        }

        /// <summary>
        /// Add one serie for each column of the data range. 
        /// </summary>
        private void AddColumnSeries()
        {
            int startRow = dataRange.Row;
            int lastRow = dataRange.LastRow;
            int lastColumn = dataRange.LastColumn;
            // Each column becomes one series spanning every row of the range; for example, columns
            // 2 to 4 produce three series.
            for(int i = dataRange.Column;  i <= lastColumn; i++)
            {
                IChartSerie serie = Series.Add();
                serie.Values = dataRange[startRow, i, lastRow, i];

                ((XlsChartSerie)serie).ValueRangeChanged += new XlsEventHandler(this.OnRangeChanged);
            }
        }

        /// <summary>
        /// Fill "Bubble" chart range by rows.
        /// </summary>
        private void AddBubbleSeriesByRow()
        {
            int startRow = dataRange.Row;
            int startColumn = dataRange.Column;
            int lastRow = dataRange.LastRow;
            int lastColumn = dataRange.LastColumn;
            // Rows are taken in pairs: row i supplies the bubble sizes and row i+1 the values. For
            // example, rows 1 to 4 give two series, from rows 1–2 and rows 3–4.
            for (int i = startRow; i <= lastRow; i += 2)
            {
                IChartSerie serie = Series.Add();
                serie.Bubbles = dataRange[i, startColumn, i, lastColumn];
                serie.Values = dataRange[i + 1, startColumn, i + 1, lastColumn];

                ((XlsChartSerie)serie).ValueRangeChanged += new XlsEventHandler(this.OnRangeChanged);
            }
        }

        /// <summary>
        /// Fill "Bubble" chart range by columns.
        /// </summary>
        private void AddBubbleSeriesByColumn()
        {
            int startRow = dataRange.Row;
            int startColumn = dataRange.Column;
            int lastRow = dataRange.LastRow;
            int lastColumn = dataRange.LastColumn;
            // For each column i, that column supplies the bubble sizes and column i+1 the values
            // of the new series, across every row of the range.
            for(int  i = startColumn; i <= lastColumn; i++)
            {
                IChartSerie serie = Series.Add();
                serie.Bubbles = dataRange[startRow, i, lastRow, i];
                serie.Values = dataRange[startRow, i + 1, lastRow, i + 1];

                ((XlsChartSerie)serie).ValueRangeChanged += new XlsEventHandler(this.OnRangeChanged);
            }
        }

        /// <summary>
        /// Fill chart range by row.
        /// </summary>
        private void AddCategoryAndValueSeriesByRow()
        {
            int startRow = dataRange.Row;
            int startColumn = dataRange.Column;
            int lastRow = dataRange.LastRow;
            int lastColumn = dataRange.LastColumn;
            // The first row is the category label row shared by every series. Values start at the
            // next row and advance by two, so rows 1 to 5 yield series from rows 2 and 4.
            int i = startRow + 1;
            while(i <= lastRow)
            {
                IChartSerie serie = Series.Add();
                serie.CategoryLabels = dataRange[startRow, startColumn, startRow, lastColumn];
                serie.Values = dataRange[i, startColumn, i, lastColumn];
                ((XlsChartSerie)serie).ValueRangeChanged += new XlsEventHandler(this.OnRangeChanged);

                i += 2;
            }
        }

        /// <summary>
        /// Fill chart range by column.
        /// </summary>
        private void AddCategoryAndValueSeriesByColumn()
        {
            int startColumn = dataRange.Column;
            int firstRow = dataRange.Row;
            int lastRow = dataRange.LastRow;
            int lastColumn = dataRange.LastColumn;
            // The first column supplies the category labels for every series, and each following
            // column becomes one series; for example, columns 1 to 4 give three series.
            int i = startColumn + 1;
            while(i <= lastColumn)
            {
                IChartSerie serie = Series.Add();
                serie.CategoryLabels = dataRange[firstRow, startColumn, lastRow, startColumn];
                serie.Values = dataRange[firstRow, i, lastRow, i];
                ((XlsChartSerie)serie).ValueRangeChanged += new XlsEventHandler(this.OnRangeChanged);

                i++;
            }
        }

        /// <summary>
        /// Create cluster.
        /// </summary>
        /// <param name="cnt"></param>
        private void AddSeriesRangeByRow(int cnt)
        {
            int startRow = dataRange.Row;
            int startColumn = dataRange.Column;
            int lastRow = dataRange.LastRow;

            // The range must span exactly cnt rows; for example, rows 2 to 4 require cnt 3. Any
            // other cnt throws before any series is added.
            if (lastRow - startRow != cnt - 1)
            {
                throw new ArgumentOutOfRangeException("Invalid values for start or count: " + cnt.ToString() + ".");
            }

            for(int i = 0; i < cnt; i++)
            {
                IChartSerie serie = Series.Add();
                // Each series covers the first column over a row window shifted down by i. For
                // example, rows 1 to 3 with cnt 3 give windows 1–3, 2–4 and 3–5.
                serie.Values = dataRange[startRow + i, startColumn, lastRow + i, startColumn];
                ((XlsChartSerie)serie).ValueRangeChanged += new XlsEventHandler(this.OnRangeChanged);
            }

            // Only the last added series receives the default data point format.
            ApplyDefaultDataPointFormat(Series[cnt - 1]);
        }

        /// <summary>
        /// Create cluster.
        /// </summary>
        /// <param name="cnt"></param>
        private void AddSeriesRangeByColumn(int cnt)
        {
            int startRow = dataRange.Row;
            int startColumn = dataRange.Column;
            int lastRow = dataRange.LastRow;
            int lastColumn = dataRange.LastColumn;

            // The range must span exactly cnt columns; for example, columns 1 to 3 require cnt 3.
            // Any other cnt throws before any series is added.
            if (lastColumn - startColumn != cnt - 1)
            {
                throw new ArgumentOutOfRangeException("Invalid values for start or count: " + cnt.ToString() + ".");
            }

            for(int i = 0; i < cnt; i++)
            {
                IChartSerie serie = Series.Add();
                // Each series covers all rows of a single column, moving one column to the right
                // per series.
                serie.Values = dataRange[startRow, startColumn + i, lastRow, startColumn + i];
                ((XlsChartSerie)serie).ValueRangeChanged += new XlsEventHandler(this.OnRangeChanged);
            }

            ApplyDefaultDataPointFormat(Series[cnt - 1]);
        }

        /// <summary>
        /// Create cluster.
        /// </summary>
        /// <param name="cnt"></param>
        private void AddGroupedSeries(int cnt)
        {
            int startRow = dataRange.Row;
            int startColumn = dataRange.Column;
            int lastRow = dataRange.LastRow;

            // The range must span exactly cnt rows, or the method throws before adding any series.
            if (lastRow - startRow != cnt - 1)
            {
                throw new ArgumentOutOfRangeException("Invalid values for start or count: " + cnt.ToString() + ".");
            }

            int i;
            XlsChartSerie serie;

            serie = chartSeries.Add();
            serie.Values = dataRange[startRow, startColumn, lastRow, startColumn];
            // The first series stays in the default chart group but takes the highest number,
            // cnt-1. The rest are numbered from 0 and placed in group 1. For example, cnt 3 gives
            // numbers 2, 0 and 1.
            serie.Number = cnt -1;
            serie.ValueRangeChanged += new XlsEventHandler(this.OnRangeChanged);
            for(i = 1; i < cnt; i++)
            {
                serie = chartSeries.Add();
                serie.Values = dataRange[startRow + i, startColumn, lastRow + i, startColumn];
                serie.Number = i - 1;
                serie.ChartGroup = 1;
                serie.ValueRangeChanged += new XlsEventHandler(this.OnRangeChanged);
            }
            // The default data point format is applied to the fourth series only when exactly four
            // series were made.
            if (cnt == 4)
            {
                ApplyDefaultDataPointFormat(chartSeries[3]);
            }

            // Called after the group 1 series exist.
            ApplySecondaryCategoryAxis();
        }

        /// <summary>
        /// Create cluster.
        /// </summary>
        /// <param name="cnt"></param>
        private void AddGroupedSeriesByColumn(int cnt)
        {
            int startRow = dataRange.Row;
            int startColumn = dataRange.Column;
            int lastRow = dataRange.LastRow;
            int lastColumn = dataRange.LastColumn;

            // The range must span exactly cnt columns, or the method throws before adding any
            // series.
            if (lastColumn - startColumn != cnt - 1)
            {
                throw new ArgumentOutOfRangeException("Invalid values for start or count: " + cnt.ToString() + ".");
            }

            int i;
            XlsChartSerie serie;

            serie = chartSeries.Add();
            serie.Values = dataRange[startRow, startColumn, lastRow, startColumn];
            // The numbering and grouping follow AddGroupedSeries: the first series gets number
            // cnt-1 in the default group, and the others get i-1 in group 1. Here each later
            // series takes the next column instead of a shifted row window.
            serie.Number = cnt - 1;
            serie.ValueRangeChanged += new XlsEventHandler(this.OnRangeChanged);
            for(i = 1; i < cnt; i++)
            {
                serie = chartSeries.Add();
                serie.Values = dataRange[startRow, startColumn + i, lastRow, startColumn + i];
                serie.Number = i - 1;
                serie.ChartGroup = 1;
                serie.ValueRangeChanged += new XlsEventHandler(this.OnRangeChanged);
                
            }
            // The default format is applied to the fourth series only when cnt is 4, followed by
            // the same secondary category axis step as AddGroupedSeries.
            if (cnt == 4)
            {
                ApplyDefaultDataPointFormat(chartSeries[3]);
            }

            ApplySecondaryCategoryAxis();
        }
        #endregion
    }

}
