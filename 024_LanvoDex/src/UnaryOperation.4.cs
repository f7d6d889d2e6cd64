/*
 * Pops one value, passes it through guy, and pushes the result.
 */
using System.Collections.Generic;

internal class UnaryOperation : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push(guy(stack.Pop()));
	}
}
