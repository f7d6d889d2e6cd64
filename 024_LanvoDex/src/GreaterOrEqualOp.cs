/*
 * Pops two operands, converts each with eql, and pushes true when the one pushed earlier is
 * greater than or equal to the one pushed later.
 */
using System.Collections.Generic;

internal class GreaterOrEqualOp : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		double num = eql(stack.Pop());
		double num2 = eql(stack.Pop());
		stack.Push(num2 >= num);
	}
}
