/*
 * Pops a number, treats it as degrees by dividing by 180/π, and pushes its sine.
 */
using System;
using System.Collections.Generic;

internal class SineOperator : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(Stack<object> stack)
	{
		double num = base.ConvertNumeric(stack.Pop());
		stack.Push(Math.Sin(num / 57.29577951308232));
	}
}
