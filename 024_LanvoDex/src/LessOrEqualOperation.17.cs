/*
 * Pops the right operand, then the left, as doubles and pushes whether left is at most right.
 */
using System.Collections.Generic;

internal class LessOrEqualOperation : StackOperation, IEqualityOperator
{
	public override void Execute(Stack<object> stack)
	{
		double right = ToDouble(stack.Pop());
		double left = ToDouble(stack.Pop());
		stack.Push(left <= right);
	}

	public LessOrEqualOperation()
	{
	}
}
