/*
 * Stack operation that swaps the top two values: pops both and pushes them back reversed.
 */
using System.Collections.Generic;

internal class StackSwapOperation : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
	{
		object obj = A_0.Pop();
		object obj2 = A_0.Pop();
		A_0.Push(obj);
		A_0.Push(obj2);
	}
}
