/*
 * Replaces the top stack value with its numeric hvg conversion.
 */
using System.Collections.Generic;

internal class ToNumberOperation : OperatorBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
	{
		A_0.Push(hvg(A_0.Pop()));
	}
}
