/*
 * Replaces the top stack value with its value rounded to a whole number.
 */
using System;
using System.Collections.Generic;

internal class RoundTopOperation : StackOperation, IStackOperator
{
	public override void __n5feceb66ffc86f38d952786c(Stack<Object> stack)
	{
		// Math.Round rounds midpoints to even by default, so 2.5 becomes 2.
		stack.Push(Math.Round((hdn(stack.Pop()))));
	}
}
