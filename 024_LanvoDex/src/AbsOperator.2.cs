/*
 * Pops one operand, converts it to a number, and pushes its absolute value.
 */
using System;
using System.Collections.Generic;

internal class AbsOperator : InstructionBase, IStackInstruction
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(Math.Abs(ToNumber(stack.Pop())));
	}
}
