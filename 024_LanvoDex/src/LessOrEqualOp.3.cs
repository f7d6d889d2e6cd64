/// <summary>
/// Pops the right operand, then the left, converts both with ejp, and pushes whether left is at
/// most right.
/// </summary>
class LessOrEqualOp : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
	{
		double right = ejp(stack.Pop());
		double left = ejp(stack.Pop());
		stack.Push(left <= right);
	}
}
