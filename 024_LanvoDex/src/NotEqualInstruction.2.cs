/*
 * Pops two values and pushes true when Equals reports them different.
 */
using System.Collections.Generic;

internal class NotEqualInstruction : InstructionBase, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		stack.Push(!stack.Pop().Equals(stack.Pop()));
	}

	public NotEqualInstruction()
	{
	}
}
