/*
 * Pops two operands and pushes whether the top one Equals the other.
 */
using System;
using System.Collections.Generic;

internal class EqualOperator : OperatorBase, IStackConsumer
{
	public override void Execute(Stack<object> A_0)
	{
		A_0.Push(A_0.Pop().Equals(A_0.Pop()));
	}

	public EqualOperator()
	{
	}
}
