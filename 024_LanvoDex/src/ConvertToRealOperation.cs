/*
 * Pops the top stack value, passes it through gzb and pushes the result back.
 */
using System.Collections.Generic;

internal class ConvertToRealOperation : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push(gzb(stack.Pop()));
	}
}
