/// <summary>
/// Swaps the top two stack entries, leaving the former second entry on top.
/// </summary>
internal class StackTopPreserver : StackOperation, IOperation
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
	{
	  object first = stack.Pop();
	  object second = stack.Pop();
	  // Pushing the old top first buries it beneath the old second entry.
	  stack.Push(first);
	  stack.Push(second);
	}
}
