/*
 * Pops the top stack value as a double and pushes its base-10 logarithm.
 */
using System;
using System.Collections.Generic;

internal class LogOperator : OperationBase, IOperation
{
	void IOperation.Serialize(Stack<object> stack)
	{
		((OperationBase)this).Serialize(stack);
	}

	public override void Serialize(Stack<object> stack)
	{
		stack.Push(Math.Log10(ConvertToDouble(stack.Pop())));
	}
}
