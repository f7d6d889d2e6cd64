internal class StackTopSwapper : ArgumentConverterBase, IStackVisitor
{
	public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
	{
		object obj = stack.Pop();
		object obj2 = stack.Pop();
		stack.Push(obj);
		stack.Push(obj2);
	}
}
