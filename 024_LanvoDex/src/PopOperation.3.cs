/*
 * Discards the top stack value and pushes nothing; an empty stack throws
 * InvalidOperationException.
 */
using System.Collections.Generic;

internal class PopOperation : OperationBase, IOperation
{
	public override void Execute(Stack<object> A_0)
	{
		A_0.Pop();
	}
}
