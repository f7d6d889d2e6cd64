/*
 * Pops two values off the stack and pushes a boolean saying whether the first value popped equals
 * the second, using the first value's Equals.
 */
using System.Collections.Generic;

internal class EqualsOperator : OperationBase, IOperation
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(stack.Pop().Equals(stack.Pop()));
	}
}
