/*
 * Replaces the stack's top value with its natural logarithm, passing e explicitly as the base.
 */
using System;
using System.Collections.Generic;

internal class NaturalLogOperation : OperationBase, IOperation
{
	public override void Execute(Stack<object> A_0)
	{
		A_0.Push(Math.Log(this.ToDouble(A_0.Pop()), 2.718281828459045));
	}
}
