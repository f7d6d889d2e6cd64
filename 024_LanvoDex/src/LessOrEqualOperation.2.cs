/*
 * Pops b, then a, and pushes whether a <= b as doubles.
 */
using System.Collections.Generic;

internal class LessOrEqualOperation : OperationBase, IOperator
{
	public override void Execute(Stack<object> stack)
	{
		double num = ToDouble(stack.Pop());
		double num2 = ToDouble(stack.Pop());
		stack.Push(num2 <= num);
	}
}
