using System.Collections.Generic;

/// <summary>
/// Checks if the first operand is less or equal then the second operand, on
/// top of stack.
/// </summary>
internal class LessOrEqual : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		double second = guy(stack.Pop());
		double first = guy(stack.Pop());
		stack.Push(first <= second);
	}
}
