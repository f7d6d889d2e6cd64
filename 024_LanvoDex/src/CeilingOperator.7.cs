/*
 * Pops the top value as a double and pushes its ceiling, so 2.1 becomes 3 and -1.5 becomes -1.
 */
using System;
using System.Collections.Generic;

internal class CeilingOperator : StackOperation, IStackOperator
{
	public override void Do(Stack<object> stack)
	{
		stack.Push(Math.Ceiling(ToDouble(stack.Pop())));
	}
}
