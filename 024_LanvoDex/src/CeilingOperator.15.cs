/*
 * Pops one operand as a number and pushes the smallest integer not below it.
 */
using System;
using System.Collections.Generic;

internal class CeilingOperator : InstructionBase, IStackInstruction
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(Math.Ceiling(ToNumber(stack.Pop())));
	}
}
