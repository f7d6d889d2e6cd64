/// <summary>
/// Returns chart values by index from a value format. The explicitly set Series comes first, then
/// the Source text body's format, and null if neither exists. With no format, GetItem returns a
/// string value of index plus one, so index 0 gives "1". A null stored value becomes a constant of
/// index plus one only for the String or MultiLvlString types. In every other case the stored value
/// is cast and returned, and that value may itself be null.
/// </summary>
internal class ChartDataSource
{
    private NumericValueFormat series;

    private TextBody source;

    internal NumericValueFormat Series
    {
        get
        {
            if ((series != null))
            {
                return series;
            }
            if ((source == null))
            {
                return null;
            }
            return source.GetValueFormat();
        }
        set
        {
            series = value;
        }
    }

    internal TextBody Source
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

    public ChartValueBase GetItem(int index)
    {
        if ((this.Series == null))
        {
            int next = (index + 1);
            return new StringChartValue(index, next.ToString());
        }
        if ((this.Series.GetValues()[index] == null))
        {
            if ((this.Series.GetValueType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.String)
                || (this.Series.GetValueType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.MultiLvlString))
            {
                return new ConstantChartValue(index, (index + 1));
            }
        }
        return ((ChartValueBase)(this.Series.GetValues()[index]));
    }
}
