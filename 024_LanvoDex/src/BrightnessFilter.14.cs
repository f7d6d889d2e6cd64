/// <summary>
/// Builds a new Placement from the input and its qnh() result plus spr1930.wwb(255.0 *
/// flv().wim()), and the parameterless override returns a fresh BrightnessFilter.
/// </summary>
class BrightnessFilter : PositionFilter
{
    public override Placement __n5feceb66ffc86f38d952786c(Placement A_0)
    {
        return new Placement(A_0.qnh() + spr1930.wwb(255.0 * flv().wim()), A_0);
    }
    protected override PositionFilter __n5feceb66ffc86f38d952786c()
    {
        return new BrightnessFilter();
    }
}
