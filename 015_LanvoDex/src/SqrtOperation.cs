/*
 * Replaces the top stack value with its square root; negative input gives NaN.
 */
using System;
using System.Collections.Generic;

internal class SqrtOperation : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(Stack<object> stack)
	{
		stack.Push(Math.Sqrt(ConvertNumeric(stack.Pop())));
	}
}
