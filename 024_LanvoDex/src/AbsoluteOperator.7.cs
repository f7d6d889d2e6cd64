/*
 * Pops the top stack value, converts it to double and pushes its absolute value.
 */
using System;
using System.Collections.Generic;

internal class AbsoluteOperator : StackOperation, IStackOperator
{
	public override void Do(Stack<object> stack)
	{
		stack.Push(Math.Abs(ToDouble(stack.Pop())));
	}
}
