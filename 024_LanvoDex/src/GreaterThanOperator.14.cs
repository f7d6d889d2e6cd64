/*
 * Pops the right operand first, then the left, converts both with gvu, and pushes whether left is
 * greater.
 */
using System.Collections.Generic;

#pragma warning disable 1591

internal class GreaterThanOperator : OperatorBase, IOperator
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		double right = gvu(stack.Pop());
		double left = gvu(stack.Pop());
		stack.Push(left > right);
	}
}
