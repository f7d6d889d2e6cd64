/*
 * Pops the condition and two stack blocks, then runs the block the condition picks against the
 * same stack.
 */
using System.Collections.Generic;

internal class ConditionalSelect : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		// The condition is pushed first and else last, so they are popped in reverse order.
		object elseBlock = stack.Pop();
		object thenBlock = stack.Pop();
		object condition = stack.Pop();
		if ((bool)condition)
		{
			((StackBlock)thenBlock).__n3fdba35f04dc8c462986c992(stack);
			return;
		}
		((StackBlock)elseBlock).__n3fdba35f04dc8c462986c992(stack);
	}
}
