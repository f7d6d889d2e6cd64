/// <summary>
/// Pops the else branch, then branch and boolean condition, and lets only the branch the condition
/// selects consume the stack.
/// </summary>
internal class ConditionalBranchInstruction : StackOperation, IStackConsumer
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
	{
		object elseBranch = stack.Pop();
		object thenBranch = stack.Pop();
		object condition = stack.Pop();
		if ((bool)condition)
		{
			((BranchOperation)thenBranch).Consume(stack);
			return;
		}
		((BranchOperation)elseBranch).Consume(stack);
	}
}
