/*
 * Pops two values through gzb and pushes whether the deeper one is at most the top one; pushing 1
 * then 2 yields true.
 */
using System.Collections.Generic;

internal class LessOrEqualOperation : OperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		double a = gzb(stack.Pop());
		double b = gzb(stack.Pop());
		stack.Push(b <= a);
	}
}
