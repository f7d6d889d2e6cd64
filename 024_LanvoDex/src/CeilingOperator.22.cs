/*
 * Pops the top value, converts it to double and pushes its ceiling.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class CeilingOperator : OperationBase, IStackOperator
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(Math.Ceiling(ToDouble(stack.Pop())));
	}
}
