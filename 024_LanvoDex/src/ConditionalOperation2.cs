/*
 * Pops a branch, then a boolean from beneath it, and runs the branch on the stack only when that
 * boolean is true.
 */
using System.Collections.Generic;

internal class ConditionalOperation2 : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		object obj = stack.Pop();
		bool flag = (bool)stack.Pop();
		if (flag)
		{
			((Branch)obj).__nb17ef6d19c7a5b1ee83b907c(stack);
		}
	}
}
