/// <summary>
/// Feeds the color to a ColorAdjuster tuned by the parameter's value, then builds a new Color from
/// the original red and the adjuster's result.
/// </summary>
internal class PixelPairTransform : Effect
{
    public PixelPairTransform()
    {
    }

    public override Color Apply(Color color)
    {
        ColorAdjuster adjuster = new ColorAdjuster(color);
        adjuster.Adjust(GetParameter().GetValue());
        return new Color(color.GetRed(), adjuster.GetResult());
    }

    protected override Effect CreateNew()
    {
        return new PixelPairTransform();
    }
}
