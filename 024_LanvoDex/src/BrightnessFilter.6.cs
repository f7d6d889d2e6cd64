/// <summary>
/// Maps each colour to one whose third component is set to 255 times fun().yml(), passed through
/// AngleMath.zaa; the other override returns a fresh BrightnessFilter.
/// </summary>
internal class BrightnessFilter : PointMapper
{
    public override Colour __n5feceb66ffc86f38d952786c(Colour A_0)
    {
        return new Colour(A_0.sjr(), A_0.sjs(), AngleMath.zaa(255d * fun().yml()), A_0.sju());
    }

    protected override PointMapper __n5feceb66ffc86f38d952786c()
    {
        return new BrightnessFilter();
    }
}
