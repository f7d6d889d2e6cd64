/*
 * Pops one operand, converts it through the inherited ᜀ helper, and pushes its base-10 logarithm.
 */
using System;
using System.Collections.Generic;

internal class Log10Operator : Operator, IEvaluable
{
	public override void Execute(Stack<object> A_0)
	{
		A_0.Push(Math.Log10(this.ᜀ(A_0.Pop())));
	}
}
