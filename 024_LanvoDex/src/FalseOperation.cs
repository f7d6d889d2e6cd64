/*
 * Pushes boolean false onto the operand stack; the explicit interface method forwards to this
 * override.
 */
using System.Collections.Generic;

internal class FalseOperation : Operation, IOperation
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(false);
	}

	void IOperation.Execute(Stack<object> stack)
	{
		((Operation)this).Execute(stack);
	}
}
