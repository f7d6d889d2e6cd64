/*
 * Pops a number and pushes it truncated toward zero: -2.7 becomes -2.
 */
using System;
using System.Collections.Generic;

internal class TruncateOperation : OperationBase, IOperation
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(Math.Truncate(ToDouble(stack.Pop())));
	}
}
