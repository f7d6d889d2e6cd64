/*
 * Reads a chart's BIFF record stream into this chart's fields. ParseChartRecords starts at a chart
 * record and walks forward through a shared index passed by ref. It hands each known record type
 * to a helper that consumes that record's group and leaves the index on the next unread record.
 * The hash dictionary maps keys from the record stream to positions in the series collection, so
 * that later data-label and error-bar records reach the right series. After the loop it fills in
 * defaults and runs the title, orientation, axis, chart-type and legend updates, then attaches
 * data labels that matched no series as trend labels.
 */
using System;
using System.Collections.Generic;
using MellaRio.Charts;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChart : XlsWorksheetBase, IChart, INamedRange2, IDisposeHandle, ICloneParent
    {
        /// <summary>
        /// Requires data[iInd] to be a chart record followed by a Begin record, both checked by
        /// type code. On return iInd points just past the End that closes that first Begin. The
        /// method also returns if the list runs out first.
        /// </summary>
        private void ParseChartRecords(IList<BiffRecordRaw> data, ref int iInd, Dictionary<int, int> hash)
        {
            BiffRecordRaw record;
            // Depth of Begin blocks opened inside the chart that no helper consumed. Only an End
            // seen at depth zero closes the chart.
            int iBeginCount = 0;

            if (data == null)
                throw new ArgumentNullException("data");

            TBIFFRecord recType;
            // Collects data-label text areas whose series index was not yet in the collection.
            // They are assigned as trend labels once every series has been read.
            List<XlsChartTextArea> parentAreas = null;

            record = data[iInd];
            record.CheckTypeCode(TBIFFRecord.ChartChart);

            SetChartLayout((ChartRecord2)record);

            ++iInd;
            record = data[iInd];
            record.CheckTypeCode(TBIFFRecord.Begin);

            ++iInd;

            int iCount = data.Count;
            // Reset once per parse, before any series or labels are read.
            chartSeries.TrendIndex = 0;
            record = data[iInd];
            // Example: the records Begin, X, End, End give depth 1 and then 0, and the second End
            // stops the loop because it matches the Begin consumed above.
            while (record.TypeCode != TBIFFRecord.End || iBeginCount != 0)
            {
                recType = record.TypeCode;
                switch (recType)
                {
                    case TBIFFRecord.WindowZoom:
                        // The record is stored as is in chartWrapper, and only this one record is
                        // consumed.
                        chartWrapper = (ChartWrapperRecord)record;
                        ++iInd;
                        break;

                    case TBIFFRecord.ChartDat:
                        ParseDataTable(data, ref iInd);
                        break;

                    case TBIFFRecord.ChartWrapper:
                        WrapperRecord wrapper = (WrapperRecord)record;
                        // Only a wrapper around a text record becomes a text area. Any list that
                        // AssignTextArea returns here is discarded, so wrapped labels are never
                        // kept for trend assignment. Other wrappers are skipped as one record.
                        if (wrapper.InnerRecord().TypeCode == TBIFFRecord.ChartText)
                        {
                            XlsChartWrappedTextArea wrappedArea = new XlsChartWrappedTextArea(ReservedHandle, this, data, ref iInd);
                            AssignTextArea(wrappedArea, hash);
                        }
                        else
                        {
                            ++iInd;
                        }
                        break;

                    case TBIFFRecord.Begin:
                        ++iBeginCount;
                        ++iInd;
                        break;

                    case TBIFFRecord.End:
                        --iBeginCount;
                        ++iInd;
                        break;

                    case TBIFFRecord.ChartDefaultText:
                        ParseDefaultText(data, ref iInd);
                        break;

                    case TBIFFRecord.ChartText:
                        XlsChartTextArea txtArea = CreateTextArea(data, ref iInd);
                        List<XlsChartTextArea> currentArea = AssignTextArea(txtArea, hash);

                        // The first returned list, even a null one, becomes the collector. Later
                        // non-null lists are appended to it.
                        if (parentAreas == null)
                        {
                            parentAreas = currentArea;
                        }
                        else if (currentArea != null)
                        {
                            parentAreas.AddRange(currentArea);
                        }
                        break;

                    case TBIFFRecord.ChartPlotGrowth:
                        // data[iInd] is the record already read, so this casts the current
                        // plot-growth record.
                        SetChartFormat((PlotGrowthRecord)data[iInd]);
                        ++iInd;
                        break;

                    case TBIFFRecord.ChartFrame:
                        InnerXlsChartArea.ReadEmbeddedData(data, ref iInd);
                        break;

                    case TBIFFRecord.ChartSeries:
                        ParseSeriesRecords(data, ref iInd, hash);
                        break;
                    case TBIFFRecord.ChartAxisParent:
                        ParseAxisParent(data, ref iInd);
                        break;
                    case TBIFFRecord.ChartAxesUsed:
                        ParseAxesUsed(data, ref iInd);
                        break;

                    case TBIFFRecord.ChartShtprops:
                        ParseShtProps(data, ref iInd);
                        break;

                    // Unknown records are skipped one at a time. Any Begin or End they contain
                    // still reaches the depth cases above.
                    default:
                        //Skip Record
                        ++iInd;
                        break;
                }

                // Stops at the end of the list instead of indexing past it when the closing End is
                // missing.
                if (iInd == iCount)
                    break;

                record = data[iInd];
            }

            // Steps past the closing End, or past the end of the list if the loop stopped early.
            ++iInd;

            // A sheet-properties record is created from the factory when the stream held none.
            if (chartOptions == null)
                chartOptions = (ChartSheetPropsRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartShtprops);

            //Title
            UpdateChartTitle();

            DetectIsInRowOnParsing();
            //update primary axis
            ChangePrimaryAxis(true);
            DetectChartType();
            UpdateLegendEntries();

            // Each unmatched data label is handed to the series collection in the order it was
            // read.
            int trendCount = parentAreas != null ? parentAreas.Count : 0;
            for (int i = 0; i < trendCount; ++i)
            {
                XlsChartTextArea trendLabel = parentAreas[i];
                chartSeries.AssignTrendDataLabel(trendLabel);
            }
        }

        private void SetChartLayout(ChartRecord2 chart)
        {
            XPos = UnpackIntToDouble(chart.Left);
            YPos = UnpackIntToDouble(chart.Top);
            Width = UnpackIntToDouble(chart.Width);
            Height = UnpackIntToDouble(chart.Height);
        }

        private void SetChartFormat(PlotGrowthRecord plotGrowth)
        {
            if (plotGrowth == null)
                throw new ArgumentNullException("sertocrt");

            chartFormat = plotGrowth;
        }

        private void ParseSeries(IList<BiffRecordRaw> data, ref int iInd)
        {
            chartSeries.Parse(data, ref iInd);
        }

        /// <summary>
        /// Three outcomes, decided by ReadSeriesRecords. A complete group becomes a new series. A
        /// group without an end is kept as raw chart records. Any other group is treated as
        /// error-bar data for an existing series.
        /// </summary>
        private void ParseSeriesRecords(IList<BiffRecordRaw> data, ref int iInd, Dictionary<int, int> hash)
        {
            List<BiffRecordRaw> serieRecList;
            int nBeginCount;
            bool bFoundEnd;

            if (data == null)
                throw new ArgumentNullException("data");

            serieRecList = new List<BiffRecordRaw>();
            nBeginCount = 0;
            bFoundEnd = false;

            if (ReadSeriesRecords(data, serieRecList, ref iInd, ref nBeginCount, ref bFoundEnd))
            {
                int n = 0;
                // The series is built from the collected list on its own, so its local index
                // starts at 0.
                ChartSerie newSerie = new ChartSerie(ReservedHandle, chartSeries, serieRecList, ref n);
                chartSeries.Add(newSerie);

                // Records the new series' position under the stream key, for use by later
                // data-label and error-bar lookups.
                hash[nBeginCount] = chartSeries.Count - 1;
                return;
            }

            // An unterminated group is kept as raw records so that nothing read is lost.
            if (!bFoundEnd)
            {
                int count = serieRecList.Count;
                for (int i = 0; i < count; i++)
                {
                    chartRecords.Add(serieRecList[i]);
                }
                return;
            }

            // When the key is not mapped, the raw key itself is used as the series index.
            if (hash.ContainsKey(nBeginCount))
            {
                nBeginCount = hash[nBeginCount];
            }

            XlsChartSerie serie = chartSeries[nBeginCount];
            if (serie != null)
            {
                serie.ParseErrorBars(serieRecList);
                return;
            }

            // Error bars for a series that is not yet built are parked by index. Dictionary.Add
            // throws if the same index is parked twice.
            if (errorBarRecords == null)
                errorBarRecords = new Dictionary<int, List<BiffRecordRaw>>();

            errorBarRecords.Add(nBeginCount, serieRecList);
        }

        private void ParseShtProps(IList<BiffRecordRaw> data, ref int iInd)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            BiffRecordRaw record = data[iInd];
            record.CheckTypeCode(TBIFFRecord.ChartShtprops);

            // Replaces any earlier sheet-properties value, and consumes exactly one record.
            chartOptions = (ChartSheetPropsRecord)record.Clone();

            ++iInd;
        }

        private void ParseDefaultText(IList<BiffRecordRaw> data, ref int iInd)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            BiffRecordRaw record = data[iInd];
            record.CheckTypeCode(TBIFFRecord.ChartDefaultText);

            ChartDefaultTextRecord dText = (ChartDefaultTextRecord)record.Clone();
            // The text ID keys the stored group. A later default-text record with the same ID
            // overwrites the earlier group through the indexer.
            int textID = (int)dText.TextID;

            ++iInd;

            // The text group must follow the default-text record directly.
            List<BiffRecordRaw> textRecordList = ReadTextRecords(data, ref iInd);
            biffRecordGroups[textID] = textRecordList;
        }

        /// <summary>
        /// Returns the Text record, its Begin and every following record up to and including the
        /// first End, with iInd left after that End.
        /// </summary>
        private List<BiffRecordRaw> ReadTextRecords(IList<BiffRecordRaw> data, ref int iInd)
        {
            BiffRecordRaw record;
            List<BiffRecordRaw> recordList = null;

            if (data == null)
                throw new ArgumentNullException("data");

            if (iInd < 0 || iInd > data.Count)
                throw new ArgumentOutOfRangeException("iInd", OfficeKnownException.CommonErrorMessage);

            record = data[iInd];
            record.CheckTypeCode(TBIFFRecord.ChartText);

            recordList = new List<BiffRecordRaw>();
            recordList.Add(record);

            ++iInd;
            record = data[iInd];
            record.CheckTypeCode(TBIFFRecord.Begin);
            recordList.Add(record);

            // Nesting is not tracked: the first End of any depth ends the group.
            do
            {
                ++iInd;

                record = data[iInd];
                recordList.Add(record);
            }
            while (record.TypeCode != TBIFFRecord.End);

            ++iInd;
            return recordList;
        }

        private XlsChartTextArea CreateTextArea(IList<BiffRecordRaw> data, ref int iInd)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            BiffRecordRaw record = data[iInd];
            record.CheckTypeCode(TBIFFRecord.ChartText);

            // The constructor consumes the text record group and advances iInd.
            return new ChartTextArea(ReservedHandle, this, data, ref iInd);
        }

        /// <summary>
        /// Expects a plot-area record followed directly by a frame record. The frame group is read
        /// by the inner plot area, which advances iInd.
        /// </summary>
        private void ParsePlotArea(IList<BiffRecordRaw> data, ref int iInd)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            BiffRecordRaw record = data[iInd];
            record.CheckTypeCode(TBIFFRecord.ChartPlotArea);
            ++iInd;

            record = data[iInd];
            record.CheckTypeCode(TBIFFRecord.ChartFrame);
            InnerPlotArea.ReadEmbeddedData(data, ref iInd);
        }

        private void ParseAxesUsed(IList<BiffRecordRaw> data, ref int iInd)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            BiffRecordRaw record = data[iInd];
            record.CheckTypeCode(TBIFFRecord.ChartAxesUsed);

            // Only the default primary and secondary format lists are cleared. The record itself
            // is not kept, and one record is consumed.
            primaryAxes.GetDefaultFormats().PrimaryFormats.Clear();
            primaryAxes.GetDefaultFormats().SecondaryFormats.Clear();
            ++iInd;
        }

        private void ParseAxisParent(IList<BiffRecordRaw> data, ref int iInd)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            AxisParentRecord axisParent;
            BiffRecordRaw record = data[iInd];
            record.CheckTypeCode(TBIFFRecord.ChartAxisParent);

            axisParent = (AxisParentRecord)record.Clone();
            // Index 0 selects the primary axes and 1 the secondary. Any other value throws. iInd
            // is not advanced here, so ReadChartRecords starts on the axis-parent record itself.
            ushort axseType = axisParent.Index;

            switch (axseType)
            {
                case 0x0:
                    primaryAxes.ReadChartRecords(data, ref iInd);
                    break;

                case 0x01:
                    secondaryAxes.ReadChartRecords(data, ref iInd);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("record type");
            }
        }

        private void ParseDataTable(IList<BiffRecordRaw> data, ref int iInd)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            BiffRecordRaw record = data[iInd];
            record.CheckTypeCode(TBIFFRecord.ChartDat);

            // The flag is set before the data table object reads and consumes its records.
            hasDataTable = true;

            dataTable = new ChartDataTableXls(ReservedHandle, this, data, ref iInd);
        }

        /// <summary>
        /// Routes a text area by its link type. Chart titles keep the whole area. Axis titles keep
        /// only the text. Data labels are resolved to a point. Other link types are ignored. A list
        /// is returned only for a data label whose series is not yet in the collection, and null
        /// otherwise.
        /// </summary>
        private List<XlsChartTextArea> AssignTextArea(XlsChartTextArea newText, Dictionary<int, int> hash)
        {
            if (newText == null)
                throw new ArgumentNullException("newText");

            ChartObjectLinkRecord objectLink = newText.ObjectLink;
            // A text area without an object link is rejected with the same parameter name.
            if (objectLink == null)
                throw new ArgumentNullException("newText");

            List<XlsChartTextArea> txtList = null;
            ObjectTextLinkType type = objectLink.LinkType;

            switch (type)
            {
                case ObjectTextLinkType.Chart:
                    m_title = newText;
                    break;

                case ObjectTextLinkType.XAxis:
                    CategoryAxisTitle = newText.Text;
                    break;

                case ObjectTextLinkType.YAxis:
                    ValueAxisTitle = newText.Text;
                    break;

                case ObjectTextLinkType.ZAxis:
                    SeriesAxisTitle = newText.Text;
                    break;

                case ObjectTextLinkType.DataLabel:
                    // ObjectId is first looked up in the hash. Example: with hash {3→1}, ObjectId
                    // 3 resolves to series 1. If only one series exists, 1 is not below the count
                    // of 1, so the label is returned for later assignment as a trend label.
                    int seriesIndex = objectLink.ObjectId;
                    int pointIndex = objectLink.VariableIndex;
                    if (hash.ContainsKey(seriesIndex))
                    {
                        seriesIndex = hash[seriesIndex];
                    }

                    if (seriesIndex < chartSeries.Count)
                    {
                        XlsChartSerie serie = chartSeries[seriesIndex];
                        // VariableIndex selects the point within the resolved series.
                        XlsChartDataPoint point = (XlsChartDataPoint)serie.DataPoints[pointIndex];
                        point.SetDataLabels(newText);
                    }
                    else
                    {
                        txtList = new List<XlsChartTextArea>();
                        txtList.Add(newText);
                    }
                    break;
            }

            return txtList;
        }
    }
}
