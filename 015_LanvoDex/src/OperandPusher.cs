/*
 * Executing pushes the wrapped NameOperator object itself onto the stack instead of running it.
 */
using System.Collections.Generic;

internal class OperandPusher : Operator, IOperator
{
	private NameOperator operand;

	public OperandPusher(NameOperator operand)
	{
		this.operand = operand;
	}

	public override void Execute(Stack<object> stack)
	{
		stack.Push(this.operand);
	}
}
