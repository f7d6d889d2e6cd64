internal class ChannelFillEffect : ColorEffect
{
    public override ArgbColor Apply(ArgbColor A_0)
    {

        return new ArgbColor(A_0.GetAlpha(), A_0.GetRed(), ColorMath.ClampToByte(255 * GetParameter().GetValue()), A_0.GetBlue());
    }
    protected override ColorEffect Clone()
    {
        return new ChannelFillEffect();
    }
}
