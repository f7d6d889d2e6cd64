/*
 * Pops two values and pushes a bool from the top value's Equals.
 */
using System.Collections.Generic;

internal class EqualsOperation : OperationBase, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(stack.Pop().Equals(stack.Pop()));
	}
}
