/// <summary>
/// Keeps alpha, green and blue from the input and replaces red with the amount times 255, clamped
/// to a byte.
/// </summary>
internal class TintColorTransform : ColorTransformBase
{
    public override ArgbColor Transform(ArgbColor color)
    {
        return new ArgbColor(color.GetAlpha(), ColorMath.ClampToByte(255d * GetAmount().GetValue()), color.GetGreen(), color.GetBlue());
    }
    protected override ColorTransformBase CreateCopy()
    {
        return new TintColorTransform();
    }
}
