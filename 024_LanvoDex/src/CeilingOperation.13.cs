using System;
using System.Collections.Generic;

internal class CeilingOperation : OperationBase, IOperation
{
	public override void Evaluate(Stack<object> stack)
	{
		// Rounds toward positive infinity, so -2.5 becomes -2.
		stack.Push(Math.Ceiling(ToDouble(stack.Pop())));
	}
}
