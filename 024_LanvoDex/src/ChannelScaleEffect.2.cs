internal class ChannelScaleEffect : ColorEffect
{
    public override ArgbColor Apply(ArgbColor A_0)
    {

        return new ArgbColor(A_0.GetAlpha(), ColorMath.ClampToByte(A_0.GetRed() * GetParameter().GetValue()), A_0.GetGreen(), A_0.GetBlue());
    }

    protected override ColorEffect Clone()
    {
        return new ChannelScaleEffect();
    }
}
