/// <summary>
/// Supplies two layouts for its owner and index, a plot area built with 3 and 10 and a legend built
/// with 3 and 1, and reports a non-fixed size.
/// </summary>
internal class FixedLayoutSet : LayoutSetBase
{
    public FixedLayoutSet(LayoutOwner owner, int index)
    : base(owner, index)
    {
    }

    public override bool IsFixedSize
    {
        get
        {
            return false;
        }
    }

    protected override ChartLayout[] CreateLayouts()
    {
        return new ChartLayout[2]
        {
            new PlotAreaLayout(3, 10, this.owner, this.index),
            new LegendLayout(3, 1, this.owner, this.index)
        };
    }
}
