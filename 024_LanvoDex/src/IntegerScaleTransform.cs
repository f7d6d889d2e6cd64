/// <summary>
/// Rebuilds a pixel by converting each of its three color components through spr890.mho and
/// multiplying by fst().yev(). The result is limited by MathUtil2.ysi to the bounds 0 and 1 and
/// then converted back. The sfh component passes through unchanged. The copy factory returns a
/// fresh instance without settings.
/// </summary>
internal class IntegerScaleTransform : spr2525
{
    public IntegerScaleTransform()
    {
    }

    public IntegerScaleTransform(belsarel15 settings)
    {
        this.fsu(settings);
    }

    public override ArgbPixel __n5feceb66ffc86f38d952786c(ArgbPixel pixel)
    {
        for (; ; )
        {
            int red = ScaleComponent(pixel.sfi());
            int green = ScaleComponent(pixel.sfj());
            int blue = ScaleComponent(pixel.sfk());
            return new ArgbPixel(pixel.sfh(), red, green, blue);
        }
    }

    private int ScaleComponent(int component)
    {
        for (; ; )
        {
            double value = spr890.mho(component);
            value *= this.fst().yev();
            return spr890.mho(MathUtil2.ysi(value, 0.0, 1.0));
        }
    }

    protected override spr2525 __n5feceb66ffc86f38d952786c()
    {
        for (; ; ) { return new IntegerScaleTransform(); }
    }
}
