// Class held by no folder: the base of the comparison operators of the operand tree (ZeroCheck =,
// NonZeroCheck <>, NegativeValueToken <, NonPositiveCheck <=, PositiveCheck >, NonNegativeCheck >=; the
// criteria CellValueEvaluator builds), written from them: both operands are compared and the operator's
// Test of the comparison's sign gives the boolean. It parallels NodeResolver.
internal abstract class UnaryToken : ExpressionBase
{
    protected abstract bool Test(int comparison);

    /// <summary>
    /// An error operand is the result, the left one first. Equal (11) and not equal (14) compare text by
    /// pattern.
    /// </summary>
    protected override Operand Compute(ParseContext context)
    {
        Operand left = GetLeft();
        if (left != null)
        {
            left = left.Evaluate(context);
            if (left != null && left.GetNodeKind() == NodeKind5.Error)
            {
                return left;
            }
        }
        Operand right = GetRight();
        if (right != null)
        {
            right = right.Evaluate(context);
            if (right != null && right.GetNodeKind() == NodeKind5.Error)
            {
                return right;
            }
        }
        bool usePattern = GetTokenCode() == 11 || GetTokenCode() == 14;
        return new BoolValue(Test(CellValueEvaluator.Compare(left, right, usePattern)));
    }
}
