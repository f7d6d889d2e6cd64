/*
 * Swaps the two topmost stack items. With fewer than two items, Stack.Pop throws
 * InvalidOperationException.
 */
using System.Collections.Generic;

internal class SwapTopTwoOperation : OperationBase, IOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		object value = stack.Pop();
		object value2 = stack.Pop();
		stack.Push(value);
		stack.Push(value2);
	}

	public SwapTopTwoOperation()
	{
	}
}
