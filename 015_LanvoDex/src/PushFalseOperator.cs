/*
 * Pushes the boolean false onto the stack without popping anything.
 */
using System.Collections.Generic;

internal class PushFalseOperator : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(Stack<object> stack)
	{
		stack.Push(false);
	}
}
