/// <summary>
/// Keeps alpha, red and green from the input and replaces blue with the amount times 255, clamped
/// to a byte.
/// </summary>
internal class AlphaColorTransform : ColorTransformBase
{
    public override ArgbColor Transform(ArgbColor color)
    {
        return new ArgbColor(color.GetAlpha(), color.GetRed(), color.GetGreen(), ColorMath.ClampToByte(255d * GetAmount().GetValue()));
    }
    protected override ColorTransformBase CreateCopy()
    {
        return new AlphaColorTransform();
    }
}
