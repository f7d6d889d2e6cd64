/*
 * Pops the divisor first, then the dividend, and pushes their double quotient.
 */
using System.Collections.Generic;

internal class DivideOperation : StackOperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		double divisor = gvq(stack.Pop());
		double dividend = gvq(stack.Pop());
		stack.Push(dividend / divisor);
	}
}
