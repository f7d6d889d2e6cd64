/*
 * Replaces the top stack value with its gvf conversion to double.
 */
using System.Collections.Generic;

internal class NumericConvertOperation : StackOperation, IStackInstruction
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
	{
		A_0.Push(gvf(A_0.Pop()));
	}
}
