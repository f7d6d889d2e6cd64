/// <summary>
/// Chart layout that is never disabled. It supplies two series definitions, an spr1538 and an
/// spr2640, and both also receive odd and odc.
/// </summary>
internal class StandardChartLayout : ChartLayoutBase
{
    public StandardChartLayout(spr182 owner, int index)
        : base(owner, index)
    {
    }

    public override bool IsDisabled
    {
        get
        {
            return false;
        }
    }

    protected override SeriesDefinition[] __n5feceb66ffc86f38d952786c()
    {
        return new SeriesDefinition[] { new spr1538(3, 10, odd, odc), new spr2640(3, 1, odd, odc) };
    }
}
