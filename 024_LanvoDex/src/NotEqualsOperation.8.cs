/*
 * Pops two values and pushes true when Equals, called on the first one popped, reports them as
 * different.
 */
using System.Collections.Generic;

internal class NotEqualsOperation : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push(!stack.Pop().Equals(stack.Pop()));
	}
}
