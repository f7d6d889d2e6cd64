/// <summary>
/// Uses the inherited length and matches when it is at least the viewport width: a length of 600
/// matches a viewport 500 wide.
/// </summary>
internal class MinWidthCondition : WidthEqualCondition
{
    public MinWidthCondition(CssTerm sourceText, CssTerm token) : base (sourceText, token)
    {
    }

    public override bool Evaluate(MediaContext context)
    {
        return this.GetLength().GetValue() >= context.GetViewportSize().Width;
    }
}
