/*
 * Replaces the top stack value with hhj's result rounded by Math.Round, which sends midpoints to
 * even, so 2.5 becomes 2.
 */
#pragma warning disable
using System;
using System.Collections.Generic;

internal class StackRoundingOperation : OperationBase, IOperation {
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
	{
		A_0.Push((object)System.Math.Round(hhj(A_0.Pop())));
	}
}
