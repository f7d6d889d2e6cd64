/*
 * Pops the right operand, then the left, converts both with gtz and pushes left <= right.
 */
using System.Collections.Generic;

internal class LessOrEqualOperation : StackOperation, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		double num = this.gtz(stack.Pop());
		double num2 = this.gtz(stack.Pop());
		stack.Push(num2 <= num);
	}

	public LessOrEqualOperation()
	{
	}
}
