/// <summary>
/// Matches when the value, read as a number, is at least the device width.
/// </summary>
internal class MinimumSizeCondition : SizeConditionBase
{
    public MinimumSizeCondition(CssTerm feature, CssTerm value)
        : base(feature, value)
    {
    }

    public override bool Evaluate(LayoutContext context)
    {
        return GetValue().ToNumber() >= context.GetDeviceSize().Width;
    }
}
