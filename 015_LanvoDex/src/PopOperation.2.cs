/// <summary>
/// Pops the stack's top item. Restore, called through the interface, performs the same pop via
/// Execute.
/// </summary>
internal class PopOperation : StackOperation, IStackOperation
{
	public override void Execute(global::System.Collections.Generic.Stack<object> stack)
	{
		stack.Pop();
	}
	void IStackOperation.Restore(global::System.Collections.Generic.Stack<object> stack)
	{
		((StackOperation)this).Execute(stack);
	}
}
