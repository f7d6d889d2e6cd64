/// <summary>
/// Builds a new color from the input color and a product of two values.
/// </summary>
internal class ScaleFilter : ColorFilter
{
    public override ColorValue Apply(ColorValue A_0)
    {
        return new ColorValue(Arithmetic.ᜂ(A_0.ᜁ() * ᜂ().ᜀ()), A_0);
    }

    protected override ColorFilter CreateInstance()
    {
        return new ScaleFilter();
    }
}
