/// <summary>
/// Multiplies the alpha by the parameter value, clamps it to a byte, and builds the result from
/// that alpha and the original color.
/// </summary>
internal class AlphaScaler : ColorFilter
{
    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(ColorMath.ClampToByte(color.GetAlpha() * GetParameter().GetValue()), color);
    }

    protected override ColorFilter Create()
    {
        return new AlphaScaler();
    }
}
