/*
 * Pushes the boolean false onto the operand stack whenever this operation runs.
 */
using System.Collections.Generic;

internal class FalseValuePusher : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push(false);
	}

	public FalseValuePusher()
	{
	}
}
