// The names the 015 chart renderers call on a series' value column (015 SeriesData: the active value series or the one its source reference names), its value series (015 ChartValueSeries) a chart value (015 DataPoint2) and a series' point options (015 StateCache), each onto the member that holds it.
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal partial class SeriesData
{
    // ChartSeriesBuilder (GetPoint), DataLabelAccessor (ItemAt), LabelLayout/SurfaceSeriesRenderer (aoaf), ChartPlaneLayout (GetItem): the value at an index.
    public DataPoint2 GetPoint(int index)
    {
        return GetEntry(index);
    }

    public DataPoint2 ItemAt(int index)
    {
        return GetEntry(index);
    }

    public DataPoint2 aoaf(int index)
    {
        return GetEntry(index);
    }

    public DataPoint2 GetItem(int index)
    {
        return GetEntry(index);
    }

    // ChartSeriesBuilder.BuildSeries: the value series read and replaced.
    internal ChartValueSeries GetSeries()
    {
        return ActiveSeries;
    }

    internal void SetSeries(ChartValueSeries value)
    {
        ActiveSeries = value;
    }
}

internal partial class ChartValueSeries
{
    // DmlChartBase stacked totals: the value type and a value added at its index.
    public DmlChartValueType GetValueType()
    {
        return ValueType;
    }

    public void AddValue(DataPoint2 item)
    {
        Add(item);
    }

    // SeriesTextSource: the values by index (advj()[0] is the series name cell).
    public Hashtable advj()
    {
        return Items;
    }
}

internal abstract partial class DataPoint2
{
    // ChartSeriesBuilder, DmlChartBase: the value as a number.
    internal float GetValue()
    {
        return Value;
    }

    // DataLabelAccessor: the value as a number and as label text.
    internal float ToNumber()
    {
        return Value;
    }

    internal string ToText()
    {
        return GetLabel();
    }
}

internal partial class StateCache
{
    // ChartSeriesBuilder legend keys: the options of the point at an index (the indexer).
    internal ParseState2 GetPointStyle(int index)
    {
        return this[index];
    }
}
