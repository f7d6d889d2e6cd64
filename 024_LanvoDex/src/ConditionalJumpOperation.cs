/*
 * Pops three values from the stack, a false-branch target on top, then a true-branch target, then
 * a boolean condition, and hands the stack to the chosen target.
 */
using System.Collections.Generic;

internal class ConditionalJumpOperation : StackOperation, IStackInstruction
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
	{
		object value = A_0.Pop();
		object lastBuffer = A_0.Pop();
		object value2 = A_0.Pop();
		// A non-boolean condition value makes this cast throw InvalidCastException.
		bool boolean = (bool)value2;
		if (boolean)
		{
			((BranchTarget)lastBuffer).__n3fdba35f04dc8c462986c992(A_0);
			return;
		}
		((BranchTarget)value).__n3fdba35f04dc8c462986c992(A_0);
		return;
	}
}
