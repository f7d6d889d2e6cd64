/// <summary>
/// Multiplies only the blue channel by the parameter value, clamped to a byte; alpha, red and green
/// pass through unchanged.
/// </summary>
internal class ComponentScaler : ColorFilter
{
    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(color.GetAlpha(), color.GetRed(), color.GetGreen(), ColorMath.ClampToByte(color.GetBlue() * GetParameter().GetValue()));
    }

    protected override ColorFilter Create()
    {
        return new ComponentScaler();
    }
}
