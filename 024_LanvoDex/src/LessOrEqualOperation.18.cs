/*
 * Pops two values, converts each with gvf, and pushes whether the lower value is <= the top value.
 */
using System.Collections.Generic;

internal class LessOrEqualOperation : StackOperation, IStackInstruction
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
	{
		double num = gvf(A_0.Pop());
		double num2 = gvf(A_0.Pop());
		A_0.Push(num2 <= num);
	}
}
