// Written from its callers: the data reference of a chart series (c:numRef / c:strRef: its cached values), the fallback source of
// 062 ChartDataSource (get_Source reads Parent(); 062 ChartLabelsReader.ReadDataReference fills it), as 015 NamedAction2 is for 015 SeriesData.
internal class SeriesValuesReference
{
    private ChartSeriesValues values;

    internal ChartSeriesValues Parent()
    {
        return values;
    }

    internal void Parent(ChartSeriesValues value)
    {
        values = value;
    }
}
