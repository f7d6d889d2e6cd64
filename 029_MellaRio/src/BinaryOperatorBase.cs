// Class held by no folder: the base of the arithmetic operators (AddOperator, SubtractOperator,
// MultiplyOperator, DivideOperator, PowerOperator), written from them: both operands are evaluated and
// made numbers, then the operator's own Compute(left, right) gives the result. It parallels BinaryExpression.
internal abstract class BinaryOperatorBase : ExpressionBase
{
    protected abstract Operand Compute(double left, double right);

    /// <summary>
    /// A missing operand counts as 0; an error operand is the result, the left one first; an operand that
    /// is no number gives the value error, unless the right one is an error.
    /// </summary>
    protected override Operand Compute(ParseContext context)
    {
        Operand left = GetLeft();
        Operand right = GetRight();
        double leftValue = 0.0;
        if (left != null)
        {
            left = left.Evaluate(context);
            if (left != null)
            {
                if (left.GetNodeKind() == NodeKind5.Error)
                {
                    return left;
                }
                NumberConstant leftNumber = left.ToNumber(context, ArrayFlags.ConvertText | ArrayFlags.ConvertBoolean);
                if (leftNumber == null)
                {
                    if (right != null)
                    {
                        right = right.Evaluate(context);
                        if (right != null && right.GetNodeKind() == NodeKind5.Error)
                        {
                            return right;
                        }
                    }
                    return ErrorValue.ValueError;
                }
                leftValue = leftNumber.GetNumber();
            }
        }
        double rightValue = 0.0;
        if (right != null)
        {
            right = right.Evaluate(context);
            if (right != null)
            {
                if (right.GetNodeKind() == NodeKind5.Error)
                {
                    return right;
                }
                NumberConstant rightNumber = right.ToNumber(context, ArrayFlags.ConvertText | ArrayFlags.ConvertBoolean);
                if (rightNumber == null)
                {
                    return ErrorValue.ValueError;
                }
                rightValue = rightNumber.GetNumber();
            }
        }
        return Compute(leftValue, rightValue);
    }
}
