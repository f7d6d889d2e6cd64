/*
 * Pops one value, converts it to a number and pushes its base-10 logarithm.
 */
using System;
using System.Collections.Generic;

internal class Log10Operator : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(Stack<object> stack)
	{
		double num = base.ConvertNumeric(stack.Pop());
		stack.Push(Math.Log10(num));
	}
}
