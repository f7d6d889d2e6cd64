/*
 * Pushes the Boolean value false, boxed as an object, onto the given stack when executed.
 */
using System.Collections.Generic;

internal class FalseValuePusher : OperationBase, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(false);
	}
}
