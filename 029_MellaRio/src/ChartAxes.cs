/*
 * Groups one chart axis set (primary or secondary) with its category, value and series axes, its
 * position record and its share of the chart's default formats, and converts them to and from a
 * flat list of BIFF chart records. ReadRecords walks a ChartAxisParent record and its Begin/End
 * block, passing each axis, text and chart-format sub-block to a parser that consumes it.
 * WriteRecords emits the same structure in a fixed order. The primary and secondary sets of one
 * chart share a single ChartDefaultFormatsCollection, so CreateDefaultFormats must run before any
 * chart-format record is parsed.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal class ChartAxes : XlsObject
{
    /// <summary>
    /// Axis index 0 marks the primary set; every other value makes IsPrimary false, so this record
    /// must exist before IsPrimary is read.
    /// </summary>
    private ChartAxisParentRecord parentRecord;
    /// <summary>
    /// Captured while reading; only applied to the plot area and written back when this set is
    /// primary.
    /// </summary>
    private ChartPosRecord posRecord;
    private XlsChartCategoryAxis categoryAxis;
    private XlsChartValueAxis valueAxis;
    private XlsChartSeriesAxis seriesAxis;
    /// <summary>
    /// Nearest XlsChart ancestor, resolved by SetOwnerChart at construction and again on each
    /// clone.
    /// </summary>
    internal XlsChart OwnerChart;
    /// <summary>
    /// Shared with the other axis set of the same chart; IsPrimary picks which half of it this set
    /// uses.
    /// </summary>
    private ChartDefaultFormatsCollection defaultFormats;

    internal ChartAxes(AppHost application, object parent) : this(application, parent, true)
    {
    }

    /// <summary>
    /// The parent record is created first because IsPrimary reads its axis index, which the new
    /// axes take as their primary flag. Construction throws ArgumentException when no XlsChart
    /// ancestor exists.
    /// </summary>
    internal ChartAxes(AppHost application, object parent, bool createAxes) : base(application, parent)
    {
        parentRecord = (ChartAxisParentRecord)RecordFactory2.GetRecord(TBIFFRecord.ChartAxisParent);
        if (createAxes)
        {
            categoryAxis = new MellaRio.Charts.ChartCategoryAxis(application, this, AxisType.Category, IsPrimary);
            valueAxis = new MellaRio.Charts.ChartValueAxis(application, this, AxisType.Value, IsPrimary);
        }

        // Any non-zero axis index is normalized to 1.
        if (!IsPrimary)
        {
            parentRecord.SetAxisIndex((ushort)1);
        }

        SetOwnerChart();
    }

    private void SetOwnerChart()
    {
        OwnerChart = (XlsChart)FindParent(typeof(XlsChart));
        if (OwnerChart == null)
        {
            throw new ArgumentException(RecordTableEnumerator.GetString("", 9));
        }
    }

    /// <summary>
    /// Expects offset on the ChartAxisParent record, with a Begin record right after it. On return
    /// offset points just past the matching End record.
    /// </summary>
    internal void ReadRecords(IList<BiffRecordRaw> records, ref int offset)
    {
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 4));
        }

        parentRecord = (ChartAxisParentRecord)records[offset];
        offset++;
        BiffRecordRaw record = records[offset];
        record.CheckTypeCode(TBIFFRecord.Begin);
        offset++;
        // Nested Begin blocks are skipped whole rather than counted, so depth only drops from 1 to
        // 0 at this block's own End.
        int depth = 1;

        // Each sub-parser leaves offset on the last record it consumed, because the increment at
        // the bottom of the loop moves to the next one. Unknown record types are passed over.
        while (depth != 0)
        {
            record = records[offset];
            TBIFFRecord code = record.TypeCode;
            switch (code)
            {
                case TBIFFRecord.ChartText:
                    ParseText(records, ref offset);
                    break;
                case TBIFFRecord.ChartEndBlock:
                    break;
                case TBIFFRecord.ChartChartFormat:
                    ParseChartFormat(records, ref offset);
                    break;
                case TBIFFRecord.ChartAxis:
                    ParseAxis(records, ref offset);
                    break;
                case TBIFFRecord.Begin:
                    // SkipBeginEndBlock gives the index after the nested block; the minus one
                    // balances the loop increment.
                    offset = BiffRecordRaw.SkipBeginEndBlock(records, offset) - 1;
                    break;
                case TBIFFRecord.End:
                    depth--;
                    break;
                case TBIFFRecord.ChartPlotArea:
                    // The position is applied only if a ChartPos record came before the plot area
                    // in this block; one that comes later is stored but not applied.
                    MellaRio.Charts.ChartPlotArea plotArea = new MellaRio.Charts.ChartPlotArea(ReservedHandle, OwnerChart, records, ref offset);
                    if (plotArea != null && posRecord != null)
                    {
                        plotArea.X = posRecord.GetX();
                        plotArea.IsXMode = true;
                        plotArea.Y = posRecord.GetY();
                        plotArea.IsYMode = true;
                        plotArea.Width = posRecord.GetWidth();
                        plotArea.Height = posRecord.GetHeight();
                    }

                    OwnerChart.PlotArea = plotArea;
                    break;
                case TBIFFRecord.ChartPos:
                    posRecord = (ChartPosRecord)record;
                    break;
            }

            // Advancing past the End record here is what leaves offset after the block when the
            // loop exits.
            offset++;
        }
    }

    /// <summary>
    /// Picks the axis kind from the ChartAxis record's type. Whether the axis is primary comes from
    /// this set's axis index, not from the axis record. An unrecognized axis type throws.
    /// </summary>
    private void ParseAxis(IList<BiffRecordRaw> records, ref int offset)
    {
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 6));
        }

        BiffRecordRaw record = records[offset];
        record.CheckTypeCode(TBIFFRecord.ChartAxis);
        ChartAxisRecord axisRecord = (ChartAxisRecord)records[offset];
        ChartAxisRecord.ChartAxisType axisType = axisRecord.GetAxisType();
        switch (axisType)
        {
            case ChartAxisRecord.ChartAxisType.CategoryAxis:
                categoryAxis = new MellaRio.Charts.ChartCategoryAxis(ReservedHandle, this, records, ref offset, parentRecord.GetAxisIndex() == 0);
                break;
            case ChartAxisRecord.ChartAxisType.ValueAxis:
                valueAxis = new MellaRio.Charts.ChartValueAxis(ReservedHandle, this, records, ref offset, parentRecord.GetAxisIndex() == 0);
                break;
            case ChartAxisRecord.ChartAxisType.SeriesAxis:
                seriesAxis = new MellaRio.Charts.ChartSeriesAxis(ReservedHandle, this, records, ref offset, parentRecord.GetAxisIndex() == 0);
                break;
            default:
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 6));
        }

        // The axis constructor leaves offset after its records, so stepping back one keeps
        // ReadRecords' increment in step.
        offset--;
    }

    /// <summary>
    /// Attaches the parsed text as a title by its link target: YAxis to the value axis, XAxis to
    /// the category axis, ZAxis to the series axis. If that axis has not been read yet, or the link
    /// is any other kind, the text is parsed but not kept here.
    /// </summary>
    private void ParseText(IList<BiffRecordRaw> records, ref int offset)
    {
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 7));
        }

        XlsChartTextArea textArea = new MellaRio.Charts.ChartTextArea(ReservedHandle, this);
        // Parse returns the next unread index; subtracting one matches ReadRecords' increment.
        offset = textArea.Parse(records, offset) - 1;
        ObjectTextLinkType linkType = textArea.ObjectLink.GetLinkObject();
        switch (linkType)
        {
            case ObjectTextLinkType.YAxis:
                if (valueAxis != null)
                {
                    valueAxis.SetTitle(textArea);
                }

                break;
            case ObjectTextLinkType.XAxis:
                if (categoryAxis != null)
                {
                    categoryAxis.SetTitle(textArea);
                }

                break;
            case ObjectTextLinkType.ZAxis:
                if (seriesAxis != null)
                {
                    seriesAxis.SetTitle(textArea);
                }

                break;
        }
    }

    /// <summary>
    /// Adds each parsed format to this set's half of the shared collection, so defaultFormats must
    /// already be assigned.
    /// </summary>
    private void ParseChartFormat(IList<BiffRecordRaw> records, ref int offset)
    {
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 10));
        }

        XlsChartFormatCollection formats = IsPrimary ? defaultFormats.PrimaryFormats : defaultFormats.SecondaryFormats;
        XlsChartFormat format = new MellaRio.Charts.ChartFormat(ReservedHandle, formats);
        format.Parse(records, ref offset);
        formats.Add(format, false);
        offset--;
    }

    /// <summary>
    /// Output order: a copy of the parent record, Begin, the primary-only position, each axis's
    /// data, then each axis's title, then the plot area and primary formats (or the secondary
    /// formats), then End.
    /// </summary>
    public void WriteRecords(RecordArrayList records)
    {
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 7));
        }

        // With no parent record nothing is written, not even Begin/End.
        if (parentRecord == null)
        {
            return;
        }

        // The series axis is written only for chart types listed in DEF_SUPPORT_SERIES_AXIS, and
        // only for the primary set. A series axis held in other cases stays in memory but is
        // dropped from the output.
        bool hasSeriesAxis = Array.IndexOf<ExcelChartType>(XlsChart.DEF_SUPPORT_SERIES_AXIS, OwnerChart.ChartType) != -1;
        records.AddRecord((IRecordStorage)(BiffRecordRaw)parentRecord.Clone());
        records.AddRecord((IRecordStorage)RecordFactory2.GetRecord(TBIFFRecord.Begin));

        if (posRecord != null && IsPrimary)
        {
            records.AddRecord((IRecordStorage)(BiffRecordRaw)posRecord.Clone());
        }

        if (categoryAxis != null)
        {
            categoryAxis.SerializeDataToList(records);
        }

        if (valueAxis != null)
        {
            valueAxis.SerializeDataToList(records);
        }

        if (seriesAxis != null && parentRecord.GetAxisIndex() == 0 && hasSeriesAxis)
        {
            seriesAxis.SerializeDataToList(records);
        }

        // Titles come after all axis data, not next to their own axis.
        if (categoryAxis != null)
        {
            categoryAxis.SerializeTitle(records);
        }

        if (valueAxis != null)
        {
            valueAxis.SerializeTitle(records);
        }

        if (seriesAxis != null && parentRecord.GetAxisIndex() == 0 && hasSeriesAxis)
        {
            seriesAxis.SerializeTitle(records);
        }

        // Only the primary set writes the chart's plot area.
        if (IsPrimary)
        {
            OwnerChart.SerializePlotArea(records);
            defaultFormats.PrimaryFormats.SerializeDataToList(records);
        }
        else
        {
            defaultFormats.SecondaryFormats.SerializeDataToList(records);
        }

        records.AddRecord((IRecordStorage)RecordFactory2.GetRecord(TBIFFRecord.End));
    }

    /// <summary>
    /// Creates a fresh parent record on first access if none is held.
    /// </summary>
    internal ChartAxisParentRecord AxisParentRecord
    {
        get
        {
            if (parentRecord == null)
            {
                parentRecord = (ChartAxisParentRecord)RecordFactory2.GetRecord(TBIFFRecord.ChartAxisParent);
            }

            return parentRecord;
        }
    }

    public XlsChartFormatCollection ActiveFormats
    {
        get
        {
            if (IsPrimary)
            {
                return defaultFormats.PrimaryFormats;
            }

            return defaultFormats.SecondaryFormats;
        }
    }

    public bool IsPrimary
    {
        get
        {
            return parentRecord.GetAxisIndex() == 0;
        }
    }

    public XlsChartCategoryAxis CategoryAxis
    {
        get
        {
            return categoryAxis;
        }
        set
        {
            categoryAxis = value;
        }
    }

    public XlsChartValueAxis ValueAxis
    {
        get
        {
            return valueAxis;
        }
        set
        {
            valueAxis = value;
        }
    }

    public XlsChartSeriesAxis SeriesAxis
    {
        get
        {
            return seriesAxis;
        }
        set
        {
            seriesAxis = value;
        }
    }

    /// <summary>
    /// Looks up the XlsChart ancestor on every call and throws ArgumentException if there is none.
    /// </summary>
    internal XlsChart Chart
    {
        get
        {
            object parent = FindParent(typeof(XlsChart));
            if (parent == null)
            {
                throw new ArgumentException(RecordTableEnumerator.GetString("", 4));
            }

            return parent as XlsChart;
        }
    }

    public ChartDefaultFormatsCollection DefaultFormats
    {
        get
        {
            return defaultFormats;
        }
    }

    /// <summary>
    /// Builds one collection over the chart's primary and secondary axis sets and assigns it to
    /// both, replacing any earlier one.
    /// </summary>
    public void CreateDefaultFormats()
    {
        ChartDefaultFormatsCollection formats = new ChartDefaultFormatsCollection(ReservedHandle, Chart.PrimaryParentAxis, Chart.SecondaryParentAxis);
        Chart.PrimaryParentAxis.defaultFormats = formats;
        Chart.SecondaryParentAxis.defaultFormats = formats;
        // While the workbook is loading, no format is added here, since formats come from the
        // records that ParseChartFormat reads.
        if (!OwnerChart.ParentWorkbook.Loading)
        {
            XlsChartFormat format = new MellaRio.Charts.ChartFormat(ReservedHandle, formats.PrimaryFormats);
            formats.PrimaryFormats.Add(format, false);
        }
    }

    /// <summary>
    /// Turns this set into a secondary set: a new parent record with index 1 and a fresh position
    /// record. Existing category and value axes are kept; only missing ones are created. No series
    /// axis is created.
    /// </summary>
    public void CreateAxes(bool createAxes)
    {
        parentRecord = (ChartAxisParentRecord)RecordFactory2.GetRecord(TBIFFRecord.ChartAxisParent);
        parentRecord.SetAxisIndex((ushort)1);
        posRecord = (ChartPosRecord)RecordFactory2.GetRecord(TBIFFRecord.ChartPos);
        if (!createAxes)
        {
            return;
        }

        if (categoryAxis == null)
        {
            categoryAxis = new MellaRio.Charts.ChartCategoryAxis(ReservedHandle, this, AxisType.Category, false);
        }

        if (valueAxis == null)
        {
            valueAxis = new MellaRio.Charts.ChartValueAxis(ReservedHandle, this, AxisType.Value, false);
        }
    }

    /// <summary>
    /// MemberwiseClone copies references, so the records, axes and formats are replaced below; axes
    /// that are null stay null in the clone.
    /// </summary>
    public ChartAxes CloneAxes(object parent, Dictionary<int, int> indexMap, Dictionary<string, string> nameMap)
    {
        ChartAxes clone = (ChartAxes)MemberwiseClone();
        clone.SetParent(parent);
        clone.SetOwnerChart();
        clone.parentRecord = (ChartAxisParentRecord)ArrayCloner.CloneObject(parentRecord);
        clone.posRecord = (ChartPosRecord)ArrayCloner.CloneObject(posRecord);

        // A primary clone gets its own copy of the formats. A secondary clone instead reuses the
        // formats of its new chart's primary set and copies its secondary formats into them, so
        // the primary set must already be attached to that chart.
        if (IsPrimary)
        {
            if (defaultFormats != null)
            {
                clone.defaultFormats = defaultFormats.CloneForPrimary(clone);
            }
        }
        else if (defaultFormats != null)
        {
            clone.defaultFormats = clone.Chart.PrimaryParentAxis.DefaultFormats;
            defaultFormats.CloneForSecondary(clone.defaultFormats, clone);
        }

        if (seriesAxis != null)
        {
            // The index and name maps go to each axis clone so references can be rewritten for the
            // copy.
            clone.seriesAxis = (XlsChartSeriesAxis)seriesAxis.Clone(clone, indexMap, nameMap);
        }

        if (valueAxis != null)
        {
            clone.valueAxis = (XlsChartValueAxis)valueAxis.Clone(clone, indexMap, nameMap);
        }

        if (categoryAxis != null)
        {
            clone.categoryAxis = (XlsChartCategoryAxis)categoryAxis.Clone(clone, indexMap, nameMap);
        }

        return clone;
    }

    /// <summary>
    /// Clears both major and minor gridlines on each axis that exists.
    /// </summary>
    public void HideGridLines()
    {
        if (categoryAxis != null)
        {
            categoryAxis.HasMajorGridLines = false;
            categoryAxis.HasMinorGridLines = false;
        }

        if (valueAxis != null)
        {
            valueAxis.HasMajorGridLines = false;
            valueAxis.HasMinorGridLines = false;
        }

        if (seriesAxis != null)
        {
            seriesAxis.HasMajorGridLines = false;
            seriesAxis.HasMinorGridLines = false;
        }
    }

    /// <summary>
    /// Passes the flag array to each axis that exists.
    /// </summary>
    internal void MarkUsedReferences(bool[] usedItems)
    {
        if (valueAxis != null)
        {
            valueAxis.MarkUsedReferences(usedItems);
        }

        if (categoryAxis != null)
        {
            categoryAxis.MarkUsedReferences(usedItems);
        }

        if (seriesAxis != null)
        {
            seriesAxis.MarkUsedReferences(usedItems);
        }
    }

    /// <summary>
    /// Passes the new index array to each axis that exists, in the same order as
    /// MarkUsedReferences.
    /// </summary>
    internal void UpdateReferenceIndexes(int[] indexes)
    {
        if (valueAxis != null)
        {
            valueAxis.UpdateReferenceIndexes(indexes);
        }

        if (categoryAxis != null)
        {
            categoryAxis.UpdateReferenceIndexes(indexes);
        }

        if (seriesAxis != null)
        {
            seriesAxis.UpdateReferenceIndexes(indexes);
        }
    }

    /// <summary>
    /// True clears the category axis and false clears the value axis; the series axis is never
    /// cleared here.
    /// </summary>
    internal void ClearAxisByFlag(bool isCategory)
    {
        if (isCategory)
        {
            categoryAxis = null;
            return;
        }

        valueAxis = null;
    }
}
