/// <summary>
/// Scales the third of four color components by the parameters' scale factor, clamps the product,
/// and copies the other three components unchanged.
/// </summary>
internal class ScalingTransform : ComponentTransform
{
    /// <summary>
    /// scale the third component by the transform's scale factor
    /// </summary>
    public override ColorComponents Apply(ColorComponents value)
    {
        float first = value.GetFirst();
        // For example, a third component of 0.25 with scale 2 gives 0.5 before clamping.
        return new ColorComponents(first, value.GetSecond(), AlphaCalculator.Clamp(value.GetThird() * this.GetParameters().GetScale()), value.GetFourth());
    }

    protected override ComponentTransform CreateInstance()
    {
        ScalingTransform transform = new ScalingTransform();

        return transform;
    }

    public ScalingTransform()
    {
    }
}
