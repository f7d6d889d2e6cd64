/// <summary>
/// Matches only when the stored length equals the viewport width exactly. The min and max width
/// conditions override this check with &gt;= and &lt;=.
/// </summary>
internal class WidthEqualCondition : RangeCondition, ICondition
{
    public WidthEqualCondition(CssTerm sourceText, CssTerm token) : base (sourceText, token)
    {
    }

    public override bool Evaluate(MediaContext context)
    {
        return GetLength().GetValue() == context.GetViewportSize().Width;
    }
}
