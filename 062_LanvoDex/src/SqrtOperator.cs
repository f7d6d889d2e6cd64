/*
 * Pops one operand, converts it to double, and pushes its square root; negatives give NaN.
 */
using System;

using System.Collections.Generic;

internal class SqrtOperator : OperationBase, IOperation
{
	public override void Serialize(Stack<object> stack)
	{
		stack.Push(Math.Sqrt(ConvertToDouble(stack.Pop())));
	}

	void IOperation.Serialize(Stack<object> stack)
	{
		this.Serialize(stack);
	}
}
