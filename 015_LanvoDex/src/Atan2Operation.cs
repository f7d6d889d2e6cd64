/*
 * Pops two numbers, the top one as the denominator, and pushes the arctangent of their quotient
 * converted from radians to degrees.
 */
using System;
using System.Collections.Generic;

internal class Atan2Operation : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(Stack<object> stack)
	{
		double denominator = ConvertNumeric(stack.Pop());
		double numerator = ConvertNumeric(stack.Pop());
		stack.Push(Math.Atan(numerator / denominator) * 57.29577951308232);
	}
}
