/*
 * Pops one value and pushes its ceiling as a double.
 */
using System;
using System.Collections.Generic;

internal class CeilingOperator : OperationBase, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		double value = ToDouble(stack.Pop());
		stack.Push(Math.Ceiling(value));
	}
}
