// The names 015 SurfaceSeriesRenderer and LabelLayout call on a data point's per-point options (015 StateCache): the options at an index and whether any point has its own.
internal partial class StateCache
{
    internal ParseState2 pvs(int index)
    {
        return this[index];
    }

    internal bool pvs()
    {
        return HasEntries;
    }
}
