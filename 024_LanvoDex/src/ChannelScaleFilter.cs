/// <summary>
/// Multiplies a color's second component by the setting's value and normalizes it, keeping the
/// other three components unchanged.
/// </summary>
internal class ChannelScaleFilter : Filter
{
    public override ArgbColor Apply(ArgbColor A_0)
    {
        return new ArgbColor(A_0.GetFirst(), AngleHelper.Normalize(A_0.GetSecond() * GetSetting().GetValue()), A_0.GetThird(), A_0.GetFourth());
    }

    protected override Filter Create()
    {
        return new ChannelScaleFilter();
    }
}
