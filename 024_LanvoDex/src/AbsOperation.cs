using System;
using System.Collections.Generic;

internal class AbsOperation : OperationBase, IOperation
{
	public override void Evaluate(Stack<object> stack)
	{
		// Replaces the top operand with its magnitude; -3.5 becomes 3.5.
		stack.Push(Math.Abs(ToDouble(stack.Pop())));
	}
}
