/// <summary>
/// Stores a level. GetItemBefore returns a new ValueReference at level 0; otherwise it looks up
/// Level - 1 through series.agsy() and passes this object's Owner to that item.
/// </summary>
internal class NumberedItem : OwnedObject
{
    private int level;

    public int Level
    {
        get { return level; }
        set { level = value; }
    }

    public ChartElement GetItemBefore(ChartSeries2 series)
    {
        if (Level == 0)
        {
            return new ValueReference();
        }
        ValueReference item = series.agsy().__nd4735e3a265e16eee03f5971(Level - 1);
        item.__nef2d127de37b942baad06145(Owner);
        return item;
    }
}
