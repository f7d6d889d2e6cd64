/*
 * Replaces the top stack value with the ceiling of hcq's result.
 */
using System;

internal class CeilingOperation : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
	{
		A_0.Push(Math.Ceiling(hcq(A_0.Pop())));
	}
}
