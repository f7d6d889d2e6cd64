/// <summary>
/// Replaces the stack's top value with gvq's result, cast to int.
/// </summary>
internal class IntCastOperation : StackOperationBase, IStackOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
	{
		stack.Push((int)gvq(stack.Pop()));
	}
}
