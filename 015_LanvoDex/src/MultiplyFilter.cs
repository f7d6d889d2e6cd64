/// <summary>
/// Multiplies a colour's HSL hue by hzi().aezq() and rebuilds the colour, keeping value.xyw() as
/// given; the parameterless override returns a fresh instance.
/// </summary>
internal class MultiplyFilter : ColorEffect
{
    public override ColorValue __n4e07408562bedb8b60ce05c1(ColorValue value)
    {
        HslColor hsl = new HslColor(value);
        hsl.Hue = hsl.Hue * this.hzi().aezq();
        return new ColorValue(value.xyw(), hsl.ToRgb());
    }

    protected override ColorEffect __n4e07408562bedb8b60ce05c1()
    {
        return new MultiplyFilter();
    }

    public MultiplyFilter()
    {
    }
}
