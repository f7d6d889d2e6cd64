/*
 * Pops two stack values, compares them with Equals, and pushes the boolean result.
 */
using System.Collections.Generic;

internal class EqualityOperator : StackOperation, IStackOperator
{
	#region Public Methods
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		object item = stack.Pop();
		object other = stack.Pop();
		bool value = item.Equals(other);
		stack.Push(value);
	}
	#endregion
}
