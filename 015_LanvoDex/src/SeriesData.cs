/*
 * Supplies chart data points by index, from an explicitly set series or, if none is set, from the
 * series that Source targets.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal partial class SeriesData
{
    private ChartValueSeries activeSeries;
    private NamedAction2 source;

    internal ChartValueSeries ActiveSeries
    {
        get
        {
            if (activeSeries != null)
            {
                return activeSeries;
            }
            if (source == null)
            {
                return null;
            }
            return source.Target;
        }
        set
        {
            activeSeries = value;
        }
    }

    internal NamedAction2 Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
        }
    }

    public DataPoint2 GetEntry(int index)
    {
        // With no series, a placeholder is made whose text is the 1-based position, so index 2
        // yields "3".
        if (ActiveSeries == null)
        {
            return new StringChartValue(index, (index + 1).ToString());
        }
        // An empty slot in a string or multi-level string series becomes a one-item category
        // range, from index to index + 1.
        if (ActiveSeries.Items[index] == null
            && (ActiveSeries.ValueType == DmlChartValueType.String || ActiveSeries.ValueType == DmlChartValueType.MultiLvlString))
        {
            return new CategoryRange(index, index + 1);
        }
        return (DataPoint2)ActiveSeries.Items[index];
    }
}
