/*
 * Pops two values and pushes true when Equals says they differ.
 */
using System.Collections.Generic;

internal class NotEqualsOperation : OperationBase, IOperator
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(!stack.Pop().Equals(stack.Pop()));
	}
}
