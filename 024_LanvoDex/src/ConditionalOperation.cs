/*
 * Pops the else block, then the then block, then the condition, and runs one block on this stack
 * depending on the condition.
 */
using System.Collections.Generic;

internal class ConditionalOperation : OperatorBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
	{
		object obj = A_0.Pop();
		object obj2 = A_0.Pop();
		object obj3 = A_0.Pop();
		if ((bool)obj3)
		{
			((ScriptBlock)obj2).__n535fa30d7e25dd8a49f15367(A_0);
			return;
		}
		((ScriptBlock)obj).__n535fa30d7e25dd8a49f15367(A_0);
	}
}
