/*
 * Pops two numbers and pushes whether the one pushed first is less than the one on top.
 */
using System.Collections.Generic;

internal class LessThanOperation : Operation, IOperation
{
	public override void Execute(Stack<object> stack)
	{
		double num = ToDouble(stack.Pop());
		double num2 = ToDouble(stack.Pop());
		// For example, pushing 2 then 5 yields true.
		stack.Push(num2 < num);
	}

	void IOperation.Execute(Stack<object> stack)
	{
		((Operation)this).Execute(stack);
	}
}
