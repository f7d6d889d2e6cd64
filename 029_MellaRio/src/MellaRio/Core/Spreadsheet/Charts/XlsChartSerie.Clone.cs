/*
 * Copies chart series, moves a series between chart groups, and converts series data between value
 * arrays and BIFF Number and Label records. Clone rebuilds a new series around the same handle and
 * parent, cloning each range, data point, label and error-bar part against the new series. The
 * record helpers share the valueRecords, categoryRecords and bubbleRecords lists, picked by an
 * index of 1, 2 or 3, and stamp each record with the series Index. GetFormulaText and
 * GetRangeAddress turn the series-name formula into a comma-joined list of its cell values.
 */
using System;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System.Linq;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartSerie : XlsObject, IChartSerie, INamedRange2, IRefreshable
    {
        /// <summary>
        /// Builds a copy bound to a new parent; newNames and fontIndexes are handed to every nested
        /// clone so that renamed references and remapped fonts stay in step across the copied
        /// ranges, data points and labels.
        /// </summary>
        public XlsChartSerie Clone(object parent, Dictionary<string, string> newNames, Dictionary<int, int> fontIndexes)
        {
            XlsChartSerie series = new ChartSerie((ExcelObjectFactory)ReservedHandle, parent);

            series.hasCustomName = hasCustomName;
            series.m_bIsDisposed = m_bIsDisposed;

            // The copy gets its own link lookup, filled by InitLinkRecords, so it does not share
            // link records with this series.
            series.linkLookup = new Dictionary<ChartAIRecord.LinkIndex, ChartAIRecord>();
            series.InitLinkRecords();

            IXLSRange tempRange = this.GetSerieNameRange();

            if (tempRange != null)
                series.nameRange = ((ICombinedRange)this.nameRange).Clone(series, newNames, series.workbook);

            if (this.valuesRange != null)
            {
                tempRange = ((ICombinedRange)this.valuesRange).Clone(series, newNames, series.workbook);
                // Values is set through its property, not its field, so the copy's setter logic
                // runs on the cloned range.
                series.Values = tempRange;
            }

            if (this.bubblesRange != null)
                series.Bubbles = ((ICombinedRange)this.bubblesRange).Clone(series, newNames, series.workbook);

            if (this.categoriesRange != null)
                series.CategoryLabels = ((ICombinedRange)this.categoriesRange).Clone(series, newNames, series.workbook);

            if (this.nameRange != null)
                series.nameRange = ((ICombinedRange)this.nameRange).Clone(series, newNames, series.workbook);

            if (m_dataPoints != null)
                series.m_dataPoints = m_dataPoints.Clone(series, series.workbook, fontIndexes, newNames);

            series.chartGroupValue = this.chartGroupValue;
            series.chartGroupNumber = this.chartGroupNumber;
            // The series format record is cloned so that later changes to the copy do not alter
            // this series' record.
            series.serieFormat = (SeriesRecord)this.serieFormat.Clone();

            series.formulaText = this.formulaText;
            series.serieLabels = this.serieLabels.Clone(series, fontIndexes, newNames);

            if (this.xErrorBars != null)
                series.xErrorBars = this.xErrorBars.CloneErrorBars(series, newNames);

            if (this.yErrorBars != null)
                series.yErrorBars = this.yErrorBars.CloneErrorBars(series, newNames);

            return series;
        }

        /// <summary>
        /// Drops the first character and returns the text up to the first '!', so "=Sheet1!A1"
        /// gives "Sheet1". The string must hold a '!' after its first character, or Substring is
        /// given a negative length and throws.
        /// </summary>
        private string ExtractSheetName(string sheetNameString)
        {
            if (sheetNameString != null)
            {
                int index = sheetNameString.IndexOf("!");
                return sheetNameString.Substring(1, index - 1);
            }
            else
            {
                throw new ArgumentNullException("value");
            }
        }

        /// <summary>
        /// Moves this series to the next group up (secondary) or down (primary): from group 0,
        /// asking for the secondary axis gives newGroup 1.
        /// </summary>
        private void UpdateSerieAxisGroup(bool primaryAxis)
        {
            if (!primaryAxis && this.chartSeries.Count == 1)
                throw new ArgumentException("This chart doesn't has seconadry axis.");

            int chartGroup = this.ChartGroup;
            int newGroup = primaryAxis ? chartGroup - 1 : chartGroup + 1;
            int groupCount = chartSeries.GetSeriesCountInGroup(chartGroup);
            int typeCount = chartSeries.GetSeriesCountByType(SerieType);
            XlsChartFormat commonFormat = GetCommonSerieFormat();

            // When the series count in the current group differs from the count of this series'
            // type, the group is simply renumbered; a series left alone in its group also takes
            // its common format out of the primary axis defaults.
            if (groupCount != typeCount)
            {
                ExcelChartType serieType = SerieType;
                ChartGroup = newGroup;

                if (groupCount == 1)
                    chart.PrimaryParentAxis.GetDefaultFormats().Remove(commonFormat);

                // Changing the group can change the series type, so for types listed in
                // DataLabelChartTypes the type read beforehand is put back.
                if (Array.IndexOf(XlsChart.DataLabelChartTypes, serieType) != -1 && SerieType != serieType)
                    SerieType = serieType;

                return;
            }

            int doughnutCount = 0;
            int pieCount = 0;
            for (int i = 0; i < chart.Series.Count; i++)
            {
                if (chart.Series[i].SerieType == ExcelChartType.Doughnut)
                    doughnutCount++;
                if (chart.Series[i].SerieType == ExcelChartType.Pie)
                    pieCount++;
            }

            // These checks apply only when the chart holds some series that is neither pie nor
            // doughnut.
            if (doughnutCount + pieCount != chart.Series.Count)
            {
                if (!primaryAxis && chart.SecondaryFormats.Count != 0
                    && chart.ChartType != ExcelChartType.CombinationChart)
                    throw new ApplicationException("Can't change the axis of this serie.");

                if (primaryAxis && Array.IndexOf(XlsChart.ColumnChartTypes, SerieType) != -1)
                    throw new ApplicationException("Can't change the axis of this serie.");
            }

            // The shared formats are moved first; the series is renumbered only if other series
            // stay behind in the old group, otherwise the format change alone carries the whole
            // group.
            bool up = groupCount != 1;
            chart.PrimaryParentAxis.GetDefaultFormats().ChangeShallowAxis(primaryAxis, chartGroup, up, newGroup);

            if (up)
                ChartGroup = newGroup;
        }

        #region Record Methods
        /// <summary>
        /// Index 1 selects value records, 2 category records and 3 bubble records; a record is kept
        /// only while the matching range is null, so literal data and a range are not stored
        /// together.
        /// </summary>
        internal void AddBiffRecord(int AXIndex, ChartCoordinateRecordBase record)
        {
            if (AXIndex > 3 || AXIndex < 1)
            {
                throw new ArgumentOutOfRangeException("AXIndex");
            }

            if (record == null)
            {
                throw new ArgumentNullException("record");
            }

            switch (AXIndex)
            {
                case 1:
                    if (valuesRange == null)
                        valueRecords.Add(record as BiffRecordRaw);
                    break;
                case 2:
                    if (categoriesRange == null)
                        categoryRecords.Add(record as BiffRecordRaw);
                    break;
                case 3:
                    if (bubblesRange == null)
                        bubbleRecords.Add(record as BiffRecordRaw);
                    break;
            }
        }

        /// <summary>
        /// An empty list is reported as null, the same as a missing one, so callers need only test
        /// for null.
        /// </summary>
        internal List<BiffRecordRaw> GetBiffRecords(int AXIndex)
        {
            if (AXIndex > 3 || AXIndex < 1)
            {
                throw new ArgumentOutOfRangeException("AXIndex");
            }

            List<BiffRecordRaw> list = null;

            switch (AXIndex)
            {
                case 1:
                    list = valueRecords;
                    break;
                case 2:
                    list = categoryRecords;
                    break;
                case 3:
                    list = bubbleRecords;
                    break;
            }

            if (list != null && list.Count > 0)
                return list;
            else
                return null;
        }

        /// <summary>
        /// Each record maps to one slot: a Label gives its string, a Number its double, and any
        /// other record type leaves null, so positions stay aligned with the records. An empty list
        /// gives null rather than an empty array.
        /// </summary>
        internal object[] GetRecordObjectArray(List<BiffRecordRaw> recordList)
        {
            if (recordList == null)
            {
                throw new ArgumentNullException("recordList");
            }

            int count = recordList.Count;

            if (count == 0)
                return null;

            List<object> list = new List<object>(count);
            int i = 0;

            BiffRecordRaw record;
            object obj;
            while (i < count)
            {
                record = recordList[i];
                obj = null;
                switch (record.TypeCode)
                {
                    case TBIFFRecord.Label:
                        obj = ((LabelRecord2)record).Value;
                        break;
                    case TBIFFRecord.Number:
                        obj = ((NumberRecord)record).Value;
                        break;
                }

                list.Add(obj);
                i++;
            }

            return list.ToArray();
        }

        /// <summary>
        /// Returns false as soon as any element is a string; an empty array counts as non-text.
        /// </summary>
        private bool IsNonTextRow(object[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            int startIndex = 0;
            int endIndex = value.Length;

            while (startIndex < endIndex)
            {
                if (value[startIndex] is string)
                    return false;
                startIndex++;
            }

            return true;
        }

        private List<BiffRecordRaw> BuildRecordList(bool isNumber, object[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            int count = value.Length;
            List<BiffRecordRaw> list = new List<BiffRecordRaw>();
            int i = 0;

            object obj;
            ChartCoordinateRecordBase sr;
            NumberRecord number;
            LabelRecord2 label;

            while (i < count)
            {
                obj = value[i];

                if (obj == null)
                {
                    throw new ApplicationException("Array element " + i.ToString() + " has incorrect format");
                }

                if (obj is bool && !isNumber)
                {
                    obj = (bool)obj ? "TRUE" : "FALSE";
                }

                if (isNumber == true)
                {
                    number = (NumberRecord)RecordFactory.CreateRecord(TBIFFRecord.Number);

                    if (obj is IConvertible)
                    {
                        number.Value = Convert.ToDouble(obj);
                        sr = number;
                    }
                    else
                    {
                        throw new ApplicationException("Array element " + i.ToString() + " has incorrect format");
                    }
                }
                else
                {
                    label = (LabelRecord2)RecordFactory.CreateRecord(TBIFFRecord.Label);

                    if (obj is IConvertible)
                    {
                        label.Value = Convert.ToString(obj);
                        sr = label;
                    }
                    else
                    {
                        throw new ApplicationException("Array element " + i.ToString() + " has incorrect format");
                    }
                }

                // Priority carries the owning series Index and FirstValue the element position,
                // both cut to 16 bits.
                sr.Priority = (UInt16)Index;
                sr.FirstValue = (UInt16)i;

                list.Add(sr as BiffRecordRaw);
                i++;
            }

            return list;
        }

        /// <summary>
        /// Rewrites Priority on every record with the current Index; each entry must be a
        /// ChartCoordinateRecordBase or the cast throws.
        /// </summary>
        private void SetRecordIndexes(List<BiffRecordRaw> value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            int index = Index;
            int count = value.Count;
            int i = 0;

            ChartCoordinateRecordBase sr;
            while (i < count)
            {
                sr = (ChartCoordinateRecordBase)value[i];
                sr.Priority = (UInt16)index;
                i++;
            }
        }

        /// <summary>
        /// Text that is null, empty or not starting with '=' is returned as is. Otherwise the first
        /// formula token resolves the name range once and caches it in nameRange; if that throws or
        /// yields null, formulaText is cleared to "" and stays cleared.
        /// </summary>
        private string GetFormulaText()
        {
            if (formulaText == null || formulaText.Length == 0 || formulaText[0] != '=')
                return formulaText;

            if (nameRange == null)
            {
                try
                {
                    IRangeResolver parser = (IRangeResolver)formulaTokens[0];
                    nameRange = parser.GetRange(workbook, null);
                }
                catch
                {
                    formulaText = "";
                    return formulaText;
                }

                if (nameRange == null)
                {
                    formulaText = "";
                    return formulaText;
                }
            }

            return GetRangeAddress(nameRange);
        }

        /// <summary>
        /// Despite its name this returns cell values, not an address: it walks the range column by
        /// column, top to bottom, and joins the non-empty values with commas. For A1:B2 holding
        /// "x", "", "y", "z" in A1, A2, B1, B2 it returns "x,y,z".
        /// </summary>
        private string GetRangeAddress(IXLSRange range)
        {
            if (range == null)
            {
                throw new ArgumentNullException("range");
            }

            string value = "";

            int column = range.Column;
            int lastColumn = range.LastColumn;

            int j = column;

            while (j <= lastColumn)
            {
                int i = range.Row;
                int lastRow = range.LastRow;

                while (i <= lastRow)
                {
                    string cellValue = range[i, j].Value;

                    if (cellValue != null && cellValue.Length > 0)
                        value = value + cellValue + ",";

                    i++;
                }

                j++;
            }

            // A range with no non-empty cell gives ""; otherwise the trailing comma is cut.
            if (value == "")
                return value;
            else
                return value.Substring(0, value.Length - 1);
        }
        #endregion
    }
}
