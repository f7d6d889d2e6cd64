/// <summary>
/// Multiplies a color's second component by the parameters' factor and clamps the product, passing
/// the first, third and fourth components through unchanged.
/// </summary>
internal class SpriteScaler : ColorFilter
{
    public override ColorComponents Scale(ColorComponents color)
    {
        return new ColorComponents(color.GetFirst(), ColorMath.Clamp(color.GetSecond() * this.GetParameters().GetFactor()), color.GetThird(), color.GetFourth());
    }

    protected override ColorFilter Create()
    {
        return new SpriteScaler();
    }
}
