/*
 * Pops the else operation, then the then operation, then a bool, and runs the chosen operation's
 * __n3fdba35f04dc8c462986c992 on the same stack.
 */
using System.Collections.Generic;

internal class ConditionalJumpOperation : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		IOperation elseOperation = (IOperation)stack.Pop();
		IOperation thenOperation = (IOperation)stack.Pop();
		bool flag = (bool)stack.Pop();
		if (flag)
		{
			thenOperation.__n3fdba35f04dc8c462986c992(stack);
		}
		else
		{
			elseOperation.__n3fdba35f04dc8c462986c992(stack);
		}
	}

	public ConditionalJumpOperation()
	{
	}
}
