/// <summary>
/// Evaluates a binary comparison. Each child is resolved against the cell, and a resolved operand
/// with DataType 0 is returned as is; the left child is checked before the right one is even
/// resolved. Otherwise the subclass Test turns the CompareOperands result into a BoolToken.
/// </summary>
internal abstract class NodeResolver : Node
{
	protected abstract bool Test(int comparison);

	protected override IRangeFormatter Compute(FormulaEvaluationCell cell)
	{
		IRangeFormatter left = LeftChild();
		if (left != null)
		{
			left = left.Resolve(cell);
			if (left != null && left.DataType() == 0)
			{
				return left;
			}
		}
		IRangeFormatter right = RightChild();
		if (right != null)
		{
			right = right.Resolve(cell);
			if (right != null && right.DataType() == 0)
			{
				return right;
			}
		}
		bool flag = OperatorId() == 11 || OperatorId() == 14;
		return new BoolToken(Test(FormulaHelpers.CompareOperands(left, right, flag)));
	}

	protected NodeResolver()
	{
	}
}
