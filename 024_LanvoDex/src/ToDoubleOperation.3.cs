/*
 * Pops one value, converts it to a double with gtz and pushes the result.
 */
using System.Collections.Generic;

internal class ToDoubleOperation : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push(this.gtz(stack.Pop()));
	}

	public ToDoubleOperation()
	{
	}
}
