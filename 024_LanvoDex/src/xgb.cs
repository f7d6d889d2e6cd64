/// <summary>
/// Two amount-driven color filters: one scales green by the amount, the other adds amount times 255
/// to alpha.
/// </summary>
internal class ScaleChannelFilter : AmountFilter
{
    public override ColorValue Apply(ColorValue color)
    {
        // Green 200 at amount 0.5 becomes 100; other channels pass through.
        return new ColorValue(color.GetAlpha(), color.GetRed(), MathHelper.ToInt32(color.GetGreen() * GetAmount().GetValue()), color.GetBlue());
    }

    protected override AmountFilter Clone()
    {
        return new ScaleChannelFilter();
    }
}

internal class OffsetChannelFilter : AmountFilter
{
    public override ColorValue Apply(ColorValue color)
    {
        // Amount 1 adds 255 to alpha; other channels come from the input color.
        return new ColorValue(color.GetAlpha() + MathHelper.ToInt32(255d * GetAmount().GetValue()), color);
    }

    protected override AmountFilter Clone()
    {
        return new OffsetChannelFilter();
    }
}
