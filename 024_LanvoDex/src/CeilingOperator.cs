/*
 * Replaces the top stack value with its ceiling as a double, so 2.1 becomes 3 and -2.5 becomes -2.
 */
using System;
using System.Collections.Generic;

internal class CeilingOperator : OperatorBase, IStackConsumer
{
	public override void Execute(Stack<object> stack)
	{
		double value = ToDouble(stack.Pop());
		double result = Math.Ceiling(value);
		stack.Push(result);
	}

	public CeilingOperator()
	{
	}
}
