/*
 * Pops the divisor first, then the dividend, and pushes dividend divided by divisor; pushing 6
 * then 2 yields 3.
 */
using System.Collections.Generic;

internal class DivideOperation : OperationBase, IOperation
{
	public override void Evaluate(Stack<object> stack)
	{
		double num = ToDouble(stack.Pop());
		double num2 = ToDouble(stack.Pop());
		stack.Push(num2 / num);
	}
}
