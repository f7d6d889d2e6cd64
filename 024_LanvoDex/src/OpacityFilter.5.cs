/// <summary>
/// Offsets ynm() by AngleConverter.Convert(255 × ifr().afkx()) and pairs the sum with the input
/// color in a new GradientColor; the parameterless overload returns a new OpacityFilter.
/// </summary>
internal class OpacityFilter : PointTransformBase
{
    public override GradientColor __n4e07408562bedb8b60ce05c1(GradientColor color)
    {
        return new GradientColor(color.ynm() + AngleConverter.Convert(255.0 * ifr().afkx()), color);
    }

    protected override PointTransformBase __n4e07408562bedb8b60ce05c1()
    {
        return new OpacityFilter();
    }
}
