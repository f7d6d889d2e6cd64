/// <summary>
/// Matches when the condition's length is at least the device width returned by GetDeviceSize, not
/// the viewport width.
/// </summary>
internal class MinWidthRuleCondition : ConditionBase
{
    public MinWidthRuleCondition(CssTerm sourceText, CssTerm token) : base (sourceText, token)
    {
    }

    public override bool Evaluate(MediaContext context)
    {
        return this.GetLength().GetValue() >= context.GetDeviceSize().Width;
    }
}
