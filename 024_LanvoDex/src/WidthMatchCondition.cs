/// <summary>
/// Matches when the parsed length's numeric value equals the page width, without comparing units.
/// </summary>
internal class WidthMatchCondition : SelectorConditionBase, IMatchCondition
{
    public WidthMatchCondition(CssTerm name, CssTerm value)
        : base(name, value)
    {
    }

    public override bool Verify(IMatchContext context)
    {
        return GetLength().Value() == context.GetPageSize().Width;
    }
}
