/*
 * Compares the two top stack values as numbers and pushes true when the deeper value is greater
 * than the top one.
 */
using System;
using System.Collections.Generic;

internal class GreaterThanOperator : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<System.Object> stack)
	{
		double srcb = hhy(stack.Pop());
		double srca = hhy(stack.Pop());
		stack.Push(srca > srcb);
	}
}
