/// <summary>
/// Evaluates both child operands against one cell, converts them to numbers and passes the pair to
/// the subclass's Compute; an absent or null-evaluating operand counts as 0.0. An operand whose
/// DataType() is 0 is returned unchanged instead, with the left checked first.
/// </summary>
internal abstract class BinaryExpression : Node
{
	protected abstract IRangeFormatter Compute(double left, double right);

	protected override IRangeFormatter EvaluateCore(FormulaCell cell)
	{
		IRangeFormatter left = LeftChild();
		IRangeFormatter right = RightChild();
		double leftValue = 0.0;
		if (left != null)
		{
			left = left.Evaluate(cell);
			if (left != null)
			{
				if (left.DataType() == 0)
				{
					return left;
				}
				NumberValue2 leftNumber = left.ConvertTo(cell, MarkerKind.Number);
				if (leftNumber == null)
				{
					// The right side is still evaluated here, so a right result whose DataType()
					// is 0 is returned instead of ErrorToken.Value.
					if (right == null)
					{
						return ErrorToken.Value;
					}
					right = right.Evaluate(cell);
					if (right == null)
					{
						return ErrorToken.Value;
					}
					if (right.DataType() != 0)
					{
						return ErrorToken.Value;
					}
					return right;
				}
				leftValue = leftNumber.Value47();
			}
		}
		double rightValue = 0.0;
		if (right == null)
		{
			return Compute(leftValue, rightValue);
		}
		right = right.Evaluate(cell);
		if (right == null)
		{
			return Compute(leftValue, rightValue);
		}
		if (right.DataType() == 0)
		{
			return right;
		}
		NumberValue2 rightNumber = right.ConvertTo(cell, MarkerKind.Number);
		if (rightNumber == null)
		{
			return ErrorToken.Value;
		}
		rightValue = rightNumber.Value47();
		return Compute(leftValue, rightValue);
	}
}
