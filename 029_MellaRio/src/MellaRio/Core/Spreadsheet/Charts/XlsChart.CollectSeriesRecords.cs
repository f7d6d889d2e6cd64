namespace MellaRio.Core.Spreadsheet.Charts
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using global::MellaRio.Core;
    using MellaRio.Core.Spreadsheet;
    using MellaRio.Core.Spreadsheet.Collections;
    using MellaRio.Core.Parser.Biff_Records;

    public partial class XlsChart : XlsWorksheetBase, IChart, IChartHost, IChartCloneable, ICloneParent
    {
        #region Methods

        private void CollectSeriesRecords(IList<BiffRecordRaw> records, ref int pos)
        {
            if (records == null)
                throw new ArgumentNullException();

            BiffRecordRaw record = records[pos];
            record.CheckTypeCode(TBIFFRecord.ChartFrame);
            pos++;
            int nRecBegCount = 0;

            record = records[pos];
            if (record.TypeCode != TBIFFRecord.Begin)
                return;

            nRecBegCount++;
            pos++;

            while (nRecBegCount != 0)
            {
                record = records[pos];

                switch (record.TypeCode)
                {
                    case TBIFFRecord.Begin:
                        nRecBegCount++;
                        break;

                    case TBIFFRecord.End:
                        nRecBegCount--;
                        break;
                }

                pos++;
            }
        }

        public void DetectChartType()
        {
            if (Series.Count == 0)
            {
                detectedChartType = ExcelChartType.ColumnClustered;
                return;
            }
            detectedChartType = primaryAxes.GetDefaultFormats().DetectChartType(chartSeries);
        }

        private void ResetFrames()
        {
            this.floorFormat = null;
            this.frameFormat = null;
        }

        private IFont GetFont(ChartFontxRecord wrapper)
        {
            if (wrapper == null)
                throw new ArgumentNullException("wrapper");

            int index = wrapper.FontIndex;
            XlsFont xlsFont = m_book.InnerFonts[index] as XlsFont;

            return new FontWrapper(xlsFont);
        }

        internal void ReadLegend(IList<BiffRecordRaw> records, ref int pos)
        {
            if (records == null)
                throw new ArgumentException();

            HasLegend = true;
            legend.ParseLegendSup(records, ref pos);
        }

        private bool ReadSeriesRecords(IList<BiffRecordRaw> records, IList groups, ref int pos, ref int open, ref bool isErrorBar)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            if (groups == null)
                throw new ArgumentNullException();

            bool isGroup = true;
            isErrorBar = false;

            BiffRecordRaw record = records[pos];
            record.CheckTypeCode(TBIFFRecord.ChartSeries);
            pos++;
            groups.Add(record);

            record = records[pos];
            record.CheckTypeCode(TBIFFRecord.Begin);
            pos++;
            groups.Add(record);

            int begins = 1;

            while (begins > 0) // Append subrecords
            {
                record = records[pos];
                groups.Add(record);

                TBIFFRecord type = record.TypeCode;

                switch (type)
                {
                    case TBIFFRecord.Begin:
                        begins++;
                        break;
                    case TBIFFRecord.End:
                        begins--;
                        break;
                }

                switch (type)
                {
                    case TBIFFRecord.ChartSerParent:
                        open = ((ChartSerParentRecord)record).ParentIndex - 1;
                        break;
                    case TBIFFRecord.ChartDataFormat:
                        ChartDataFormatRecord2 format = (ChartDataFormatRecord2)record;
                        open = format.SeriesIndex;
                        break;
                    case TBIFFRecord.ChartSerAuxTrend:
                        isGroup = false;
                        break;
                    case TBIFFRecord.ChartSerAuxErrBar:
                        isGroup = false;
                        isErrorBar = true;
                        break;
                }

                pos++;
            }

            return isGroup;
        }

        private void UpdateLegendEntries()
        {
            ChartLegendEntriesColl entries = null;
            if (!this.HasLegend)
                entries = null;
            else
                entries = (ChartLegendEntriesColl)legend.LegendEntries;
            for (int i = 0, len = this.chartRecords.Count; i < len; i++)
            {
                int seriesIndex = this.FindSeriesParentIndex(this.chartRecords, i);
                XlsChartSerie item = chartSeries[seriesIndex];
                ChartSerieFontSettings trendLines = (ChartSerieFontSettings)item.TrendLines;
                TrendLineWriter parser = new TrendLineWriter(this.ReservedHandle, trendLines, this.chartRecords, ref i, out XlsChartLegendEntry entry);
                trendLines.SetLegendEntryWriter(parser);
                if (entries != null && entry != null)
                {
                    int offset = this.chartSeries.GetLegendEntryOffset(seriesIndex);
                    entries.UpdateEntries(offset, 1);
                    entries.Add(offset, entry);
                }
            }
        }

        private int FindSeriesParentIndex(List<BiffRecordRaw> errorBarAfs, int index)
        {
            int num = -1;
            int count = errorBarAfs.Count;
            while (index < count)
            {
                BiffRecordRaw raw = errorBarAfs[index];
                if (raw.TypeCode == TBIFFRecord.ChartSerParent)
                {
                    ChartSerParentRecord series = (ChartSerParentRecord)raw;
                    num = series.ParentIndex - 1;
                    break;
                }
                index++;
            }
            return num;
        }

        public override void SerializeDataToList(RecordArrayList records)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            m_bof.Type = BofRecord.TType.TYPE_CHART;
            m_bof.IsNested = FindParent(typeof(XlsWorksheet)) != null;

            if (m_preservedRecords.Count > 0)
            {
                records.AddList(m_preservedRecords);
                return;
            }

            records.Add(m_bof);

            SerializeHeaderFooterPictures(records);

            pageSetup.SerializeDataToList(records);

            AddFormatRecords(records);

            if (!isEmbedded)
                SerializeProtection(records, true);
            else
                records.Add(RecordFactory.CreateRecord(TBIFFRecord.Protect));

            SerializeMsoDrawings(records);

            if (extraRecords != null)
            {
                if (extraRecords.Count > 0)
                    records.AddRange(extraRecords);
            }

            records.Add(RecordFactory.CreateRecord(TBIFFRecord.ChartUnits));
            SerializeChartBody(records);
            DimensionsRecord3 dimensions = (DimensionsRecord3)RecordFactory.CreateRecord(TBIFFRecord.Dimensions);
            dimensions.LastColumn = (ushort)(chartSeries.TrendErrorBarIndex + 1);
            IXLSRange probe;
            if (Series.Count <= 0)
            {
                probe = null;
            }
            else
            {
                probe = chartSeries[0].Values;
            }
            dimensions.LastRow = (probe != null) ? chartSeries[0].Values.Cells.Length : 0;
            records.Add(dimensions);

            SerializeSiIndex(records);

            if (!isEmbedded)
            {
                SerializeWindowTwo(records);

                // .xls save path (chart sheet): the two record groups written after WINDOW2 are held in no file and nothing pins them
#if MELLARIO_UNSETTLED_CHARTSHEET_TAIL_RECORDS
                SerializeChartTextAreas(records);

                SerializeDefaultRecords(records);
#endif
            }

            SerializeMacrosSupport(records);

            records.Add(RecordFactory.CreateRecord(TBIFFRecord.EOF));
        }

        private void AddFormatRecords(RecordArrayList records)
        {
            records.AddList(formatRecords);
        }

        private void SerializeChartBody(RecordArrayList records)
        {
            ChartRecord2 chart = (ChartRecord2)RecordFactory.CreateRecord(TBIFFRecord.ChartChart);

            chart.Left = PackDoubleToInt(XPos);
            chart.Top = PackDoubleToInt(YPos);
            chart.Width = PackDoubleToInt(Width);
            chart.Height = PackDoubleToInt(Height);

            if (chart.Width == 0)
            {
                chart.Width = 48027384;
                chart.Height = 29506896;
            }

            records.Add(chart);
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.Begin));

            if (chartWrapper != null)
            {
                records.Add(chartWrapper);
            }
            else
            {
                ChartWrapperRecord zoom = (ChartWrapperRecord)RecordFactory.CreateRecord(TBIFFRecord.WindowZoom);
                zoom.Numerator = 1;
                zoom.Denominator = 1;
                records.Add(zoom);
            }

            records.Add(PlotGrowth.Clone() as BiffRecordRaw);

            if (frameFormat != null)
                frameFormat.SerializeRecords(records);

            chartSeries.SerializeDataToList(records);
            SerializeSeriesGroup(records);
            SerializeTextDefaults(records);
            SerializeAxesUsed(records);
            records.AddList(chartSeries.TrendLabels);
            SerializeDataTable(records);

            if (HasTitle)
                m_title.SerializeDataToList(records);

            SerializeSeriesData(records);
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.End));
        }

        private void SerializeTextDefaults(RecordArrayList recordList)
        {
            if (recordList == null)
                throw new ArgumentNullException();

            for (int i = 0, count = biffRecordGroups.Count; i < count; i++)
            {
                int key = biffRecordGroups.GetKey(i);
                List<BiffRecordRaw> group = biffRecordGroups.GetByIndex(i);
                ChartDefaultTextRecord textDefaults = (ChartDefaultTextRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartDefaultText);

                textDefaults.DefaultText = (ChartDefaultTextRecord.TextDefaults)key;
                recordList.Add(textDefaults);
                recordList.AddList(group);
            }
        }

        private void SerializeAxesUsed(RecordArrayList records)
        {
            ChartAxesUsedRecord axesUsed = (ChartAxesUsedRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAxesUsed);
            axesUsed.AxesUsed = (ushort)((SecondaryFormats.Count > 0) ? 2 : 1);
            records.Add(axesUsed);

            primaryAxes.SerializeRecords(records);

            if (SecondaryFormats.Count > 0)
                secondaryAxes.SerializeRecords(records);
        }

        private void SerializeSeriesGroup(RecordArrayList records)
        {
            records.Add(chartOptions.Clone() as BiffRecordRaw);
        }

        // The chart sheet's WINDOW2 record: read into the sheet's WindowTwo, written back from it.
        private void ParseWindowTwo(IWindowTwoRecord record)
        {
            WindowTwo = record;
        }

        private void SerializeWindowTwo(RecordArrayList records)
        {
            records.Add(WindowTwo);
        }

        private void SerializeSiIndex(RecordArrayList records)
        {
            if (records == null)
                throw new ArgumentNullException("records");

            SiIndexRecord index = (SiIndexRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartSiIndex);

            index.Count = 2;
            records.Add(index);

            SerializeSeriesRange(records, 2);
            SerializeReservedRecords(records);

            index = (SiIndexRecord)index.Clone();
            index.Count = 1;
            records.Add(index);

            SerializeSeriesRange(records, 1);

            index = (SiIndexRecord)index.Clone();
            index.Count = 3;
            records.Add(index);
            SerializeSeriesRange(records, 3);
        }

        private void SerializeReservedRecords(RecordArrayList record)
        {
        }

        private void SerializeNumberCells(RecordArrayList records)
        {
            XlsChartSerie serie;

            NumberRecord rec = (NumberRecord)RecordFactory.CreateRecord(TBIFFRecord.Number);

            for (int i = 0; i < Series.Count; i++)
            {
                serie = Series[i];

                int index = 0;
                CellRange[] cells = serie.Values.Cells;

                for (int j = 0; j < cells.Length; j++)
                {
                    IXLSRange currrange = cells[j];

                    rec = (NumberRecord)rec.Clone();
                    rec.FirstValue = (ushort)index;
                    rec.Priority = (ushort)i;
                    rec.Value = currrange.NumberValue;
                    rec.ShortValue = 0;

                    records.Add(rec);
                    index++;
                }
            }
        }

        private void SerializeDataTable(RecordArrayList records)
        {
            if (!HasDataTable)
                return;
            dataTable.SerializeDataToList(records);
        }

        private void SerializeSeriesData(RecordArrayList records)
        {
            chartSeries.SerializeSeriesRecords(records);
        }

        private void SerializeSeriesSettings(RecordArrayList records)
        {
            if (!IsChartVolume)
                return;

            SeriesIndexRecord chartRecordSerList = (SeriesIndexRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartSeriesList);

            if (ChartType == ExcelChartType.StockVolumeHighLowClose)
            {
                chartRecordSerList.Indices = (new ushort[] { 1, 2, 3, 4 });
            }
            else if (ChartType == ExcelChartType.StockVolumeOpenHighLowClose)
            {
                chartRecordSerList.Indices = (new ushort[] { 1, 2, 3, 4, 5 });
            }

            records.Add(chartRecordSerList);
        }

        private void SerializeSeriesRange(RecordArrayList records, int pos)
        {
            if (records == null)
                throw new ArgumentNullException();

            List<BiffRecordRaw> group = null;

            if (pos > 3 || pos < 1)
                throw new ArgumentOutOfRangeException("pos");

            group = chartSeries.GetLegendEntriesRecords(pos);

            if (group == null || group.Count <= 0)
            {
                return;
            }

            records.AddList(group);
        }

        #endregion
    }

}
