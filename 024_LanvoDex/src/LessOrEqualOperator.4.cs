/*
 * The top of the stack is the right operand; the result is a bool, so pushing 2 then 5 gives true.
 */
using System.Collections;
using System.Collections.Generic;

internal class LessOrEqualOperator : OperationBase, IStackOperator
{
	public override void Execute(Stack<object> stack)
	{
		double right = ToDouble(stack.Pop());
		double left = ToDouble(stack.Pop());
		stack.Push(left <= right);
	}
}
