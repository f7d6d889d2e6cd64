/*
 * Pops the else branch, the then branch and a bool condition, then runs the chosen branch on the
 * same stack.
 */
using System.Collections.Generic;

internal class ConditionalJump : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
	{
		object _0 = A_0.Pop();
		object _1 = A_0.Pop();
		object _2 = A_0.Pop();
		// The cast throws unless the third item from the top is a bool.
		bool flag = (bool)_2;
		if (flag)
		{
			((ExecutableOperation)_1).__n3fdba35f04dc8c462986c992(A_0);
		}
		else
		{
			((ExecutableOperation)_0).__n3fdba35f04dc8c462986c992(A_0);
		}
	}
}
