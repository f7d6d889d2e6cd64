/// <summary>
/// Divides the left operand's value by the right's and prints both operands around a separator
/// string.
/// </summary>
internal class RatioExpression : BinaryExpression
{
    public RatioExpression(Expression A_0, Expression A_1)
        : base(A_0, A_1)
    {
    }

    protected internal override double Evaluate(EvaluationContext A_0)
    {
        // Double division means a zero right value gives infinity or NaN instead of throwing.
        return Left().Evaluate(A_0) / Right().Evaluate(A_0);
    }

    public override string ToString()
    {
        return Left() + (LanvoDex.Actions.PdfNamedAction.DecryptString("", 1)) + Right();
    }
}
