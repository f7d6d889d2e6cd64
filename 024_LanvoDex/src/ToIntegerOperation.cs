/*
 * Replaces the top stack value with its guy result cast to int, which truncates toward zero.
 */
using System.Collections.Generic;

internal class ToIntegerOperation : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push((int)guy(stack.Pop()));
	}
}
