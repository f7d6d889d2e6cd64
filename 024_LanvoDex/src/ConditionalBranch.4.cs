/*
 * Pops a false-branch target, then a true-branch target, then a boolean condition, and hands the
 * stack to the target the condition selects.
 */
using System.Collections.Generic;


internal class ConditionalBranch : InstructionBase, IStackOperation
{

	#region IStackOperation Members

	public override void __n5feceb66ffc86f38d952786c(Stack<object> A_0)
	{
		object element = A_0.Pop();
		object evalElement = A_0.Pop();
		object condition = A_0.Pop();

		if ((bool)condition)
		{
			((BranchTarget)evalElement).__nb17ef6d19c7a5b1ee83b907c(A_0);
		}
		else
		{
			((BranchTarget)element).__nb17ef6d19c7a5b1ee83b907c(A_0);
		}
	}

	#endregion
}
