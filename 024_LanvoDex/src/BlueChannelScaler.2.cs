/// <summary>
/// Sets blue to 255 times the effect amount and ignores the incoming blue, while red, green and
/// alpha pass through unchanged.
/// </summary>
class BlueChannelScaler : Effect
{
    public override Color Apply(Color color)
    {
        return new Color(color.GetRed(), color.GetGreen(), ColorMath.ToByte(255.0 * (double)base.GetAmount().GetValue()), color.GetAlpha());
    }

    protected override Effect Clone()
    {
        return new BlueChannelScaler();
    }
}
