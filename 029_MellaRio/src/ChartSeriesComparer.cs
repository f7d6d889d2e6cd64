/*
 * Orders ChartSeries2 objects for non-generic sorts. They go ascending by Order(), and ties are
 * broken ascending by SeriesIndex(). The result is 0 only when both match.
 */
using System.Collections;

internal class ChartSeriesComparer : IComparer
{
    public int Compare(object first, object second)
    {
        // The casts throw InvalidCastException for any other object type.
        ChartSeries2 left = (ChartSeries2)first;
        ChartSeries2 right = (ChartSeries2)second;

        if (left.Order() > right.Order())
        {
            return 1;
        }

        if (left.Order() != right.Order())
        {
            return -1;
        }

        if (left.SeriesIndex() < right.SeriesIndex())
        {
            return -1;
        }

        if (left.SeriesIndex() > right.SeriesIndex())
        {
            return 1;
        }

        return 0;
    }
}
