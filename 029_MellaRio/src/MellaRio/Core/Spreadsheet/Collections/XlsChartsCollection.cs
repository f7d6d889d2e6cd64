using System;
using System.Collections.Generic;


using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Collections;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsChartsCollection : CollectionExtended<IChart>, ICharts
    {
        internal const string DefaultNamePrefix = "Chart";

        private XlsWorkbook workbook;

        private Dictionary<string, IChart> hash = new Dictionary<string, IChart>(System.StringComparer.CurrentCultureIgnoreCase);

        internal XlsChartsCollection(IApplicationContext application, object parent) : base(application, parent)
        {
            this.GetWorkbook();
            this.workbook.Objects.TabSheetMoved += this.Workbook_SheetMoved;
        }

        public IChart this[string name]
        {
            get
            {
                return this.hash[name];
            }
        }

        public IChart Add()
        {
            ChartSheet chartSheet = new ChartSheet(this.ReservedHandle, this);
            chartSheet.Name = CollectionExtended<IChart>.GenerateDefaultName(this.List, "");
            return this.Add(chartSheet);
        }

        public IChart Add(string name)
        {
            ChartSheet chartSheet = new ChartSheet(this.ReservedHandle, this);
            chartSheet.Name = name;
            return this.Add(chartSheet);
        }

        /// <summary>
        /// 在集合中移除图表工作表
        /// </summary>
        /// <param name="name">图表工作表名称</param>
        public IChart Remove(string name)
        {
            if (this.hash.ContainsKey(name))
            {
                if (this.workbook.ObjectCount == 1)
                {
                    throw new ArgumentException("Cannot remove all sheets from workbook.");
                }
                IChart chart = this.hash[name];
                base.Remove(chart);
                this.workbook.Objects.RemoveAt(((XlsChart)chart).RealIndex);
                return chart;
            }
            return null;
        }

        public IChart Add(IChart chartToAdd)
        {
            this.AddInternal(chartToAdd);
            this.workbook.Objects.AddInOrder((XlsChart)chartToAdd);
            return chartToAdd;
        }

        internal IChart AddChartFromRecord(BiffRecordReader2 sheetRecord)
        {
            return this.CreateChartFromRecord(sheetRecord, ExcelParseOptions.Default, false, null, null);
        }

        internal IChart CreateChartFromRecord(BiffRecordReader2 sheetRecord, ExcelParseOptions options, bool parsed, Dictionary<int, int> iDxPivotCaches, IDecryptor decryptor)
        {
            XlsChart chart = new XlsChart(this.ReservedHandle, this, sheetRecord, options, parsed, iDxPivotCaches, decryptor);
            return this.Add(chart);
        }

        private void GetWorkbook()
        {
            object obj = base.FindParent(typeof(XlsWorkbook));
            if (obj == null)
            {
                throw new ArgumentNullException("Worksheets");
            }
            this.workbook = (XlsWorkbook)obj;
        }

        /// <summary>
        /// Moves the chart.
        /// </summary>
        /// <param name="oldIndex">The index of the chart position to move.</param>
        /// <param name="newIndex">The index of the position where the chart is moved to.</param>
        public void Move(int oldIndex, int newIndex)
        {
            int count;
            XlsChart value;
            if (oldIndex != newIndex)
            {
                count = base.InnerList.Count;
                if (oldIndex < 0 || oldIndex >= count)
                {
                    throw new ArgumentOutOfRangeException();
                }
                if (newIndex < 0 || newIndex >= count)
                {
                    throw new ArgumentOutOfRangeException();
                }
                if (newIndex < count)
                {
                    value = (this[oldIndex] as XlsChart);
                    base.InnerList.RemoveAt(oldIndex);
                    base.InnerList.Insert(newIndex, value);
                }
            }
        }

        private void chart_NameChanged(object sender, XlsEventArgs args)
        {
            CollectionExtended<IChart>.ChangeName(this.hash, args);
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            this.hash.Clear();
        }

        private void UpdateExternCode(XlsChart row, int xIndex)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }
            int realIndex = row.RealIndex;
            int step;
            int start;
            ITabSheets tabSheets = this.workbook.TabSheets;
            if (xIndex > realIndex)
            {
                start = realIndex + 1;
                step = 1;
            }
            else if (xIndex < realIndex)
            {
                start = realIndex - 1;
                step = -1;
            }
            else
            {
                throw new NotSupportedException();
            }
            XlsChart neighbour = null;
            for (int tabIndex = start; step > 0 ? tabIndex <= xIndex : tabIndex >= xIndex; tabIndex += step)
            {
                if (tabSheets[tabIndex] is XlsChart)
                {
                    neighbour = (XlsChart)tabSheets[tabIndex];
                    break;
                }
            }
            if (neighbour != null)
            {
                int index = row.Index;
                int neighbourIndex = neighbour.Index;
                this.UpdateInnerCode(index, neighbourIndex);
            }
        }

        private void UpdateInnerCode(int oldIndex, int newIndex)
        {
            if (oldIndex == newIndex)
            {
                return;
            }
            int count = base.InnerList.Count;
            if (oldIndex < 0 || oldIndex >= count)
            {
                throw new ArgumentOutOfRangeException("oldIndex");
            }
            if (newIndex < 0 || newIndex >= count)
            {
                throw new ArgumentOutOfRangeException("newIndex");
            }
            XlsChart xlsChart = this[oldIndex] as XlsChart;
            base.InnerList.RemoveAt(oldIndex);
            base.InnerList.Insert(newIndex, xlsChart);
            int first = Math.Min(newIndex, oldIndex);
            int last = Math.Max(newIndex, oldIndex);
            for (int i = first; i <= last; i += 1)
            {
                xlsChart = (this[i] as XlsChart);
                xlsChart.Index = i;
            }
        }

        public void AddInternal(IChart chartToAdd)
        {
            if (chartToAdd == null)
            {
                throw new ArgumentNullException("workbook");
            }
            if (chartToAdd.Name == null || chartToAdd.Name.Length == 0)
            {
                chartToAdd.Name = CollectionExtended<IChart>.GenerateDefaultName(this.List, "");
            }
            this.hash.Add(chartToAdd.Name, chartToAdd);
            XlsChart xlsChart = chartToAdd as XlsChart;
            xlsChart.Index = this.Count;
            xlsChart.NameChanged += this.chart_NameChanged;
            base.Add(chartToAdd);
        }

        private void Workbook_SheetMoved(object sender, TabSheetMovedEventArgs args)
        {
            int index = args.NewIndex;
            XlsChart row = ((ITabSheets)sender)[index] as XlsChart;
            if (row != null)
            {
                int oldIndex = args.OldIndex;
                this.UpdateExternCode(row, oldIndex);
            }
        }

        // called by nothing built; XlsChart holds no ResetDrawingObjects nor ClonedFromIChart
#if MELLARIO_CLONEDCHART_UNUSED
        /// <summary>
        /// 克隆图表到集合
        /// </summary>
        /// <param name="chart">Chart sheet object</param>
        internal void AddClonedChart(IChart chart)
        {
            if (chart == null)
            {
                throw new ArgumentNullException("worksheet");
            }
            XlsChart xlsChart = (chart as XlsChart).Clone(null, this, null);
            xlsChart.ResetDrawingObjects();
            xlsChart.Name = CollectionExtended<object>.GenerateDefaultName(this.workbook.Objects, chart.Name);
            xlsChart.ClonedFromIChart = null;
            this.workbook.InnerCharts.Add(xlsChart);
        }
#endif
    }
}
