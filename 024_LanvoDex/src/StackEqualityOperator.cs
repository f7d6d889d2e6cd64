/*
 * Pops two values and pushes whether the top one Equals the second.
 */
using System.Collections.Generic;

internal class StackEqualityOperator : StackOperation, IEqualityOperator
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(stack.Pop().Equals(stack.Pop()));
	}
}
