/*
 * Pushes the boolean false onto the operand stack it is given.
 */
using System.Collections.Generic;

internal class StackFalseWriter : OperatorBase, IOperator
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push(false);
	}
}
