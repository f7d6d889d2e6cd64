/*
 * Pops an else branch, a then branch and a boolean condition, in that order, and runs only the
 * chosen branch against the same stack.
 */
using System.Collections.Generic;

internal class ConditionalBranchOperation : StackOperation, IEqualityOperator
{
	public override void Execute(Stack<object> stack)
	{
		object elseBranch = stack.Pop();
		object thenBranch = stack.Pop();
		object condition = stack.Pop();

		if ((bool)condition)
		{
			((BranchOperation)thenBranch).Run(stack);
			return;
		}

		((BranchOperation)elseBranch).Run(stack);
	}

	public ConditionalBranchOperation()
	{
	}
}
