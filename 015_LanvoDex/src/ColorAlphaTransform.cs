/// <summary>
/// Returns a color whose red channel is raised by the parameter value times 255, rounded; alpha,
/// green and blue stay unchanged.
/// </summary>
internal class ColorAlphaTransform : TransformBase
{
    public override Color2 Transform(Color2 color)
    {
        return new Color2(color.GetAlpha(), color.GetRed() + MathHelper.RoundToInt(255d * GetParameter().GetValue()), color.GetGreen(), color.GetBlue());
    }

    protected override TransformBase CreateNew()
    {
        return new ColorAlphaTransform();
    }
}
