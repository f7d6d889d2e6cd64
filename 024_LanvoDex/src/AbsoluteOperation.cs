/*
 * Replaces the top stack value with the absolute value of hcq's result.
 */
using System;

internal class AbsoluteOperation : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
	{
		A_0.Push(Math.Abs(hcq(A_0.Pop())));
	}
}
