/*
 * Pops one value, converts it to a double with gvu, and pushes the number back.
 */
using System.Collections;
using System.Collections.Generic;

internal class ToNumberOperator : OperatorBase, IOperator
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push(this.gvu(stack.Pop()));
	}
}
