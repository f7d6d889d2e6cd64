// The series list of the chart renderer (src/SegmentCollection.cs) under the name some chart label renderers use for SegmentAt.
internal partial class SegmentCollection
{
    internal ChartSeries2 GetSeries(int index)
    {
        return SegmentAt(index);
    }
}
