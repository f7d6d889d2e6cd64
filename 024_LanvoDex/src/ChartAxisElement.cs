/// <summary>
/// A chart element whose IsReversed is always false and which declares exactly two child
/// descriptors: a tick mark spec followed by a grid line spec.
/// </summary>
internal class ChartAxisElement : ChartElementBase
{
    public ChartAxisElement(ChartElementParent parent, int index)
        : base(parent, index)
    {
    }

    public override bool IsReversed
    {
        get
        {
            return false;
        }
    }

    protected override ChildDescriptor[] __nef2d127de37b942baad06145()
    {
        return new ChildDescriptor[]
        {
            new TickMarkSpec(3, 10, tcx, tcw),
            new GridLineSpec(3, 1, tcx, tcw)
        };
    }
}
