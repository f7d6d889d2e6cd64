/// <summary>
/// Matches when the operand number is less than or equal to the element's PrimarySize width.
/// </summary>
internal class WidthAtMostCondition : WidthEqualsCondition
{
    public WidthAtMostCondition(Token A_0, Token A_1) : base(A_0, A_1)
    {
    }

    public override bool Matches(LayoutElement A_0)
    {
        return this.Operand().Number() <= A_0.PrimarySize().Width;
    }
}
