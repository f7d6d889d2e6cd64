/*
 * Replaces the top stack value with its floor, rounded toward negative infinity.
 */
using System;
using System.Collections.Generic;
internal class FloorOperation : Operation2, IStackOperator
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push((object)System.Math.Floor(cer(stack.Pop())));
	}
}
