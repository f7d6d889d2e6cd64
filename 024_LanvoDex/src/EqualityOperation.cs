/*
 * A stack operator that pops two operands and pushes whether they are equal.
 */
using System;
using System.Collections.Generic;

internal class EqualityOperation : Operation, IOperator
{
	public override void ApplyEquals(Stack<object> pAgeOperand)
	{
		// Stack.Pop throws InvalidOperationException if fewer than two operands are present.
		pAgeOperand.Push(pAgeOperand.Pop().Equals(pAgeOperand.Pop()));
	}

	void IOperator.Excute(Stack<object> pAgeOperand)
	{
        ApplyEquals(pAgeOperand);
    }
}
