/// <summary>
/// Uses the inherited length and matches when it is at most the viewport width: a length of 400
/// matches a viewport 500 wide.
/// </summary>
internal class WidthMaxCondition : WidthEqualCondition
{
    public WidthMaxCondition(CssTerm sourceText, CssTerm token) : base(sourceText, token)
    {
    }

    public override bool Evaluate(MediaContext context)
    {
        return this.GetLength().GetValue() <= context.GetViewportSize().Width;
    }
}
