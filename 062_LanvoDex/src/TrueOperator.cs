/*
 * Pushes the boolean true onto the stack without popping anything.
 */
using System.Collections.Generic;

internal class TrueOperator : OperationBase, IOperation
{
	public override void Serialize(Stack<object> stack)
	{
		stack.Push(true);
	}

	void IOperation.Serialize(Stack<object> stack)
	{
		Serialize(stack);
	}
}
