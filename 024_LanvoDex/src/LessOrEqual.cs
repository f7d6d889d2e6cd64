/*
 * Pops two numbers and pushes whether the deeper one is less than or equal to the top one.
 */
using System.Collections.Generic;

internal class LessOrEqual : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
	{
		double a = this.gvw(A_0.Pop());
		double b = this.gvw(A_0.Pop());
		A_0.Push(b <= a);
	}
}
