/*
 * Pops the top stack value, converts it through hhy, and pushes its ceiling back.
 */
using System;
using System.Collections.Generic;

internal class CeilingOperation : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push(Math.Ceiling(hhy(stack.Pop())));
	}
}
