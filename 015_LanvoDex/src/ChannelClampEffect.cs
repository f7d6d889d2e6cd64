/// <summary>
/// Scales the red, green and blue channels by the parameter value and leaves alpha unchanged. Each
/// channel goes through MathUtil2.ToUnit, is multiplied, is clamped to 0..1 and is converted back
/// with FromUnit. For example, with a parameter of 2, a unit value of 0.6 becomes 1.2, which clamps
/// to 1.
/// </summary>
internal class ChannelClampEffect : ColorEffectBase
{
    public ChannelClampEffect()
    {
    }

    public ChannelClampEffect(ColorSpec A_0)
    {
        Parameter(A_0);
    }

    public override ArgbColor Apply(ArgbColor A_0)
    {
        int num = this.ScaleChannel(A_0.Red());
        int num2 = this.ScaleChannel(A_0.Green());
        int num3 = this.ScaleChannel(A_0.Blue());
        return new ArgbColor(A_0.Alpha(), num, num2, num3);
    }

    private int ScaleChannel(int A_0)
    {
        double num = MathUtil2.ToUnit(A_0);
        num *= this.Parameter().Value();
        return MathUtil2.FromUnit(MathUtil.Clamp(num, 0.0, 1.0));
    }

    protected override ColorEffectBase Clone()
    {
        return new ChannelClampEffect();
    }
}
