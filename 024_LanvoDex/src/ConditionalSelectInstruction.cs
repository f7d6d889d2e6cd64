/*
 * Picks one of two stacked instructions by a boolean and runs it on the same stack.
 */
using System.Collections.Generic;

internal class ConditionalSelectInstruction : InstructionBase, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		// Because of the pop order, callers push the condition, then the then-branch, then the
		// else-branch.
		object elseBranch = stack.Pop();
		object thenBranch = stack.Pop();
		object condition = stack.Pop();
		if ((bool)condition)
		{
			((StackInstruction)thenBranch).Invoke(stack);
			return;
		}
		((StackInstruction)elseBranch).Invoke(stack);
	}

	public ConditionalSelectInstruction()
	{
	}
}
