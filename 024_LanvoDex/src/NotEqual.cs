using System.Collections.Generic;

/// <summary>
/// Checks if the operands are equal, or are not equal.
/// </summary>
internal class NotEqual : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		stack.Push(!stack.Pop().Equals(stack.Pop()));
	}
}
