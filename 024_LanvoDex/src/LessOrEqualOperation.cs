/*
 * Pops the right operand, then the left, converts both with hvg, and pushes left <= right.
 */
using System.Collections.Generic;

internal class LessOrEqualOperation : OperatorBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
	{
		double num2 = hvg(A_0.Pop());
		double num3 = hvg(A_0.Pop());
		A_0.Push(num3 <= num2);
	}
}
