/*
 * Pops the top stack value, converts it through hhy, and pushes its absolute value.
 */
using System;
using System.Collections.Generic;

internal class AbsoluteValueOperation : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push(Math.Abs(hhy(stack.Pop())));
	}
}
