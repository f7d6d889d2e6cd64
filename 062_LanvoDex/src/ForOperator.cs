/*
 * Pops two values and pushes a bool telling whether the top one equals the one beneath it.
 */
using System;
using System.Collections.Generic;

internal class ForOperator : OperationBase, sprᾑ
{
	public override void Serialize(Stack<object> A_0)
	{
		A_0.Push(A_0.Pop().Equals(A_0.Pop()));
	}
	void sprᾑ.Serialize(Stack<object> A_0)
	{
		this.Serialize(A_0);
	}
}
