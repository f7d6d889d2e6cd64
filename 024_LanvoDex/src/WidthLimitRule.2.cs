/// <summary>
/// Passes a layout box whose width does not exceed the limit's value; equal widths pass.
/// </summary>
internal class WidthLimitRule : LayoutRuleBase
{
    public WidthLimitRule(CssTerm first, CssTerm second) : base(first, second)
    {
    }

    public override bool Check(LayoutBox box)
    {
        return GetLimit().GetValue() >= box.GetSize().Width;
    }
}
