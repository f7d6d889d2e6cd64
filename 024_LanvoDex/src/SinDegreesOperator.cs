/*
 * Pops one operand as degrees and pushes its sine, so 90 becomes 90 / (180/π) = π/2 and yields 1.
 */
using System;
using System.Collections.Generic;

internal class SinDegreesOperator : Operator, IEvaluable
{
	public override void Execute(Stack<object> A_0)
	{
		A_0.Push(Math.Sin(this.ᜀ(A_0.Pop()) / 57.29577951308232));
	}
}
