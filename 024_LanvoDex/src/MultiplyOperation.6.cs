/*
 * Pops two values, converts each with guy, and pushes their double product onto the stack.
 */
using System.Collections.Generic;

internal class MultiplyOperation : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		double right = guy(stack.Pop());
		double left = guy(stack.Pop());
		stack.Push(left * right);
	}
}
