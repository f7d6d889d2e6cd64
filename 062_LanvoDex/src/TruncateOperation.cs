/*
 * Pops one value, converts it to double and pushes it with the fraction dropped toward zero, so
 * -2.7 becomes -2.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class TruncateOperation : OperationBase, sprᾑ
{
	public TruncateOperation()
	{
	}

	public override void Serialize(Stack<object> A_0)
	{
		double num = this.ConvertToDouble(A_0.Pop());
		double d = Math.Truncate(num);
		A_0.Push(d);
	}

	void sprᾑ.Serialize(Stack<object> A_0)
	{
		this.Serialize(A_0);
	}
}
