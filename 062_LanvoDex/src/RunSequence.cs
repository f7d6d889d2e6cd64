// One run of 015 RegionMerger: a row of the text flow (015 RowCollection) with the columns already matched to a tracked region marked taken.
internal class RunSequence
{
    private readonly RowCollection row;

    private readonly bool[] taken;

    internal RunSequence(RowCollection row)
    {
        this.row = row;
        taken = new bool[row.vrf()];
    }

    // The row.
    internal RowCollection ozb()
    {
        return row;
    }

    // Whether the column at the index is taken.
    internal bool ozc(int index)
    {
        return taken[index];
    }

    // Marks the column taken.
    internal void ozd(int column)
    {
        taken[column] = true;
    }
}
