/*
 * Pops the divisor first, then the dividend, so the value beneath the top is divided by the top
 * value.
 */
using System.Collections.Generic;

internal class DivideOperator : OperationBase, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		double divisor = ToDouble(stack.Pop());
		double dividend = ToDouble(stack.Pop());
		stack.Push(dividend / divisor);
	}
}
