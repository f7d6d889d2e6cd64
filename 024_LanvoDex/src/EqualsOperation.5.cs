/*
 * Pushes whether the popped top value Equals the next; a null top throws.
 */
using System.Collections.Generic;

internal class EqualsOperation : InstructionBase, IStackInstruction {
	public override void Execute(Stack<object> stack)
	{
		object first = stack.Pop();
		object second = stack.Pop();
		stack.Push(first.Equals(second));
	}

	public EqualsOperation()
	{
	}
}
