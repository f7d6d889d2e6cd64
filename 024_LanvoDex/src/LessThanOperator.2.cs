/*
 * Pops two operands as doubles and pushes true when the earlier-pushed one is smaller.
 */
using System.Collections.Generic;
using System.Collections;
internal class LessThanOperator:OperationBase,IOperator
{
	public override void Execute(Stack<object>stack)
	{
		double a=ToDouble(stack.Pop());
		double b=ToDouble(stack.Pop());
		stack.Push(b<a);
	}
}
