/*
 * Replaces the top stack value with its absolute value, converted to double before Math.Abs.
 */
using System;
using System.Collections.Generic;

internal class AbsoluteOperator : OperatorBase, IStackConsumer
{
	public override void Execute(Stack<object> stack)
	{
		double value = ToDouble(stack.Pop());
		double result = Math.Abs(value);
		stack.Push(result);
	}

	public AbsoluteOperator()
	{
	}
}
