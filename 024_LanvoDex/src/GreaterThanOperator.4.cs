/*
 * Pops the top value and the one beneath, converts both with hja, and pushes true when the lower
 * one exceeds the top.
 */
using System.Collections.Generic;

internal class GreaterThanOperator : StackOperation, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		double num = hja(stack.Pop());
		double num2 = hja(stack.Pop());
		stack.Push(num2 > num);
	}
}
