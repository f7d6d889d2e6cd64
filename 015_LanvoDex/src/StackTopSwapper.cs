/// <summary>
/// Swaps the top two stack items; with fewer than two items, Pop throws after the first item is
/// already removed.
/// </summary>
internal class StackTopSwapper : ArgumentConverterBase, IStackVisitor
{
	public override void ProcessStack(System.Collections.Generic.Stack<object> stack)
	{
		object obj = stack.Pop();
		object obj2 = stack.Pop();
		stack.Push(obj);
		stack.Push(obj2);
	}
}
