/// <summary>
/// Multiplies only the alpha channel by the factor's value and passes the product through
/// ColorMath.ClampToByte, copying red, green and blue unchanged.
/// </summary>
internal class ScaledVectorTransform : ChannelTransformBase
{
    public override ArgbColor Transform(ArgbColor color)
    {
        return new ArgbColor(ColorMath.ClampToByte(color.GetAlpha() * GetFactor().GetValue()), color.GetRed(), color.GetGreen(), color.GetBlue());
    }
    protected override ChannelTransformBase Clone()
    {
        return new ScaledVectorTransform();
    }
}
