/*
 * Pops one value, converts it through hvg and pushes its square root as a double.
 */
using System;
using System.Collections.Generic;

internal class SquareRootOperator : OperatorBase, IStackOperation
{
	public override void Execute(Stack<object> A_0)
	{
		object obj = A_0.Pop();
		// A negative input yields NaN instead of throwing.
		A_0.Push(Math.Sqrt(this.hvg(obj)));
	}
}
