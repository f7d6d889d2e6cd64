/// <summary>
/// Maps each colour by multiplying its second component by fun().yml() and passing the product
/// through AngleMath.zaa, leaving the other components unchanged; the other override returns a
/// fresh SaturationFilter.
/// </summary>
internal class SaturationFilter : PointMapper
{
    public override Colour __n5feceb66ffc86f38d952786c(Colour A_0)
    {
        return new Colour(A_0.sjr(), AngleMath.zaa(A_0.sjs() * fun().yml()), A_0.sjt(), A_0.sju());
    }

    protected override PointMapper __n5feceb66ffc86f38d952786c()
    {
        return new SaturationFilter();
    }
}
