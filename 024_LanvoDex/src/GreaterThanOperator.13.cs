/*
 * Pops the right operand, then the left, and pushes whether left is greater than right.
 */
using System.Collections.Generic;

internal class GreaterThanOperator : StackInstruction, IStackInstruction
{
	public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
	{
		double num = gyi(stack.Pop());
		double num2 = gyi(stack.Pop());
		stack.Push(num2 > num);
	}
}
