/// <summary>
/// Multiplies green by the effect amount and keeps red, blue and alpha; for example, green 200 at
/// amount 0.5 gives 100.0 before byte conversion.
/// </summary>
class GreenChannelScaler : Effect
{
    public override Color Apply(Color color)
    {
        return new Color(color.GetRed(), ColorMath.ToByte((double)color.GetGreen() * (double)base.GetAmount().GetValue()), color.GetBlue(), color.GetAlpha());
    }

    protected override Effect Clone()
    {
        return new GreenChannelScaler();
    }
}
