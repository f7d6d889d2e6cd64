/// <summary>
/// Holds two selector operands, fixed at construction and returned by Left and Right, and passes an
/// empty token reader to the base.
/// </summary>
internal abstract class BinaryExpression : SelectorBase
{
    private readonly SelectorBase left;
    private readonly SelectorBase right;

    public BinaryExpression(SelectorBase leftOperand, SelectorBase rightOperand) : base(TokenReader.Empty())
    {
        left = leftOperand;
        right = rightOperand;
    }

    public SelectorBase Right()
    {
        return right;
    }

    public SelectorBase Left()
    {
        return left;
    }
}
