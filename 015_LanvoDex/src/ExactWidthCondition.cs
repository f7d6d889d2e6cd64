/// <summary>
/// Matches a box only when the condition's numeric value exactly equals its full bounds width.
/// </summary>
internal class ExactWidthCondition : ComparisonBase, Block2
{
    public ExactWidthCondition(CssToken A_0, CssToken A_1)
      : base(A_0, A_1)
    {
    }

    public override bool Matches(LayoutBox3 A_0)
    {
        return this.GetValue().NumericValue() == A_0.GetBounds().Width;
    }
}
